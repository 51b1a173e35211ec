/*
 * Serves teasers for published content, narrowing the result set with the content filter for the
 * addressed type and turning each ITeaser into a PublishedContentTeaser. ApplyAdditionalFilters
 * chooses the filter type the same way GeoJsonApi does. Load sets the ID, the URL, an empty
 * property bag and a lowercased type path, then lets the item add its own content.
 */
using System;
using System.Dynamic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Web;
using CALRIBEX.LANVARO.API;
using CALRIBEX.LANVARO.API.Request;
using CALRIBEX.LANVARO.API.Rest;
using CALRIBEX.LANVARO.CMS.Filter;
using CALRIBEX.LANVARO.CMS.Model.CMS;
using CALRIBEX.LANVARO.Configuration;
using CALRIBEX.LANVARO.Model;
using CALRIBEX.LANVARO.Model.CMS;

namespace CALRIBEX.LANVARO.CMS.Api.Server
{
	public class TeaserApi : EntityRestApi<ITeaser, PublishedContentTeaser>, IAnonymousApi
	{
		protected override IQueryable ApplyAdditionalFilters(IAPIContext context, ContentPointer pointer, IQueryable baseQuery)
		{
			var type = pointer.NavigationClass.ContentType;


			if (pointer.HasIdentifier && pointer.Mapping.ContentType == typeof(PublishedContentCollection))
			{
				type = EntityStore.Load<PublishedContentCollection>(pointer.Identifier).Selection.GetCommonBaseType();
			}

			// filters are applied on ContentTeasers
			var filter = PublishedContentFilter.GetFilter(type);

			if (filter != null)
			{
				var baseFilter = EntityStore.Query(type).Where("@0.Contains(it)", baseQuery);
				// Uses the same contains-based requery as GeoJsonApi, but applies the filter with
				// true instead of false.
				return filter.Apply(context.Request, baseFilter,true);
			}

			return baseQuery;
		}

		protected override PublishedContentTeaser Load(IAPIContext context, ContentPointer pointer, ITeaser instance)
		{
			var result = new PublishedContentTeaser();

			result.ID = instance.ID;
			result.Url = instance.GetUrl(context.Request.Host);
			// Starts as an empty ExpandoObject, so members can be added to it dynamically.
			result.AdditionalProperties = new ExpandoObject();
			result.Type = instance.GetType().GetPath().ToString().ToLower();

			// add additional information to the teaser.
			instance.SetContent(result, context.Request.Host, context.Request);

			return result;
		}
	}
}
