using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ElviDex.Public.Grasshopper.Editor;
using ElviDex.Public.Grasshopper.Preview;
using ElviDex.Public.Grasshopper.SdDtf;
using ElviDex.Public.Grasshopper.SdDtf.Util;
using ElviDex.Public.Interfaces.Grasshopper.IO;
using ElviDex.Public.Model;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Factory;
using ElviDex.Public.SdDtf.Writer;
using ElviDex.Public.Vetting;
using Attributes = Grasshopper.Kernel.Attributes;


namespace DalraDor.Editor
{
    /// <summary>
    /// Base class for ElviDex Editor Components.
    /// </summary>
    public abstract class SdEditorComponentBase: GH_Component, IGH_VariableParameterComponent, ISdVettableComponent, IGhSerializableInputOutputInterface
    {
        #region Properties
        
        /// <summary>
        /// The last number to enumerate the params with.
        /// </summary>
        protected int _lastNumber { set; get; }
        
        /// <summary>
        /// The prefix of the parameter names and nick names, i.e. "Parameter".
        /// </summary>
        protected abstract string ParamPrefix { get; }

        /// <summary>
        /// Indicates whether it is the first run of this component after being added to the canvas.
        /// </summary>
        private bool FirstRun { set; get; }

        /// <summary>
        /// IGH_Params corresponding to changed source parameters that are waiting to be synced to ParameterRecordDictionary.
        /// </summary>
        private Queue<IGH_Param> ParameterSourceChangeSyncQueue { set; get; }

        private bool ComponentOrderNeedsUpdate { set; get; }

        /// <summary>
        /// The current GH document.
        /// </summary>
        private GH_Document _doc { set; get; }
        
        /// <summary>
        /// The current GH document.
        /// </summary>
        protected GH_Document Document
        {
            get
            {
                if (_doc == null)
                {
                    _doc = OnPingDocument();
                }

                return _doc;
            }
        }
        
        /// <summary>
        /// <see cref="IGhPreviewPipeline"/> responsible for creating geometry collections for the component and passing
        /// them to Grasshopper.
        /// </summary>
        public IGhPreviewPipeline GhPreviewPipeline { set; get; }

        /// <summary>
        /// The ISdDtfWriter instance.
        /// </summary>
        private ISdDtfWriter SdDtfWriter { set; get; }

        /// <summary>
        /// Validates parameters.
        /// </summary>
        protected IGhParamValidation GhParamValidator { set; get; }
        
        /// <summary>
        /// The ISdRuntimeMessageFactory instance.
        /// </summary>
        private ISdRuntimeMessageTypedFactory EditorErrorFactory { set; get; }

        /// <summary>
        /// The instance of ISdDtfComponentFactory.
        /// </summary>
        private ISdDtfComponentFactory SdDtfComponentFactory { set; get; }
        
        /// <summary>
        /// The instance of ISdVettingReportFactory.
        /// </summary>
        private ISdVettingReportTypedFactory ReportFactory { set; get; }

        /// <summary>
        /// The instance of <see cref="ISdParameterRepresentationFactory"/>
        /// </summary>
        protected ISdParameterRepresentationFactory SdParameterRepresentationFactory { set; get; }
        
        /// <summary>
        /// The ElviDexStructureToSdDtfAssetConverter instance.
        /// </summary>
        private IGhStructureToSdDtfAssetConverter GhStructureToSdDtfAssetConverter { set; get; }

        /// <summary>
        /// An instance of IGhStructureToSdtfGltfAssetConverter.
        /// </summary>
        private IGhStructureToSdtfGltfAssetConverter GhStructureToSdtfGltfAssetConverter { set; get; }
        
        // ____________________ Map ____________________
        
        /// <summary>
        /// Map with parameters local to this component instance as keys and parameters on the upstream component as
        /// values.
        /// </summary>
        private Dictionary<IGH_Param, IGH_Param> LocalToSourceParameterMap { set; get; }
        
        /// <summary>
        /// Map with the GUID of a parameter (<see cref="IGH_Param.InstanceGuid"/>) as keys and instances of
        /// <see cref="ISdParameterRepresentation"/> as values.
        /// </summary>
        private Dictionary<Guid, ISdParameterRepresentation> ParameterRecordDictionary { set; get; }

        #endregion

        #region Abstract Methods
        /// <summary>
        /// Creates an instance of <see cref="ISdParameterRepresentation"/> for given GH <see cref="IGH_Param"/>
        /// source parameter from which the parameter is to be created. This method needs to be implemented by
        /// subclasses.
        /// </summary>
        /// <param name="source">
        /// The instance of GH <see cref="IGH_Param"/> from which the parameter is to be created.
        /// </param>
        /// <returns>
        /// Returns the instance of <see cref="ISdParameterRepresentation"/> that was created from given parameter.
        /// </returns>
        protected abstract ISdParameterRepresentation CreateParameterRepresentation(IGH_Param source);
        
        /// <summary>
        /// Whether the given source parameter is of an allowed type. This method needs to be implemented by subclasses.
        /// </summary>
        /// <param name="source">
        /// The source parameter to be checked for type compatibility.
        /// </param>
        /// <returns>
        /// Returns true if the source parameter is of an allowed type, false otherwise.
        /// </returns>
        protected abstract bool IsSupported(IGH_Param source);
        
        /// <summary>
        /// Checks if the given <see cref="IGH_Param"/> has a different name than all other source params.
        /// </summary>
        /// <param name="source"></param>
        /// <returns>Returns true only if the name of <see cref="IGH_Param"/> is different from name of all other
        /// source params.</returns>
        protected abstract bool HasDifferentNameFromOtherSourceParams(IGH_Param source);
        
        /// <summary>
        /// Checks if the local parameter is connected to another component of the same type as this component.
        /// </summary>
        /// <param name="source">
        /// The source parameter.
        /// </param>
        /// <returns>
        /// Whether the local parameter is connected to another component of the same type as this component.
        /// </returns>
        protected abstract bool IsConnectedToOtherComponentOfSameType(IGH_Param source);

