/*
 * Two selection modes, Any and All, with explicit underlying values 0 and 1. Because Any is 0, it
 * is the enum's default value.
 */
using System.Linq.Dynamic.Core;
using CALRIBEX.LANVARO.API;
using CALRIBEX.LANVARO.Configuration;
using CALRIBEX.LANVARO.Model.BusinessRules;
using CALRIBEX.LANVARO.Model.Attributes;
using CALRIBEX.LANVARO.Model.Views;

namespace CALRIBEX.LANVARO.CMS.Model.CMS
{
    public enum PublishedContentSelectionType
    {
        Any = 0,
        All = 1,
    }
}
