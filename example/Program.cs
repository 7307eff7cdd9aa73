using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using Sage.Messaging;
using Sage.Business.Security;

namespace Sage.GoldInterop.Example
{
	/// <summary>
	/// Does the router's part: creates a SampleTarget through a target factory and shows what it was handed
	/// </summary>
	public class Program
	{
		/// <summary>
		/// gold|core DESCRIPTOR.xml [tcp://127.0.0.1:PORT/NAME] [USER:PASSWORD ...]
		/// </summary>
		public static int Main(string[] args)
		{
			if (args.Length < 2 || (args[0] != "gold" && args[0] != "core"))
			{
				Console.Error.WriteLine("usage: gold|core DESCRIPTOR.xml [tcp://127.0.0.1:PORT/NAME] [USER:PASSWORD ...]");
				return 2;
			}
			try
			{
				string uri = null;
				for (int i = 2; i < args.Length; i++)
				{
					if (args[i].StartsWith("tcp://"))
						uri = args[i];
					else
					{
						// Splits at the first colon, so "bob:a:b" gives user bob and password
						// "a:b"; an argument without a colon makes Substring throw, which ends in
						// exit code 1.
						int colon = args[i].IndexOf(':');
						SecurityServices.SetUser(args[i].Substring(0, colon), args[i].Substring(colon + 1));
					}
				}
				if (uri != null)
					Serve(uri);

				IMessageTargetFactory factory;
				if (args[0] == "gold")
					factory = new TSGoldTargetFactory();
				else
					factory = new TSCoreTargetFactory();
				SampleTarget target = (SampleTarget)factory.Create(CatalogTarget(uri), File.ReadAllText(args[1]), null);

				Console.WriteLine("data connection: " + (target.DataConnection == null ? "none" : target.DataConnection.ConnectionString));
				Console.WriteLine("object factory: " + (target.ObjectFactory != null));
				Console.WriteLine("factory manager: " + (target.FactoryManager != null));
				Console.WriteLine("security manager: " + (target.SecurityManager != null));
				return 0;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message);
				return 1;
			}
		}

		/// <summary>
		/// The catalog entry of the SampleTarget: local, or remote at the URI
		/// </summary>
		public static RoutingCatalogTarget CatalogTarget(string uri)
		{
			RoutingCatalogTarget target = new RoutingCatalogTarget();
			target.ExecutionEnvironment = "managed";
			target.Location = uri == null ? "local" : "remote";
			target.URI = uri;
			target.QualifiedTypeName = typeof(SampleTarget).FullName;
			target.Assembly = typeof(SampleTarget).Assembly.FullName;
			target.Codebase = Path.GetDirectoryName(typeof(SampleTarget).Assembly.Location);
			return target;
		}

		/// <summary>
		/// Serves the SampleTarget over .NET Remoting TCP at the URI's host, port and name
		/// </summary>
		public static void Serve(string uri)
		{
			Uri at = new Uri(uri);
			IDictionary properties = new Hashtable();
			properties["port"] = at.Port;
			properties["bindTo"] = at.Host;
			BinaryServerFormatterSinkProvider server = new BinaryServerFormatterSinkProvider();
			// Full filter level lets incoming calls carry object references, such as the suite
			// objects handed to the target's setters, which the default Low level refuses.
			server.TypeFilterLevel = TypeFilterLevel.Full;
			ChannelServices.RegisterChannel(new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), server), false);
			// Singleton mode means every caller of this URI reaches one shared SampleTarget.
			RemotingConfiguration.RegisterWellKnownServiceType(typeof(SampleTarget), at.AbsolutePath.TrimStart('/'), WellKnownObjectMode.Singleton);
		}
	}
}
