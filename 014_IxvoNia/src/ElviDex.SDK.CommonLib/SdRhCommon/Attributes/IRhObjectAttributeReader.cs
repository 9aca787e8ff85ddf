/*
 * Declares readers for a Rhino object's name, layer, colours, plot weight, user text and render or
 * display material. The colour, plot weight and material readers take an optional parent hierarchy
 * for attributes whose source is the parent.
 */
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Render;
using System;
using System.Collections.Specialized;
using System.Drawing;

namespace ElviDex.Common.Rhino.Attributes
{
    /// <summary>
    /// Reads the attributes of Rhino objects (name, layer, colours, plot weight, material, user text),
    /// following their sources (layer, material, parent).
    /// </summary>
    public interface IRhObjectAttributeReader
    {
        String ReadLayerName(RhinoObject geo);
        String ReadLayerFullPath(RhinoObject geo);
        String ReadName(RhinoObject geo);
        Color ReadPlotColor(RhinoObject geo, IRhObjectParentHierarchy parentHierarchy = null);
        Color ReadColor(RhinoObject geo, IRhObjectParentHierarchy parentHierarchy = null);
        double ReadPlotWeight(RhinoObject geo, IRhObjectParentHierarchy parentHierarchy = null);
        /// <summary>
        /// Attribute user text belongs to the object's attributes, while the overload below reads
        /// the user text stored on its geometry.
        /// </summary>
        NameValueCollection ReadAttributeUserText(RhinoObject geo);
        NameValueCollection ReadGeometryUserText(RhinoObject geo);
        Layer GetLayer(RhinoObject geo);
        Material CreateMaterialFromDisplayMaterial(DisplayMaterial displayMaterial);
        DisplayMaterial CreateDisplayMaterialFromRenderMaterial(RenderMaterial renderMaterial);
        RenderMaterial GetRenderMaterial(RhinoObject geo, IRhObjectParentHierarchy parentHierarchy = null);
        bool UsesDefaultRenderMaterial(RhinoObject geo, IRhObjectParentHierarchy parentHierarchy = null);
        /// <summary>
        /// This overload also hands out the render material it resolved, so the caller does not
        /// need a second GetRenderMaterial call.
        /// </summary>
        bool UsesDefaultRenderMaterial(RhinoObject geo, IRhObjectParentHierarchy parentHierarchy, out RenderMaterial renderMaterial);
    }
}
