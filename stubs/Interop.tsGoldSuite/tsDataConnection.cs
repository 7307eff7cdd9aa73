// Stand-in for the Gold suite's tsDataConnection type library (a COM host program, not rebuilt).
using System;
using System.Runtime.InteropServices;

namespace Interop.tsDataConnection
{
	/// <summary>
	/// A connection to the suite's data
	/// </summary>
	public interface IDataConnection
	{
		void Connect(string url);
		void Disconnect();
		string ConnectionString { get; }
	}

	/// <summary>
	/// The gold data connection; records its URL and whether it is connected
	/// </summary>
	[Guid("6AD7CA27-5555-4902-B530-E9C920AE6EF8")]
	public class DataConnectionClass : MarshalByRefObject, IDataConnection
	{
		public string ConnectionString { get; private set; }
		public bool Connected { get; private set; }

		public void Connect(string url)
		{
			ConnectionString = url;
			Connected = true;
		}

		public void Disconnect()
		{
			Connected = false;
		}
	}

	/// <summary>
	/// The core data connection
	/// </summary>
	[Guid("8D793357-23BF-4ab1-8326-810E83861A47")]
	public class CoreDataConnectionClass : DataConnectionClass
	{
	}

	/// <summary>
	/// Implemented by targets that take the data connection
	/// </summary>
	public interface IRequireDataConnection
	{
		IDataConnection DataConnection { set; }
	}
}
