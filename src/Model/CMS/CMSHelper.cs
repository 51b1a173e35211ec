/*
 * CMSHelper holds string helpers for content. It turns newlines into HTML breaks, reduces text to
 * a lowercase URL-safe slug, and normalises link values into absolute or site-relative URLs.
 */
using System.Text;

namespace CALRIBEX.LANVARO.Model.CMS
{
	public static class CMSHelper
	{
		public static string StringAsHtml(string value)
		{
			if (string.IsNullOrEmpty(value))
				return value;
			return value.Replace("\n", "<br>");
		}

		private static string RemoveDiacritics(string s)
		{
			if (string.IsNullOrEmpty(s))
				return s;
			// Decomposing with FormD splits an accented letter into its base letter plus a
			// non-spacing mark. Dropping the marks turns "é" into "e".
			var normalizedString = s.Normalize(NormalizationForm.FormD);
			var stringBuilder = new StringBuilder();

			foreach (var c in normalizedString)
			{
				var unicodeCategory = System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c);
				if (unicodeCategory != System.Globalization.UnicodeCategory.NonSpacingMark)
				{
					stringBuilder.Append(c);
				}
			}

			return stringBuilder.ToString();
		}

		public static string RemoveSpecialCharacters(string value)
		{
			if (string.IsNullOrEmpty(value))
				return value;

			value = RemoveDiacritics(value);

			StringBuilder res = new StringBuilder();

			// Only ASCII letters, digits, '-' and '_' are kept; a space becomes '-', '&' becomes
			// "en", and anything else is dropped. For example, "Fish & Chips" becomes
			// "Fish-en-Chips" and then "fish-en-chips".
			foreach (var c in value)
			{
				if (c >= '0' && c <= '9' ||
					c >= 'A' && c <= 'Z' ||
					c >= 'a' && c <= 'z' ||
					c == '-' || c == '_')
				{
					res.Append(c);
				}
				else if (c == ' ')
				{
					res.Append("-");
				}
				else if (c == '&')
				{
					res.Append("en");
				}
			}

			return res.ToString().ToLower();
		}

		public static string GetFormattedUrl(string value)
		{
			if (string.IsNullOrEmpty(value))
				return string.Empty;

			// Site-relative paths are returned as they are, without trimming.
			if (value.StartsWith("/"))
				return value;

			if (value.StartsWith("http://") || value.StartsWith("https://"))
				return value.Trim();

			return string.Format("http://{0}", value).Trim();
		}
	}
}
