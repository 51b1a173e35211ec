/*
 * Defines the example's own persisted content type, a venue with a title and a map position. A
 * venue fills the teaser and GeoJSON models that the CMS APIs write. A filter narrows venue
 * queries to one tag and offers the venues' tags as options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALRIBEX.LANVARO.API;
using CALRIBEX.LANVARO.CMS.Api.Server;
using CALRIBEX.LANVARO.CMS.Filter;
using CALRIBEX.LANVARO.Model;
using CALRIBEX.LANVARO.Model.Attribute;
using CALRIBEX.LANVARO.Model.CMS;
using CALRIBEX.LANVARO.Model.GIS;

namespace Example
{
	/// <summary>
	/// The example site's own content type: a venue with a place on the map.
	/// </summary>
	[PersistedEntity]
	public class Venue : PublishedContent, IMarkerContent, ICoordinateProvider
	{
		[PersistedState]
		public virtual string Title { get; set; }

		[PersistedState]
		public virtual double Latitude { get; set; }

		[PersistedState]
		public virtual double Longitude { get; set; }

		public virtual Coordinate GetLocation()
		{
			return new Coordinate { Latitude = Latitude, Longitude = Longitude };
		}

		/// <summary>
		/// Needs Categorisation and its Category to be set, as SaveVenue does; a venue without them
		/// throws here.
		/// </summary>
		public override void SetContent(PublishedContentTeaser teaser, string host, IValueContainer container)
		{
			teaser.Title = Title;
			teaser.Category = Categorisation.Category.Label;
			teaser.Tags = Categorisation.Tags.Select(i => i.Name).ToList();
			teaser.Latitude = Latitude;
			teaser.Longitude = Longitude;
		}

		public virtual void SetContent(GeoJsonFeature feature, string host, IValueContainer container)
		{
			var location = GetLocation();
			// GeoJSON puts longitude before latitude, and the tests check the coordinates in that
			// order.
			feature.Geometry.Coordinates.Add(location.Longitude);
			feature.Geometry.Coordinates.Add(location.Latitude);
			var properties = (IDictionary<string, object>)feature.Properties;
			properties["title"] = Title;
			properties["url"] = GetUrl(host);
		}
	}

	/// <summary>
	/// Narrows venues to those with the tag whose ID the value "tag" holds, and offers the items' tags.
	/// </summary>
	public class VenueFilter : PublishedContentFilter<Venue>
	{
		protected override IQueryable<Venue> ApplyFilter(IValueContainer context, IQueryable<Venue> query)
		{
			var tag = context.GetValue<Guid>("tag");
			// GetValue gives Guid.Empty when the value is missing or empty, so no tag leaves the
			// query as it is. Text that is not a Guid makes Guid.Parse throw.
			return tag == Guid.Empty ? query : query.Where(i => i.Categorisation.Tags.Any(j => j.ID == tag));
		}

		protected override void ApplyFilterDefinition(FilterDefinition definition, IValueContainer context, IQueryable<Venue> query)
		{
			definition.AddMultiSelect("tag", "Tag").AddOptions(query.SelectMany(i => i.Categorisation.Tags).Distinct().ToList());
		}
	}
}
