/*
 * CategorySettings holds the read-only archived state of a category; CategoryForType leaves out
 * archived categories.
 */
using CALRIBEX.LANVARO.Model;
using CALRIBEX.LANVARO.Model.Attribute;

namespace CALRIBEX.LANVARO.Model.CMS
{
	public class CategorySettings
	{
		[PersistedState]
		[Availability(Availability.Readonly)]
		public virtual bool IsArchived { get; set; }

	}
}
