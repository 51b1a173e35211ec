/*
 * Checks the three CMS APIs and the listing URL builder against the seeded example content. Each
 * test seeds the content, then either calls an API with a pointer and a query string and reads the
 * JSON it writes, or builds endpoints and URLs and checks them.
 */
using System;
using System.Linq;
using System.Web;
using CALRIBEX.LANVARO.CMS.Api.Server;
using CALRIBEX.LANVARO.CMS.Filter;
using CALRIBEX.LANVARO.CMS.Model.CMS;
using CALRIBEX.LANVARO.Model;
using CALRIBEX.LANVARO.Model.CMS;
using Example;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
	public class ApiTests : StoreTest
	{
		[Fact]
		public void TeaserListsTheSelectionNarrowedByTheFilterInAnOrderTheSortSeedRepeats()
		{
			var root = Site.Seed();
			var music = GetTag("Live music");
			Func<string, string[]> titles = values => Call(new TeaserApi(), $"{root.ID}/selection/results/", values).Select(i => (string)i["title"]).ToArray();

			// Only Blue Note and Old Mill carry the music tag. The titles are sorted because their
			// order follows the sort seed.
			Assert.Equal(new[] { "Blue Note", "Old Mill" }, titles($"tag={music.ID}&sortseed=5").OrderBy(i => i));
			Assert.Equal(titles("sortseed=5"), titles("sortseed=5"));
			// Across seeds 1 to 20 at least two different orders must appear, so the seed changes
			// the order and does more than repeat it.
			Assert.True(Enumerable.Range(1, 20).Select(i => string.Join(",", titles($"sortseed={i}"))).Distinct().Count() > 1);
			var teaser = Call(new TeaserApi(), $"{root.ID}/selection/results/").Single(i => (string)i["title"] == "Old Mill");
			Assert.Equal("http://example.test/venues/old-mill/", (string)teaser["url"]);
			Assert.Equal("example.venue", (string)teaser["type"]);
		}

		[Fact]
		public void GeoJsonGivesAFeatureCollectionOfTheMarkers()
		{
			var root = Site.Seed();
			var mill = EntityStore.Query<Venue>().Single(i => i.Title == "Old Mill");

			var json = Call(new GeoJsonApi(), $"{root.ID}/selection/results/");

			Assert.Equal("FeatureCollection", (string)json["type"]);
			// Four venues are seeded but Closed Inn is archived, which leaves three features.
			Assert.Equal(3, json["features"].Count());
			var feature = json["features"].Single(i => (string)i["id"] == mill.ID.ToString());
			Assert.Equal(new[] { mill.Longitude, mill.Latitude }, feature["geometry"]["coordinates"].Values<double>());
		}

		[Fact]
		public void NodeInformationDescribesTheCollection()
		{
			var root = Site.Seed();
			var child = PublishedContentCollection.GetByName("terrace-and-music");

			var json = Call(new NodeInformationApi(), root.ID.ToString());
			var childJson = Call(new NodeInformationApi(), child.ID.ToString());

			Assert.Equal("All venues", (string)json["label"]);
			// The children come in the order in which Seed saves them.
			Assert.Equal(new[] { "terrace-or-music", "terrace-and-music" }, json["children"].Select(i => (string)i["name"]));
			Assert.Equal(JTokenType.Null, json["parent"].Type);
			Assert.True((bool)json["hasLocationInformation"]);
			// The filter's options are the tags of the root's venues, as VenueFilter lists them.
			Assert.Equal(new[] { "Terrace", "Live music" }, json["filterDefinition"]["filters"][0]["values"].Select(i => (string)i["label"]));
			Assert.Equal("venues/terrace-and-music", (string)childJson["path"]);
			Assert.Equal(root.ID, (Guid)childJson["parent"]["id"]);
			Assert.Empty(childJson["children"]);
		}

		[Fact]
		public void ListingBuilderGivesEndpointsOfCollectionsWithResultsUnderItsFilters()
		{
			var root = Site.Seed();
			// Adds a child collection whose only tag no venue carries. It is missing from the
			// endpoints below because it has no results.
			SaveCollection("nothing", root, Selection(PublishedContentSelectionType.Any, Save(new Tag { Name = "Unused" })));
			var music = GetTag("Live music");
			var builder = new ListingFilterUrlBuilder();
			builder.SetFilter("tag", music);

			builder.AddEndpoint("venues");
			builder.AddChildEndpoints(root);

			Assert.Equal(new[] { "venues", "terrace-or-music", "terrace-and-music" }, builder.Endpoints.Select(i => i.Name));
			var endpoint = builder.Endpoints.First();
			Assert.Equal(new[] { "Blue Note", "Old Mill" }, endpoint.GetResults<Venue>().Select(i => i.Title).OrderBy(i => i));
			Assert.Equal(music.ID, builder.GetValue<Guid>("tag"));
			var url = endpoint.GetApiUrl();
			// The sort seed comes last in the URL and varies, so only the start of the URL is
			// compared.
			Assert.StartsWith($"/lanvaro/api/ota/teaser/{root.ID}/selection/results/?tag={music.ID}&sortseed=", url);
			var pointer = url.Substring("/lanvaro/api/ota/teaser/".Length).Split('?');
			Assert.Equal(2, Call(new TeaserApi(), pointer[0], pointer[1]).Count());
		}

		[Fact]
		public void FilterUrlEscapesKeysAndValues()
		{
			var builder = new ListingFilterUrlBuilder();
			builder.SetFilter("q&x", "a&b=c d");

			var values = HttpUtility.ParseQueryString(builder.GetFilterUrl());

			// The & and = inside the key and the value survive escaping, and the count of two
			// leaves room for one key besides the filter.
			Assert.Equal("a&b=c d", values["q&x"]);
			Assert.Equal(2, values.Count);
		}
	}
}
