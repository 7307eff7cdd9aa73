using System;
using Sage.Messaging;

using Interop.tsGoldSuiteManager;
using Interop.tsObjectFactory;
using Interop.tsAuthInterfaces;
using Interop.tsFactoryManager;
using Interop.tsDataConnection;

namespace Sage.GoldInterop
{
	/// <summary>
	/// Summary description for TSCoreTargetFactory.
	/// </summary>
	public class TSCoreTargetFactory : TSGoldTargetFactoryBasic
	{
		#region Ctors
		public TSCoreTargetFactory()
		{
		}
		#endregion


		/// <summary>
		/// Core targets skip the descriptor's Security element and the IsSecurityEnabled check that
		/// TSGoldTargetFactory enforces.
		/// </summary>
		protected override void InitializeSecurity(IMessageTypeDescriptorReader descNav)
		{
			// do nothing
			return;
		}

		protected override void InitializeConnection(IMessageTypeDescriptorReader descNav)
		{
			if (m_SuiteMgr == null || m_ObjectFactory == null)
				throw new ArgumentException(Strings.NotInitialized);
			if (descNav == null)
				throw new ArgumentException(Strings.NoMessageTypeDescriptor);

			// check to see if any dataconnection details are incoming on the descriptor for the DB I/O
			IMessageTypeDescriptorIterator iter = descNav.Select("//DataConnection");
			// Unlike the base class, this creates a new connection on every call, even for an
			// unchanged URL. The previous connection is replaced without Disconnect.
			if (iter.MoveNext())
			{
				string uriConnection = iter.GetAttribute("URL");
				// create this object directly as a core object
				Interop.tsDataConnection.IDataConnection connection;
				connection = (Interop.tsDataConnection.IDataConnection)m_ObjectFactory.CreateObjectEx(COMGuids.CoreDataConnection_clsid,COMGuids.IUnknown_riid);
				connection.Connect(uriConnection);
				m_SuiteMgr.DataConnection = connection;
			}
			else 
			{
				// no incoming connection string-- so close out if needed
				if (m_SuiteMgr.DataConnection != null)
					m_SuiteMgr.DataConnection.Disconnect();
			}
		}

	}
}
