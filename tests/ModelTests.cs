/*
 * Exercises the CMS model. Module registration and the string helpers need no saved data, so they
 * sit in a class that skips the StoreTest setup and cleanup. The rest run against the shared
 * store: collections and categories found by name and path, selections by type, category and tags,
 * category choice rules, tag and flag removal, and how content publishes, names its URL and
 * archives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALRIBEX.LANVARO.CMS.Filter;
using CALRIBEX.LANVARO.CMS.Meta.Module;
using CALRIBEX.LANVARO.CMS.Model.CMS;
using CALRIBEX.LANVARO.Mapping;
using CALRIBEX.LANVARO.Model;
using CALRIBEX.LANVARO.Model.CMS;
using CALRIBEX.LANVARO.Module.Hierarchy;
using Example;
using Xunit;

namespace Tests
{
	public class ModuleAndHelperTests
	{
		[Fact]
		public void ModuleRegistersTheHierarchyModuleTitlesAndTypes()
		{
			var mapping = new ApplicationMappingConfiguration();
			// Registering the CMS module is expected to register the hierarchy module too, and to
			// publish titles and entity type names through MappingStore.
			mapping.Modules.RegisterModule<CMSModule>();

			Assert.Contains(mapping.Modules.Registered, i => i is HierarchialDataModule);
			Assert.Equal("Parent Collection", MappingStore.GetTitle(typeof(PublishedContentSelectionHierarchy), "Parent"));
			Assert.Equal(typeof(PublishedContent), MappingStore.GetEntityType("CMS.PublishedContent"));
			Assert.Equal(typeof(PublishedContentCollection), MappingStore.GetEntityType("CMS.PublishedContentCollection"));
		}

		[Fact]
		public void HelperWritesHtmlSlugsAndUrls()
		{
			Assert.Equal("a<br>b", CMSHelper.StringAsHtml("a\nb"));
			// Accents are folded and punctuation dropped; the next line shows an ampersand
			// becoming "en" while the underscore and digit stay.
			Assert.Equal("cafe-noir", CMSHelper.RemoveSpecialCharacters("Café Noir!"));
			Assert.Equal("hot-en-cold_2", CMSHelper.RemoveSpecialCharacters("Hot & Cold_2"));
			Assert.Equal("", CMSHelper.GetFormattedUrl(null));
			Assert.Equal("/path", CMSHelper.GetFormattedUrl("/path"));
			Assert.Equal("https://a.test", CMSHelper.GetFormattedUrl("https://a.test "));
			Assert.Equal("http://a.test", CMSHelper.GetFormattedUrl("a.test"));
		}
	}

	public class ModelTests : StoreTest
	{
		[Fact]
		public void CollectionsAreFoundByNameAndPathAndKnowTheirTree()
		{
			var root = SaveCollection("venues", null, Selection(PublishedContentSelectionType.Any));
			var child = SaveCollection("bars", root, Selection(PublishedContentSelectionType.Any));
			var grandchild = SaveCollection("late", child, Selection(PublishedContentSelectionType.Any));

			Assert.Same(child, PublishedContentCollection.GetByName("bars"));
			// A path is matched segment by segment from a root. A wrong middle segment gives null
			// even though "late" exists, and an empty path gives null too.
			Assert.Same(grandchild, PublishedContentCollection.GetByPath(new Path(new[] { "venues", "bars", "late" })));
			Assert.Same(root, PublishedContentCollection.GetByPath(new Path(new[] { "venues" })));
			Assert.Null(PublishedContentCollection.GetByPath(new Path(new[] { "venues", "clubs", "late" })));
			Assert.Null(PublishedContentCollection.GetByPath(new Path(new string[0])));
			Assert.Equal("venues.bars.late", grandchild.GetPath().ToString());
			Assert.Equal(child.ID, grandchild.GetParentID());
			Assert.Null(root.GetParentID());
			Assert.Equal(new[] { child }, root.Hierarchy.Children);
		}

		[Fact]
		public void SelectionGivesVisibleContentOfItsTypeWithAnyOrAllTags()
		{
			var venues = SaveCategory("Venues", "Example.Venue");
			var a = Save(new Tag { Name = "a" });
			var b = Save(new Tag { Name = "b" });
			var unused = Save(new Tag { Name = "unused" });
			SaveContent<Venue>("ab", venues, a, b);
			SaveContent<Venue>("only-a", venues, a);
			// This item carries both tags, so its absence from every result shows that archiving
			// hides content from selections.
			SaveContent<Venue>("archived", venues, a, b).Archive();
			Func<PublishedContentSelection, string[]> names = selection => selection.Results.Select(i => i.Name).ToArray();

			Assert.Equal(new[] { "ab", "only-a" }, names(Selection(PublishedContentSelectionType.Any)));
			Assert.Equal(new[] { "ab" }, names(Selection(PublishedContentSelectionType.Any, b)));
			// With Any, a tag that no item carries does not narrow the result, while with All the
			// same unused tag empties it.
			Assert.Equal(new[] { "ab", "only-a" }, names(Selection(PublishedContentSelectionType.Any, a, unused)));
			Assert.Equal(new[] { "ab" }, names(Selection(PublishedContentSelectionType.All, a, b)));
			var nothing = Selection(PublishedContentSelectionType.All, a, unused);
			Assert.Empty(nothing.Results);
			Assert.False(nothing.HasResults());
			Assert.True(Selection(PublishedContentSelectionType.Any, b).HasResults());
			// The base type comes from ContentType, so it is known even when nothing matches.
			Assert.Equal(typeof(Venue), nothing.GetCommonBaseType());
			Assert.Equal("Example.Venue", nothing.FilterType);
		}

		[Fact]
		public void SpecificCategoriesSelectTheirContentAsTheCommonBaseTypeOfTheirTypes()
		{
			var shops = SaveCategory("Shops", "Tests.Shop");
			var hotels = SaveCategory("Hotels", "Tests.Hotel");
			var venues = SaveCategory("Venues", "Example.Venue");
			var pages = SaveCategory("Pages", "CMS.PublishedContent");
			SaveContent<Shop>("shop", shops);
			SaveContent<Hotel>("hotel", hotels);
			SaveContent<Venue>("venue", venues);
			// Unlike Selection, this sets no ContentType and picks content by its categories, with
			// an empty tag set.
			Func<Category[], PublishedContentSelection> selection = categories => new PublishedContentSelection { SpecificCategories = true, Categories = new HashSet<Category>(categories), Tags = new HashSet<Tag>() };

			Assert.Equal(new[] { "shop", "hotel" }, selection(new[] { shops, hotels }).Results.Select(i => i.Name));
			// Shop and Hotel both derive from Venue, so Venue is their nearest common base. A
			// Venue category with a PublishedContent one gives PublishedContent, one category
			// gives its own type, and none gives null.
			Assert.Equal(typeof(Venue), selection(new[] { shops, hotels }).GetCommonBaseType());
			Assert.Equal(typeof(PublishedContent), selection(new[] { venues, pages }).GetCommonBaseType());
			Assert.Equal(typeof(Shop), selection(new[] { shops }).GetCommonBaseType());
			Assert.Null(selection(new Category[0]).GetCommonBaseType());
			// With no categories there is no base type and no result, even for an empty filter
			// builder.
			Assert.False(selection(new Category[0]).HasResults(new ListingFilterUrlBuilder()));
		}

		[Fact]
		public void CategoriesTakeTheirNameFromTheLabelKnowTheirTreeAndSetSeeds()
		{
			var root = SaveCategory("Hot & Cold", "Example.Venue");
			var child = SaveCategory("Bars", "Example.Venue", root);
			var items = Enumerable.Range(0, 5).Select(i => SaveContent<Venue>($"v{i}", child)).ToList();
			var seeds = items.Select(i => i.Seed).ToList();
			// Clearing the name and saving again shows the name is rebuilt from the label by the
			// slug rule, as "Hot & Cold" became "hot-en-cold".
			child.Name = null;
			EntityHelper.Save(child);
			// The last assertion compares all five seeds as one list, so it passes when any one of
			// them changes.
			Category.SetSeeds();

			Assert.Same(root, Category.GetCategory("hot-en-cold"));
			Assert.Equal("bars", child.Name);
			Assert.Equal(root.ID, child.GetParentID());
			Assert.Null(root.GetParentID());
			Assert.Equal(new[] { child }, root.Hierarchy.Children);
			Assert.NotEqual(seeds, items.Select(i => i.Seed));
		}

		[Fact]
		public void CategoryChoicesAreThoseOfTheTypeOrItsBasesAndRootsOnly()
		{
			var venues = SaveCategory("Venues", "Example.Venue");
			var pages = SaveCategory("Pages", "CMS.PublishedContent", venues);
			var shops = SaveCategory("Shops", "Tests.Shop");
			var archived = SaveCategory("Old", "Example.Venue");
			// RootCategoryOnly still lists this category below, so archiving does not exclude a
			// root there.
			archived.Settings.IsArchived = true;
			var pointer = ContentPointer.Parse(SaveContent<Venue>("venue", venues).ID.ToString());

			// CategoryForType keeps categories whose type is the content's type or a base of it,
			// here Venue and PublishedContent, and drops Shop. RootCategoryOnly keeps only roots,
			// so the child Pages is absent.
			Assert.Equal(new[] { venues, pages }, new CategoryForType().Apply(pointer, EntityStore.Query<Category>()));
			Assert.Equal(new[] { venues, shops, archived }, new RootCategoryOnly().Apply(pointer, EntityStore.Query<Category>()));
		}

		[Fact]
		public void DeletingATagTakesItOffItsItems()
		{
			var venues = SaveCategory("Venues", "Example.Venue");
			var tag = Save(new Tag { Name = "tag" });
			var other = Save(new Tag { Name = "other" });
			var tagged = SaveContent<Venue>("tagged", venues, tag, other);
			SaveContent<Venue>("plain", venues, other);

			Assert.Equal(new[] { tagged }, tag.Items);
			// Deleting the tag is expected to remove it from each item's tag list as well as from
			// the store, leaving "other" in place.
			EntityHelper.Delete(tag);
			Assert.Equal(new[] { other }, tagged.Categorisation.Tags);
			Assert.Equal(new[] { other }, EntityStore.Query<Tag>());
		}

		[Fact]
		public void UpdateFlagsRebuildsFlagsThroughSetFlagsAndDeletingAFlagTakesItOff()
		{
			var venues = SaveCategory("Venues", "Example.Venue");
			var shopFlag = Save(new Flag { Name = "shop" });
			var shop = SaveContent<Shop>("shop", venues);
			var venue = SaveContent<Venue>("venue", venues, Save(new Tag { Name = "Terrace" }));
			// UpdateFlags rebuilds each item's flags through SetFlags, so this flag is gone
			// afterwards.
			venue.Categorisation.Flags.Add(Save(new Flag { Name = "stale" }));

			PublishedContent.UpdateFlags();

			Assert.Same(shopFlag, Flag.Get("shop"));
			Assert.Equal(new PublishedContent[] { shop }, shopFlag.Items);
			// Flag names match without regard to case, so "SHOP" finds the flag saved as "shop";
			// tags match the same way, "terrace" against "Terrace".
			Assert.True(shop.Categorisation.HasFlag("SHOP"));
			Assert.Empty(venue.Categorisation.Flags);
			Assert.True(venue.Categorisation.HasTag("terrace"));
			Assert.False(venue.Categorisation.HasTag("music"));
			Assert.False(new Categorisation().HasTag("terrace"));
			EntityHelper.Delete(shopFlag);
			Assert.False(shop.Categorisation.HasFlag("shop"));
			Assert.Null(Flag.Get("shop"));
		}

		[Fact]
		public void ContentIsCreatedVisibleKeepsItsUrlNameAndArchives()
		{
			var venues = SaveCategory("Venues", "Example.Venue");
			var venue = new Venue { Name = "Café Noir", Categorisation = new Categorisation { Category = venues } };
			// Saved as a draft, yet the next assertions expect status active, so saving new
			// content makes it visible.
			venue.PublicationSettings = new PublicationSettings { Status = PublicationStatus.Draft };
			EntityHelper.Save(venue);
			// Renaming after the first save keeps the URL name taken from the first name,
			// cafe-noir.
			venue.Name = "Renamed";
			EntityHelper.Save(venue);
			Func<string> status = () => $"{venue.GetStatus().Severity} {venue.GetStatus().Text}";

			Assert.InRange(venue.Seed, 1, 9999);
			Assert.Equal("cafe-noir", venue.PublicationSettings.UrlName);
			Assert.Equal("Success active", status());
			Assert.Equal("http://host.test/venues/cafe-noir/", venue.GetUrl("host.test"));
			// An empty host falls back to the host the site was configured with in StoreTest.
			Assert.Equal("http://example.test/venues/cafe-noir/", venue.GetUrl(""));
			Assert.Equal(venue.ID, PublishedContent.GetContentIDByName("cafe-noir"));
			Assert.Equal(venue.ID, PublishedContent.GetContentIDBycategoryAndName("venues", "cafe-noir"));
			Assert.Null(PublishedContent.GetContentIDBycategoryAndName("nothing", "cafe-noir"));
			// Once archived, the item has no URL and is no longer the one found by category and
			// name.
			venue.Archive();
			Assert.True(venue.IsArchived());
			Assert.Equal("Info archived", status());
			Assert.Null(venue.GetUrl("host.test"));
			Assert.Null(new Venue { PublicationSettings = new PublicationSettings { Status = PublicationStatus.Visible } }.GetUrl("host.test"));
			Assert.NotEqual(venue.ID, PublishedContent.GetContentIDBycategoryAndName("venues", "cafe-noir"));
			venue.PublicationSettings.Status = PublicationStatus.Draft;
			Assert.Equal("Warning draft", status());
			venue.PublicationSettings = null;
			Assert.Equal("Info unknown", status());
		}
	}
}
