/*
 * A Grasshopper component whose input parameters mark which canvas data become outputs of an
 * ElviDex application. Each connected source is turned into a list-type parameter representation.
 * The connection checks ask the shared registry of editor components for the same document. A
 * source recorded by an input component or by another output component counts as a conflict, and a
 * name already recorded elsewhere counts as a clash. Baking passes every input parameter to the
 * shared baking service.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino;
using Rhino.DocObjects;
using ElviDex.Public.Grasshopper.Components;
using ElviDex.Public.Interfaces.Grasshopper.IO;
using ElviDex.Public.Model;
using D = System.Drawing;

namespace DalraDor.Editor {
  public class ElviDexOutputComponent : SdEditorComponentBase, IGhSerializableOutputInterface, IGhSerializableInputOutputInterface {
    /// <summary>
    /// The subcategory string starts with ten zero-width spaces, so it displays as Outputs but
    /// sorts differently from the plain word.
    /// </summary>
    public ElviDexOutputComponent() : base(
        "ElviDex Output",
        "SDOutput",
        "Specify the outputs of a ElviDex online application.",
        "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BOutputs"
    ) {
    }

    protected override string ParamPrefix { get { return "out"; } }

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager) {
      // The name and the nickname both get the current counter value, because the increment in the
      // second argument happens after the value is read: with a counter of 3 both become out: 3,
      // and the counter then stands at 4.
      pManager.AddGenericParameter("out: " + _lastNumber,
          "out: " + _lastNumber++, "ElviDex input", GH_ParamAccess.list);
      // Only one parameter is registered, at index 0, and marking it optional lets the component
      // run with nothing connected.
      pManager[0].Optional = true;
    }

    protected override ISdParameterRepresentation
    CreateParameterRepresentation(IGH_Param source) {
      var cid = InstanceGuid;

      if (!GhParamValidator.IsSupportedOutput(source))
        return null;

      var paramTypeCode = GhParamValidator.GetOutputParamTypeCode(source);
      var guid = source.InstanceGuid;
      var name = source.NickName;
      var prototypeDefaultValueStringRepr = string.Empty;
      var sdParamDataStructure = ParamDataStructure.LIST;
      // The source's top edge on the canvas, truncated toward zero by the cast.
      int yCoordinate = (int)source.Attributes.Bounds.Y;

      return SdParameterRepresentationFactory.Create(guid, cid, name,
          prototypeDefaultValueStringRepr, paramTypeCode, sdParamDataStructure, yCoordinate, null);
    }

    protected override bool IsSupported(IGH_Param source) {
      return GhParamValidator.IsSupportedOutput(source);
    }

    protected override bool IsConnectedToOtherType(IGH_Param source) {
      var inputComponents = SdForGhIocContainer.SdEditorComponentRegistry.
          GetInputComponents(Document.DocumentID);
      foreach (var inComp in inputComponents) {
        if (inComp.HasSourceParamRecord(source))
          return true;
      }
      return false;
    }

    protected override bool IsConnectedToOtherComponentOfSameType(IGH_Param source) {
      var sdEditorOutputComps = SdForGhIocContainer.SdEditorComponentRegistry.
          GetOutputComponents(Document.DocumentID);
      foreach (var outComp in sdEditorOutputComps) {
        // The comparison is by reference, so this component's own records are not counted as a
        // conflict.
        if (outComp != this && outComp.HasSourceParamRecord(source))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Bakes objects in the specified Rhino document.
    /// </summary>
    /// <param name="doc">Target Rhino document.</param>
    /// <param name="obj_ids">[out] Array of baked object ids.</param>
    public override void BakeGeometry(RhinoDoc doc, List<Guid> obj_ids) {
      var att = doc.CreateDefaultAttributes();
      BakeGeometry(doc, att, obj_ids);
    }

    /// <summary>
    /// Bakes objects in the specified Rhino document.
    /// </summary>
    /// <param name="doc">Target Rhino document.</param>
    /// <param name="att">Default Attribute object</param>
    /// <param name="obj_ids">[out] Array of baked object ids.</param>
    public override void BakeGeometry(RhinoDoc doc, ObjectAttributes att, List<Guid> obj_ids) {
      // Each input parameter is baked in order, with the same attributes and the same id list.
      foreach (var param in Params.Input) {
        SdForGhIocContainer.GhBaking.BakeGeometry(param, doc, att, obj_ids, null);
      }
    }

    protected override bool HasDifferentNameFromOtherSourceParams(IGH_Param source) {
      var sdEditorOutputComps = SdForGhIocContainer.SdEditorComponentRegistry.
          GetOutputComponents(Document.DocumentID);
      foreach (var outComp in sdEditorOutputComps) {
        // Unlike the same-type check, this loop does not skip this component, so its own records
        // are checked too.
        if (outComp.HasOtherSourceParamRecordWithSameName(source))
          return false;
      }
      return true;
    }

    #region Overrides of GH_Component

    protected override D.Bitmap Icon { get { return Properties.Resources.Output_24; } }

    /// <summary>
    /// Grasshopper identifies the component type by this id, so it must stay unchanged for saved
    /// documents to find the component.
    /// </summary>
    public override Guid ComponentGuid {
      get {
        return GhOutputStaticComponentIds.ELVIDEX_IDE_OUTPUT_COMPONENT_ID;
      }
    }

    public override GH_Exposure Exposure {
      get { return GH_Exposure.secondary; }
    }
    #endregion
  }
}
