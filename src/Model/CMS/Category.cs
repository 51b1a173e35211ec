/*
 * Category is a labelled, typed node in a two-level category tree. Its Name is derived from Label
 * when empty, and PublishedContent.GetUrl uses that Name as a URL segment. Type ties a category to
 * a content type, and CategoryForType filters on it.
 */
using System;
using System.Linq;
using CALRIBEX.LANVARO.Model.Attribute;
using CALRIBEX.LANVARO.Model.CMS;

namespace CALRIBEX.LANVARO.Model.CMS
{
	[PersistedEntity]
	[SettingsItem("CMS", "Category")]
	[Artwork("category")]
	public class Category : Entity, ITree
	{
		[PersistedState]
		[Searchable]
		[DefaultSortValue]
		[Availability(Availability.None)]
		public virtual string Name { get; set; }

		[PersistedState]
		[Searchable]
		[DefaultSortValue]
		[Required]
		public virtual string Label { get; set; }

		[PersistedState]
		[InsertPath]
		public virtual CategorySettings Settings { get; set; }

		[PersistedState]
		[PropertyContext("type", "CMS.PublishedContent")]
		[Required]
		public virtual string Type { get; set; }

        /// <summary>
        /// Gives every published content item a fresh random seed and saves each one separately.
        /// </summary>
        [ModelMethod]
        public static void SetSeeds()
        {
            foreach (var item in EntityStore.Query<PublishedContent>())
            {
                item.SetSeed();
                EntityHelper.Save(item);
            }
        }

		public static Category GetCategory(string name)
		{
			return EntityStore.Query<Category>().Where(i => i.Name == name).SingleOrDefault();
		}

		public override string ToString()
		{
			return Label;
		}

        /// <summary>
        /// Name is filled from Label on creation and again on every save while it is empty. A Label
        /// of "Fish &amp; Chips" yields the Name "fish-en-chips".
        /// </summary>
        public override void OnCreating()
        {
            if (string.IsNullOrEmpty(Name))
                Name = CMSHelper.RemoveSpecialCharacters(Label);
        }

        protected override void OnSaving(UpdateChangeContext context)
        {
            base.OnSaving(context);

            if (string.IsNullOrEmpty(Name))
                Name = CMSHelper.RemoveSpecialCharacters(Label);
        }

		/// <summary>
		/// Returns null for a root node, for a category with no hierarchy, or for one with no
		/// parent set.
		/// </summary>
		public virtual Guid? GetParentID()
		{
			if (Hierarchy != null && !Hierarchy.IsRootNode && Hierarchy.Parent != null)
			{
				return Hierarchy.Parent.ID;
			}

			return null;
		}

		[PersistedState]
		[InsertPath]
		public virtual CategoryHierarchy Hierarchy { get; set; }
	}
}
