using Sage.Messaging;
using Interop.tsObjectFactory;

namespace Sage.GoldInterop
{
	/// <summary>
	/// Summary description for TSGoldLicense.
	/// </summary>
	internal class GoldTargetLicense
	{
		private string _libName;
		private string _license;
		private string _devId;
		private bool _validLibLicense;
		private bool _validDevId;

		#region Ctors
		private GoldTargetLicense()
		{}

		/// <summary>
		/// Will create an object based on data in the descriptor
		/// </summary>
		/// <param name="nav_desc"></param>
		public GoldTargetLicense(IMessageTypeDescriptorReader nav_desc)
		{
			// A LibraryLicense element takes precedence. When one is present, DevID is never read,
			// so an empty Name fails the check below even if a DevID exists.
			IMessageTypeDescriptorIterator iter = nav_desc.Select("//LibraryLicense");
			if (iter.MoveNext())
			{
				_libName = iter.GetAttribute("Name");
				_license = iter.GetAttribute("ID");

				_validLibLicense = (_libName != null && _libName.Length > 0);
			}
			else
			{
				iter = nav_desc.Select("//DevID");
				if(iter.MoveNext())
				{
					_devId = iter.Value;
					_validDevId = (_devId != null && _devId.Length>0);
				}
			}
			// At most one flag can be true, so SetLicense and RevokeLicense always act on a single
			// source.
			if (!_validLibLicense && !_validDevId)
				throw new MessageTargetInvokeException(Strings.GoldTargetFactoryMustReceiveValidLibraryNameAndID);
		}
		#endregion


		/// <summary>
		/// Will set the Licensed configuration into the object factory
		/// </summary>
		/// <param name="obj_factory"></param>
		public void SetLicense(IObjectFactory obj_factory)
		{
			if (_validLibLicense)
				obj_factory.SetLibraryKey(_libName,_license);
			else if (_validDevId)
			{
				obj_factory.DeveloperID = _devId;
			}
		}

		/// <summary>
		/// Will remove the initialized library config of this object
		/// </summary>
		/// <param name="obj_factory"></param>
		public void RevokeLicense(IObjectFactory obj_factory)
		{
			// A developer ID is not cleared here and stays on the shared object factory after the
			// call.
			if (_validLibLicense)
				obj_factory.RemoveLibraryKey(_libName);
		}

	}
}
