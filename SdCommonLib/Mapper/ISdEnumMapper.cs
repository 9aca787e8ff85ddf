namespace ElviDex.Common.Mapper
{
    /// <summary>
    /// Maps the members of one enum to the members of another by their names.
    /// </summary>
    public interface ISdEnumMapper
    {
        /// <param name="value">The member to map.</param>
        /// <param name="caseSensitive">Whether names must match in case too (the callers map ITEM to Item with false).</param>
        /// <param name="nameTransform">Turns the source member's name into the target member's name.</param>
        /// <param name="fallback">Gives the target of a source member with no counterpart.</param>
        TTo MapEnumByName<TFrom, TTo>(TFrom value, bool caseSensitive, Func<string, string> nameTransform, Func<TFrom, TTo> fallback)
            where TFrom : struct, Enum
            where TTo : struct, Enum;
    }
}
