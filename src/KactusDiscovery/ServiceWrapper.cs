using System.ServiceModel;

namespace KactusDiscovery
{
	/// <summary>
	/// Joins the library to its application server: each construction opens a new session channel
	/// over net.tcp to net.tcp://serverAddress/serviceName, serverAddress being the server's host:port.
	/// The factory is released when its channel is closed or aborted.
	/// </summary>
	public class ServiceWrapper<T>
	{
		public T Channel { get; private set; }

		public ServiceWrapper(string serverAddress, string serviceName)
		{
			var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + serverAddress + "/" + serviceName));
			Channel = factory.CreateChannel();
			((ICommunicationObject)Channel).Closed += delegate { factory.Abort(); };
		}
	}
}
