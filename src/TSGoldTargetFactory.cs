using Sage.Messaging;
using Interop.tsAuthInterfaces;

namespace Sage.GoldInterop
{
	/// <summary>
	/// Summary description for TSGoldTargetFactory.
	/// </summary>
	public class TSGoldTargetFactory : TSGoldTargetFactoryBasic
	{
		#region Ctors
		public TSGoldTargetFactory()
		{
		}
		#endregion

		#region Security Eval
		/// <summary>
		/// These hold the credentials of the last successful login, so Login can skip the call when
		/// the same pair arrives again.
		/// </summary>
		private string	_userID, _password;
		#endregion

		protected override void InitializeSecurity(IMessageTypeDescriptorReader descNav)
		{
			if (descNav == null)
				throw new System.ArgumentException("No MessageTypeDescriptor");

			if (SecurityManager == null)
				throw new System.Exception(Strings.SecurityManagerDidNotGetInitialized);

			IMessageTypeDescriptorIterator iter = descNav.Select("//Security");
			if (iter.MoveNext())
			{
				string uid = iter.GetAttribute("UID");
				string password = iter.GetAttribute("Password");

				string strIsEncrypted = iter.GetAttribute("Encrypted");
				// Any value other than exactly "true" (case-sensitive) is treated as plain text,
				// which Login encodes before sending.
				bool encrypted = strIsEncrypted == "true";

				// param to force a cache refresh from the SS
				// (useful if there are any changes detected after the first load)
				if (iter.GetAttribute("RefreshCache") == "true")
				{
					// Clearing the stored pair makes Login call the security manager even when the
					// credentials are unchanged.
					_userID = null;
					_password = null;
					Sage.Business.Security.SecurityServices.ForceCacheRefresh();
				}

				// Login throws on a rejected login, so the pair is only stored after success.
				if (Login(uid,password, encrypted))
				{
					_userID = uid;
					_password = password;
				}
			}
			else
			{
				// rule: if security IS enabled and we don't pass security, bomb!
				if (((ISecurity)SecurityManager).IsSecurityEnabled())
					throw new System.ArgumentException(Strings.SecurityIsEnabledYouMustProvideUidAndPassword);
			}
		}

		/// <summary>
		/// Will have security log the user in
		/// </summary>
		/// <param name="uid"></param>
		/// <param name="password"></param>
		private bool Login(string uid, string password, bool encrypted)
		{
			bool theReturn = false;
			if (SecurityManager != null)
			{
				ISecurity sec = (ISecurity)this.SecurityManager;
				if (sec.IsSecurityEnabled())
				{
					// This compares the raw descriptor values, so the same user sent once
					// encrypted and once plain counts as a change.
					if ((uid != _userID) || (password != _password))
					{
						eLResult ret = eLResult.eLInvalidPassword;
						string loginUid, loginPassword;

						if (!encrypted)
						{
							loginUid = Sage.Security.StringEncoder.EncodeKey(uid);
							loginPassword = Sage.Security.StringEncoder.EncodeKey(password);
						}
						else
						{
							loginUid = uid;
							loginPassword = password;
						}

						ret = sec.Login(loginUid, loginPassword);
						if (ret != eLResult.eLSuccess)
						{
							string strErr = Strings.LoginFailure;
							if (ret == eLResult.eLInvalidPassword)
								strErr += Strings.InvalidPassword;
							else if (ret == eLResult.eLInvalidUserId)
								strErr += Strings.InvalidUserID;
							else
								strErr += Strings.Unknown;
							// A failed login surfaces as an exception rather than a false return.
							throw new System.ApplicationException(strErr);
						}
						// login suceeded:
						theReturn = true;
					}
					else
					{
						// wasn't required
						theReturn = true;
					}
				}
				else
				{
					// security is not enabled
					theReturn = true;
				}
			}
			return theReturn;
		}

		protected override void DoInitializeManagedObject(object theObject)
		{
			// The base call runs first, so the connection, object factory and factory manager are
			// set before the security manager.
			base.DoInitializeManagedObject (theObject);

			// inform about securityMgr
			if (theObject is IRequireSecurity && this.SecurityManager != null)
				((IRequireSecurity)theObject).SetSecurityManager(
					(ISecurity)SecurityManager);// passing as "this" might be interpreted as a transparent proxy!
		}

	}
}
