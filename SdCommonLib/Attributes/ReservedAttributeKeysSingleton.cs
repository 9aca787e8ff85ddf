/*
 * Supplies the fixed attribute keys that carry a built-in meaning and tests whether a key is one
 * of them.
 */
namespace ElviDex.Common.Attributes
{
    public class ReservedAttributeKeysSingleton : IReservedAttributeKeys
    {
        public string Name => "Name";
        public string Layer => "Layer";
        public string NestedLayer => "NestedLayer";
        public string NestedLayerName => "NestedLayerName";
        public string NestedBlockInstanceName => "NestedBlockInstanceName";
        public string NestedBlockDefinitionName => "NestedBlockDefinitionName";
        public string Color => "Color";
        public string PlotColor => "PlotColor";
        public string PlotWeight => "PlotWeight";
        public string Material => "Material";
        public string Transform => "Transform";

        public bool IsReserved(string key)
        {
            // Builds the array of all eleven keys on each call and compares with case-sensitive
            // string equality. So "name" is not reserved, and neither is a null key, since no
            // entry is null.
            return new[] { Name, Layer, NestedLayer, NestedLayerName, NestedBlockInstanceName, NestedBlockDefinitionName, Color, PlotColor, PlotWeight, Material, Transform }
                .Contains(key);
        }
    }
}