        /// <summary>
        /// Checks if the local parameter is connected to another component of a different type.
        /// </summary>
        /// <param name="source">
        /// The source parameter.
        /// </param>
        /// <returns>
        /// Whether the local parameter is connected to another component of a different type.
        /// </returns>
        protected abstract bool IsConnectedToOtherType(IGH_Param source);
        #endregion

        #region IGH_VariableParameterComponent
        /// <summary>
        /// Whether user can add inputs to this component if Left or Right is clicked on the component context menu.
        /// Returns true for the input side only.
        /// </summary>
        /// <param name="side">Specified side.</param>
        /// <param name="index">Index of the prompted parameter.</param>
        /// <returns></returns>
        public bool CanInsertParameter(GH_ParameterSide side, int index)
        {
            if ( side == GH_ParameterSide.Input ) return true;
            
            return false;
        }

        public bool CanRemoveParameter(GH_ParameterSide side, int index)
        {
            return true;
        }

        /// <summary>
        /// Creates a new parameter for the provided side and index.
        /// </summary>
        /// <param name="side">Side of the operation.</param>
        /// <param name="index">Index of the parameter that is being manipulated.</param>
        /// <returns></returns>
        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            var param = new Param_GenericObject()
            {
                Name = $"{ParamPrefix}: {_lastNumber}",
                NickName = $"{ParamPrefix}: {_lastNumber++}",
                Description = $"ElviDex {ParamPrefix}",
                Access = GH_ParamAccess.tree
            };
            param.Optional = true;

            SubscribeToLocalParamEvents(param);
            
            return param;
        }

        /// <summary>
        /// Destroys the parameter that is specified by side and index.
        /// </summary>
        /// <param name="side">Side of the operation.</param>
        /// <param name="index">Index of the parameter that is being manipulated.</param>
        /// <returns></returns>
        public bool DestroyParameter(GH_ParameterSide side, int index)
        {
            var localParam = Params.Input[index];
            
            UnsubscribeFromLocalParamEvents(localParam);
            
            if( LocalToSourceParameterMap.ContainsKey(localParam))
            {
                IGH_Param sourceParam = LocalToSourceParameterMap[localParam];
                
                UnsubscribeFromSourceParamEvents(sourceParam);
            }
            
            PurgeParamRecord(localParam);
            
            return true;
        }

        /// <summary>
        /// The method that is called once the variable parameters have been successfully modified.
        /// Not used.
        /// </summary>
        public void VariableParameterMaintenance()
        {
            return;
        }

        #endregion

        #region Parameter Events

        protected void SubscribeToLocalParamEvents(IGH_Param local)
        {
            // If running as fallback OBSOLETE_20230102_ElviDexInputComponent, don't do anything because this behavior is obsolete.
            if (SdForGhIocContainer.InstanceInfoPublic.RunningInHeadlessElviDexWorkerMode)
            {
                return;
            }
            
            local.ObjectChanged += LocalParam_ObjectChanged;
        }
        
        private void UnsubscribeFromLocalParamEvents(IGH_Param local)
        {
            // If running as fallback OBSOLETE_20230102_ElviDexInputComponent, don't do anything because this behavior is obsolete.
            if (SdForGhIocContainer.InstanceInfoPublic.RunningInHeadlessElviDexWorkerMode)
            {
                return;
            }
            
            local.ObjectChanged -= LocalParam_ObjectChanged;
        }
        
        private void SubscribeToSourceParamEvents(IGH_Param source)
        {
            // If running as fallback OBSOLETE_20230102_ElviDexInputComponent, don't do anything because this behavior is obsolete.
            if (SdForGhIocContainer.InstanceInfoPublic.RunningInHeadlessElviDexWorkerMode)
            {
                return;
            }
            
            source.ObjectChanged += SourceParam_ObjectChanged;
            
            source.SolutionExpired += SourceParam_SolutionExpired;
        }
        
        private void UnsubscribeFromSourceParamEvents(IGH_Param source)
        {
            // If running as fallback OBSOLETE_20230102_ElviDexInputComponent, don't do anything because this behavior is obsolete.
            if (SdForGhIocContainer.InstanceInfoPublic.RunningInHeadlessElviDexWorkerMode)
            {
                return;
            }
            
            source.ObjectChanged -= SourceParam_ObjectChanged;

            source.SolutionExpired -= SourceParam_SolutionExpired;
        }

        #endregion
        
        #region ISdParameterGroupRepresentation
        
        /// <summary>
        /// Returns the instance of <see cref="ISdParameterRepresentation"/> that is attached to the given
        /// GH <see cref="IGH_Param"/> by the ID <see cref="IGH_Param.InstanceGuid"/>.
        /// </summary>
        /// <param name="local">
        /// The GH param.
        /// </param>
        /// <returns>Returns the instance of <see cref="ISdParameterRepresentation"/> that is attached to the provided
        /// GH  param, or NULL if none exists for provided ID.</returns>
        protected ISdParameterRepresentation GetLocalParameterRecord(IGH_Param local)
        {
            Guid id = local.InstanceGuid;
            
            if (ParameterRecordDictionary.ContainsKey(id))
            {
                return ParameterRecordDictionary[id];
            }

            return null;
        }

        private void SyncSourceParameter(IGH_Param source)
        {
            IGH_Param local = FindLocalBySource(source);

            if (local == null)
            {
                return;
            }
            
            if (string.IsNullOrEmpty(source.NickName) == true )
            {
                return;
            }
            
            local.NickName = source.NickName;
            
            ISdParameterRepresentation paramRecord = GetLocalParameterRecord(local);

            if (paramRecord != null)
            {
                var parameter = CreateParameterRepresentation(source);
                paramRecord.Update(parameter);
            }
        }

