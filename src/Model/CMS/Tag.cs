/*
 * Tag is a named label that content items list in their categorisation. Items queries the content
 * that carries it, and deleting a tag first detaches it from all of them.
 */
using System.Collections.Generic;
using System.Linq;
using CALRIBEX.LANVARO.Model.Attribute;

namespace CALRIBEX.LANVARO.Model.CMS
{
	[PersistedEntity]
	[SettingsItem("CMS", "Tag")]
	[Artwork("tag")]
	public class Tag : Entity
	{
		[PersistedState]
		[Searchable]
		[DefaultSortValue]
		[Required]
		public virtual string Name { get; set; }

		[PersistedState]
		[InsertPath]
		public virtual TagSettings Settings { get; set; }

		public override string ToString()
		{
			return Name;
		}

		public virtual IQueryable<PublishedContent> Items
		{
			get
			{
				return EntityStore.Query<PublishedContent>().Where(i => i.Categorisation.Tags.Any(j => j.ID == ID));
			}
		}

		protected override void OnBeforeDelete()
		{
			// Each item is saved after the tag is removed from it, and only then does the base
			// delete run.
			foreach (PublishedContent item in Items)
			{
				item.Categorisation.Tags.Remove(this);
				EntityHelper.Save(item);
			}
			base.OnBeforeDelete();
		}
	}
}
