/*
 * Describes one network service and maps a service type to its default port and Bonjour type name.
 */
namespace alvoLin
{
	public class Service
	{
		public string name;
		public int port;
		public string ip;
		public ServiceType serviceType;

		public string bonjourServiceName
		{
			get
			{
				return getBonjourNameForServiceType(serviceType);
			}
		}

		public static int getPortForServiceType(ServiceType st)
		{
			if (st == ServiceType.ServiceTypeSSH)
			{
				return 22;
			}
			else if (st == ServiceType.ServiceTypeVNC)
			{
				return 5900;
			}
			else if (st == ServiceType.ServiceTypealvoLin)
			{
				// The alvoLin type has no fixed port, so it returns -1, the same value as unknown
				// types.
				return -1;
			}
			else
			{
				return -1;
			}
		}

		public static string getBonjourNameForServiceType(ServiceType st)
		{
			if (st == ServiceType.ServiceTypeSSH)
			{
				return "_ssh._tcp";
			}
			else if (st == ServiceType.ServiceTypeVNC)
			{
				return "_rfb._tcp";
			}
			else if (st == ServiceType.ServiceTypealvoLin)
			{
				return "_alvolin._tcp";
			}
			else
			{
				// Unknown types get an empty name.
				return "";
			}
		}
	}
}
