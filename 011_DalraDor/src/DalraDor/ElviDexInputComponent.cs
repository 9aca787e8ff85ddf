/*
 * Grasshopper component that turns the parameters wired into it into input view models in the
 * ElviDex editor's active definition. Its overrides supply the input side of each step: deciding
 * whether a source is supported, checking it against the other input and output components
 * registered for the same document, building its view model through the factory, and adding it or
 * merging it into the one already stored. A context-menu action loads an sdTF file, after which
 * the inputs are resubscribed, their view models restored and the document re-solved.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using Rhino.Geometry;
using ElviDex.Public.Grasshopper.Editor;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Interfaces.Grasshopper.IO;
using DalraDor.ContextMenu;
using DalraDor.Editor;
using DalraDor.Utilities;
using ElviDexParams.ViewModels;
using SdRhCommon3dmLib;
using System;
using System.Drawing;
using System.Windows.Forms;
using ElviDex.Public.Grasshopper.Util;
using ElviDexAppEditor.ViewModels;
using ElviDex.Public.Grasshopper.SdDtf.Util;
using ElviDex.Public.Interfaces.Grasshopper.Menu.Util;
using DalraDor.Properties;

namespace DalraDor
{
    /// <summary>
    /// This is the class that defines the ElviDex Input Parameter.
    /// </summary>
    public class ElviDexInputComponent : SdEditorComponentBase, IGhSerializableInputInterface
    {
        /// <summary>
        /// Public Constructor
        /// </summary>
        public ElviDexInputComponent() : base("ElviDex Input", "SDInput",
            "Specify the inputs of a ElviDex online application.", "in", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BInputs")
        {
            // The loader comes from the shared IoC container at construction; the public setter
            // lets another loader be assigned afterwards.
            GhSdtfComponentLoader = SdForGhIocContainer.Container.Resolve<IGhSdtfComponentLoader>();
        }

        /// <summary>
        /// Holds an instance of a loader that loads an sdTF file to set up input parameters
        /// </summary>
        public IGhSdtfComponentLoader GhSdtfComponentLoader { private get; set; }

        #region Parameter Setup

        /// <inheritdoc />
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Name and nickname show the same counter value, and the post-increment advances the
            // counter once: with a counter of 3 both read "in: 3" and the next registration gets
            // 4.
            pManager.AddGenericParameter("in: " + _lastNumber, "in: " + _lastNumber++, "ElviDex input", GH_ParamAccess.list);

            // Optional, so an unconnected parameter is not reported as missing input.
            pManager[0].Optional = true;
        }

        /// <inheritdoc />
        protected override IBaseParamViewModel CreateParameterViewModel(IGH_Param source, int locationIndex)
        {
            // The component's own InstanceGuid is passed as the group, tying each view model it
            // creates to this component.
            return GhParamViewModelFactory.ParseInputParameter(source, locationIndex, InstanceGuid, GhParamValidator);
        }

        /// <inheritdoc />
        protected override IBaseParamViewModel FetchViewModelFromEditor(Guid guid)
        {
            return EditorInstance.ActiveDefinition?.GetInput(guid);
        }

        /// <inheritdoc />
        protected override bool RemoveViewModelFromEditor(Guid guid)
        {
            return EditorInstance.ActiveDefinition != null && EditorInstance.ActiveDefinition.RemoveInput(guid);
        }

        /// <inheritdoc />
        protected override bool AddViewModelToEditorOrSyncExisting(IBaseParamViewModel vmodel)
        {
            if (vmodel == null) return false;

            var definition = EditorInstance.ActiveDefinition;

            if (definition == null) return false;

            // A failed add is treated as an existing entry, and the stored input with the same
            // Guid takes over the new values through Consume. True is returned even if no stored
            // input is found, so false means only a null view model or no active definition.
            if (!EditorInstance.ActiveDefinition.AddInput(vmodel))
            {
                var input = definition.GetInput(vmodel.Guid);

                if (input != null)
                {
                    input.Consume(vmodel, true);
                }
            }

            return true;
        }
        #endregion

        /// <inheritdoc />
        protected override bool IsSupported(IGH_Param source)
        {
            return GhParamValidator.IsSupportedInput(source);
        }

        /// <inheritdoc />
        protected override bool PassesIdentityCrisisCheck(IGH_Param source)
        {
            // A parameter already recorded by any output component of this document is rejected,
            // so one source cannot be both input and output.
            foreach(var c in SdForGhIocContainer.SdEditorComponentRegistry.GetOutputs(Document.DocumentID))
                if (c.HasSourceParamRecord(source)) return false;
            return true;
        }

        /// <inheritdoc />
        protected override bool HasGlobalDuplicate(IGH_Param source)
        {
            // Only other input components count; this component's own record is not a duplicate.
            foreach (var c in SdForGhIocContainer.SdEditorComponentRegistry.GetInputs(Document.DocumentID))
                if (c != this && c.HasSourceParamRecord(source)) return true;
            return false;
        }


        /// <inheritdoc />
        protected override bool HasDifferentNameFromOtherSourceParams(IGH_Param source)
        {
            // This loop does not skip this component, so its own records are consulted too.
            foreach (var c in SdForGhIocContainer.SdEditorComponentRegistry.GetInputs(Document.DocumentID))
                if (c.HasOtherSourceParamRecordWithSameName(source)) return false;
            return true;
        }

        #region Additional Context-Menu options

        /// <inheritdoc />
        public override bool AppendMenuItems(ToolStripDropDown menu)
        {
            var result = base.AppendMenuItems(menu);
            var butCreate = new ToolStripButton("Load sdTF");
            butCreate.ToolTipText = "Load an sdTF file (Structured Data Transfer Format)";
            butCreate.Click += LoadSdtfBtnClick;
            menu.Items.Add(butCreate);
            return result;
        }

        /// <summary>
        /// This is the event that is called when the "Load sdTF" button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoadSdtfBtnClick(object sender, EventArgs e)
        {
            // On failure, LoadSdtf returns false and fills errorMsg, which is shown to the user.
            if (GhSdtfComponentLoader.LoadSdtf(this, out var errorMsg))
            {
                // Each input is subscribed to first, then view models are restored from them, the
                // change is announced and a new solution is requested without expiring all
                // objects.
                Params.Input.ForEach(localParam =>
                {
                    SubscribeToLocalParamEvents(localParam);
                });

                RestoreAllParameterViewModels();
                Params.OnParametersChanged();
                OnPingDocument().NewSolution(false);
            }
            else
            {
                MessageBox.Show(errorMsg, "ElviDex Load Error");
            }
        }

        #endregion

        #region Overrides
        /// <inheritdoc />
        protected override Bitmap Icon
        {
            get { return Resources.Input_24; }
        }
        /// <inheritdoc />
        public override Guid ComponentGuid
        {
            // Grasshopper finds this component type in saved files by this fixed Guid, so changing
            // it breaks existing documents.
            get { return new Guid("d3a9efdf-5afe-4555-bcc5-78cd78ef0dd6"); }
        }

        #endregion
    }
}
