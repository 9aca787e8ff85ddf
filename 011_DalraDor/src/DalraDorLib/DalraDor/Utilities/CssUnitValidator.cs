using System.Text.RegularExpressions;

namespace DalraDor.Utilities
{
	public static class CssUnitValidator
	{
		static readonly Regex CssUnitRegex = new Regex(
			@"^([+-]?([0-9]*[.])?[0-9]+(px|rem|em|%)?(\s*[-+*/]\s*[+-]?([0-9]*[.])?[0-9]+(px|rem|em|%)?)*|calc\(.*\))$",
			RegexOptions.CultureInvariant | RegexOptions.Compiled | RegexOptions.IgnoreCase
		);

		/// <summary>
		/// Validates the provided CSS unit.
		/// Can be a pixel value (e.g. "100px" or "100"),
		/// a relative value (e.g. "1.5rem", "1em"),
		/// a percentage value (e.g. "100%")
		/// or a calc expression (e.g. "calc(100% - 20px)").
		/// </summary>
		/// <param name="value">The CSS unit value to validate</param>
		/// <param name="propertyName">The name of the property being validated</param>
		/// <param name="errorMessage">The error message if the value is invalid</param>
		/// <returns>True if the value is valid, at least being null or empty</returns>
		public static bool Validate(string value, string propertyName, out string errorMessage)
		{
			if (!string.IsNullOrWhiteSpace(value) && !CssUnitRegex.IsMatch(value.Trim()))
			{
				errorMessage = $"Invalid format for {propertyName}: '{value}'. Can be either in px (e.g. 100 or \"100px\"), rem (e.g. 1.5rem), em (e.g. 1em), % (e.g. 100%) or calc() (e.g. calc(100% - 20px)).";
				return false;
			}
			errorMessage = null;
			return true;
		}
	}
}
