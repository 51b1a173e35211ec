/*
 * Entity contract used by TeaserApi: an item with a URL that fills a PublishedContentTeaser with
 * its own content, given the host and the request's values.
 */
using System.Dynamic;
using CALRIBEX.LANVARO.API;
using CALRIBEX.LANVARO.CMS.Api.Server;
using CALRIBEX.LANVARO.CMS.Filter;
using CALRIBEX.LANVARO.Model.GIS;

namespace CALRIBEX.LANVARO.Model
{
    public interface ITeaser : IEntity, IUrlContainer
    {
        void SetContent(PublishedContentTeaser teaser, string host, IValueContainer container);
    }
}
