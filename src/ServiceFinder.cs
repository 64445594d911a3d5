/*
 * Checks on a background thread whether a service answers on the local machine. findService copies
 * the requested type and port, then starts a thread that connects to loopback on that port. For
 * VNC the thread also checks the greeting bytes. It then reports the outcome to the delegate once,
 * so the result arrives on that thread and not on the caller's.
 */
namespace alvoLin
{
	using System;
	using System.Net;
	using System.Net.Sockets;
	using System.Threading;

	internal class ServiceFinder
	{
		private Service currentService;
		private bool didFindService;
		private ServiceFinderDelegate theDelegate;
		
		public ServiceFinder(ServiceFinderDelegate aDelegate)
		{
			didFindService = false;
			theDelegate = aDelegate;
		}

		public void findService(Service requestedService)
		{
			currentService = new Service();
			currentService.serviceType = requestedService.serviceType;
			currentService.port = requestedService.port;

			Thread finderThread = new Thread(startFindingService);
			finderThread.Start();
		}

		public void startFindingService()
		{
			TcpClient client = new TcpClient();
			try
			{
				// Always targets loopback. The requested service's ip is not used.
				client.Connect(new IPEndPoint(IPAddress.Loopback, currentService.port));
				
				if (client.Connected)
				{
					theDelegate.Log("TCP client connected");
					if (currentService.serviceType == ServiceType.ServiceTypeVNC)
					{
						theDelegate.Log("Checking RFB");
						byte[] bytes = new byte[3];
						client.GetStream().Read(bytes, 0, 3);
						
						// VNC servers open with an RFB protocol version string, so its first three
						// bytes confirm the listener speaks VNC and is not just any open port.
						if (bytes[0] == 'R' && bytes[1] == 'F' && bytes[2] == 'B')
						{
							theDelegate.Log("RFB found");
							didFindService = true;
						}
					}
					else if (currentService.serviceType == ServiceType.ServiceTypealvoLin)
					{
						// For this type, an accepted connection alone counts as found.
						didFindService = true;
					}
				}
				
				client.GetStream().Close();
			}
			catch (Exception e)
			{
				theDelegate.Log("Exception: "+e.Message+"\n"+e.StackTrace+"\n"+e.Source);
				// A refused connection or a failed read lands here and is reported as not found.
				didFindService = false;
			}
			finally
			{
				client.Close();
			}
			
			// Always called exactly once, after either path. Types other than VNC and alvoLin are
			// never reported as found.
			theDelegate.networkServiceWasFound(currentService.serviceType, currentService.port, IPAddress.Loopback.ToString(), didFindService);
		}
	}
}
