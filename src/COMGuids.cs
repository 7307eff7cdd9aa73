using System;
namespace Sage.GoldInterop
{
	/// <summary>
	/// this is the goldsuite guids for com use
	/// </summary>
	internal class COMGuids
	{

		//[ guid("00000000-0000-0000-C000-000000000046") ]
		private static Guid _IUnk_riid = new Guid("00000000-0000-0000-C000-000000000046");

		//[ guid("883992CB-8859-424C-BC1A-77509B400687") ]
		private static Guid _GoldSec_clsid = new Guid("883992CB-8859-424C-BC1A-77509B400687");

		//[ guid("6AD7CA27-5555-4902-B530-E9C920AE6EF8") ]
		private static Guid _GoldDataConnection_clsid = new Guid("6AD7CA27-5555-4902-B530-E9C920AE6EF8");

		//[ guid("D9B18ACF-5B8C-496B-9130-6FC69CC7E42D") ]
		private static Guid _GoldControlFile_clsid = new Guid("D9B18ACF-5B8C-496B-9130-6FC69CC7E42D");

		//[ guid("8D793357-23BF-4ab1-8326-810E83861A47") ]
		private static Guid _CoreDataConnection_clsid = new Guid("8D793357-23BF-4ab1-8326-810E83861A47");
		
		/// <summary>
		/// Guid that will get a IUnknown pointer
		/// </summary>
		public static Guid IUnknown_riid
		{
			get
			{
				// This is the standard COM IID of IUnknown, so CreateObjectEx returns the base
				// interface and callers cast it to the interface they need.
				return _IUnk_riid;
			}
		}

		/// <summary>
		/// Guid for the security object in the gold suite
		/// </summary>
		public static Guid GoldSecurity_clsid
		{
			get
			{
				return _GoldSec_clsid;
			}
		}

		/// <summary>
		/// Guid for the dataconnection object in the gold suite
		/// </summary>
		public static Guid GoldDataConnection_clsid
		{
			get
			{
				return _GoldDataConnection_clsid;
			}
		}

		/// <summary>
		/// Guid for the ControlFile object in the gold suite
		/// </summary>
		public static Guid GoldControlFile_clsid
		{
			get
			{
				return _GoldControlFile_clsid;
			}
		}

		/// <summary>
		/// Guid for the DataConnection in the core suite
		/// </summary>
		public static Guid CoreDataConnection_clsid
		{
			get
			{
				// TSCoreTargetFactory builds its data connection from this class ID instead of
				// GoldDataConnection_clsid. That is the only place the two connection class IDs
				// differ.
				return _CoreDataConnection_clsid;
			}
		}


	}
}
