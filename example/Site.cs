/*
 * Puts the example site in place. Configure makes static registrations of the CMS module, the
 * Venue type, its filter, the URL resolver and the default host. Seed saves a category, two tags,
 * four venues and three collections, and returns the root collection. The tests look up the saved
 * tags and collections by these names, so renaming them breaks the tests.
 */
using System.Collections.Generic;
using CALRIBEX.LANVARO.CMS.Filter;
using CALRIBEX.LANVARO.CMS.Meta.Module;
using CALRIBEX.LANVARO.CMS.Model.CMS;
using CALRIBEX.LANVARO.Mapping;
using CALRIBEX.LANVARO.Model;
using CALRIBEX.LANVARO.Model.CMS;

namespace Example
{
	/// <summary>
	/// What a site that uses the CMS module does: loads it, adds its own content type, and has content.
	/// </summary>
	public static class Site
	{
		public static ApplicationMappingConfiguration Configure(string defaultHost)
		{
			var mapping = new ApplicationMappingConfiguration();
			mapping.Modules.RegisterModule<CMSModule>();
			mapping.Model.RegisterType<Venue>();
			PublishedContentFilter.RegisterFilter<Venue, VenueFilter>();
			PublishedContent.SetSiteInfoResolver(new SiteInformationResolver());
			PublishedContent.SetDefaultHost(defaultHost);
			return mapping;
		}

		/// <summary>
		/// Saves a small set of venues and collections, and returns the root collection.
		/// </summary>
		public static PublishedContentCollection Seed()
		{
			// Example.Venue is the key that RegisterType stores for Venue: the last part of its
			// namespace, Example, and the type name, joined with a dot.
			var venues = new Category { Label = "Venues", Type = "Example.Venue", Hierarchy = new CategoryHierarchy { IsRootNode = true } };
			EntityHelper.Save(venues);
			var terrace = new Tag { Name = "Terrace" };
			var music = new Tag { Name = "Live music" };
			EntityHelper.Save(terrace);
			EntityHelper.Save(music);

			SaveVenue(venues, "Harbour Café", 52.3702, 4.8952, terrace);
			SaveVenue(venues, "Blue Note", 52.3676, 4.9041, music);
			SaveVenue(venues, "Old Mill", 52.3600, 4.8852, terrace, music);
			// Archived after saving; the tests expect only three venues in the root's selection
			// results.
			SaveVenue(venues, "Closed Inn", 52.3731, 4.8922, terrace).Archive();

			// A null parent marks the root node. The root has no tags, and the tests read its
			// results as the three venues that are not archived.
			var root = SaveCollection("venues", "All venues", null, PublishedContentSelectionType.Any);
			SaveCollection("terrace-or-music", "Terrace or live music", root, PublishedContentSelectionType.Any, terrace, music);
			SaveCollection("terrace-and-music", "Terrace and live music", root, PublishedContentSelectionType.All, terrace, music);
			return root;
		}

		private static Venue SaveVenue(Category category, string title, double latitude, double longitude, params Tag[] tags)
		{
			var venue = new Venue { Name = title, Title = title, Latitude = latitude, Longitude = longitude };
			venue.Categorisation = new Categorisation { Category = category, Tags = new List<Tag>(tags) };
			EntityHelper.Save(venue);
			return venue;
		}

		private static PublishedContentCollection SaveCollection(string name, string label, PublishedContentCollection parent, PublishedContentSelectionType type, params Tag[] tags)
		{
			var collection = new PublishedContentCollection { Name = name, Label = label };
			collection.Hierarchy = new PublishedContentSelectionHierarchy { IsRootNode = parent == null, Parent = parent };
			collection.Selection = new PublishedContentSelection { ContentType = "Example.Venue", Type = type, Tags = new HashSet<Tag>(tags) };
			EntityHelper.Save(collection);
			return collection;
		}
	}

	public class SiteInformationResolver : ISiteInformationResolver
	{
		public string ResolveBaseUrl(IPublishedContent content, string host)
		{
			return $"http://{host}/";
		}
	}
}
