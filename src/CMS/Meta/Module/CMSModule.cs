/*
 * Registers the CMS module's pieces with the mapping configuration: the hierarchical data module,
 * the title translation type, and the collection and published content entity types.
 */
using CALRIBEX.LANVARO.CMS.Model.CMS;
using CALRIBEX.LANVARO.Mapping;
using CALRIBEX.LANVARO.Meta.Resources;
using CALRIBEX.LANVARO.Module;
using CALRIBEX.LANVARO.Module.Hierarchy;
using CALRIBEX.LANVARO.Model.CMS;
using CALRIBEX.LANVARO.Text;

namespace CALRIBEX.LANVARO.CMS.Meta.Module 
{
	public class CMSModule : CALRIBEX.LANVARO.Module.Module
	{
		public override void Apply(ApplicationMappingConfiguration mapping)
		{
			mapping.Modules.RegisterModule<HierarchialDataModule>();
			mapping.Model.RegisterTitleTranslation<TitleTranslation>();
			mapping.Model.RegisterType<PublishedContentCollection>();
			mapping.Model.RegisterType<PublishedContent>();
        }
	}
}
