/*
 * Places a collection in a tree. A node is either a root or has a required Parent, and the Parent
 * field is offered only when the node is not a root. Children is not stored; it is re-queried on
 * each access as every collection whose hierarchy parent is this node's owner.
 */
using CALRIBEX.LANVARO.API;
using CALRIBEX.LANVARO.Model;
using CALRIBEX.LANVARO.Model.Attribute;
using System.Linq.Dynamic.Core;
using System.Linq;
using CALRIBEX.LANVARO.Model.CMS;

namespace CALRIBEX.LANVARO.CMS.Model.CMS 
{
	public class PublishedContentSelectionHierarchy
	{
		public PublishedContentSelectionHierarchy()
		{
		}

		[PersistedState]
		[ConditionalAvailability("IsRootNode", false)]
		[Filter(typeof(RootCategoryOnly))]
		[Required]
		public virtual PublishedContentCollection Parent { get; set; }

		[PersistedState]
		public virtual bool IsRootNode { get; set; }

		[PersistedState]
		[ComponentParentReference]
		public virtual PublishedContentCollection Owner { get; set; }

		public virtual IQueryable<PublishedContentCollection> Children
		{
			get
			{
				return EntityStore.Query<PublishedContentCollection>().Where(i => i.Hierarchy.Parent == this.Owner);
			}
		}
	}
}
