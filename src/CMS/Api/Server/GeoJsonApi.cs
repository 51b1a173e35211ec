/*
 * Answers GET requests with a GeoJSON feature collection built from the content that the request
 * path points to. Get parses the path and fetches a secured, filterable query. It narrows that
 * query through ApplyAdditionalFilters. Each resulting item then fills its own feature, and the
 * collection is written to the response.
 */
using System;
using System.Linq;
using System.Linq.Dynamic.Core;
using CALRIBEX.LANVARO.API;
using CALRIBEX.LANVARO.API.Request;
using CALRIBEX.LANVARO.API.Rest;
using CALRIBEX.LANVARO.CMS.Filter;
using CALRIBEX.LANVARO.CMS.Model.CMS;
using CALRIBEX.LANVARO.Configuration;
using CALRIBEX.LANVARO.Model;

namespace CALRIBEX.LANVARO.CMS.Api.Server
{
	public class GeoJsonApi : RestApi, IAnonymousApi
	{
		private IQueryable ApplyAdditionalFilters(IAPIContext context, ContentPointer pointer, IQueryable baseQuery)
		{
			var type = pointer.NavigationClass.ContentType;

			// When the pointer names one collection, the filter is chosen by the common base type
			// of that collection's selection, not by the navigation class type.
			if (pointer.HasIdentifier && pointer.Mapping.ContentType == typeof(PublishedContentCollection))
			{
				type = EntityStore.Load<PublishedContentCollection>(pointer.Identifier).Selection.GetCommonBaseType();
			}

			var filter = PublishedContentFilter.GetFilter(type);

			if (filter != null)
			{
				// Requeries the filter type and keeps only the entities contained in the incoming
				// query, so the filter runs over a query of its own type. TeaserApi does the same
				// but passes true where this passes false.
				var baseFilter = EntityStore.Query(type).Where("@0.Contains(it)", baseQuery);

				return filter.Apply(context.Request, baseFilter, false);
			}

			return baseQuery;
		}

		protected override void Get(IAPIContext context)
		{
			var featureCollection = new GeoJsonFeedData();

			var pointer = ContentPointer.Parse(context.Request.RequestPath);

			var query = context.Request.GetQuery();

			var baseQuery = SecuredEntityStore.GetFilterableQuery(pointer, query);

			baseQuery = this.ApplyAdditionalFilters(context, pointer, baseQuery);

			// The foreach casts each item to IMarkerContent, so any item that does not implement
			// it throws InvalidCastException.
			foreach (IMarkerContent model in baseQuery)
			{
				var feature = new GeoJsonFeature();
				feature.ID = model.ID.ToString();

				model.SetContent(feature, context.Request.Host, context.Request);

				featureCollection.Features.Add(feature);
			}


			APIWriter.WriteObject(context.Response, featureCollection);
		}
	}
}
