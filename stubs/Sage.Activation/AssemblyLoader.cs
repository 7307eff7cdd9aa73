// Stand-in for Sage.Activation, the router's assembly loader.
using System.IO;
using System.Reflection;

namespace Sage.Activation
{
	/// <summary>
	/// Loads the assembly of a message target
	/// </summary>
	public class AssemblyLoader
	{
		/// <summary>
		/// Loads the named assembly from the codebase folder when one is given, else by name
		/// </summary>
		public static Assembly Load(string assembly, string codebasePath)
		{
			if (codebasePath == null || codebasePath.Length == 0)
				return Assembly.Load(assembly);

			string path = Path.Combine(codebasePath, new AssemblyName(assembly).Name);
			return Assembly.LoadFrom(File.Exists(path + ".dll") ? path + ".dll" : path + ".exe");
		}
	}
}
