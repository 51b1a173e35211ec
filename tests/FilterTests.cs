/*
 * Checks the listing-filter pieces against the shared entity store. The tests look up the filter
 * registered for a content type and apply it to a query, build a filter definition from which
 * items without usable values drop out, and store values in a URL builder that a wrapping
 * container can hide by name. Each test saves its data through the StoreTest helpers, which delete
 * it again afterwards.
 */
using System;
using System.Linq;
using CALRIBEX.LANVARO.API;
using CALRIBEX.LANVARO.CMS.Filter;
using CALRIBEX.LANVARO.Model;
using CALRIBEX.LANVARO.Model.CMS;
using Example;
using Xunit;

namespace Tests
{
	public class FilterTests : StoreTest
	{
		[Fact]
		public void RegistryFindsTheFilterOfTheExactTypeAndAppliesIt()
		{
			var venues = SaveCategory("Venues", "Example.Venue");
			var terrace = Save(new Tag { Name = "Terrace" });
			SaveContent<Venue>("a", venues, terrace);
			SaveContent<Venue>("b", venues);
			SaveContent<Venue>("c", venues, terrace);
			var builder = new ListingFilterUrlBuilder();
			builder.SetFilter("tag", terrace);
			var filter = PublishedContentFilter.GetFilter(typeof(Venue));
			// Runs the filter on a fresh query of every saved Venue and projects the names, so
			// each assertion below starts from the same three items. The bool is passed as the
			// sort argument, and the sorted result is reordered before comparing because only its
			// members are checked.
			Func<IValueContainer, bool, string[]> names = (values, sort) => ((IQueryable<Venue>)filter.Apply(values, EntityStore.Query<Venue>(), sort)).Select(i => i.Name).ToArray();

			Assert.IsType<VenueFilter>(filter);
			Assert.Null(PublishedContentFilter.GetFilter(typeof(Shop)));
			Assert.Equal(new[] { "a", "c" }, names(builder, false));
			// With the tag value hidden, the filter sees no tag and excludes nothing.
			Assert.Equal(new[] { "a", "b", "c" }, names(new ValueContainerWithForbiddenValue(builder, "tag"), false));
			Assert.Equal(new[] { "a", "c" }, names(builder, true).OrderBy(i => i));
		}

		[Fact]
		public void DefinitionShowsOnlyValidItemsInItsGroups()
		{
			var definition = new FilterDefinition();
			// Has no options, so it is missing from definition.Filters below.
			definition.AddSingleSelect("empty", "Empty");
			definition.AddNumeric("rooms", "Rooms").SetMinValue(1);
			var group = definition.AddGroup("More");
			group.AddMultiSelect("tag", "Tag", true).AddOptions(new[] { Save(new Tag { Name = "Terrace" }) });
			group.AddDateRange("stay", "Stay");

			Assert.Equal(new[] { "rooms" }, definition.Filters.Select(i => i.Name));
			Assert.Equal("More", definition.Groups.Single().Label);
			Assert.Equal(new[] { "tag", "stay" }, group.Filters.Select(i => i.Name));
			Assert.Equal("Terrace", ((MultiSelectFilterItem)group.Filters.First()).Values.Single().Label);
		}

		[Fact]
		public void BuilderKeepsValuesAndTheContainerHidesItsNames()
		{
			var first = Guid.NewGuid();
			var second = Guid.NewGuid();
			var builder = new ListingFilterUrlBuilder();
			builder.SetFilter("rooms", "3");
			builder.SetFilter("ids", new[] { first, second });
			// An empty array leaves the two earlier ids in place, as the assertion on "ids" shows.
			builder.SetFilter("ids", new Guid[0]);
			builder.SetFilter("none", (IEntity)null);
			var container = new ValueContainerWithForbiddenValue(builder, "ids");

			Assert.Equal($"{first},{second}", builder.GetValue("ids"));
			Assert.Null(builder.GetValue("none"));
			Assert.Null(container.GetValue("ids"));
			Assert.Equal(3, container.GetValue<int>("rooms"));
			Assert.Equal(0, container.GetValue<int>("missing"));
		}
	}
}
