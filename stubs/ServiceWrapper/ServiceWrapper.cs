// Stand-in for the maker's channel helper, which can't be had: a real WCF client channel over
// net.tcp without security, to net.tcp://{valueA}/{valueB} (valueA is host:port, valueB the service).
using System.ServiceModel;

namespace KactusDiscovery
{

    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            TiposConocidos.Aplicar(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }
    }

}
