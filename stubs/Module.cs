// Stand-in of the LANVARO host framework: the module base, and the host's hierarchy module.
using CALRIBEX.LANVARO.Mapping;

namespace CALRIBEX.LANVARO.Module
{
	public abstract class Module
	{
		public abstract void Apply(ApplicationMappingConfiguration mapping);
	}
}

namespace CALRIBEX.LANVARO.Module.Hierarchy
{
	/// <summary>
	/// The host's module for tree data; in the stand-in it registers nothing.
	/// </summary>
	public class HierarchialDataModule : CALRIBEX.LANVARO.Module.Module
	{
		public override void Apply(ApplicationMappingConfiguration mapping)
		{
		}
	}
}
