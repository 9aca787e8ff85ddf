using System.Drawing;

namespace GrasshopperHyperGooComponents.Properties
{
    /// <summary>
    /// The components' icons. Their art is not in the files: each is the one blank placeholder image.
    /// </summary>
    internal static class Resources
    {
        private static readonly Bitmap Placeholder = new Bitmap(24, 24);

        internal static Bitmap Add_KVPair_24 => Placeholder;
        internal static Bitmap Attach_Transformation_24 => Placeholder;
        internal static Bitmap Attribute_Primitive_24 => Placeholder;
        internal static Bitmap Construct_Attributes_24 => Placeholder;
        internal static Bitmap Deconstruct_Attributes_24 => Placeholder;
        internal static Bitmap Extract_Attributes_24 => Placeholder;
        internal static Bitmap Inject_Attributes_24 => Placeholder;
        internal static Bitmap access_key => Placeholder;
    }
}
