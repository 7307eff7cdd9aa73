using System;
using Sage.Messaging;
using Sage.Remoting;
using Sage.Activation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

// interfaces:
using Interop.tsGoldSuiteManager;
using Interop.tsObjectFactory;
using Interop.tsAuthInterfaces;
using Interop.tsFactoryManager;
using Interop.tsDataConnection;

namespace Sage.GoldInterop
{
	/// <summary>
	/// This is the shared base for gold-suite target factories. All instances share one suite
	/// manager and object factory, created on the first Create and released when the last instance
	/// is disposed.
	/// </summary>
	public class TSGoldTargetFactoryBasic : IMessageTargetFactory, IDisposable
	{
		#region Properties
		/// <summary>
		/// Allows access to the Security manager
		/// </summary>
		protected object SecurityManager
		{
			get
			{
				if (m_SuiteMgr == null)
					throw new ArgumentException(Strings.GoldTargetFactoryNotFullyInitialized);

				return m_SuiteMgr.SecurityManager;
			}
		}
		#endregion


		#region Members
		/// <summary>
		/// Allows derived classes to init security
		/// </summary>
		/// <param name="descNav"></param>
		protected virtual void InitializeSecurity(IMessageTypeDescriptorReader descNav)
		{
		}
		#endregion

		#region IMessageTargetFactory Members

		public TSGoldTargetFactoryBasic()
		{
			// This counts live instances so Dispose knows when the shared COM objects may be
			// released.
			Interlocked.Increment(ref m_Instances);
		}


		/// <summary>
		/// Called on client site to initiate the invocation of entry-point
		/// </summary>
		public object Create(IRoutingCatalogTarget catTarget, string msgTypeDescriptor, object msgData)
		{
			return DoCreate(catTarget, msgTypeDescriptor, msgData);
		}
		#endregion

		#region Gold Class Management

		// keep one copy of this around
		protected static SuiteManagerClass	m_SuiteMgr = null;
		protected static IObjectFactory m_ObjectFactory = null;
		// factory instances not yet disposed; the last one releases the shared copy
		private static int m_Instances = 0;
		private bool m_Disposed = false;


		#region IDisposable Members
		public void Dispose()
		{
			// This guard stops a repeated Dispose from decrementing the count on behalf of another
			// instance.
			if (m_Disposed)
				return;
			m_Disposed = true;
			// Only the last undisposed instance releases the shared objects. With three factories,
			// the third Dispose brings the count to zero.
			if (Interlocked.Decrement(ref m_Instances) > 0)
				return;
			if (m_SuiteMgr != null)
			{
				Marshal.ReleaseComObject(m_SuiteMgr);
				m_SuiteMgr = null;
			}
			if (m_ObjectFactory != null)
			{
				Marshal.ReleaseComObject(m_ObjectFactory);
				m_ObjectFactory = null;
			}
			GC.Collect();
		}
		#endregion


		protected virtual void InitializeConnection(IMessageTypeDescriptorReader descNav)
		{
			if (m_SuiteMgr == null || m_ObjectFactory == null)
				throw new ArgumentException(Strings.NotInitialized);
			if (descNav == null)
				throw new ArgumentException(Strings.NoMessageTypeDescriptor);

			// check to see if any dataconnection details are incoming on the descriptor for the DB I/O
			IMessageTypeDescriptorIterator iter = descNav.Select("//DataConnection");
			if (iter.MoveNext())
			{
				string uriConnection = iter.GetAttribute("URL");
				bool useNew = true;
				// The same URL reuses the existing object with a disconnect and reconnect. Only a
				// different URL builds a new connection object.
				if (m_SuiteMgr.DataConnection != null)
				{
					useNew = m_SuiteMgr.DataConnection.ConnectionString != uriConnection;
				}
				if (useNew)
				{
					Interop.tsDataConnection.IDataConnection connection;
					connection = (Interop.tsDataConnection.IDataConnection)m_ObjectFactory.CreateObjectEx(COMGuids.GoldDataConnection_clsid,COMGuids.IUnknown_riid);
					connection.Connect(uriConnection);
					m_SuiteMgr.DataConnection = connection;
				}
				else
				{
					m_SuiteMgr.DataConnection.Disconnect();
					m_SuiteMgr.DataConnection.Connect(uriConnection);
				}
			}
			else 
			{
				// no incoming connection string-- so close out if needed
				if (m_SuiteMgr.DataConnection != null)
					m_SuiteMgr.DataConnection.Disconnect();
			}
		}

