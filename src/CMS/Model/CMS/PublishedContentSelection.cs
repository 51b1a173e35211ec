/*
 * Selects visible published content either by chosen categories or by a content type, then narrows
 * it by tags that must match any or all of the selected tags. GetCommonBaseType picks the entity
 * type to query and to look up a registered filter. HasResults and GetResults re-query that type
 * restricted to Results and apply the filter without sorting. When no filter is registered for the
 * type, they fall back to Results directly.
 */
using CALRIBEX.LANVARO.API;
using CALRIBEX.LANVARO.CMS.Filter;
using CALRIBEX.LANVARO.Mapping;
using CALRIBEX.LANVARO.Model;
using CALRIBEX.LANVARO.Model.Attribute;
using CALRIBEX.LANVARO.Model.CMS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Reflection;
using Path = CALRIBEX.LANVARO.Model.Path;

namespace CALRIBEX.LANVARO.CMS.Model.CMS 
{
	public class PublishedContentSelection : Component
	{
		[ComponentParentReference]
		public PublishedContentCollection Owner { get; set; }
		
		[PersistedState]
		public virtual PublishedContentSelectionType Type { get; set; }
		
		[PersistedState]
		public bool SpecificCategories { get; set; }
		
		[PersistedCollection]
		[ConditionalAvailability("SpecificCategories", true)]
		[PropertyContext("quick-select")]
		[Required]
		public virtual ISet<Category> Categories { get; set; }

		[PersistedState]
		[ConditionalAvailability("SpecificCategories", false)]
		[PropertyContext("type", "CMS.PublishedContent")]
		public virtual string ContentType { get; set; }
		
		[PersistedState]
        [PropertyContext("quick-select")]
        public virtual ISet<Tag> Tags { get; set; }
        
        [Availability(Availability.Get)]
        public virtual string FilterType
        {
        	get
        	{
        		// This is the path of whichever type GetCommonBaseType picks, so it changes with
        		// the mode and the selected categories.
        		return GetCommonBaseType().GetPath().ToString();
        	}
        }

		public virtual bool HasResults()
		{
			return Results.Count() > 0;
		}

		/// <summary>
		/// Returns false when no type can be found, for example when specific categories are on but
		/// none is selected. Without a registered filter, the container is ignored.
		/// </summary>
		public virtual bool HasResults(IValueContainer container)
		{
			var type = GetCommonBaseType();
			if(type == null)
			{
				return false;
			}
			var filter = PublishedContentFilter.GetFilter(type);
			if(filter != null)
			{
		        // In this dynamic LINQ call, @0 is Results, so only entities of that type that are
		        // also in the selection remain.
		        var query = EntityStore.Query(type).Where("@0.Contains(it)", this.Results);
				query = filter.Apply(container, query, sort: false);
				return query.Count() > 0;
			}
			else
			{
				return Results.Count() > 0;
			}
		}

		public virtual IQueryable GetResults(IValueContainer container)
		{
			var type = GetCommonBaseType();
			var filter = PublishedContentFilter.GetFilter(type);
			if(filter != null)
			{
		        var query = EntityStore.Query(type).Where("@0.Contains(it)", this.Results);
				// Sorting is left off here, so the order is whatever the underlying query gives.
				return filter.Apply(container, query, sort: false);
			}
			else
			{
				// Without a filter, the unfiltered Results come back as
				// IQueryable<PublishedContent>.
				return this.Results;
			}
		}

		/// <summary>
		/// In category mode, one distinct category type maps directly, several are reduced to their
		/// nearest common base class, and none gives null. Otherwise ContentType is mapped.
		/// </summary>
		public virtual Type GetCommonBaseType()
		{
			if(this.SpecificCategories)
			{
				var types = Categories.Select(i => i.Type).Distinct();

				if(types.Count() == 1)
				{
					return MappingStore.GetEntityType(types.First());
				}
				else if(types.Count() > 1)
				{
					return GetCommonBaseClass(types.Select(i => MappingStore.GetEntityType(i)).ToList());
				}
			}
			else
			{
				return MappingStore.GetEntityType(this.ContentType);
			}
			return null;
		}
		
		/// <summary>
		/// For example, with [B, C] where both derive from A, B is not assignable to C, so the loop
		/// climbs from B to A, which accepts C. If a later type is a base of the current one, it is
		/// taken instead.
		/// </summary>
		private static Type GetCommonBaseClass(List<Type> types) 
		{

		    if (types.Count == 0) 
		    {
				return typeof(object);
			}

			var type = types[0];
		
			for (int i = 1; i < types.Count; i++) 
			{ 
				if (!types[i].IsAssignableFrom(type))
				{
					while (!type.IsAssignableFrom(types[i]))
					{
						type = type.BaseType;
					}
				}
				else
				{
					type = types[i];
				}
			}
  
			return type;
		}

        public virtual IQueryable<PublishedContent> Results
        {
        	get
        	{
		        // Only visible content is kept. The category restriction applies first, then the
		        // tag restriction.
		        var query = EntityStore.Query<PublishedContent>().Where(i => i.PublicationSettings.Status == PublicationStatus.Visible);
		        if(this.SpecificCategories)
	            {
	            	query = query.Where(i => Categories.Contains(i.Categorisation.Category));
	            }
		        // With no tags there is no tag restriction. Any keeps content carrying at least
		        // one selected tag, while All chains one Where per tag, so content must carry
		        // every selected tag.
		        if (Tags.Count > 0)
		        {
		        	switch(Type)
		        	{
			        	case PublishedContentSelectionType.Any:
			        	{
					        query = query.Where(i => i.Categorisation.Tags.Any(j => Tags.Contains(j)));
					        break;
			        	}
			        	case PublishedContentSelectionType.All:
			        	{
	                        // item is a fresh variable on each pass, so each Where keeps its own
	                        // tag.
	                        foreach (Tag item in Tags)
	                        {
	                            query = query.Where(i => i.Categorisation.Tags.Contains(item));
	                        }
					        break;
			        	}
		        	}
		        }
				// In content-type mode, the query is re-rooted on the mapped type so results are
				// entities of that type. The as-cast relies on that type deriving from
				// PublishedContent.
				if(!this.SpecificCategories)
				{
			        IQueryable<PublishedContent> outerQuery = EntityStore.Query(this.GetCommonBaseType()) as IQueryable<PublishedContent>;
			        outerQuery = outerQuery.Where("@0.Contains(it)", query);
			        return outerQuery;
				}
				return query;
        	}
        }
	}
}
