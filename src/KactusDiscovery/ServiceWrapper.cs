namespace KIgRensavikBD.KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Opens a channel of contract T to the app server at net.tcp://{host}:{port}/{name of T}.
    /// The contract requires a session, which the TCP transport gives.
    /// </summary>
    public class ServiceWrapper<T>
    {
        private ChannelFactory<T> factory;

        public ServiceWrapper(string host, string port)
        {
            EndpointAddress address = new EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name);
            this.factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address);
        }

        public T Channel
        {
            get
            {
                return this.factory.CreateChannel();
            }
        }
    }
}
