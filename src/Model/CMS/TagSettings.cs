/*
 * TagSettings holds one persisted boolean, ShowOnWebsite, stored inside each Tag through its
 * Settings property.
 */
using CALRIBEX.LANVARO.Model.Attribute;

namespace CALRIBEX.LANVARO.Model.CMS
{
	public class TagSettings
	{
		[PersistedState]
		public virtual bool ShowOnWebsite { get; set; }
	}
}
