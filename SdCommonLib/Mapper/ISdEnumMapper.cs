namespace ElviDex.Common.Mapper
{
    /// <summary>
    /// Maps the members of one enum to the members of another by their names.
    /// </summary>
    public interface ISdEnumMapper
    {
        /// <param name="value">The member to map.</param>
        /// <param name="ignoreCase">Whether names that differ in case match.</param>
        /// <param name="nameTransform">Turns the source member's name into the target member's name.</param>
        /// <param name="fallback">Gives the target of a source member with no counterpart.</param>
        TTo MapEnumByName<TFrom, TTo>(TFrom value, bool ignoreCase, Func<string, string> nameTransform, Func<TFrom, TTo> fallback)
            where TFrom : struct, Enum
            where TTo : struct, Enum;
    }
}
