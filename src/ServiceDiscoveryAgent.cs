namespace alvoLin
{
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// Collects probe results for a batch of services and reports them to the delegate once every
	/// probe has answered.
	/// </summary>
	public class ServiceDiscoveryAgent : IServiceDiscoveryAgent, ServiceFinderDelegate
	{
		private List<Service> discoveredServicesList;
		private IServiceDiscoveryDelegate theDelegate;

		private int requestedServiceCount;
		private int respondedServiceCount;

		public ServiceDiscoveryAgent()
		{
		}

		#region IServiceDiscoveryAgent implementation
		public void setDelegate(IServiceDiscoveryDelegate aDelegate)
		{
			theDelegate = aDelegate;
		}

		/// <summary>
		/// Starts one finder per service. Results arrive on the finders' own threads. An empty list
		/// sets the expected count to 0, so nothing answers and the delegate is never called.
		/// </summary>
		public void discoverServices(List<Service> services)
		{
			discoveredServicesList = new List<Service>();
			requestedServiceCount = services.Count;
			respondedServiceCount = 0;

			foreach (Service s in services) 
			{
				ServiceFinder finder = new ServiceFinder(this);
				finder.findService(s);
			}
		}

		/// <summary>
		/// The delegate must also implement ILogger, or the cast throws InvalidCastException.
		/// </summary>
		public void Log(string message)
		{
			((ILogger) theDelegate).Log(message);
		}

		#endregion
		#region ServiceFinderDelegate implementation
		/// <summary>
		/// Runs once per finder, found or not. The counter moves on failures too, so the batch
		/// still completes when some services are absent. Finders answer on their own threads, so
		/// one answer is taken at a time.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void networkServiceWasFound(ServiceType serviceType, int port, string ip, bool wasFound)
		{
			if (wasFound) 
			{
				Service s = new Service();
				s.ip = ip;
				s.port = port;
				s.serviceType = serviceType;

				discoveredServicesList.Add(s);
			}

			respondedServiceCount++;

			// Fires only when the last expected answer comes in. The list holds only the services
			// that were found.
			if (respondedServiceCount == requestedServiceCount && theDelegate != null)
			{
				theDelegate.discoveredServices(discoveredServicesList);
			}
		}
		#endregion
	}
}
