/*
 * discoverServices returns void, so discovered services come back only through the
 * discoveredServices callback on the delegate set with setDelegate.
 */
using System.Collections.Generic;

namespace alvoLin
{
    public delegate string GetHostMacAddressDelegate();
    public delegate string GetRouterMacAddressDelegate();

    public interface IServiceDiscoveryDelegate
    {
        void discoveredServices(List<Service> discoveredServicesList);
    }

    public interface IServiceDiscoveryAgent
    {
        void setDelegate(IServiceDiscoveryDelegate del);
        void discoverServices(List<Service> services);
    }

}
