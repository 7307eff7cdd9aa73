// Stand-in for Sage.Security: encodes keys as Base64 of their UTF-8 bytes.
using System;
using System.Text;

namespace Sage.Security
{
	/// <summary>
	/// Encodes key strings
	/// </summary>
	public class StringEncoder
	{
		public static string EncodeKey(string key)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(key));
		}
	}
}
