namespace ElviDex.Public.Grasshopper.Checker
{
    /// <summary>
    /// A Grasshopper component (library component, not script component).
    /// </summary>
    public interface IGhxComponent : System.IEquatable<IGhxComponent>
    {
        System.Guid Id { get; }
        string Name { get; }
        System.Guid Lib { get; }
        string LibVer { get; }
    }

    /// <summary>
    /// A typed factory for a <see cref="IGhxComponent"/> instance
    /// </summary>
    public interface IGhxComponentTypedFactory
    {
        IGhxComponent CreateGhxComponent(System.Guid _id, string _name, System.Guid _lib);
    }
}
