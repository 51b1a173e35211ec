/*
 * Contract for objects that return a title as a string.
 */
namespace CALRIBEX.LANVARO.CMS.Model.CMS
{
    public interface ITitleContainer
    {
        string GetTitle();
    }
}
