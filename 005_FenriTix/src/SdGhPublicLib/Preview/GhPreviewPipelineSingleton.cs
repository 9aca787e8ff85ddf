/*
 * Draws a component's Rhino viewport preview from the data on all its inputs, colouring each item
 * by a material found in its attributes when there is one. Both draw passes flatten every input's
 * volatile data and skip items that cannot preview themselves. For the rest they ask the injected
 * IGhCasting for attributes and then a material; a found material goes to DrawWireUsingIMaterial
 * or DrawMeshUsingIMaterial. Otherwise the item is drawn with the viewport's default wire colour
 * or shade material, chosen by selection state. ClippingBox unions the bounding boxes of the same
 * items, and the two injected services are the only state.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;
using ElviDex.Public.Grasshopper.Attributes;
using ElviDex.Public.Grasshopper.Material;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.Material;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ElviDex.Public.Grasshopper.Preview {

  /// <inheritdoc/>
  public class GhPreviewPipelineSingleton : IGhPreviewPipeline {
    ISdToGhMaterialConverter SdToGhMaterialConverter { get; set; }
    IGhCasting GhCasting { get; set; }

    public GhPreviewPipelineSingleton(
      ISdToGhMaterialConverter sdToGhMaterialConverter,
      IGhCasting ghCasting
    ) {
      SdToGhMaterialConverter = sdToGhMaterialConverter;
      GhCasting = ghCasting;
    }

    /// <inheritdoc/>
    public void DrawViewportWires(IGH_PreviewArgs args, GH_Component component) {
      foreach (var oo in GetAllInputGoos(component)) {
        // Null entries and items that do not implement IGH_PreviewData cannot draw themselves and
        // are skipped.
        if (!(oo is IGH_PreviewData prevData)) {
          continue;
        }

        var stateWasHandled = false;

        // Attempt hyper style drawing.
        if (!IsMeshOrBrepOrSurface(oo) && GhCasting.TryExtractHyperAttribute(oo, out ISdGhObjectAttributes attrs)) {
          if (GhCasting.TryGetMaterialFromAttributes(attrs, out IMaterial foundMaterial, true)) {
            // Both IMaterial draw methods always return true, so the fallback below runs only when
            // no attributes or no material were found.
            stateWasHandled = DrawWireUsingIMaterial(foundMaterial, args, component, prevData);
          }
        }

        // Fallback
        if (!stateWasHandled) {
          var wireColor = component.Attributes.Selected ? args.WireColour_Selected : args.WireColour;
          var wireArgs = new GH_PreviewWireArgs(args.Viewport, args.Display, wireColor, args.DefaultCurveThickness);
          prevData.DrawViewportWires(wireArgs);
        }
      }
    }

    bool IsMeshOrBrepOrSurface(IGH_Goo goo) {
      if (goo is GH_Mesh) {
        return true;
      }

      if (goo is GH_Brep) {
        return true;
      }
      
      if (goo is GH_Surface) {
        return true;
      }

      return false;
    }
    /// <summary>
    /// Collects items from every input in input order; AllData(false) keeps null entries, and the
    /// callers' type checks drop them.
    /// </summary>
    private List<IGH_Goo> GetAllInputGoos(GH_Component component) {
      List<IGH_Goo> goos = new List<IGH_Goo>();
      foreach (var inputParam in component.Params.Input) {
        var innerData = inputParam.VolatileData.AllData(false).ToList();
        goos.AddRange(innerData);
      }
      return goos;
    }

    /// <inheritdoc/>
    public void DrawViewportMeshes(IGH_PreviewArgs args, GH_Component component) {
      foreach (var oo in GetAllInputGoos(component)) {
        if (!(oo is IGH_PreviewData prevData)) {
          continue;
        }

        var stateWasHandled = false;

        // Attempt hyper style drawing.
        if (GhCasting.TryExtractHyperAttribute(oo, out ISdGhObjectAttributes attrs)) {
          if (GhCasting.TryGetMaterialFromAttributes(attrs, out IMaterial foundMaterial, true)) {
            stateWasHandled = DrawMeshUsingIMaterial(foundMaterial, args, component, prevData);
          }
        }

        // Fallback
        if (!stateWasHandled) {
          var shadeMaterial = component.Attributes.Selected ? args.ShadeMaterial_Selected : args.ShadeMaterial;
          var meshArgs = new GH_PreviewMeshArgs(args.Viewport, args.Display, shadeMaterial, args.MeshingParameters);
          prevData.DrawViewportMeshes(meshArgs);
        }
      }
    }

    public BoundingBox ClippingBox(
      GH_Component component
    ) {
      var unionBox = BoundingBox.Unset;

      // IGH_PreviewData.ClippingBox
      foreach (var oo in GetAllInputGoos(component)) {
        // Only items that are both previewable and geometric count; if there are none, Union is
        // never called and the box stays Unset.
        if (oo is IGH_PreviewData prevData && oo is IGH_GeometricGoo geomGoo) {
          var geometricGoo = (IGH_GeometricGoo)oo;
          var previewBox = geometricGoo.Boundingbox;
          // A goo whose cached box is invalid has its box computed again with the identity
          // transform.
          if (!previewBox.IsValid) {
            previewBox = geometricGoo.GetBoundingBox(Transform.Identity);
          }
          unionBox.Union(previewBox);
        }
      }

      return unionBox;
    }

    /// <inheritdoc/>
    public bool DrawWireUsingIMaterial(
      IMaterial foundMaterial,
      IGH_PreviewArgs args,
      GH_Component component,
      IGH_PreviewData prevData
    ) {
      // Selected components use the viewport's selected wire colour in place of the material
      // colour.
      var wireColor = foundMaterial.Color;
      if (component.Attributes.Selected) {
        wireColor = args.WireColour_Selected;
      }

      var wireArgs = new GH_PreviewWireArgs(args.Viewport, args.Display, wireColor, args.DefaultCurveThickness);
      prevData.DrawViewportWires(wireArgs);
      return true;
    }

    /// <inheritdoc/>
    public bool DrawMeshUsingIMaterial(
      IMaterial foundMaterial,
      IGH_PreviewArgs args,
      GH_Component component,
      IGH_PreviewData prevData
    ) {

      // The injected converter turns the material into the display material for shading and
      // receives args and component as well; unlike the fallback, no selected shade material is
      // picked here.
      var displayMaterial = SdToGhMaterialConverter.DisplayMaterialFromElviDexMaterial(
        foundMaterial, simulateGltf2: true, args, component);

      var meshArgs = new GH_PreviewMeshArgs(args.Viewport, args.Display, displayMaterial, args.MeshingParameters);
      prevData.DrawViewportMeshes(meshArgs);
      return true;
    }

  }
}
