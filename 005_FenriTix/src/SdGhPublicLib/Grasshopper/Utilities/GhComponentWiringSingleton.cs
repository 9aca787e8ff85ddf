/*
 * Creates a component of a given type and wires it to a parameter on the Grasshopper canvas,
 * recording every change into one compound undo action. For an input parameter the component
 * becomes a source placed to the left; if the input already has wires, the new output is routed
 * through a Merge component, either the Merge that is already the sole source or a new one that
 * takes over all existing sources. For an output parameter a new or reused component becomes a
 * target placed to the right. The connecting parameter comes from the compatibility checker, a
 * caller-supplied resolver and, with bypass set, the first parameter, and an error box is shown
 * when none is found.
 */
using ElviDex.Public.Grasshopper;
using Grasshopper;
using Grasshopper.Kernel;
using System.Linq;
using System; 
using System.Drawing; 
using System.Windows.Forms;

namespace ElviDex.Public.Grasshopper.Utilities
{
    public class GhComponentWiringSingleton : IGhComponentWiring
    {
        /// <summary>
        /// Horizontal gap in canvas units between a parameter and the component placed beside it;
        /// also used to line sources up left of a Merge.
        /// </summary>
        private const float CANVAS_OFFSET_X = 100.0f;
        
        
        public GhComponentWiringSingleton(
            ISdGhUndoActionFactory sdGhUndoActionFactory,
            IGhComponentDiscovery ghComponentDiscovery,
            IGhParamCompatibilityChecker ghParamCompatibilityChecker)
        {
            SdGhUndoActionFactory = sdGhUndoActionFactory;
            GhComponentDiscovery = ghComponentDiscovery;
            GhParamCompatibilityChecker = ghParamCompatibilityChecker;
        }

        private ISdGhUndoActionFactory SdGhUndoActionFactory { get; set; }
        private IGhComponentDiscovery GhComponentDiscovery { get; set; }
        private IGhParamCompatibilityChecker GhParamCompatibilityChecker { get; set; }

        /// <summary>
        /// Gets a parameter from a component at the specified index on the given side.
        /// If the index is beyond the existing parameters and the component supports variable parameters,
        /// a new parameter is created and registered. Otherwise null is returned.
        /// </summary>
        private IGH_Param GetParameterAtIndex(IGH_Component comp, int index, GH_ParameterSide side = GH_ParameterSide.Input)
        {
            // Only an append at the current count is attempted, never the requested index: asking
            // for index 5 on a variable component with 2 inputs creates a third input at index 2.
            var paramsList = side == GH_ParameterSide.Input ? comp.Params.Input : comp.Params.Output;
            
            if (index < paramsList.Count)
                return paramsList[index];

            // If it's variable component we could ask for a new param
            if (comp is IGH_VariableParameterComponent variableComp)
            {
                // CreateParameter may refuse and return null, in which case the method falls
                // through to null.
                var newParam = variableComp.CreateParameter(side, paramsList.Count);
                if (newParam != null)
                {
                    // Register the new parameter to the component (so it is visible in the workspace and sticks around)
                    if (side == GH_ParameterSide.Input) 
                        comp.Params.RegisterInputParam(newParam);
                    else 
                        comp.Params.RegisterOutputParam(newParam);
                    
                    return newParam;
                }
            }
            return null;
        }

        public void InstantiateAndConnectComponent(IGH_Param param, Type componentType, bool searchForExisting = false, bool bypassCompatibilityCheck = false, Func<IGH_Component, IGH_Param, IGH_Param> customParamResolver = null)
        {
            // Without a document or attributes there is nowhere to add the component and no pivot
            // to place it by, so nothing happens.
            var doc = param.OnPingDocument();
            if (doc == null || param.Attributes == null)
                return;

            // Parameters of any kind other than input or output open the undo record but connect
            // nothing.
            var undoLabel = param.Kind == GH_ParamKind.input ? "Add Source Component" : "Add Target Component";

            using (var undo = SdGhUndoActionFactory.CreateCompoundUndoActionRecorder(undoLabel, doc))
            {
                if (param.Kind == GH_ParamKind.input)
                {
                    ConnectSourceComponent(doc, param, componentType, bypassCompatibilityCheck, customParamResolver, undo);
                }
                else if (param.Kind == GH_ParamKind.output)
                {
                    ConnectTargetComponent(doc, param, componentType, searchForExisting, bypassCompatibilityCheck, customParamResolver, undo);
                }
            }
        }

