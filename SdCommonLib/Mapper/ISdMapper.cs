using System.Collections;

namespace ElviDex.Common.Mapper
{
    /// <summary>
    /// Maps objects to another type with the mappings of the ISdMapperConfiguration classes.
    /// </summary>
    public interface ISdMapper
    {
        T Map<T>(object source);
        IEnumerable<T> Map<T>(IEnumerable sources);
    }
}
