// Stand-in for Sage.Remoting, the router's .NET Remoting channel registrar.
using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Tcp;

namespace Sage.Remoting
{
	/// <summary>
	/// Registers client channels once a scheme
	/// </summary>
	public class CountedChannelRegistrar
	{
		private static object _lock = new object();

		/// <summary>
		/// Registers a client channel for the URI's scheme unless one is registered already
		/// </summary>
		public static void RegisterClient(string uri)
		{
			string scheme = new Uri(uri).Scheme;
			lock (_lock)
			{
				if (ChannelServices.GetChannel(scheme) == null)
				{
					if (scheme == "tcp")
						ChannelServices.RegisterChannel(new TcpClientChannel(), false);
					else
						ChannelServices.RegisterChannel(new HttpClientChannel(), false);
				}
			}
		}
	}
}
