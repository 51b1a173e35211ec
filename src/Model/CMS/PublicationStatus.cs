/*
 * Publication states Draft, Visible and Archived. Draft is 0 and so is the default value.
 */
using CALRIBEX.LANVARO.API;
using CALRIBEX.LANVARO.Configuration;

namespace CALRIBEX.LANVARO.Model.CMS
{
    public enum PublicationStatus
    {
        Draft = 0,
        Visible = 1,
        Archived = 2,
    }
}
