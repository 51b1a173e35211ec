/*
 * Contract for content that returns an image URL for a requested width and height.
 */
using CALRIBEX.LANVARO.Model.CMS;

namespace CALRIBEX.LANVARO.CMS.Model.CMS
{
	public interface IDefaultImageContainer
    {
        string GetImageUrl(int width, int height);
    }
}
