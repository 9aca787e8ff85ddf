/*
 * Reads display attributes from Rhino objects, resolving each attribute's source setting into a
 * concrete value. Color, plot color, plot weight and material follow one pattern: a from-parent
 * source recurses up the supplied instance hierarchy and falls back to the layer when no parent is
 * given. A layer source uses the layer's value, and the object's own value is the last resort. The
 * class also converts between render, display and basic Rhino materials for the attribute
 * converter.
 */
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Render;
using System;
using System.Collections.Specialized;
using System.Drawing;

namespace ElviDex.Common.Rhino.Attributes
{
    public class RhObjectAttributeReaderSingleton : IRhObjectAttributeReader
    {
        public String ReadLayerName(RhinoObject geo)
        {
            var layer = GetLayer(geo);
            if (layer == null)
                return null;
            return layer.Name;
        }

        public String ReadLayerFullPath(RhinoObject geo)
        {
            var layer = GetLayer(geo);
            return layer?.FullPath;
        }

        public String ReadName(RhinoObject geo)
        {
            // Returns the name as stored, with no filtering of null or empty names.
            return geo.Attributes.Name;
        }

        public Color ReadPlotColor(RhinoObject geo, IRhObjectParentHierarchy parentHierarchy = null)
        {
            var source = geo.Attributes.PlotColorSource;

            // Each recursion step resolves the parent's own source against the next level up; the
            // chain ends at a level whose source is not from-parent or when the hierarchy runs out
            // and the layer is used.
            if (source == ObjectPlotColorSource.PlotColorFromParent) // only exists for component instances
            {
                var parent = parentHierarchy?.Object;

                if (parent != null)
                    return ReadPlotColor(parent, parentHierarchy.Parent);
                else
                    source = ObjectPlotColorSource.PlotColorFromLayer;
            }
            // A layer source with no layer ends in the object's own plot color. A display source
            // calls ReadColor without the hierarchy, so a from-parent display color resolves
            // through the layer instead.
            if (source == ObjectPlotColorSource.PlotColorFromLayer)
            {
                var layer = GetLayer(geo);
                if (layer != null)
                    return layer.PlotColor;
            }
            else if (source == ObjectPlotColorSource.PlotColorFromDisplay)
            {
                return ReadColor(geo);
            }

            // last resort option: the object's own plot color
            return geo.Attributes.PlotColor;
        }

        public Color ReadColor(RhinoObject geo, IRhObjectParentHierarchy parentHierarchy = null)
        {
            var source = geo.Attributes.ColorSource;

            if (source == ObjectColorSource.ColorFromParent) // color from parent only exists for component instances
            {
                var parent = parentHierarchy?.Object;

                if (parent != null)
                    return ReadColor(parent, parentHierarchy?.Parent);
                else
                    source = ObjectColorSource.ColorFromLayer;
            }
            if (source == ObjectColorSource.ColorFromLayer)
            {
                var layer = GetLayer(geo);
                if (layer != null)
                    return layer.Color;
            }
            else if (source == ObjectColorSource.ColorFromMaterial)
            {
                // Uses the diffuse color of the resolved render material, or of the default
                // material when none is defined; no hierarchy is passed, so a from-parent material
                // falls back to the layer material.
                var rhRenderMat = GetRenderMaterial(geo);
                return CreateDisplayMaterialFromRenderMaterial(rhRenderMat).Diffuse;
            }

            // last resort option: the object's own color
            return geo.Attributes.ObjectColor;
        }

        public double ReadPlotWeight(RhinoObject geo, IRhObjectParentHierarchy parentHierarchy = null)
        {
            var source = geo.Attributes.PlotWeightSource;

            if (source == ObjectPlotWeightSource.PlotWeightFromParent) // plot weight from parent only exists for component instances
            {
                var parent = parentHierarchy?.Object;

                if (parent != null)
                    return ReadPlotWeight(parent, parentHierarchy?.Parent);
                else
                    source = ObjectPlotWeightSource.PlotWeightFromLayer;
            }
            if (source == ObjectPlotWeightSource.PlotWeightFromLayer)
            {
                var layer = GetLayer(geo);
                if (layer != null)
                    return layer.PlotWeight;
            }

            // last resort option: the object's own plot weight
            return geo.Attributes.PlotWeight;
        }

