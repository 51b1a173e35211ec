/*
 * Categorisation holds the category, tags and flags of one content item. It answers name lookups
 * for tags and flags, comparing names case-insensitively with the invariant culture.
 */
using System.Collections.Generic;
using System.Linq;
using CALRIBEX.LANVARO.CMS.Model.CMS;
using CALRIBEX.LANVARO.Model.Attribute;

namespace CALRIBEX.LANVARO.Model.CMS
{
	public class Categorisation
	{
		[PersistedState]
		[Required]
		[Filter(typeof(CategoryForType))]
		[QuickFilter]
		public virtual Category Category { get; set; }

		[PersistedState]
		[PropertyContext("quick-select")]
		[QuickFilter]
		public virtual IList<Tag> Tags { get; set; }

		[PersistedState]
		[PropertyContext("quick-select")]
		[Availability(Availability.None)]
		public virtual ISet<Flag> Flags { get; set; }

		public virtual bool HasTag(string name)
		{
			// A null collection means the item has no tags, so the method returns false rather
			// than throwing.
			if (Tags == null)
				return false;
			return Tags.Where(i => string.Equals(i.Name, name, System.StringComparison.InvariantCultureIgnoreCase)).Count() > 0;
		}

		public virtual bool HasFlag(string name)
		{
			if (Flags == null)
				return false;
			return Flags.Where(i => string.Equals(i.Name, name, System.StringComparison.InvariantCultureIgnoreCase)).Count() > 0;
		}
	}
}
