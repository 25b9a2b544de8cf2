using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Makes a channel of contract T to the application server at net.tcp://server:port/{name of T}.
    /// The binding is NetTcp because the contract requires a session; each new channel is a new
    /// session.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string server, string port)
        {
            EndpointAddress address = new EndpointAddress("net.tcp://" + server + ":" + port + "/" + typeof(T).Name);
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }
    }
}
