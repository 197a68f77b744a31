using System.ServiceModel;
namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string servidor, string servicio)
        {
            // Unsecured net.tcp address; servidor carries any port, e.g. localhost:8523.
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + servidor + "/" + servicio));
            this.Channel = factory.CreateChannel();
        }
        public T Channel { get; private set; }
    }
}
