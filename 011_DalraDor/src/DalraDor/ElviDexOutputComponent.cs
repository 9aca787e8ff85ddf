/*
 * Output-side counterpart of the input component: parameters wired into it become output view
 * models in the ElviDex editor's active definition. Its overrides check a source against the
 * output rules and against the other components registered for the same document, build the view
 * model through the factory, and add it to the definition or merge it into the output already
 * stored there. Unlike the input side it has no sdTF loader and sets its toolbar exposure
 * explicitly.
 */
using Grasshopper.Kernel;
using GH_IO.Serialization;
using ElviDex.Public.Interfaces.Grasshopper.IO;
using DalraDor.ContextMenu;
using DalraDor.Editor;
using DalraDor.Utilities;
using ElviDexParams.ViewModels;
using System;
using System.Drawing;
using System.Windows.Forms;
using ElviDexAppEditor.ViewModels;
using DalraDor.Properties;

namespace DalraDor
{
    /// <summary>
    /// This is the class that defines the ElviDex Output Parameter.
    /// </summary>
    public class ElviDexOutputComponent: SdEditorComponentBase, IGhSerializableOutputInterface
    {
        /// <summary>
        /// Public Constructor
        /// </summary>
        public ElviDexOutputComponent() : base("ElviDex Output", "SDOutput",
            "Specify the outputs of a ElviDex online application.", "out", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BOutputs")
        { }

        #region Parameter Setup

        /// <inheritdoc />
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Both names use the same counter value, and the counter advances once per
            // registration.
            pManager.AddGenericParameter("out: " + _lastNumber, "out: " + _lastNumber++, "ElviDex input", GH_ParamAccess.list);

            // Optional, so an unconnected parameter is not reported as missing input.
            pManager[0].Optional = true;
        }

        /// <inheritdoc />
        protected override IBaseParamViewModel CreateParameterViewModel(IGH_Param source, int locationIndex)
        {
            // InstanceGuid is passed as the group, tying each output view model to this component.
            return GhParamViewModelFactory.ParseOutputParameter(source, locationIndex, InstanceGuid, GhParamValidator);
        }

        /// <inheritdoc />
        protected override IBaseParamViewModel FetchViewModelFromEditor(Guid guid)
        {
            return EditorInstance.ActiveDefinition?.GetOutput(guid);
        }

        /// <inheritdoc />
        protected override bool RemoveViewModelFromEditor(Guid guid)
        {
            return EditorInstance.ActiveDefinition != null && EditorInstance.ActiveDefinition.RemoveOutput(guid);
        }

        /// <inheritdoc />
        protected override bool AddViewModelToEditorOrSyncExisting(IBaseParamViewModel vmodel)
        {
            if (vmodel == null) return false;

            var definition = EditorInstance.ActiveDefinition;

            if (definition == null) return false;

            // A failed add means an output with this Guid already exists, so that output takes
            // over the new values through Consume; true is returned even if none is found.
            if (!EditorInstance.ActiveDefinition.AddOutput(vmodel))
            {
                var output = definition.GetOutput(vmodel.Guid);

                if (output != null)
                {
                    output.Consume(vmodel, true);
                }
            }

            return true;
        }
        #endregion

        /// <inheritdoc />
        protected override bool IsSupported(IGH_Param source)
        {
            return GhParamValidator.IsSupportedOutput(source);
        }

        /// <inheritdoc />
        protected override bool PassesIdentityCrisisCheck(IGH_Param source)
        {
            // The reverse of the input check: a source recorded by any input component of this
            // document is rejected.
            foreach (var c in SdForGhIocContainer.SdEditorComponentRegistry.GetInputs(Document.DocumentID))
                if (c.HasSourceParamRecord(source)) return false;
            return true;
        }

        /// <inheritdoc />
        protected override bool HasGlobalDuplicate(IGH_Param source)
        {
            // Only other output components count, so this component's own record is not a
            // duplicate.
            foreach (var c in SdForGhIocContainer.SdEditorComponentRegistry.GetOutputs(Document.DocumentID))
                if (c != this && c.HasSourceParamRecord(source)) return true;
            return false;
        }

        /// <inheritdoc />
        protected override bool HasDifferentNameFromOtherSourceParams(IGH_Param source)
        {
            // This loop includes this component, so its own records are consulted as well.
            foreach (var c in SdForGhIocContainer.SdEditorComponentRegistry.GetOutputs(Document.DocumentID))
                if (c.HasOtherSourceParamRecordWithSameName(source)) return false;
            return true;
        }

        #region Overrides
        /// <inheritdoc />
        protected override Bitmap Icon
        {
            get { return Resources.Output_24; }
        }
        /// <inheritdoc />
        public override Guid ComponentGuid
        {
            // Saved Grasshopper files refer to this component type by this fixed Guid, so it must
            // not change.
            get { return new Guid("e6558047-4526-406d-ab7e-08e05f7c789d"); }
        }

        /// <inheritdoc />
        public override GH_Exposure Exposure
        {
            // Primary exposure places the component in the first section of its toolbar panel.
            get { return GH_Exposure.primary; }
        }

        #endregion
    }
}
