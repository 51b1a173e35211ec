namespace CALRIBEX.LANVARO.Model.CMS
{
	/// <summary>
	/// Published content as the site information resolver sees it.
	/// </summary>
	public interface IPublishedContent
	{
	}
}
