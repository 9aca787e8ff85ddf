/*
 * Contract for a component's Rhino viewport preview: wire and mesh drawing passes, plus the
 * clipping bounding box.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace ElviDex.Public.Grasshopper.Preview
{
    public interface IGhPreviewPipeline
    {
        void DrawViewportWires(IGH_PreviewArgs args, GH_Component component);
        void DrawViewportMeshes(IGH_PreviewArgs args, GH_Component component);

        BoundingBox ClippingBox(GH_Component component);
    }
}
