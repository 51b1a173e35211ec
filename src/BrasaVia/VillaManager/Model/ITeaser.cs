/*
 * Declares entities, also URL containers, whose content is set from a published content teaser.
 */
using CALRIBEX.LANVARO.CMS.Filter;
using CALRIBEX.LANVARO.Model;

namespace BrasaVia.VillaManager.Model
{
    public interface ITeaser : IEntity, IUrlContainer
    {
        void SetContent(PublishedContentTeaser teaser);
    }
}
