/*
 * Contract for objects that return a description as a string.
 */
namespace CALRIBEX.LANVARO.CMS.Model.CMS
{
    public interface IDescriptionContainer
    {
        string GetDescription();
    }
}
