/*
 * Returns a summary of one published content collection: its identity and slash-joined path, the
 * filter options for its selection, the collections directly above and below it, and whether its
 * items carry map locations. Load builds the whole result. RelatedNodeInformation carries the same
 * four fields for the parent and for each child.
 */
using System;
using System.Collections.Generic;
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
using CALRIBEX.LANVARO.Model.GIS;

namespace CALRIBEX.LANVARO.CMS.Api.Server
{
	public class RelatedNodeInformation
	{
		public Guid ID { get; set; }
		public string Name { get; set; }
		public string Label { get; set; }
		public string Path { get; set; }
	}
	public class NodeInformationApi : EntityRestApi<PublishedContentCollection, NodeInformationApi.NodeInformation>, IAnonymousApi
	{
		public class NodeInformation
		{
			public NodeInformation()
			{
				this.Children = new List<RelatedNodeInformation>();
			}

			public Guid ID { get; set; }
			public string Label { get; set; }
			public string Path { get; set; }
			public bool HasLocationInformation { get; set; }
			public List<RelatedNodeInformation> Children { get; set; }
			public RelatedNodeInformation Parent { get; set; }

			/// <summary>
			/// Never null after Load. It is an empty definition when no filter exists for the
			/// selection's common base type.
			/// </summary>
			public FilterDefinition FilterDefinition { get; set; }
		}

		protected override NodeInformation Load(IAPIContext context, ContentPointer pointer, PublishedContentCollection instance)
		{
			var commonBaseType = instance.Selection.GetCommonBaseType();
			var filter = PublishedContentFilter.GetFilter(commonBaseType);

			var model = new NodeInformation
			{
				ID = instance.ID,
				Label = instance.Label,
				Path = instance.GetPath().ToString('/')
			};

			if (filter != null)
			{
				// Restricts the base type query to the selection's results, so the filter
				// definition reflects only this collection's items.
				var baseFilter = EntityStore.Query(commonBaseType).Where("@0.Contains(it)", instance.Selection.Results);

				model.FilterDefinition = filter.GetFilterDefinition(context.Request, baseFilter);
			}
			else
			{
				model.FilterDefinition = new FilterDefinition();
			}

			// Only direct children are listed, in the order the hierarchy enumerates them, each
			// with its own slash-joined path.
			foreach (PublishedContentCollection child in instance.Hierarchy.Children)
			{
				model.Children.Add(new RelatedNodeInformation { ID = child.ID, Name = child.Name, Label = child.Label, Path = child.GetPath().ToString('/') });
			}

			// Parent stays null when the hierarchy has none, so consumers must allow a missing
			// parent.
			if (instance.Hierarchy.Parent != null)
			{
				model.Parent = new RelatedNodeInformation
				{
					ID = instance.Hierarchy.Parent.ID,
					Name = instance.Hierarchy.Parent.Name,
					Label = instance.Hierarchy.Parent.Label,
					Path = instance.Hierarchy.Parent.GetPath().ToString('/')
				};
			}

			// True when the selection's common base type inherits IMarkerContent, the interface
			// that GeoJsonApi casts every item to.
			model.HasLocationInformation = commonBaseType.Inherits<IMarkerContent>();

			return model;
		}
	}
}
