/*
 * Adds cell readers for EPPlus ranges that report success instead of throwing, including a boolean
 * reader that also accepts text.
 */
namespace IxreNo
{
    using OfficeOpenXml;
    using System;

    public static class OfficeOpenXmlExtensions
    {
        /// <summary>
        /// Returns false with default(T) for an empty cell or when GetValue&lt;T&gt; throws;
        /// otherwise it returns true with the converted value.
        /// </summary>
        public static bool TryGetValue<T>(this ExcelRange range, out T value)
        {
            value = default(T);
            if (range.Value == null)
            {
                // Without this additional check, the following
                // statement could produce a run-time exception.
                return false;
            }
            var success = true;
            try
            {
                value = range.GetValue<T>();
            }
            catch
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Unlike the generic version, this returns false only for an empty cell or when even
        /// reading the cell as text throws. Blank or unrecognised text still returns true, with
        /// defaultValue.
        /// </summary>
        public static bool TryGetValue(this ExcelRange range, bool defaultValue, out bool value)
        {
            // value starts at defaultValue, so every return path leaves a defined result.
            value = defaultValue;
            var valueIsPresent = range.Value != null;
            if (!valueIsPresent)
            {
                // Without this additional check, the following
                // statement could produce a run-time exception.
                return false;
            }
            var success = true;
            try
            {
                value = range.GetValue<bool>();
            }
            catch
            {
                // Text cells are compared case-insensitively against German and English words and
                // the digits 0 and 1. For example, "WAHR" becomes "wahr" and yields true, while
                // "yes" keeps defaultValue.
                try
                {
                    var parsedFalse = false;
                    var parsedTrue = false;
                    var rangeValue = range.GetValue<string>();
                    if (rangeValue == null || rangeValue == "")
                    {
                        value = defaultValue;
                    }
                    else
                    {
                        rangeValue = rangeValue.ToLowerInvariant();
                        parsedFalse = rangeValue == "falsch" || rangeValue == "false" || rangeValue == "0";
                        parsedTrue = rangeValue == "wahr" || rangeValue == "true" || rangeValue == "1";
                        if (parsedFalse)
                        {
                            value = false;
                        }
                        else if (parsedTrue)
                        {
                            value = true;
                        }
                        else
                        {
                            value = defaultValue;
                        }
                    }
                }
                catch
                {
                    success = false;
                }
            }
            return success;
        }
    }
}