        public NameValueCollection ReadAttributeUserText(RhinoObject geo)
        {
            return geo.Attributes.GetUserStrings();
        }
        public NameValueCollection ReadGeometryUserText(RhinoObject geo)
        {
            return geo.Geometry.GetUserStrings();
        }

        public Layer GetLayer(RhinoObject geo)
        {
            // A negative layer index returns null; any other index goes straight to the document's
            // layer table.
            var doc = geo.Document;

            // this happens when the object hasn't been added to the doc yet, or when deleted
            if (geo.Attributes.LayerIndex < 0)
                return null;

            return doc.Layers[geo.Attributes.LayerIndex];
        }

        public Material CreateMaterialFromDisplayMaterial(DisplayMaterial displayMaterial)
        {
            // Copies only diffuse, emission, shine, specular and transparency; every other
            // Material property keeps its default.
            return new Material()
            {
                DiffuseColor = displayMaterial.Diffuse,
                EmissionColor = displayMaterial.Emission,
                Shine = displayMaterial.Shine,
                SpecularColor = displayMaterial.Specular,
                Transparency = displayMaterial.Transparency
            };
        }

        public DisplayMaterial CreateDisplayMaterialFromRenderMaterial(RenderMaterial renderMaterial)
        {
            // Texture generation is skipped, so the display material carries colors and not
            // textures.
            return new DisplayMaterial(renderMaterial.ToMaterial(RenderTexture.TextureGeneration.Skip));
        }

        /// <summary>
        /// Returns null when nothing is defined: no layer, a layer with neither a render material
        /// nor a material index, or an object whose material index is -1. For a layer, the
        /// RenderMaterial property is preferred over its material-table index.
        /// </summary>
        private RenderMaterial GetDefinedRenderMaterial(RhinoObject geo, IRhObjectParentHierarchy parentHierarchy = null)
        {
            var source = geo.Attributes.MaterialSource;

            var materialTable = geo.Document.Materials;

            if (source == ObjectMaterialSource.MaterialFromParent) // material from parent only exists for component instances
            {
                var parent = parentHierarchy?.Object;

                if (parent != null)
                    return GetDefinedRenderMaterial(parent, parentHierarchy?.Parent);
                else
                    source = ObjectMaterialSource.MaterialFromLayer;
            }
            if (source == ObjectMaterialSource.MaterialFromLayer)
            {
                var layer = GetLayer(geo);
                if (layer != null)
                {
                    if (layer.RenderMaterial != null)
                        return layer.RenderMaterial;
                    else if (layer.RenderMaterialIndex != -1)
                        return materialTable[layer.RenderMaterialIndex].RenderMaterial;
                }
            }
            else if (source == ObjectMaterialSource.MaterialFromObject)
            {
                if (geo.Attributes.MaterialIndex != -1)
                    return materialTable[geo.Attributes.MaterialIndex].RenderMaterial;
            }

            return null;
        }

        public RenderMaterial GetRenderMaterial(RhinoObject geo, IRhObjectParentHierarchy parentHierarchy = null)
        {
            // Callers always get a material, the default one when none is defined.
            var rm = GetDefinedRenderMaterial(geo, parentHierarchy);
            if (rm != null)
                return rm;
            else
                return Material.DefaultMaterial.RenderMaterial;
        }

        public bool UsesDefaultRenderMaterial(RhinoObject geo, IRhObjectParentHierarchy parentHierarchy = null)
        {
            var returnedMaterial = GetDefinedRenderMaterial(geo, parentHierarchy);

            // True exactly when no material is defined through the parent, layer or object source.
            return returnedMaterial != null ? false : true;
        }

        public bool UsesDefaultRenderMaterial(RhinoObject geo, IRhObjectParentHierarchy parentHierarchy, out RenderMaterial renderMaterial)
        {
            // Same test as the overload above, also handing back the material that is in effect,
            // which is the default one when none is defined.
            renderMaterial = GetDefinedRenderMaterial(geo, parentHierarchy);

            if (renderMaterial == null)
            {
                renderMaterial = Material.DefaultMaterial.RenderMaterial;
                return true;
            }
            else
                return false;
        }
    }
}
