namespace Sage.GoldInterop
{
	/// <summary>
	/// A little guy to hold my library name and keys
	/// </summary>
	internal class LibLicense
	{
		private string _name;
		private string _license;

		/// <summary>
		/// This is an immutable name and key pair, passed unchanged to SetLibraryKey.
		/// </summary>
		public LibLicense(string libName, string libLicense)
		{
			_name = libName;
			_license = libLicense;
		}

		public string Name
		{
			get { return _name; }
		}
		public string License
		{
			get { return _license;}
		}
	}


	/// <summary>
	/// Library names and keys registered with the object factory
	/// </summary>
	internal class LibraryLicenses
	{
		/// <summary>
		/// InitFactory registers SuiteMgr and DataConnection once, when the shared suite manager is
		/// first created.
		/// </summary>
		private static LibLicense _SuiteMgr = new LibLicense("TSGoldSuite","<SUITE_LIBRARY_KEY>");
		private static LibLicense _DataConnection = new LibLicense("tsGoldDataConnection","<DATA_CONNECTION_LIBRARY_KEY>");
		private static LibLicense _ControlFile = new LibLicense("TSGoldCtrl","<CONTROL_FILE_LIBRARY_KEY>");


		public static LibLicense SuiteMgr
		{
			get {return _SuiteMgr;}
		}
		public static LibLicense DataConnection
		{
			get {return _DataConnection;}
		}
		public static LibLicense ControlFile
		{
			get {return _ControlFile;}
		}
	}
}