        private void EnqueueSourceParameterChange(IGH_Param source)
        {
            // Check if any local param is mapping this source param and return if none
            IGH_Param local = FindLocalBySource(source);
            if (local == null)
            {
                return;
            }
            
            ParameterSourceChangeSyncQueue.Enqueue(source);
        }
        
        private void SyncParamName(IGH_Param local)
        {
            IGH_Param source = local.Sources.FirstOrDefault();

            // If local param is null, then return
            if (local == null)
            {
                return;
            }

            // If source param is not null, sync name of local param to match name of source
            if (source != null)
            {
                local.NickName = source.NickName;
                ISdParameterRepresentation paramRecord = GetLocalParameterRecord(local);

                if (paramRecord != null)
                {
                    paramRecord.UpdateName( local.NickName );
                }
            }
            // If source param is null (the sdParameter does not exist anymore...)
            else
            {
                ParameterRecordDictionary.Remove(local.InstanceGuid);
                
                local.NickName = $"{ParamPrefix}: {_lastNumber++}";
            }
        }
        
        private void UpdateParamIndices()
        {
            foreach (var local in Params.Input)
            {
                IGH_Param source = FindSourceByLocal(local);
                
                if (source != null)
                {
                    ISdParameterRepresentation paramRecord = GetLocalParameterRecord(local);
                    
                    if (paramRecord != null)
                    {
                        paramRecord.UpdateUiIndex((int)source.Attributes.Bounds.Y);
                    }
                }
            }
        }
        
        private void PurgeParamRecord(IGH_Param local)
        {
            if (local == null)
            {
                return;
            }
            
            // Remove local param that is keys with the given source param in the mapping
            if (LocalToSourceParameterMap.ContainsKey(local))
            {
                LocalToSourceParameterMap.Remove(local);
            }
            
            // Remove local param from parameter records
            if (ParameterRecordDictionary.ContainsKey(local.InstanceGuid))
            {
                ParameterRecordDictionary.Remove( local.InstanceGuid);
            }
        }
        
