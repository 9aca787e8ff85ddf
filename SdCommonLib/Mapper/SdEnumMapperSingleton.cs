/*
 * Converts an enum value to the same-named member of another enum type; values whose name matches
 * no member go to the caller's fallback.
 */
namespace ElviDex.Common.Mapper
{
    public class SdEnumMapperSingleton : ISdEnumMapper
    {
        public TTo MapEnumByName<TFrom, TTo>(TFrom value, bool caseSensitive, Func<string, string> nameTransform, Func<TFrom, TTo> fallback)
            where TFrom : struct, Enum
            where TTo : struct, Enum
        {
            var name = nameTransform != null ? nameTransform(value.ToString()) : value.ToString();
            // With caseSensitive false, a transformed name "RED" finds member Red. No match leaves
            // null, which sends the value to fallback.
            var match = Enum.GetNames(typeof(TTo))
                .FirstOrDefault(n => string.Equals(n, name, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase));
            return match != null ? (TTo)Enum.Parse(typeof(TTo), match) : fallback(value);
        }
    }
}
