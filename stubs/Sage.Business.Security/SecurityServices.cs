// Stand-in for Sage.Business.Security, the suite's security service that holds its users.
using System.Collections;

namespace Sage.Business.Security
{
	/// <summary>
	/// Holds the suite's users, and the cached copy that the security manager reads
	/// </summary>
	public class SecurityServices
	{
		private static Hashtable _users = new Hashtable();
		private static Hashtable _cachedUsers;

		/// <summary>
		/// Adds a user, or changes a user's password (setup)
		/// </summary>
		public static void SetUser(string uid, string password)
		{
			lock (_users)
				_users[uid] = password;
		}

		/// <summary>
		/// The cached users, by user ID; loaded on first use
		/// </summary>
		public static Hashtable CachedUsers
		{
			get
			{
				if (_cachedUsers == null)
					ForceCacheRefresh();
				return _cachedUsers;
			}
		}

		/// <summary>
		/// Reloads the cached copy of the users
		/// </summary>
		public static void ForceCacheRefresh()
		{
			lock (_users)
				_cachedUsers = (Hashtable)_users.Clone();
		}
	}
}
