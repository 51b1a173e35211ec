/*
 * Lists the kinds of filter input: single or multiple choice, numeric, a date range or a single
 * date.
 */
using System.ComponentModel.DataAnnotations;
using CALRIBEX.LANVARO.Configuration;
using CALRIBEX.LANVARO.Configuration.Model;
using CALRIBEX.LANVARO.Model;
using CALRIBEX.LANVARO.Model.BusinessRules;
using CALRIBEX.LANVARO.Security;

namespace CALRIBEX.LANVARO.CMS.Filter
{
	public enum FilterItemType
	{
		SingleSelect,
		MultiSelect,
		Numeric,
		DateRange,
		Date
	}
}
