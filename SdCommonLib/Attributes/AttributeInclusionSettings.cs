/*
 * These are plain settable flags. A new instance starts with every flag false, so nothing is
 * included until a caller switches attributes on.
 */
namespace ElviDex.Common.Attributes
{
    public class AttributeInclusionSettings : IAttributeInclusionSettings
    {
        public bool Name { get; set; }
        public bool Layer { get; set; }
        public bool NestedLayer { get; set; }
        public bool ObjectColor { get; set; }
        public bool PlotColor { get; set; }
        public bool PlotWeight { get; set; }
        public bool Material { get; set; }
        public bool UserText { get; set; }
        public bool UserTextPriority { get; set; }
    }
}
