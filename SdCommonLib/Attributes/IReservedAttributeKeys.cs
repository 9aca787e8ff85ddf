namespace ElviDex.Common.Attributes
{
    /// <summary>
    /// The attribute keys with a meaning of their own (name, layer, colours, material, transforms).
    /// </summary>
    public interface IReservedAttributeKeys
    {
        string Name { get; }
        string Layer { get; }
        string NestedLayer { get; }
        string NestedLayerName { get; }
        string NestedBlockInstanceName { get; }
        string NestedBlockDefinitionName { get; }
        string Color { get; }
        string PlotColor { get; }
        string PlotWeight { get; }
        string Material { get; }
        string Transform { get; }
        bool IsReserved(string key);
    }
}
