// Stand-in for the Gold suite's tsFactoryManager type library (a COM host program, not rebuilt).
using System;
using Interop.tsObjectFactory;

namespace Interop.tsFactoryManager
{
	/// <summary>
	/// The suite's factory manager
	/// </summary>
	public class FactoryManagerClass : MarshalByRefObject, Factory
	{
	}

	/// <summary>
	/// Implemented by targets that take the factory manager
	/// </summary>
	public interface IRequireFactoryManager
	{
		void SetFactoryManager(Factory factoryManager);
	}
}
