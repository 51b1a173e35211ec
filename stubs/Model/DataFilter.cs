// Stand-in of the LANVARO host framework: the base of the filters that narrow an editor's choices, and the
// coordinate type of its GIS model.
using System.Linq;

namespace CALRIBEX.LANVARO.Model.DataFilter
{
	public abstract class DataFilter<T>
	{
		public IQueryable<T> Apply(ContentPointer pointer, IQueryable<T> query)
		{
			return ApplyInternal(pointer, query);
		}

		protected abstract IQueryable<T> ApplyInternal(ContentPointer pointer, IQueryable<T> baseQuery);
	}
}

namespace CALRIBEX.LANVARO.Model.GIS
{
	public class Coordinate
	{
		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}
}
