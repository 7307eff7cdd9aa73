// Stand-in for the Gold suite's tsGoldSuiteManager type library (a COM host program, not rebuilt).
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Interop.tsAuthInterfaces;
using Interop.tsDataConnection;
using Interop.tsFactoryManager;
using Interop.tsObjectFactory;

namespace Interop.tsGoldSuiteManager
{
	/// <summary>
	/// The suite manager, which is also the object factory
	/// </summary>
	public class SuiteManagerClass : MarshalByRefObject, IObjectFactory, Factory
	{
		private Hashtable _libraryKeys = new Hashtable();

		public IDataConnection DataConnection { get; set; }
		public object SecurityManager { get; private set; }
		public object FactoryManager { get; } = new FactoryManagerClass();
		public string DeveloperID { get; set; }

		/// <summary>
		/// The library keys as given, by library name
		/// </summary>
		public Hashtable LibraryKeys
		{
			get { return _libraryKeys; }
		}

		public void InitializeSecurity()
		{
			SecurityManager = new SecurityManagerClass();
		}

		#region IObjectFactory Members
		public void SetLibraryKey(string name, string key)
		{
			_libraryKeys[name] = key;
		}

		public void RemoveLibraryKey(string name)
		{
			_libraryKeys.Remove(name);
		}

		/// <summary>
		/// Creates the class registered under the CLSID
		/// </summary>
		public object CreateObjectEx(Guid clsid, Guid riid)
		{
			foreach (Type type in typeof(SuiteManagerClass).Assembly.GetTypes())
			{
				if (type.IsClass && type.GUID == clsid)
					return Activator.CreateInstance(type);
			}
			throw new COMException("Class not registered", unchecked((int)0x80040154));
		}
		#endregion
	}
}
