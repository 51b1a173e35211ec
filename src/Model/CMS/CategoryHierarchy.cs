/*
 * CategoryHierarchy places a Category in the tree. It records whether the category is a root, the
 * owning category, and a parent that the RootCategoryOnly filter restricts to root categories.
 */
using System.Linq;
using CALRIBEX.LANVARO.Model.Attribute;

namespace CALRIBEX.LANVARO.Model.CMS
{
	public class CategoryHierarchy
	{
		[PersistedState]
		public virtual bool IsRootNode { get; set; }

		[ComponentParentReference]
		[PersistedState]
		public virtual Category Owner { get; set; }

		[PersistedState]
		[Filter(typeof(RootCategoryOnly))]
		[Required]
		[ConditionalAvailability("IsRootNode", false)]
		public virtual Category Parent { get; set; }

		public virtual IQueryable<Category> Children
		{
			// Children are not stored; the store is queried for categories whose Parent is this
			// Owner each time the property is read.
			get { return EntityStore.Query<Category>().Where(i => i.Hierarchy.Parent == Owner); }
		}
	}
}
