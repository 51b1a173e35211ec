/*
 * Entity contract that exposes a single geographic coordinate through GetLocation.
 */
using CALRIBEX.LANVARO.Model;
using CALRIBEX.LANVARO.Model.GIS;

namespace CALRIBEX.LANVARO.Model.CMS
{

    public interface ICoordinateProvider : IEntity
    {
        Coordinate GetLocation();
    }
}
