/*
 * Checks ServiceDiscoveryAgent against real loopback servers. The test class is both the discovery
 * delegate and the logger: discoveredServices stores the list and sets done, and the test waits on
 * done with a timeout. listen starts a server on a free port that writes a fixed greeting to each
 * client, so one test can tell answering, wrongly answering and closed ports apart. A second test
 * sends many probes at once, over several rounds on one agent.
 */
namespace alvoLin.Tests
{
	using System.Collections.Generic;
	using System.Net;
	using System.Net.Sockets;
	using System.Text;
	using System.Threading;
	using Xunit;

	public class DiscoveryTests : IServiceDiscoveryDelegate, ILogger
	{
		private List<Service> found;
		/// <summary>
		/// Locked because probes log from their own threads.
		/// </summary>
		private List<string> lines = new List<string>();
		private ManualResetEvent done = new ManualResetEvent(false);

		public void discoveredServices(List<Service> discoveredServicesList)
		{
			found = discoveredServicesList;
			done.Set();
		}

		public void Log(string message)
		{
			lock (lines)
				lines.Add(message);
		}

		public void SaveLog(string filename)
		{
		}

		/// <summary>
		/// Listens on a free loopback port and sends the greeting to each client that connects.
		/// </summary>
		private static int listen(string greeting)
		{
			// Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			new Thread(() =>
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					// greeting.Length works as a byte count only because ASCII gives one byte per
					// character.
					client.GetStream().Write(Encoding.ASCII.GetBytes(greeting), 0, greeting.Length);
				}
			}) { IsBackground = true }.Start();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		private static Service service(ServiceType type, int port)
		{
			Service s = new Service();
			s.serviceType = type;
			s.port = port;
			return s;
		}

		[Fact]
		public void OnlyAnsweringServicesAreFoundAndReported()
		{
			int vnc = listen("RFB 003.008\n");
			int notVNC = listen("SSH-2.0\n");
			// An empty greeting, so this service is found only because the connection succeeds.
			int alvoLin = listen("");
			TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
			closed.Start();
			int nothing = ((IPEndPoint)closed.LocalEndpoint).Port;
			// The port is stopped right after it is chosen, so nothing listens on it when it is
			// probed.
			closed.Stop();

			ServiceDiscoveryAgent agent = new ServiceDiscoveryAgent();
			agent.setDelegate(this);
			agent.discoverServices(new List<Service> {
				service(ServiceType.ServiceTypeVNC, vnc),
				service(ServiceType.ServiceTypeVNC, notVNC),
				service(ServiceType.ServiceTypeVNC, nothing),
				service(ServiceType.ServiceTypealvoLin, alvoLin) });

			Assert.True(done.WaitOne(10000));
			// Only the RFB server and the alvoLin server count; the SSH greeting and the closed
			// port are dropped.
			Assert.Equal(2, found.Count);
			Service foundVNC = found.Find(s => s.serviceType == ServiceType.ServiceTypeVNC);
			Assert.Equal(vnc, foundVNC.port);
			Assert.Equal("127.0.0.1", foundVNC.ip);
			Assert.Equal(alvoLin, found.Find(s => s.serviceType == ServiceType.ServiceTypealvoLin).port);
			Assert.Contains("RFB found", lines);
		}

		/// <summary>
		/// Many probes answer at about the same time. Every answer must be counted and kept, or
		/// the delegate is never called.
		/// </summary>
		[Fact]
		public void AnswersArrivingTogetherAreAllCounted()
		{
			int alvoLin = listen("");
			List<Service> services = new List<Service>();
			// Three hundred entries for one port, so all the probes connect at about the same
			// time.
			for (int i = 0; i < 300; i++)
				services.Add(service(ServiceType.ServiceTypealvoLin, alvoLin));

			ServiceDiscoveryAgent agent = new ServiceDiscoveryAgent();
			agent.setDelegate(this);
			for (int round = 0; round < 10; round++)
			{
				// The same agent and delegate are reused, so done is reset before each round;
				// otherwise WaitOne would return on the previous round's signal.
				done.Reset();
				agent.discoverServices(services);

				Assert.True(done.WaitOne(10000));
				Assert.Equal(300, found.Count);
			}
		}
	}
}
