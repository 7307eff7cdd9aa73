// Stand-in for the Gold suite's tsAuthInterfaces type library (a COM host program, not rebuilt).
using System;
using System.Collections;
using Sage.Business.Security;
using Sage.Security;

namespace Interop.tsAuthInterfaces
{
	/// <summary>
	/// Result of a login
	/// </summary>
	public enum eLResult
	{
		eLSuccess,
		eLInvalidPassword,
		eLInvalidUserId
	}

	/// <summary>
	/// The suite's security manager
	/// </summary>
	public interface ISecurity
	{
		bool IsSecurityEnabled();
		eLResult Login(string uid, string password);
	}

	/// <summary>
	/// Checks logins against the cached users of the security service
	/// </summary>
	public class SecurityManagerClass : MarshalByRefObject, ISecurity
	{
		/// <summary>
		/// Enabled when the suite has users
		/// </summary>
		public bool IsSecurityEnabled()
		{
			return SecurityServices.CachedUsers.Count > 0;
		}

		/// <summary>
		/// Compares the encoded uid and password with the encoded cached users
		/// </summary>
		public eLResult Login(string uid, string password)
		{
			foreach (DictionaryEntry user in SecurityServices.CachedUsers)
			{
				if (StringEncoder.EncodeKey((string)user.Key) == uid)
					return StringEncoder.EncodeKey((string)user.Value) == password ? eLResult.eLSuccess : eLResult.eLInvalidPassword;
			}
			return eLResult.eLInvalidUserId;
		}
	}

	/// <summary>
	/// Implemented by targets that take the security manager
	/// </summary>
	public interface IRequireSecurity
	{
		void SetSecurityManager(ISecurity securityManager);
	}
}
