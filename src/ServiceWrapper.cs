using System.ServiceModel;
namespace KactusDiscovery
{
    /// <summary>
    /// Crea el canal WCF hacia el servidor de aplicaciones Kactus: net.tcp://{pStServidor}/{pStServicio},
    /// donde pStServidor es servidor:puerto y pStServicio el nombre del servicio.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string pStServidor, string pStServicio)
        {
            // Security is None on both ends; the server in stubs/KactusServer listens with the
            // same NetTcpBinding(SecurityMode.None).
            ChannelFactory<T> pFactory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + pStServidor + "/" + pStServicio));
            Channel = pFactory.CreateChannel();
        }
    }
}