		/// <summary>
		/// This runs only while no suite manager exists. Library keys are set on the object factory
		/// before the suite manager initializes security.
		/// </summary>
		protected virtual void InitFactory()
		{
			if (m_SuiteMgr == null)
			{
				m_SuiteMgr = new SuiteManagerClass();
				m_ObjectFactory = (IObjectFactory)m_SuiteMgr;
				/*
					*	register to object factory w/ libraries using com only
					*/
				m_ObjectFactory.SetLibraryKey(LibraryLicenses.SuiteMgr.Name,
					LibraryLicenses.SuiteMgr.License);
				m_ObjectFactory.SetLibraryKey(LibraryLicenses.DataConnection.Name,
					LibraryLicenses.DataConnection.License);
				m_SuiteMgr.InitializeSecurity();
			}
		}

		protected virtual object DoCreate(IRoutingCatalogTarget catTarget,
			string msgTypeDescriptor, object msgData)
		{
			object theReturn = null;
			GoldTargetLicense gl = null;
			try
			{
				MessageTypeDescriptorReader desc =
					new MessageTypeDescriptorReader(msgTypeDescriptor);

				// The order matters: the shared factory must exist before the connection and
				// license use it, and the license is set before security and object creation.
				InitFactory();
				InitializeConnection(desc);

				// need a gold license right here to run code
				gl = new GoldTargetLicense(desc);
				gl.SetLicense(m_ObjectFactory);

				/*
					*	allow derivations to init security
					*/
				InitializeSecurity(desc);
				/*
					*	based on execution environment
					*	delay assembly load til create time
					*	other setup steps are required based on environment
					*	
					*/
				if (catTarget.ExecutionEnvironment == "managed")
				{
					theReturn = CreateManagedObject(catTarget);
					// Assembly.CreateInstance returns null for an unknown type name; that null is
					// returned without initialization.
					if (theReturn != null)
						DoInitializeManagedObject(theReturn);
				}
				else
				{
					theReturn = CreateUnmanagedObject(catTarget);
				}
			}
			finally
			{
				// The library key is removed after every call, even on failure, so each Create
				// must carry its own license.
				if (gl != null)
					gl.RevokeLicense(m_ObjectFactory);
			}

			return theReturn;
		}

		private object CreateUnmanagedObject(IRoutingCatalogTarget catTarget)
		{
			object theReturn = null;
			/*
				*	note, since CreateObjectEx can only instantiate local objects
				*	we don't deal with proxy issues here.
				*	comtypes must work locally only
				*/
			Type comObj = Type.GetTypeFromProgID(catTarget.QualifiedTypeName);
			// An unknown ProgID yields null rather than an exception, and null is returned.
			if (comObj != null)
				theReturn = m_ObjectFactory.CreateObjectEx(comObj.GUID,COMGuids.IUnknown_riid);

			return theReturn;
		}

		private object CreateManagedObject(IRoutingCatalogTarget catTarget)
		{
			// The as-cast gives null unless catTarget is a RoutingCatalogTarget.
			Assembly theAssembly = ProbeForAssembly(catTarget as RoutingCatalogTarget);

			if (catTarget.Location == "local")
			{
				return theAssembly.CreateInstance(catTarget.QualifiedTypeName);
			}

			// Non-local targets get a remoting proxy to the URI. The client channel is registered
			// before the proxy is requested.
			CountedChannelRegistrar.RegisterClient(catTarget.URI);
			Type t = theAssembly.GetType(catTarget.QualifiedTypeName);
			return Activator.GetObject(t, catTarget.URI);
		}

		/// <summary>
		/// Allows standard set of initialization of any managed objects this factory creates
		/// </summary>
		/// <param name="theObject"></param>
		protected virtual void DoInitializeManagedObject(object theObject)
		{
			// Objects opt in through the IRequire interfaces to receive the shared connection,
			// object factory and factory manager.
			if (theObject == null)
				throw new ArgumentNullException("theObject", Strings.MustProvideANonNullObject);
		
			// inform about datacon
			if (theObject is IRequireDataConnection)
				((IRequireDataConnection)theObject).DataConnection = m_SuiteMgr.DataConnection;
			// inform about object factory
			if (theObject is IRequireObjectFactory)
				((IRequireObjectFactory)theObject).SetObjectFactory((Factory)m_ObjectFactory);
			// inform about factory manager
			if (theObject is IRequireFactoryManager)
				((IRequireFactoryManager)theObject).SetFactoryManager((Factory)m_SuiteMgr.FactoryManager);
		}


		private Assembly ProbeForAssembly(RoutingCatalogTarget catTarget)
		{
			return AssemblyLoader.Load(catTarget.Assembly, catTarget.ExpandedCodebasePath);
		}

		#endregion

	}
}
