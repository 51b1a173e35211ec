/*
 * PublishedContent is the abstract base for every publishable item. It holds a random seed, a
 * name, categorisation and publication settings. Create and update hooks reseed the item and make
 * sure a URL name exists, and create also marks the item Visible. URLs are built from a statically
 * shared site resolver and default host, so SetSiteInfoResolver must be called before GetUrl.
 * Flags are rebuilt by clearing them and calling the SetFlags hook that subclasses override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALRIBEX.LANVARO.API;
using CALRIBEX.LANVARO.CMS.Filter;
using CALRIBEX.LANVARO.CMS.Model.CMS;
using CALRIBEX.LANVARO.Model.Attribute;
using CALRIBEX.LANVARO.Model.CMS;

namespace CALRIBEX.LANVARO.Model.CMS
{
	[PersistedEntity]
	public abstract class PublishedContent : Entity, IPublishedContent, IUrlContainer, ITeaser, IArchivableEntity, IStatusContainer
	{
		/// <summary>
		/// These statics are shared by all instances and set through SetSiteInfoResolver and
		/// SetDefaultHost.
		/// </summary>
		private static ISiteInformationResolver _siteInformationResolver;
		private static string _defaultHost;

		[PersistedState]
		[Availability(Availability.Readonly)]
		public virtual int Seed { get; set; }

		[Required]
		[PersistedProperty(Length = 50)]
		[Searchable]
		[DefaultSortValue]
		public virtual string Name { get; set; }

		[PersistedState]
		[InsertPath]
		public virtual Categorisation Categorisation { get; set; }

		public abstract void SetContent(PublishedContentTeaser teaser, string host, IValueContainer container);

		/// <summary>
		/// Makes sure every item has a categorisation and a flag set, empties it, and lets the
		/// item's SetFlags override repopulate it through AddFlag before each item is saved.
		/// </summary>
		public static void UpdateFlags()
		{
			foreach (var item in EntityStore.Query<PublishedContent>())
			{
				if (item.Categorisation == null)
					item.Categorisation = new Categorisation();
				if (item.Categorisation.Flags == null)
					item.Categorisation.Flags = new HashSet<Flag>();
				item.Categorisation.Flags.Clear();
				item.SetFlags();
				EntityHelper.Save(item);
			}
		}

		protected virtual void AddFlag(string name)
		{
			if (Categorisation == null)
				Categorisation = new Categorisation();
			if (Categorisation.Flags == null)
				Categorisation.Flags = new HashSet<Flag>();
			// Names with no matching Flag are ignored. Because Flags is a set, adding the same
			// flag twice leaves one entry.
			var flag = Flag.Get(name);
			if (flag != null)
				Categorisation.Flags.Add(flag);
		}

		protected virtual void SetFlags()
		{
		}

		public static ISiteInformationResolver SiteInformationResolver
		{
			get { return _siteInformationResolver; }
		}

		public static void SetDefaultHost(string host)
		{
			_defaultHost = host;
		}

		public static void SetSiteInfoResolver(ISiteInformationResolver resolver)
		{
			_siteInformationResolver = resolver;
		}

		[PersistedState]
		[InsertPath]
		public virtual PublicationSettings PublicationSettings { get; set; }

		public virtual string GetUrl(string host)
		{
			// A null or empty host falls back to the host given to SetDefaultHost.
			if (string.IsNullOrEmpty(host))
				host = _defaultHost;

			string baseUrl = _siteInformationResolver.ResolveBaseUrl(this, host);

			if (string.IsNullOrEmpty(baseUrl))
				return null;

			// A URL is built only for visible content that has a category. With category Name
			// "news" and UrlName "my-item", the result is the base URL followed by
			// "news/my-item/", all lowercased.
			if (PublicationSettings != null && PublicationSettings.Status == PublicationStatus.Visible && Categorisation?.Category != null)
			{
				return string.Format("{0}{1}/{2}/", baseUrl, Categorisation.Category.Name, PublicationSettings.UrlName).ToLower();
			}
			return null;
		}

		/// <summary>
		/// An existing UrlName is never overwritten, so renaming the item keeps its URL stable.
		/// </summary>
		private void EnsureUrlNameSet()
		{
			if (PublicationSettings == null)
				PublicationSettings = new PublicationSettings();
			if (string.IsNullOrEmpty(PublicationSettings.UrlName))
			{
				PublicationSettings.UrlName = CMSHelper.RemoveSpecialCharacters(Name);
			}
		}

		/// <summary>
		/// Every new item gets a seed and a URL name and is forced to Visible, overriding any
		/// status set before creation.
		/// </summary>
		protected override void OnBeforeCreate()
		{
			SetSeed();
			base.OnBeforeCreate();

			EnsureUrlNameSet();

			if (PublicationSettings == null)
				PublicationSettings = new PublicationSettings();
			PublicationSettings.Status = PublicationStatus.Visible;
		}

		protected override void OnBeforeUpdate()
		{
			SetSeed();
			base.OnBeforeUpdate();
			EnsureUrlNameSet();
		}

		public virtual void SetSeed()
		{
			// Random.Next excludes the upper bound, so Seed ranges from 1 to 9999.
			var r = new Random(Guid.NewGuid().GetHashCode());
			Seed = r.Next(1, 10000);
		}


		/// <summary>
		/// The lookup spans all categories, so SingleOrDefault throws if two items share a UrlName.
		/// </summary>
		public static Guid? GetContentIDByName(string name)
		{
			return EntityStore.Query<PublishedContent>()
				.Where(i => i.PublicationSettings.UrlName == name)
				.Select(i => i.ID).SingleOrDefault();
		}

		public static Guid? GetContentIDBycategoryAndName(string category, string name)
		{
			var cat = Category.GetCategory(category);
			if (cat == null)
				return null;
			// Only visible items in the named category match, so archived or draft content is not
			// found by this lookup.
			return EntityStore.Query<PublishedContent>()
				.Where(i => i.PublicationSettings.Status == PublicationStatus.Visible && i.Categorisation.Category == cat && i.PublicationSettings.UrlName == name)
				.Select(i => i.ID).SingleOrDefault();
		}

		public virtual void Archive()
		{
			if (PublicationSettings == null)
				PublicationSettings = new PublicationSettings();
			PublicationSettings.Status = PublicationStatus.Archived;

			EntityHelper.Save(this);
		}

		public virtual bool IsArchived()
		{
			return PublicationSettings != null && PublicationSettings.Status == PublicationStatus.Archived;
		}

		/// <summary>
		/// Each publication status maps to a severity and a label. A status value outside the three
		/// handled ones throws.
		/// </summary>
		public virtual EntityStatus GetStatus()
		{
			if (PublicationSettings == null)
				return new EntityStatus(EntityStatus.StatusSeverity.Info, "unknown");

			switch (PublicationSettings.Status)
			{
				case PublicationStatus.Draft:
					return new EntityStatus(EntityStatus.StatusSeverity.Warning, "draft");
				case PublicationStatus.Visible:
					return new EntityStatus(EntityStatus.StatusSeverity.Success, "active");
				case PublicationStatus.Archived:
					return new EntityStatus(EntityStatus.StatusSeverity.Info, "archived");
				default:
					throw new NotImplementedException();
			}
		}
	}
}
