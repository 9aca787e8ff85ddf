namespace ElviDex.Common.Mapper
{
    /// <summary>
    /// A set of mappings, each from a source type to a target type.
    /// </summary>
    public interface ISdMapperConfiguration
    {
        Dictionary<Tuple<Type, Type>, Func<object, object>> GetMappers();
    }
}
