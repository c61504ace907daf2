// Stand-in for the maker's channel helper, which can't be had: a real WCF client channel over
// net.tcp without security, to net.tcp://{pStServidor}/{pStServicio} (pStServidor is host:port,
// pStServicio the service).
using System.ServiceModel;

namespace KactusDiscovery
{

    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string pStServidor, string pStServicio)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + pStServidor + "/" + pStServicio));
            TiposConocidos.Aplicar(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }
    }

}
