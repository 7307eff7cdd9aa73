/*
 * Keeps the four suite objects a target factory hands it through the IRequire interfaces: the data
 * connection by property setter, the others by Set methods. Deriving from MarshalByRefObject lets
 * a served instance be reached through a proxy, so these setters and getters run on the one remote
 * object.
 */
using System;
using Interop.tsObjectFactory;
using Interop.tsAuthInterfaces;
using Interop.tsFactoryManager;
using Interop.tsDataConnection;

namespace Sage.GoldInterop.Example
{
	/// <summary>
	/// A message target that keeps what the factory hands it
	/// </summary>
	public class SampleTarget : MarshalByRefObject,
		IRequireDataConnection, IRequireObjectFactory, IRequireFactoryManager, IRequireSecurity
	{
		public IDataConnection DataConnection { get; set; }
		public Factory ObjectFactory { get; private set; }
		public Factory FactoryManager { get; private set; }
		public ISecurity SecurityManager { get; private set; }

		public void SetObjectFactory(Factory factory)
		{
			ObjectFactory = factory;
		}

		public void SetFactoryManager(Factory factoryManager)
		{
			FactoryManager = factoryManager;
		}

		public void SetSecurityManager(ISecurity securityManager)
		{
			SecurityManager = securityManager;
		}
	}
}
