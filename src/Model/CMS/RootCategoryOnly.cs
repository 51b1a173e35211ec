/*
 * RootCategoryOnly narrows a category query to root nodes; CategoryHierarchy.Parent uses it so
 * that only top-level categories can be chosen as parents.
 */
using System.Linq;
using CALRIBEX.LANVARO.Model.DataFilter;

namespace CALRIBEX.LANVARO.Model.CMS
{
	using CALRIBEX.LANVARO.Mapping;

	public class RootCategoryOnly : DataFilter<Category>
	{
		protected override IQueryable<Category> ApplyInternal(ContentPointer pointer, IQueryable<Category> baseQuery)
		{
			return baseQuery.Where(i => i.Hierarchy.IsRootNode);
		}
	}
}
