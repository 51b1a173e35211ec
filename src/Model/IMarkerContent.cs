/*
 * Entity contract used by GeoJsonApi: each item writes its own data into the GeoJSON feature it is
 * handed.
 */
using CALRIBEX.LANVARO.API;
using CALRIBEX.LANVARO.CMS.Api.Server;

namespace CALRIBEX.LANVARO.Model
{
    public interface IMarkerContent : IEntity
    {
        void SetContent(GeoJsonFeature feature, string host, IValueContainer container);
    }
}
