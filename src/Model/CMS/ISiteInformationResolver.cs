/*
 * Contract that works out the base URL for a published content item, given the request's host
 * string.
 */
using CALRIBEX.LANVARO.API.Request;
using CALRIBEX.LANVARO.CMS.Api.Server;
using CALRIBEX.LANVARO.Configuration;
using IPublishedContent = CALRIBEX.LANVARO.Model.CMS.IPublishedContent;

namespace CALRIBEX.LANVARO.Model.CMS
{
    public interface ISiteInformationResolver
    {
        string ResolveBaseUrl(IPublishedContent content, string host);
    }
}
