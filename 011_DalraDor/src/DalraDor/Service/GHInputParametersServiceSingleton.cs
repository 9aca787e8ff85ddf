/*
 * Applies a batch of values to input objects in the document of the active Grasshopper canvas. For
 * each parameter it looks for a document object by instance GUID and falls back to a name match.
 * It then passes the value as a string to the injected input utility, according to the object's
 * type. Problems are recorded per parameter in an optional list of message logs rather than
 * thrown, and after the whole batch a single NewSolution call recomputes the document.
 */
using Grasshopper.Instances;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using ElviDex.Public.Interfaces.Grasshopper.Utilities;
using ElviDex.Public.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalraDor.Service
{
    /// <summary>
    /// Provides functionality to set values for input components in a Grasshopper document.
    /// </summary>
    public class GHInputParametersServiceSingleton : IGHInputParametersService
    {
        /// <summary>
        /// Does the type-specific value setting, so this class only does lookup and dispatch.
        /// </summary>
        private readonly ISdGhInputUtil sdGhInputUtil;

        /// <summary>
        /// Constructs an instance of <see cref="GHInputParametersServiceSingleton"/>.
        /// </summary>
        /// <param name="sdGhInputUtil">The input utility implementation.</param>
        public GHInputParametersServiceSingleton(ISdGhInputUtil sdGhInputUtil)
        {
            this.sdGhInputUtil = sdGhInputUtil;
        }

        /// <summary>
        /// Sets the values for input components in the Grasshopper document based on the provided parameters.
        /// </summary>
        /// <param name="parameters">The parameters containing the values to set.</param>
        public void SetParameters(IEnumerable<GHInputParameterValueDto> parameters, List<GHInputParameterMessageLog> messageLogs = null)
        {
            // Works on whichever document is active on the canvas at call time; the object list is
            // read once and searched for every parameter.
            GH_Document grasshopperDocument = Instances.ActiveCanvas.Document;
            IList<IGH_DocumentObject> documentObjects = grasshopperDocument.Objects;

            // Loop through all parameters, find the matching document objects and set their values
            foreach (GHInputParameterValueDto parameter in parameters)
            {
                GHInputParameterMessageLog messageLog = new GHInputParameterMessageLog();
                messageLog.Parameter = parameter;

                Guid parameterId = parameter.Id;
                string parameterName = parameter.Name;
                // Values are passed on as strings; a null value stays null and goes to the setter
                // unchanged.
                string parameterValue = parameter.Value != null ? parameter.Value.ToString() : null;

                // Looking by guid
                IGH_DocumentObject valueListComponent = documentObjects.FirstOrDefault(o => o.InstanceGuid == parameterId);
                if (valueListComponent == null)
                {
                    // This message is kept even when the name lookup below succeeds, which lets
                    // callers count id misses apart from full misses. The name match accepts Name,
                    // NickName or, for sliders, the implied nickname, and takes the first fitting
                    // object in document order, so with duplicate names the one that appears first
                    // wins.
                    messageLog.ParameterNotFoundByIdMessage = $"Could not find parameter with id {parameterId}.\nTrying to find parameter by name {parameterName}.";
                    valueListComponent = documentObjects.FirstOrDefault(o => o.Name == parameterName || o.NickName == parameterName || (o is GH_NumberSlider && (o as GH_NumberSlider)?.ImpliedNickName == parameterName));
                }

                // Looking by name
                if (valueListComponent == null)
                {
                    // Neither lookup found an object, so the log is stored if a list was given and
                    // the parameter is skipped; such a parameter never gets a set-value message.
                    messageLog.ParameterNotFoundMessage = $"Could not find parameter with id {parameterId} or name {parameterName}.";
                    if (messageLogs != null)
                    {
                        messageLogs.Add(messageLog);
                    }
                    continue;
                }

                try
                {
                    // Only these seven object types are handled; a matched object of any other
                    // type is left unchanged and produces no message.
                    if (valueListComponent is GH_NumberSlider)
                    {
                        GH_NumberSlider numberSlider = valueListComponent as GH_NumberSlider;
                        // Every setter is called with expire: false, and the document is
                        // recomputed once, by NewSolution after the loop.
                        sdGhInputUtil.SetValue(numberSlider, parameterValue, expire: false);
                    }
                    else if (valueListComponent is GH_DialKnob)
                    {
                        GH_DialKnob dialKnob = valueListComponent as GH_DialKnob;
                        sdGhInputUtil.SetValue(dialKnob, parameterValue, expire: false);
                    }
                    else if (valueListComponent is GH_ValueList)
                    {
                        GH_ValueList valueList = valueListComponent as GH_ValueList;
                        sdGhInputUtil.SetValue(valueList, parameterValue, expire: false);
                    }
                    else if (valueListComponent is GH_BooleanToggle)
                    {
                        GH_BooleanToggle booleanToggle = valueListComponent as GH_BooleanToggle;
                        sdGhInputUtil.SetValue(booleanToggle, parameterValue, expire: false);
                    }
                    else if (valueListComponent is GH_ColourSwatch)
                    {
                        GH_ColourSwatch colourSwatch = valueListComponent as GH_ColourSwatch;
                        sdGhInputUtil.SetValue(colourSwatch, parameterValue, expire: false);
                    }
                    else if (valueListComponent is GH_ColourPickerObject)
                    {
                        GH_ColourPickerObject colourPicker = valueListComponent as GH_ColourPickerObject;
                        sdGhInputUtil.SetValue(colourPicker, parameterValue, expire: false);
                    }
                    else if (valueListComponent is ElviDexTextInputComponent)
                    {
                        ElviDexTextInputComponent textBox = valueListComponent as ElviDexTextInputComponent;
                        // Passing the text input through its ISdTextInput interface selects that
                        // SetValue overload.
                        sdGhInputUtil.SetValue((ISdTextInput)textBox, parameterValue, expire: false);
                    }
                }
                catch
                {
                    // Any exception from a setter is caught here, so one bad value does not stop
                    // the remaining parameters.
                    messageLog.ParameterSetValueMessage = $"Error setting parameter {parameterName} to value {parameterValue}.\n";
                }

                // Logs with no message are dropped, so an empty list afterwards means no parameter
                // missed its id lookup, went unfound or threw while being set.
                if (messageLogs != null && messageLog.HasAnyMessage)
                {
                    messageLogs.Add(messageLog);
                }
            }

            // Trigger a new solution to update the component's output
            grasshopperDocument.NewSolution(false);
        }

        /// <summary>
        /// Returns the string form of the entry stored under name, or null when the name is absent.
        /// </summary>
        private string FindValue(Dictionary<string, object> parameters, string name)
        {
            if (!parameters.ContainsKey(name)) return null;
            return parameters[name].ToString();
        }
    }
}