        /// <summary>
        /// Whether there is already a record of the given local parameter in this component.
        /// </summary>
        /// <param name="local">
        /// The local param.
        /// </param>
        /// <returns>
        /// Whether the local parameter is already in the dictionary.
        /// </returns>
        public bool HasLocalParamRecord(IGH_Param local)
        {
            if (LocalToSourceParameterMap.ContainsKey(local))
            {
                return true;
            }
            
            if (ParameterRecordDictionary.ContainsKey(local.InstanceGuid))
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Whether there is already a record of the source parameter in this component.
        /// </summary>
        /// <param name="source">
        /// The source param.
        /// </param>
        /// <returns>
        /// Whether the source parameter is already in the dictionary.
        /// </returns>
        public bool HasSourceParamRecord(IGH_Param source)
        {
            if (LocalToSourceParameterMap.ContainsValue(source))
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Whether there is another source parameter with the same NickName as that of the given source parameter in 
        /// this component.
        /// </summary>
        /// <param name="source">
        /// The source param.
        /// </param>
        /// <returns>
        /// Whether there is another source parameter with the same NickName.
        /// </returns>
        public bool HasOtherSourceParamRecordWithSameName(Grasshopper.Kernel.IGH_Param source)
        {
            var sourceNickName = source.NickName;
            foreach ( var kvp in LocalToSourceParameterMap)
            {
                if (kvp.Value != source && kvp.Value.NickName == sourceNickName)
                {
                    return true;
                }
            }
            return false;
        }

        private bool CreateParameterRecord(IGH_Param local)

        {
            IGH_Param source = local.Sources.FirstOrDefault();

            if (source == null)
            {
                return false;
            }
            
            ISdParameterRepresentation paramRecord = CreateParameterRepresentation(source);

            if (paramRecord == null)
            {
                return false;
            }
            
            if (LocalToSourceParameterMap.ContainsKey(local))
            {
                LocalToSourceParameterMap[local] = source;
            }
            else
            {
                LocalToSourceParameterMap.Add(local, source);
            }

            if (ParameterRecordDictionary.ContainsKey(local.InstanceGuid))
            {
                ParameterRecordDictionary[local.InstanceGuid] = paramRecord;
            }
            else
            {
                ParameterRecordDictionary.Add(local.InstanceGuid, paramRecord);
            }
            
            return true;
        }
        #endregion
        
        #region Sanity Check
        
        /// <summary>
        /// Checks if the inputs and outputs of this components have all been properly populated.
        /// </summary>
        /// <returns>Report containing the status messages on whether the problem areas of the GH solution is ok.</returns>
        public ISdVettingReport RoutineParamSanityCheck()
        {
            // Since this component is finished with loading from file, we can register it now with the registry
            if (Document != null)
            {
                SdForGhIocContainer.SdEditorComponentRegistry.RegisterComponent(Document.DocumentID, this);    
            }
            
            
            List<ISdRuntimeMessage> collected = new List<ISdRuntimeMessage>();

            foreach ( var local in Params.Input)
            {   
                // Check only GH parameters that are connected to a source
                if (local.SourceCount > 0)
                {
                    IGH_Param source = local.Sources.FirstOrDefault();
                    
                    bool isParamOk = ParamSanityCheck(source, local, out var report);
                    
                    if (isParamOk)
                    {
                        SyncParamName(local);
                    }

                    collected.AddRange(report.AllRuntimeMessages);
                }
            }
            
            return ReportFactory.CreateVettingReport(collected);
        }
        
        /// <summary>
        /// Checks if the source and local parameter are in a valid configuration.
        /// </summary>
        /// <param name="source">The source parameter.</param>
        /// <param name="local">The local parameter.</param>
        /// <param name="report">Report about the parameter sanity check.</param>
        /// <returns>Returns true if the source and the local parameter are in valid configuration.</returns>
        public bool ParamSanityCheck(
            IGH_Param source,
            IGH_Param local,
            out ISdVettingReport report
            )
        {
            // assume parameter is ok
            bool isOk = true;

            var reportStatusMessages = new List<ISdRuntimeMessage>();
            if ( HasMoreThanOneSourceComponent(local))
            {
                var local_more_than_one_source_error_message = EditorErrorFactory.CreateSdRuntimeMessage( 
                    SdRuntimeMessageCodes.PARAM_HAS_MORE_THAN_ONE_SOURCE,
                    source.NickName);
                
                reportStatusMessages.Add(local_more_than_one_source_error_message);
                ThrowError(local_more_than_one_source_error_message.Message);
                
                isOk = false;
            }
            
            // If no input grip is present
            if (GhParamValidator.IsSpecialInput(source) == false && source.Attributes.HasInputGrip == false)
            {
                var no_input_grip_error_message = EditorErrorFactory.CreateSdRuntimeMessage( 
                    SdRuntimeMessageCodes.PARAM_NO_INPUT_GRIP,
                    source.NickName
                );
                
                reportStatusMessages.Add(no_input_grip_error_message);                
                ThrowError(no_input_grip_error_message.Message);
                
                isOk = false;
            }
            
            // If invalid source type
            if (IsSupported(source) == false)
            {
                var invalid_source_type_error_message = EditorErrorFactory.CreateSdRuntimeMessage(
                    SdRuntimeMessageCodes.PARAM_HAS_INVALID_SOURCE_TYPE,
                    source.NickName,
                    source.TypeName
                );
                
                reportStatusMessages.Add(invalid_source_type_error_message);
                ThrowError(invalid_source_type_error_message.Message);
                
                isOk = false;
            }

            // If source component is not of appropriate type
            if (IsConnectedToOtherType(source))
            {
                var source_component_incompatible_type_error_message = EditorErrorFactory.CreateSdRuntimeMessage(
                    SdRuntimeMessageCodes.PARAM_CONNECTED_TO_COMPONENT_OF_WRONG_TYPE,
                    source.NickName
                    );
                
                reportStatusMessages.Add(source_component_incompatible_type_error_message);
                ThrowError(source_component_incompatible_type_error_message.Message);
                
                isOk = false;
            }

            // If connected to another component of the same type as this component, issue a warning
            if (IsConnectedToOtherComponentOfSameType(source))
            {
                var other_component_of_same_type_error_message = EditorErrorFactory.CreateSdRuntimeMessage(
                    SdRuntimeMessageCodes.PARAM_CONNECTED_TO_COMPONENT_OF_SAME_TYPE,
                    source.NickName
                    );
                
                reportStatusMessages.Add(other_component_of_same_type_error_message);
                ThrowWarning(other_component_of_same_type_error_message.Message);
                
                isOk = false;
            }
            
            // If connected to the same component more than once, issue a warning
            if (IsConnectedToThisComponentMoreThanOnce(source, local))
            {
                var connected_to_same_component_more_than_once_error_message = EditorErrorFactory.CreateSdRuntimeMessage(
                    SdRuntimeMessageCodes.PARAM_CONNECTED_TO_SAME_COMPONENT_MORE_THAN_ONCE,
                    source.NickName
                    );
                
                reportStatusMessages.Add(connected_to_same_component_more_than_once_error_message);
                ThrowWarning(connected_to_same_component_more_than_once_error_message.Message);
                
                isOk = false;
            }
            
            // If source parameter is unnamed
            if (IsUnnamed(source))
            {
                var is_unnamed_error_message = EditorErrorFactory.CreateSdRuntimeMessage(
                    SdRuntimeMessageCodes.PARAM_IS_UNNAMED_IN_GH,
                    source.NickName
                );
                
                reportStatusMessages.Add(is_unnamed_error_message);
                ThrowWarning(is_unnamed_error_message.Message);
            }

            // If source parameter has the same name as some other source parameter
            if (!HasDifferentNameFromOtherSourceParams(source))
            {
                var has_same_name_error_message = EditorErrorFactory.CreateSdRuntimeMessage(
                    SdRuntimeMessageCodes.PARAM_HAS_SAME_NAME_AS_OTHER_PARAM_IN_GH,
                    source.NickName
                );
                
                reportStatusMessages.Add(has_same_name_error_message);
                ThrowWarning(has_same_name_error_message.Message);
            }

            report = ReportFactory.CreateVettingReport(reportStatusMessages);
            return isOk;
        }

        public bool HasMoreThanOneSourceComponent(IGH_Param local)
        {
            if (local.SourceCount > 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        
        public ISdVettingReport Vet()
        {
            return RoutineParamSanityCheck();
        }
        
        #endregion

        #region Find Param

        /// <summary>
        /// Attempts to find local parameter with given source parameter among the Key-Value pairs of the
        /// LocalToSourceParameterMap field.
        /// </summary>
        /// <param name="source">The source parameter to look for.</param>
        /// <returns>Returns local input parameter with given source parameter present, or null if no such
        /// local parameter could be found.</returns>
        private IGH_Param FindLocalBySource(IGH_Param source)
        {
            return LocalToSourceParameterMap
                .Where(kvp => kvp.Value == source)
                .Select(kvp => kvp.Key)
                .FirstOrDefault();
        }
        
        /// <summary>
        /// Attempts to find source parameter with given local parameter among the Key-Value pairs of the
        /// LocalToSourceParameterMap field.
        /// </summary>
        /// <param name="local">The local parameter to look for.</param>
        /// <returns>Returns source input parameter with given local parameter present, or null if no such
        /// local parameter could be found.</returns>
        private IGH_Param FindSourceByLocal(IGH_Param local)
        {
            if ( LocalToSourceParameterMap.ContainsKey(local))
            {
                return LocalToSourceParameterMap[local];
            }

            return null;
        }
        
        /// <summary>
        /// Whether the given input parameter is unnamed. (This use of nomenclature may be specific to this use of Grasshopper.)
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool IsUnnamed( IGH_Param param)
        {
            return string.IsNullOrEmpty(param.NickName) && string.IsNullOrWhiteSpace(param.NickName);
        }

        /// <summary>
        /// Whether the given input parameter is connected to an input component more than once.
        /// </summary>
        /// <param name="source">The source parameter.</param>
        /// <param name="local">The local parameter.</param>
        /// <returns>Whether the given input parameter is connected to an input component more than once.</returns>
        private bool IsConnectedToThisComponentMoreThanOnce(
            IGH_Param source,
            IGH_Param local
            )
        {
            foreach( var input in Params.Input )
            {
                // Compare against all locals which are not the given local and are connected to a parameter.
                if ( input != local && input.SourceCount > 0)
                {
                    // Return true if any local parameter is connected to given upstream parameter.
                    if ( input.Sources.Contains( source))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        
        #endregion

        #region Runtime Message

        /// <summary>
        /// Adds warning message at Grasshopper runtime that is printed upon the next solution update.
        /// </summary>
        /// <param name="msg">The message to print at runtime.</param>
        public void ThrowWarning(
            string msg
            )
        {
            Instances.ActiveCanvas.BeginInvoke((Action)delegate
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, msg);
            });
        }
        
        /// <summary>
        /// Adds error message at Grasshopper runtime that is printed upon the next solution update.
        /// </summary>
        /// <param name="msg">The message to print at runtime.</param>
        public void ThrowError(
            string msg
        )
        {
            Instances.ActiveCanvas.BeginInvoke((Action) delegate
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, msg);
            });
        }

        #endregion
        
        #region IDemandAttentionButtons

        private void SaveSdtfBtnClick(
            object sender,
            EventArgs e
        )
        {
            // Show save file dialog
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog()
            {
                Filter = "sdTF (Structured Data Transfer Format)|*.sdtf",
                Title = "Save an sdTF file (Structured Data Transfer Format)"
            };
            saveFileDialog.ShowDialog();
            
            string path = saveFileDialog.FileName;
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            
            // Get parameters connected to the source params
            var sourceParams = GetSourceParams();
            
            // Convert structures from sourceParams to array of chunks
            List<IGhSdDtfChunkData> chunks = new List<IGhSdDtfChunkData>();
            foreach (var sourceParam in sourceParams)
            {
                IGhSdDtfChunkData chunk = GhStructureToSdDtfAssetConverter.CreateChunkData(sourceParam);
                chunks.Add(chunk);
            }
            
            // Create sdDTF asset out of GH data structure
            ISdDtfAsset asset = GhStructureToSdDtfAssetConverter.CreateAsset(chunks);
            var options = SdDtfComponentFactory.CreateSerializationOptions();

            // Ensure path ends with .sdtf
            // - Even the SaveDialog appends the extension, if user presses ENTER insted of clicking the button, no automatic extension is added
            if( false == path.EndsWith(".sdtf"))
            {
                path += ".sdtf";
            }
            
            // Write to file
            try
            {
                SdDtfWriter.WriteToFile(asset, SdDtfComponentFactory, options, path);
            }
            catch (Exception exc)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error writing to "+path+": " + exc.Message);
            }
        }
        
        private void SaveGltfBtnClick(
            object sender,
            EventArgs e
        )
        {
            // Show save file dialog
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog()
            {
                Filter = "Binary glTF 2.0 file (ElviDex)|*.glb",
                Title = "Save a glTF 2.0 file (ElviDex)"
            };
            saveFileDialog.ShowDialog();
            
            string path = saveFileDialog.FileName;
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            
            // Get parameters connected to the source params
            var sourceParams = GetSourceParams();
            
            // Convert structures from sourceParams to array of chunks
            List<IGhSdDtfChunkData> chunks = new List<IGhSdDtfChunkData>();
            foreach (var sourceParam in sourceParams)
            {
                IGhSdDtfChunkData chunk = GhStructureToSdDtfAssetConverter.CreateChunkData(sourceParam);
                chunks.Add(chunk);
            }

            // Create glTF asset out of GH data structure
            Stream stream = GhStructureToSdtfGltfAssetConverter.CreateAssetFromChunkInputs(chunks).CreateBinaryGltfV2();
            
            // Ensure path ends with .glb
            // - Even the SaveDialog appends the extension, if user presses ENTER instead of clicking the button, no automatic extension is added
            if( false == path.EndsWith(".glb"))
            {
                path += ".glb";
            }
            
            // Write to file
            try
            {
                using (var fileStream = File.Create(path))
                {
                    stream.Seek(0, SeekOrigin.Begin);
                    stream.CopyTo(fileStream);
                }
            }
            catch (Exception exc)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error writing to "+path+": " + exc.Message);
            }
        }

        #endregion
        
        private IEnumerable<IGH_Param> GetSourceParams()
        {
            // only send params that have been connected to a component
            var sourceParams = new List<IGH_Param>();
            foreach (var inputParam in this.Params.Input)
            {
                var sourceParam = inputParam.Sources.FirstOrDefault();
                if (sourceParam != null)
                {
                    sourceParams.Add(sourceParam);
                }
            }
            
            return sourceParams;
        }
        
        #region IO

        /// <summary>
        /// Returns list of <see cref="ISdParameterRepresentation"/> instances that correspond to the input parameters,
        /// their properties, order and group separation.
        /// </summary>
        /// <returns></returns>
        public List<ISdParameterRepresentation> GetSdParameters()
        {
            RestoreAllParameterRecords();
            
            var sdParameters = new List<ISdParameterRepresentation>();
            foreach (var item in ParameterRecordDictionary)
            {
                if (item.Value != null)
                {
                    sdParameters.Add(item.Value);
                }
            }
            
            return sdParameters;
        }

        private List<Guid> GetInputSourceGuids()
        {
            var sourceGuids = new List<Guid>();
            
            foreach (var inputParam in Params.Input)
            {
                // If connected to source
                if ( inputParam.SourceCount > 0 )
                {
                    sourceGuids.AddRange( 
                        inputParam.Sources.Select( o => o.InstanceGuid )
                    );
                }
            }
            return sourceGuids;
        }

        /// <summary>
        /// Restores records of all source parameters that are attached to this component. This includes recreating
        /// source param records and restoring local-source param mapping, and creating parameter records for
        /// connected input parameters which do not have one yet.
        /// </summary>
        protected void RestoreAllParameterRecords()
        {
            if (ParameterRecordDictionary != null && ParameterRecordDictionary.Count() > 0)
            {
                // Restore parameter records from source params present on canvas
                //  This way is we missed some changes in the source parameter that have not been propagated to the local params yet
                foreach (var pair in ParameterRecordDictionary)
                {
                    ISdParameterRepresentation parameter = pair.Value;
                    
                    // Find local parameter that has this ID
                    IGH_Param local = Params.Input.Where(o => o.InstanceGuid == pair.Key).FirstOrDefault();
                    
                    // If the local exists
                    if( local != null)
                    {
                        // Get its source
                        IGH_Param source = local.Sources.FirstOrDefault();
                        
                        // If the source exists on canvas
                        if (source != null)
                        {
                            // Unsubscribe and resubscribe to source param events. This ensures prevents duplication of
                            // these events when the source parameter is already subscribed.
                            UnsubscribeFromSourceParamEvents(source);
                            SubscribeToSourceParamEvents(source);
                            
                            // Update UI index and group GUID
                            parameter.UpdateUiIndex((int)source.Attributes.Bounds.Y);
                            parameter.UpdateGroupGuid(this.InstanceGuid);

                            // Restore the local-source mapping
                            if (LocalToSourceParameterMap.ContainsKey(local) == false)
                            {
                                LocalToSourceParameterMap.Add(local, source);
                            }
                        }
                    }
                }
            }

            // Restore parameter records for input params that are connected to a source
            Params.Input.ForEach(input =>
            {
                // If param does not have a record and is connected to a source
                if (!HasLocalParamRecord(input) && input.SourceCount > 0)
                {
                    // Create param record
                    CreateParameterRecord(input);
                }
            });
        }

        #region Serialization

        private JObject ConvertParameterRepresentationToJObject(ISdParameterRepresentation param)
        {
            var paramUniversalPropertiesDto = new ParamPropertiesDto()
            {
                Structure = param.Structure,
                Guid = param.Guid,
                ParamUiIndex = param.UiIndex,
                ParamGroupGuid = param.GroupGuid,
                Name = param.Name,
                Description = param.Description,
                TypeCode = param.TypeCode
            };
            
            var paramDto = new ParamDto()
            {
                UniversalProperties = paramUniversalPropertiesDto,
                ImplementationType = "unknown",
                ImplementationProperties = new JObject()
            };
            
            return JObject.FromObject(paramDto);
        }
        
        /// <summary>
        /// Serialize object instance properties of the object of type ParameterPropertiesWrapper 
        /// </summary>
        private string  SerializeParameterRecords()
        {
            // Create JSON to be serialized
            var jobject = new JObject();
                    
            foreach (var kvp in ParameterRecordDictionary)
            {
                jobject.Add(kvp.Key.ToString(), ConvertParameterRepresentationToJObject(kvp.Value));
            }

            return jobject.ToString();
        }

        private void DeserializeParameterRecords(
            JObject parameterDict
            )
        {
            Dictionary<Guid, ISdParameterRepresentation> deserializedDictionary = new Dictionary<Guid, ISdParameterRepresentation>();
            
            foreach (var pair in parameterDict.Properties())
            {
                Guid id = new Guid(pair.Name);

                ParamDto paramDto = JsonConvert.DeserializeObject<ParamDto>(
                    (pair.Value as JObject).ToString()
                );

                var implProperties = new Dictionary<string, object>();
                foreach (var item in paramDto.ImplementationProperties)
                {
                    if (item.Value.Type == JTokenType.String)
                        implProperties[item.Key] = item.Value.Value<string>();
                    else if (item.Value.Type == JTokenType.Boolean)
                        implProperties[item.Key] = item.Value.Value<bool>();
                    else if (item.Value.Type == JTokenType.Integer)
                        implProperties[item.Key] = item.Value.Value<long>();
                    else if (item.Value.Type == JTokenType.Float)
                        implProperties[item.Key] = item.Value.Value<double>();
                }
                
                ISdParameterRepresentation parameter = SdParameterRepresentationFactory.Create(
                    paramDto.UniversalProperties.Guid,
                    paramDto.UniversalProperties.ParamGroupGuid, 
                    paramDto.UniversalProperties.Name, 
                    paramDto.UniversalProperties.Description, 
                    paramDto.UniversalProperties.TypeCode, 
                    paramDto.UniversalProperties.Structure, 
                    paramDto.UniversalProperties.ParamUiIndex,
                    implProperties
                );
                
                // Insert parameter
                deserializedDictionary.Add(id, parameter);
            }
            
            ParameterRecordDictionary = deserializedDictionary;
        }

        #endregion
        
        #endregion
        
        #region Main Methods

        /// <summary>
        /// Recreate and restore param records or delete them, whichever is neccessary
        /// </summary>
        /// <param name="DA">GH_Component data access interface.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // If running as fallback OBSOLETE_20230102_ElviDexInputComponent, don't do anything because this behavior is obsolete.
            if (SdForGhIocContainer.InstanceInfoPublic.RunningInHeadlessElviDexWorkerMode)
            {
                return;
            }
            if ( FirstRun )
            {
                RestoreAllParameterRecords();
                
                ParameterSourceChangeSyncQueue = new Queue<IGH_Param>();
                Rhino.RhinoApp.Idle += SyncEnqueuedParameterChanges;
                
                foreach (var input in this.Params.Input)
                {
                    UnsubscribeFromLocalParamEvents(input);
                    SubscribeToLocalParamEvents(input);
                }
            }

            ComponentOrderNeedsUpdate = true;

            // Update name to match source name
            RoutineParamSanityCheck();
        }

