/*
 * CategoryForType limits category choices for a content item to categories that are not archived
 * and whose Type equals the item's mapping path or the path of one of its base types.
 */
using System;
using System.Linq;
using CALRIBEX.LANVARO.Model.DataFilter;

namespace CALRIBEX.LANVARO.Model.CMS
{
	using CALRIBEX.LANVARO.Mapping;

	public class CategoryForType : DataFilter<Category>
	{
		protected override IQueryable<Category> ApplyInternal(ContentPointer pointer, IQueryable<Category> baseQuery)
		{
			// Paths are turned into strings first so the query compares plain string values
			// against Category.Type.
			var types = pointer.Mapping.GetBaseTypes(true, false).Select(i => i.Path.ToString()).ToList();
			var path = pointer.Mapping.Path.ToString();
			return baseQuery.Where(i => !i.Settings.IsArchived && (types.Contains(i.Type) || i.Type == path));
		}
	}
}
