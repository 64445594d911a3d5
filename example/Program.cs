/*
 * Runs one library job, chosen by the first argument, and prints what it reads or sets. Each
 * branch builds its own library objects, so separate jobs share no state. The discover job hands
 * two services to a ServiceDiscoveryAgent, blocks until the delegate receives the results, then
 * prints them and saves the probes' log. The exit code is 0 for a completed job and 1 when the
 * usage text is shown instead, which also happens for discover with fewer than three arguments.
 */
namespace alvoLin
{
	using System;
	using System.Collections.Generic;
	using System.Threading;

	/// <summary>
	/// Runs one job of the library, chosen by the first argument, the way the program would.
	/// </summary>
	public class Program
	{
		private const string usage = "usage: Example.exe settings [username password remember(true|false)]\n"
			+ "       Example.exe autostart [on|off]\n"
			+ "       Example.exe identity\n"
			+ "       Example.exe discover logfile alvoLinPort [vncPort]\n"
			+ "       Example.exe metadata";

		/// <summary>
		/// Keeps the probes' log lines as a FormLogger and lets the program wait for the result.
		/// </summary>
		private class DiscoveryDelegate : FormLogger, IServiceDiscoveryDelegate
		{
			/// <summary>
			/// Assigned by the agent's callback before done is set, so it is filled once WaitOne
			/// returns.
			/// </summary>
			public List<Service> found;
			/// <summary>
			/// Starts unsignalled and is never reset, so this delegate serves one discovery run
			/// only.
			/// </summary>
			public ManualResetEvent done = new ManualResetEvent(false);

			public void discoveredServices(List<Service> discoveredServicesList)
			{
				found = discoveredServicesList;
				done.Set();
			}
		}

		public static int Main(string[] args)
		{
			// With no arguments the job is empty, matches no branch and falls through to the usage
			// text.
			string job = args.Length > 0 ? args[0] : "";

			if (job == "settings")
			{
				OptionsManager options = new OptionsManager();
				Console.WriteLine("first run: " + options.firstRun + ", first login: " + options.firstLogin + ", first connect: " + options.firstConnect);
				Console.WriteLine("username: " + options.username + ", password stored: " + (options.password != "") + ", remember: " + options.shouldRememberPassword);
				Console.WriteLine("VNC search port: " + options.vncSearchPort + ", unique ID: " + options.uniqueID);

				// Only exactly four arguments save; bool.Parse throws on anything but true or
				// false, in any letter case.
				if (args.Length == 4)
				{
					options.username = args[1];
					options.password = args[2];
					options.shouldRememberPassword = bool.Parse(args[3]);
					options.saveOptions();
					Console.WriteLine("saved");
				}
			}
			else if (job == "autostart")
			{
				OptionsManager options = new OptionsManager();

				// Any value other than "on" turns autostart off; with no value the current setting
				// is only printed.
				if (args.Length > 1)
					options.isAutoStart = args[1] == "on";

				Console.WriteLine("autostart: " + options.isAutoStart);
			}
			else if (job == "identity")
			{
				OptionsManager options = new OptionsManager();
				Console.WriteLine("host name: " + options.getHostName());
				Console.WriteLine("unique ID: " + options.uniqueID);
				Console.WriteLine("marketing ID: " + options.marketingID);
			}
			else if (job == "discover" && args.Length >= 3)
			{
				Service vnc = new Service();
				vnc.serviceType = ServiceType.ServiceTypeVNC;
				// Without a fourth argument the port comes from the service type's default.
				vnc.port = args.Length > 3 ? int.Parse(args[3]) : Service.getPortForServiceType(ServiceType.ServiceTypeVNC);
				Service alvoLinService = new Service();
				alvoLinService.serviceType = ServiceType.ServiceTypealvoLin;
				// int.Parse throws on a non-numeric port, so no probe starts.
				alvoLinService.port = int.Parse(args[2]);

				DiscoveryDelegate discovery = new DiscoveryDelegate();
				ServiceDiscoveryAgent agent = new ServiceDiscoveryAgent();
				agent.setDelegate(discovery);
				agent.discoverServices(new List<Service> { vnc, alvoLinService });
				// Waits with no timeout, so the program hangs if the agent never calls
				// discoveredServices.
				discovery.done.WaitOne();

				// The total is fixed at 2 because exactly two services were handed to the agent
				// above.
				Console.WriteLine("found " + discovery.found.Count + " of 2 services");
				foreach (Service s in discovery.found)
					Console.WriteLine(s.serviceType + " " + s.bonjourServiceName + " " + s.ip + ":" + s.port);

				// The log is saved only after the results are printed, so it holds the lines of
				// every probe.
				discovery.SaveLog(args[1]);
				Console.WriteLine("log saved to " + args[1]);
			}
			else if (job == "metadata")
			{
				AppMetadataManager metadata = AppMetadataManager.sharedAppMetadataManager;
				Console.WriteLine("app name: " + metadata.appName);
				Console.WriteLine("binary name: " + metadata.appBinaryName);
				Console.WriteLine("application ID: " + metadata.applicationId);
				Console.WriteLine("version: " + metadata.version);
			}
			else
			{
				Console.WriteLine(usage);
				return 1;
			}

			return 0;
		}
	}
}
