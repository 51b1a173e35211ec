/*
 * Declares entities whose content is filled in from a single GeoJSON feature.
 */
using CALRIBEX.LANVARO.CMS.Api.Server;
using CALRIBEX.LANVARO.Model;

namespace BrasaVia.VillaManager.Model
{
    public interface IMarkerContent : IEntity
    {
        void SetContent(GeoJsonFeature feature);
    }
}