        // Decide whether to push existing source params into the struct and sd params record
        protected override void AfterSolveInstance()
        {
            if (FirstRun)
            {
                if (this is IGhSerializableOutputInterface)
                {
                    Params.Input.ForEach(input =>
                    {
                        // Check if input has a source
                        IGH_Param source = input.Sources.FirstOrDefault();

                        // If source is null, then return
                        if (source == null)
                        {
                            return;
                        }
                        else
                        {
                            EnqueueSourceParameterChange(source);
                        }

                    });
                }
                
                FirstRun = false;
            }
            
            base.AfterSolveInstance();
        }

        #endregion
        
        #region Grasshopper Preview
        
        /// <summary>
        /// Override DrawViewportWires and delegate to the <see cref="IGhPreviewPipeline"/>
        /// to display the component's wires.
        /// </summary>
        /// <param name="args">GH preview arguments.</param>
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            GhPreviewPipeline.DrawViewportWires(args, this);
        }
        
        /// <summary>
        /// Override DrawViewportMeshes and delegate to the <see cref="IGhPreviewPipeline"/>
        /// to display the component's meshes.
        /// </summary>
        /// <param name="args">GH preview arguments.</param>
        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            GhPreviewPipeline.DrawViewportMeshes(args, this);
        }

        /// <summary>
        /// Use the clipping box of the component's geometry for GH preview culling
        /// </summary>
        public override BoundingBox ClippingBox
        {
            get { return GhPreviewPipeline.ClippingBox(this); }
        }
        #endregion

        #region Layout
        #region Icon
        public override void CreateAttributes()
        {
            m_attributes = new CustomEditorComponentAttributes(this);
            
            // Subscribe to select nodes event to be able to toggle Parameter tab in GH
            ((CustomEditorComponentAttributes)m_attributes).PivotMoved += SdEditorComponentBase_PivotMoved;
        }
        #endregion
        #endregion

        #region IO

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Nothing here we do not want any output...
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Nothing here, we do not want this...
        }
        
        /// <summary>
        /// Serializes the parameter records when saving the Grasshopper Script
        /// </summary>
        /// <param name="writer">GH_Writer instance</param>
        /// <returns></returns>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // Serialize Parameter properties
            // !!! IMPORTANT: Add a prefix = showing it's a ElviDex variable. Otherwise, we get an Exception.
            string properties = SerializeParameterRecords();
            writer.SetString("ParameterSchemas", $"={properties}");
            
            return base.Write(writer);
        }

        /// <summary>
        /// Deserializes the parameter records when loading the Grasshopper Script
        /// </summary>
        /// <param name="reader">GH_Reader instance</param>
        /// <returns></returns>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            try
            {
                string properties = reader.GetString("ParameterSchemas");
                
                // Remove the prefix we need in order for Grasshopper to work properly
                if (properties.StartsWith("="))
                {
                    properties = properties.Substring(1);
                }
                
                JObject obj = JObject.Parse(properties);
                DeserializeParameterRecords(obj);
            }
            catch
            {
                ParameterRecordDictionary = new Dictionary<Guid, ISdParameterRepresentation>();
            }
            
            return base.Read(reader);
        }

        /// <summary>
        /// Add extra buttons to the default GH context menu.
        /// </summary>
        /// <param name="menu"></param>
        /// <returns></returns>
        public override bool AppendMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            // Add default items
            bool retValue = base.AppendMenuItems(menu);
            
            // Save sdTF button
            System.Windows.Forms.ToolStripButton SaveSdtfBtn = new System.Windows.Forms.ToolStripButton("Save sdTF");
            SaveSdtfBtn.ToolTipText = "Save an sdTF file (Structured Data Transfer Format)";
            SaveSdtfBtn.Click += SaveSdtfBtnClick;
            menu.Items.Add(SaveSdtfBtn);
            
            // Save glTF button
            System.Windows.Forms.ToolStripButton SaveGltfBtn = new System.Windows.Forms.ToolStripButton("Save glTF 2.0");
            SaveGltfBtn.ToolTipText = "Save a glTF 2.0 file (ElviDex)";
            SaveGltfBtn.Click += SaveGltfBtnClick;
            menu.Items.Add(SaveGltfBtn);

            return retValue;
        }

        #endregion

        /// <summary>
        /// Standard constructor used by both Input and Output components.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="nickName"></param>
        /// <param name="description"></param>
        public SdEditorComponentBase(
            string name,
            string nickName,
            string description,
            string subcategory)
            : base(
                name,
                nickName,
                description,
                "ElviDex",
                subcategory
            )
        {
            LocalToSourceParameterMap = new Dictionary<IGH_Param, IGH_Param>();
            ParameterRecordDictionary = new Dictionary<Guid, ISdParameterRepresentation>();
            FirstRun = true;
            GhParamValidator = SdForGhIocContainer.Container.Resolve<IGhParamValidation>();
            SdDtfWriter = SdForGhIocContainer.Container.Resolve<ISdDtfWriter>();
            GhStructureToSdDtfAssetConverter = SdForGhIocContainer.Container.Resolve<IGhStructureToSdDtfAssetConverter>();
            GhStructureToSdtfGltfAssetConverter = SdForGhIocContainer.Container.Resolve<IGhStructureToSdtfGltfAssetConverter>();
            SdDtfComponentFactory = SdForGhIocContainer.Container.Resolve<ISdDtfComponentFactory>();
            EditorErrorFactory = SdForGhIocContainer.Container.Resolve<ISdRuntimeMessageTypedFactory>();
            ReportFactory = SdForGhIocContainer.Container.Resolve<ISdVettingReportTypedFactory>();
            SdParameterRepresentationFactory = SdForGhIocContainer.Container.Resolve<ISdParameterRepresentationFactory>();
            GhPreviewPipeline = SdForGhIocContainer.Container.Resolve<IGhPreviewPipeline>();
        }
        
        #region Events

        private void LocalParam_ObjectChanged(IGH_DocumentObject sender, GH_ObjectChangedEventArgs e)
        {
            // Get local param
            IGH_Param local = sender as IGH_Param;
            
            // If local param is connected to a source
            if (local.SourceCount == 1)
            {
                IGH_Param source = local.Sources.FirstOrDefault();
                
                // If parameter is OK
                bool isOk = ParamSanityCheck(source, local, out var report);
                if ( isOk )
                {
                    // Sync names
                    if (string.IsNullOrEmpty(source.NickName) == false)
                    {
                        local.NickName = source.NickName;
                    }
                    
                    // If parameter record doesn't exist yet, make it
                    if (!HasSourceParamRecord(source))
                    {
                        // When local param is changed for the first time, we register the param... We need to listen to a handful of events
                        UnsubscribeFromSourceParamEvents(source);
                        SubscribeToSourceParamEvents(source);
                        
                        // Create param record
                        CreateParameterRecord(local);
                    }

                }
                else
                {
                    // Do nothing, try again on source change
                }
            }
            // If local parameter not connected to anything
            else if (local.SourceCount == 0)
            {
                // Get corresponding source param
                IGH_Param source = this.FindSourceByLocal(local);

                // Reset the local param and purge its record if it was mapped to a source
                if (source != null)
                {
                    local.Name = $"{ParamPrefix}: {_lastNumber}";
                    local.NickName = $"{ParamPrefix}: {_lastNumber++}";
                    UnsubscribeFromSourceParamEvents(source);
                    PurgeParamRecord(local);
                    
                    // Expire all connected input and output components
                    List<OBSOLETE_20230102_ElviDexInputComponent> inputComponents = SdForGhIocContainer.SdEditorComponentRegistry.GetInputComponents(Document.DocumentID);
                    if (inputComponents != null)
                    {
                        foreach (var component in inputComponents)
                        {
                            if (component.InstanceGuid != InstanceGuid) // to not expire self
                            {
                                if (component.GetInputSourceGuids().Contains(source.InstanceGuid))
                                {
                                    component.ExpireSolution(true);
                                }                                
                            }                            
                        }
                    }

                    var outputComponents = SdForGhIocContainer.SdEditorComponentRegistry.GetOutputComponents(Document.DocumentID);
                    if (outputComponents != null)
                    {
                        foreach (var component in outputComponents)
                        {
                            if (component.InstanceGuid != InstanceGuid) // to not expire self
                            {
                                if (component.GetInputSourceGuids().Contains(source.InstanceGuid))
                                {
                                    component.ExpireSolution(true);
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Upon source param 
        /// - change,
        /// - undo/redo param creation and deletion,
        /// - undo/redo change of param name,
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SourceParam_ObjectChanged(IGH_DocumentObject sender, GH_ObjectChangedEventArgs e)
        {
            // Get source parameter and need to check if it is still mapped (user can try to move select the param -- which is an OBSOLETE_20230102_ElviDexInputComponent)
            IGH_Param source = sender as IGH_Param;
            
            // If source param is still mapped, sync, if not, ignore, the user will try again
            if ( FindLocalBySource(source) == null)
            {
                return;
            }
            
            SyncSourceParameter(source);
        }

        /// <summary>
        /// Enqueue the expired source parameter so that its record gets synced.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SourceParam_SolutionExpired(IGH_DocumentObject sender, GH_SolutionExpiredEventArgs e)
        {
            EnqueueSourceParameterChange(sender as IGH_Param);
        }
        
        private void SdEditorComponentBase_PivotMoved(object sender, EventArgs e)
        {
            var evt = e as PivotMovedEventArgs;

            ComponentMovedEventArgs myArgs = new ComponentMovedEventArgs(
                Document,
                evt
            );

            OnComponentMoved(myArgs);
        }

        private void SyncEnqueuedParameterChanges(object a, EventArgs __)
        {
            while (ParameterSourceChangeSyncQueue.Count > 0)
            {
                var source = ParameterSourceChangeSyncQueue.Dequeue();
                
                SyncSourceParameter(source);
            }

            if (ComponentOrderNeedsUpdate)
            {
                UpdateParamIndices();
                ComponentOrderNeedsUpdate = false;
            }
        }

        public event EventHandler ComponentMoved;
        
        /// <summary>
        /// Listeners can register for this event through the ComponentMoved event.
        /// </summary>
        /// <param name="e"></param>
        public void OnComponentMoved(PivotMovedEventArgs e)
        {
            ComponentMoved?.Invoke(this, e);

            ComponentOrderNeedsUpdate = true;
        }

        #endregion


        /// <summary>
        /// Structure for converting a single parameter to a JSON object.
        /// </summary>
        private class ParamPropertiesDto
        {
            /// <summary>
            /// The data structure of the parameter.
            /// </summary>
            [JsonConverter(typeof(ParamDataStructureConverter))]
            public ParamDataStructure Structure { get; set; }
            
            /// <summary>
            /// The guid of the parameter.
            /// </summary>
            public Guid Guid { get; set; }
            
            /// <summary>
            /// The index of the parameter in the UI.
            /// </summary>
            public int ParamUiIndex { get; set; }
            
            /// <summary>
            /// The group guid of the parameter.
            /// </summary>
            public Guid ParamGroupGuid { get; set; }
            
            /// <summary>
            /// The name of the parameter.
            /// </summary>
            public string Name { get; set; }
            
            /// <summary>
            /// The description of the parameter.
            /// </summary>
            public string Description { get; set; }
            
            /// <summary>
            /// The type of the parameter.
            /// </summary>
            public ParamTypeCodes TypeCode { get; set; }
        }
        
        private class ParamDto
        {
            public ParamPropertiesDto UniversalProperties { get; set; }
            
            public string ImplementationType { get; set; }
            
            public JObject ImplementationProperties { get; set; }
        }
    }
}
