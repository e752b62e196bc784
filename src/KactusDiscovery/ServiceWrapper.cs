using System.ServiceModel;

namespace KactusDiscovery
{
	/// <summary>
	/// Joins the library to its application server: each construction opens a new session channel
	/// over net.tcp to net.tcp://valueA/valueB, valueA being the server's host:port and valueB the
	/// service's name. The factory is released when its channel is closed or aborted.
	/// </summary>
	public class ServiceWrapper<T>
	{
		public T Channel { get; private set; }

		public ServiceWrapper(string valueA, string valueB)
		{
			var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
			Channel = factory.CreateChannel();
			((ICommunicationObject)Channel).Closed += delegate { factory.Abort(); };
		}
	}
}
