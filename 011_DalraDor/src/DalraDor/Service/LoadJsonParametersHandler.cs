/*
 * Lets the user pick a JSON file of exported parameter values and applies them to the active
 * Grasshopper document. The file is read whole, deserialised into the export DTO and mapped to
 * value DTOs. These are passed to the input parameters service together with a list of message
 * logs, whose counts then decide which summary messages are shown. All feedback goes through an
 * information dialog, and any exception during parsing or applying is caught and shown instead of
 * propagating.
 */
using Grasshopper;
using ElviDex.Newtonsoft.Json;
using ElviDex.Public.Rhino.Ui;
using DalraDor.Service.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DalraDor.Service
{
    public class LoadJsonParametersHandler : ILoadJsonParametersHandler
    {
        public void LoadJsonParameters()
        {
            // Without an active canvas document there is nothing to apply values to, so the file
            // dialog is never opened.
            if (Instances.ActiveCanvas?.Document == null)
            {
                DisplayMessage("Please open or create a document.");
                return;
            }

            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                // Only .json files are offered; RestoreDirectory puts the working directory back
                // after the dialog closes.
                openFileDialog.Filter = "Json files (*.json)|*.json";
                openFileDialog.FilterIndex = 2;
                openFileDialog.RestoreDirectory = true;

                // Cancelling the dialog ends the method without any message.
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    //Get the path of specified file
                    string filePath = openFileDialog.FileName;
                    using (StreamReader stream = new StreamReader(openFileDialog.OpenFile()))
                    {
                        IGHInputParametersService service = SdForGhIocContainer.GHInputParametersService;
                        string content = stream.ReadToEnd();
                        try
                        {
                            // Deserialisation errors, and the null result that an empty file
                            // gives, surface as exceptions caught at the end.
                            IEnumerable<GHInputParameterValueDto> parameters = JsonConvert.DeserializeObject<SDPlatformParametersExportDto>(content)
                                .Parameters.Select(p =>
                                {
                                    GHInputParameterValueDto parameter = new GHInputParameterValueDto
                                    {
                                        Name = p.Name,
                                        Value = p.Value
                                    };
                                    // An id that is not a GUID shows a message, but the parameter
                                    // is still kept, with its default Id.
                                    if (Guid.TryParse(p.Id, out Guid guid))
                                    {
                                        parameter.Id = guid;
                                    }
                                    else
                                    {
                                        DisplayMessage("Could not parse parameter id: " + p.Id);
                                    }
                                    return parameter;
                                }).ToList();

                            // The mapping was materialised with ToList, so the id messages above
                            // appear only once and the counts below do not run the mapping again.
                            if (!parameters.Any())
                            {
                                DisplayMessage("No parameters found in the file.");
                                return;
                            }

                            List<GHInputParameterMessageLog> messageLogs = new List<GHInputParameterMessageLog>();
                            service.SetParameters(parameters, messageLogs);

                            // Every full miss also carries an id-miss message, so the by-id count
                            // is never smaller than the by-name count. Only the first true branch
                            // is shown, so full misses take precedence over id misses. Example: 4
                            // parameters, all found by name but none by id, give counts 0 and 4
                            // and show the id mismatch message.
                            int parametersNotFoundByName = messageLogs.Select(x => x.ParameterNotFoundMessage).Count(x => !string.IsNullOrEmpty(x));
                            int parametersNotFoundById = messageLogs.Select(x => x.ParameterNotFoundByIdMessage).Count(x => !string.IsNullOrEmpty(x));
                            if (parametersNotFoundByName == parameters.Count())
                            {
                                DisplayMessage("The parameters from the imported file do not match the parameters of this model.");
                            }
                            else if (parametersNotFoundByName > 0)
                            {
                                DisplayMessage("The parameters of the imported file and the model do not overlap entirely.");
                            }
                            else if (parametersNotFoundById == parameters.Count())
                            {
                                DisplayMessage("The parameters from the imported file do not match the parameters ids of this model.");
                            }
                            else if (parametersNotFoundById > 0)
                            {
                                DisplayMessage("The parameters ids of the imported file and the model do not overlap entirely.");
                            }

                            // Only parameters that were found can fail to be set, so the 'none'
                            // message needs every parameter to be found and then to throw.
                            int parametersNotSet = messageLogs.Select(x => x.ParameterSetValueMessage).Count(x => !string.IsNullOrEmpty(x));
                            if (parametersNotSet == parameters.Count())
                            {
                                DisplayMessage("None of the parameters could be set.");
                            }
                            else if (parametersNotSet > 0)
                            {
                                DisplayMessage("Some of the parameters could not be set.");
                            }

                            // The success text appears only when no log entry was recorded at all;
                            // any miss or set failure suppresses it.
                            if (!messageLogs.Any())
                            {
                                DisplayMessage("Parameters successfully imported from the file." +
                                    "\n\nStructured geometry and data inputs are not yet supported and were ignored in the process." +
                                    "\n\nFile import components are not yet supported and were ignored in the process.");
                            }
                        }
                        catch (Exception ex)
                        {
                            // The interpolated exception includes its type and stack trace, not
                            // just the message.
                            DisplayMessage($"Exception when loading JSON Parameters: {ex}");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// All messages in this handler share this dialog title.
        /// </summary>
        private void DisplayMessage(string message)
        {
            RhinoUiUtils.DisplayInfoMessage(message, "Load parameters from JSON");
        }
    }
}
