// Stand-in for the Gold suite's tsObjectFactory type library (a COM host program, not rebuilt).
using System;

namespace Interop.tsObjectFactory
{
	/// <summary>
	/// A factory of the suite
	/// </summary>
	public interface Factory
	{
	}

	/// <summary>
	/// Holds the library keys and creates the suite's objects
	/// </summary>
	public interface IObjectFactory
	{
		void SetLibraryKey(string name, string key);
		void RemoveLibraryKey(string name);
		string DeveloperID { get; set; }
		object CreateObjectEx(Guid clsid, Guid riid);
	}

	/// <summary>
	/// Implemented by targets that take the object factory
	/// </summary>
	public interface IRequireObjectFactory
	{
		void SetObjectFactory(Factory factory);
	}
}
