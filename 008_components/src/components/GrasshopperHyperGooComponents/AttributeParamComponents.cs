/*
 * Grasshopper parameter type that holds SdObjectAttributesGoo values and serves as the typed
 * attributes input or output of the construct, extract and inject components. It is hidden from
 * the toolbar, and its Write and Read only defer to the base GH_Param serialization.
 */
using System;
using Grasshopper.Kernel;

namespace ElviDex.Public.Grasshopper.Parameters
{
    public class AttributeParamComponent : GH_Param<SdObjectAttributesGoo>
    {
        public AttributeParamComponent()
            : base(new GH_InstanceDescription("Attributes", "Attr", "Contains a collection of ElviDex attributes.", "Params", "Primitive"))
        {
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("5f7388ac-afd5-40c9-9863-e8ea6c0d697b"); }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.hidden; }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return GrasshopperHyperGooComponents.Properties.Resources.Attribute_Primitive_24; }
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            return base.Write(writer);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            return base.Read(reader);
        }
    }
}
