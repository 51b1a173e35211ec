/*
 * Flag is a persisted, named marker that published content holds in its categorisation flag set.
 * Get looks a flag up by name and returns the first match or null, so duplicate names are
 * tolerated. Deleting a flag first removes it from every content item that references it.
 */
using System.Collections.Generic;
using System.Linq;
using CALRIBEX.LANVARO.Model;
using CALRIBEX.LANVARO.Model.Attribute;
using CALRIBEX.LANVARO.Model.CMS;

namespace CALRIBEX.LANVARO.CMS.Model.CMS
{
	[PersistedEntity]
	[SettingsItem("CMS", "Flags")]
	[Artwork("flag")]
	public class Flag : Entity
	{
		[PersistedState]
		[Searchable]
		[DefaultSortValue]
		[Required]
		public virtual string Name { get; set; }

		public static Flag Get(string name)
		{
			return EntityStore.Query<Flag>().Where(i => i.Name == name).FirstOrDefault();
		}

		public virtual IQueryable<PublishedContent> Items
		{
			get { return EntityStore.Query<PublishedContent>().Where(i => i.Categorisation.Flags.Any(j => j.ID == ID)); }
		}

		protected override void OnBeforeDelete()
		{
			// Each referencing item is saved on its own before the base delete runs, so no content
			// keeps a link to the removed flag.
			foreach (PublishedContent item in Items)
			{
				item.Categorisation.Flags.Remove(this);
				EntityHelper.Save(item);
			}
			base.OnBeforeDelete();
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
