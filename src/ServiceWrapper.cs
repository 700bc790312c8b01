using System.ServiceModel;
namespace KactusDiscovery
{
    /// <summary>
    /// Crea el canal WCF hacia el servidor de aplicaciones Kactus: net.tcp://{valueA}/{valueB},
    /// donde valueA es servidor:puerto y valueB el nombre del servicio.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> pFactory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = pFactory.CreateChannel();
        }
    }
}