        private void ConnectSourceComponent(GH_Document doc, IGH_Param param, Type componentType, bool bypassCompatibilityCheck, Func<IGH_Component, IGH_Param, IGH_Param> customOutputResolver, ISdCompoundUndoActionRecorder undo)
        {
            // The input's sources are recorded before anything changes so undo can restore its
            // original wiring, including the case where a Merge later replaces them.
            undo.RecordParamSources(param);

            var ghComponent = GhComponentDiscovery.CreateComponentInstance(componentType);
            if (ghComponent == null) return;

            ghComponent.CreateAttributes();
            // Pivot is set before the output search so the component already has its position if
            // it ends up on the canvas.
            ghComponent.Attributes.Pivot = new System.Drawing.PointF(param.Attributes.Pivot.X - CANVAS_OFFSET_X, param.Attributes.Pivot.Y);

            // Order for sources: compatibility checker first, then the custom resolver, then the
            // first output only when bypass is set.
            IGH_Param targetOutputParam = ghComponent.Params.Output.FirstOrDefault(
                p => GhParamCompatibilityChecker.AreParamsCompatible(p, param));

            if (targetOutputParam == null && customOutputResolver != null)
            {
                targetOutputParam = customOutputResolver(ghComponent, param);
            }
            if (targetOutputParam == null && bypassCompatibilityCheck && ghComponent.Params.Output.Count > 0)
            {
                targetOutputParam = ghComponent.Params.Output[0];
            }

            if (targetOutputParam != null)
            {
                // An unconnected input gets a direct wire; an already wired input gets a Merge
                // instead of a second wire.
                if (param.SourceCount == 0)
                {
                    doc.AddObject(ghComponent, false, int.MaxValue);
                    undo.RecordAddedObject(ghComponent);
                    param.AddSource(targetOutputParam);
                }
                else
                {
                    InjectOrUpdateMergeComponent(doc, param, ghComponent, targetOutputParam, undo);
                }

                ghComponent.Attributes.ExpireLayout();
                // Expired with recompute so the new connection is solved right away.
                param.ExpireSolution(true);
            }
            else
            {
                MessageBox.Show("Could not find a compatible output parameter. The component was not added to the canvas.", "Connection Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void InjectOrUpdateMergeComponent(GH_Document doc, IGH_Param param, IGH_Component sourceComp, IGH_Param sourceOutput, ISdCompoundUndoActionRecorder undo)
        {
            IGH_Component existingMerge = null;

            // A Merge is reused only when it is the single source; an input with two wires, one of
            // them a Merge, gets a new Merge wrapping both.
            if (param.SourceCount == 1)
            {
                var source = param.Sources[0];
                // The Merge is recognised by the component guid of the top-level object that owns
                // the source parameter.
                if (source.Attributes?.GetTopLevel?.DocObject is IGH_Component top && top.ComponentGuid == GhParameterStaticComponentIds.GRASSHOPPER_MERGE_COMPONENT_ID)
                {
                    existingMerge = top;
                }
            }

            if (existingMerge != null)
            {
                ConnectToExistingMergeComponent(doc, sourceComp, sourceOutput, existingMerge, undo);
            }
            else
            {
                ConnectToNewMergeComponent(doc, param, sourceComp, sourceOutput, undo);
            }
        }

        private void ConnectToExistingMergeComponent(GH_Document doc, IGH_Component sourceComp, IGH_Param sourceOutput, IGH_Component existingMerge, ISdCompoundUndoActionRecorder undo)
        {
            // Takes the first unwired Merge input, else tries to append one; if both fail, the new
            // component is still added but left unconnected.
            var targetInput = existingMerge.Params.Input.FirstOrDefault(p => p.SourceCount == 0) 
                              ?? GetParameterAtIndex(existingMerge, existingMerge.Params.Input.Count, GH_ParameterSide.Input);

            if (targetInput != null)
            {
                undo.RecordParamSources(targetInput);
                targetInput.AddSource(sourceOutput);
            }

            // Notifies a variable-parameter Merge that its inputs changed after a possible append.
            if (existingMerge is IGH_VariableParameterComponent)
            {
                existingMerge.Params.OnParametersChanged();
            }

            doc.AddObject(sourceComp, false, int.MaxValue);
            undo.RecordAddedObject(sourceComp);
            
            // Layout is performed so the target input's pivot is current before the new component
            // is aligned to its height.
            existingMerge.Attributes.ExpireLayout();
            existingMerge.Attributes.PerformLayout();

            if (targetInput != null)
            {
                sourceComp.Attributes.Pivot = new System.Drawing.PointF(existingMerge.Attributes.Pivot.X - CANVAS_OFFSET_X, targetInput.Attributes.Pivot.Y);
            }
            existingMerge.Attributes.ExpireLayout();
        }

        private void ConnectToNewMergeComponent(GH_Document doc, IGH_Param param, IGH_Component sourceComp, IGH_Param sourceOutput, ISdCompoundUndoActionRecorder undo)
        {
            // If the emitted object is not a component, the method returns before any source is
            // removed, so the input keeps its wiring.
            var mergeObj = Instances.ComponentServer.EmitObject(GhParameterStaticComponentIds.GRASSHOPPER_MERGE_COMPONENT_ID);
            if (!(mergeObj is IGH_Component newMerge)) return;

            newMerge.CreateAttributes();
            newMerge.Attributes.Pivot = new System.Drawing.PointF(param.Attributes.Pivot.X - CANVAS_OFFSET_X, param.Attributes.Pivot.Y);

            // Copied to a list because RemoveAllSources below clears param.Sources.
            var currentSources = param.Sources.ToList();
            foreach (var src in currentSources)
            {
                var topLevel = src.Attributes?.GetTopLevel?.DocObject;
                // Positions are recorded because each existing source object is moved next to the
                // Merge further down.
                if (topLevel != null) undo.RecordObjectPosition(topLevel);
            }

            param.RemoveAllSources();
            // Existing sources keep their order: with two sources, Merge inputs 0 and 1 take them
            // and input 2 (appended if missing) takes the new component.
            for (int i = 0; i < currentSources.Count; i++)
            {
                var targetInputParam = GetParameterAtIndex(newMerge, i, GH_ParameterSide.Input);
                if (targetInputParam != null)
                    targetInputParam.AddSource(currentSources[i]);
            }

            var lastInputParam = GetParameterAtIndex(newMerge, currentSources.Count, GH_ParameterSide.Input);
            if (lastInputParam != null)
                lastInputParam.AddSource(sourceOutput);

            if (newMerge is IGH_VariableParameterComponent)
                newMerge.Params.OnParametersChanged();

            newMerge.Attributes.ExpireLayout();
            // Layout is performed so every Merge input has a pivot before the source objects are
            // lined up with them.
            newMerge.Attributes.PerformLayout();

            for (int i = 0; i < currentSources.Count; i++)
            {
                var objAttr = currentSources[i].Attributes?.GetTopLevel?.DocObject;
                if (objAttr != null)
                {
                    // Each old source object is moved left of the Merge at the height of the input
                    // it now feeds.
                    objAttr.Attributes.Pivot = new System.Drawing.PointF(newMerge.Attributes.Pivot.X - CANVAS_OFFSET_X, newMerge.Params.Input[i].Attributes.Pivot.Y);
                    objAttr.Attributes.ExpireLayout();
                }
            }

            doc.AddObject(newMerge, false, int.MaxValue);
            undo.RecordAddedObject(newMerge);
            
            doc.AddObject(sourceComp, false, int.MaxValue);
            undo.RecordAddedObject(sourceComp);

            // The original input's only source is now the Merge's first output.
            param.AddSource(newMerge.Params.Output[0]);

            if (lastInputParam != null)
            {
                sourceComp.Attributes.Pivot = new System.Drawing.PointF(newMerge.Attributes.Pivot.X - CANVAS_OFFSET_X, lastInputParam.Attributes.Pivot.Y);
            }
            newMerge.Attributes.ExpireLayout();
        }

        private void ConnectTargetComponent(GH_Document doc, IGH_Param param, Type componentType, bool searchForExisting, bool bypassCompatibilityCheck, Func<IGH_Component, IGH_Param, IGH_Param> customInputResolver, ISdCompoundUndoActionRecorder undo)
        {
            IGH_Component ghComponent = null;
            bool isNew = false;

            if (searchForExisting)
            {
                // Reuse matches the first canvas component with exactly this runtime type; it is
                // neither moved nor added again.
                ghComponent = doc.Objects.OfType<IGH_Component>().FirstOrDefault(c => c.GetType() == componentType);
            }

            if (ghComponent == null)
            {
                ghComponent = GhComponentDiscovery.CreateComponentInstance(componentType);
                if (ghComponent == null) return;

                ghComponent.CreateAttributes();
                ghComponent.Attributes.Pivot = new System.Drawing.PointF(param.Attributes.Pivot.X + CANVAS_OFFSET_X, param.Attributes.Pivot.Y);
                isNew = true;
            }

            IGH_Param targetInputParam = null;
            // Order for targets differs from sources: the custom resolver wins over the
            // compatibility checker.
            if (customInputResolver != null)
            {
                targetInputParam = customInputResolver(ghComponent, param);
            }

            if (targetInputParam == null)
            {
                 targetInputParam = ghComponent.Params.Input.FirstOrDefault(p => GhParamCompatibilityChecker.AreParamsCompatible(p, param));
            }
            if (targetInputParam == null && bypassCompatibilityCheck && ghComponent.Params.Input.Count > 0)
            {
                targetInputParam = ghComponent.Params.Input[0];
            }

            if (targetInputParam != null)
            {
                // Only a freshly created component is added; a reused one is already in the
                // document.
                if (isNew)
                {
                    doc.AddObject(ghComponent, false, int.MaxValue);
                    undo.RecordAddedObject(ghComponent);
                }

                undo.RecordParamSources(targetInputParam);
                targetInputParam.AddSource(param);
                ghComponent.Attributes.ExpireLayout();
            }
            else
            {
                // A freshly created component is discarded here, while the expire below still
                // runs.
                MessageBox.Show("Could not find a compatible input parameter. The component was not added to the canvas.", "Connection Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            param.ExpireSolution(true);
        }
    }
}
