using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a session channel of contract T to the application server: pStDireccion is its
    /// address as host:port and pStServicio the service's name, reached at
    /// net.tcp://{pStDireccion}/{pStServicio}.
    /// </summary>
    public class ServiceWrapper<T>
    {
        #region Properties

        public T Channel { get; private set; }

        #endregion

        #region Constructors

        public ServiceWrapper(string pStDireccion, string pStServicio)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(), new EndpointAddress("net.tcp://" + pStDireccion + "/" + pStServicio));
            Channel = factory.CreateChannel();
        }

        #endregion
    }
}
