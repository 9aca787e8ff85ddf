/*
 * Imports a saved state into the active Grasshopper document. The public method checks for an open
 * document, asks for a URL and accepts only absolute http or https addresses. It then starts the
 * async load without awaiting it. The async part authenticates, reads the saved-state id from the
 * query string, fetches that state and passes its values to the input-parameter service. Every
 * problem is reported through a message or error dialog instead of being thrown to the caller.
 */
using Grasshopper;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.UI;
using ElviDex.Public.Rhino.Ui;
using ElviDex.SDK;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.PlatformBackend;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;

namespace DalraDor.Service
{
	public class LoadSavedStatesHandler : Interfaces.ILoadSavedStatesHandler
	{
		readonly ITalvoNor sdk;
		readonly IGHInputParametersService service;
		/// <summary>
		/// Reset at the start of each async load and set true only when no parameter value failed
		/// to set; the continuation reads it to decide on the success message.
		/// </summary>
		bool savedStateImported;

		public LoadSavedStatesHandler(ITalvoNor sdk, IGHInputParametersService service)
		{
			this.sdk = sdk;
			this.service = service;
		}

		public void LoadSavedStates()
		{
			var doc = Instances.ActiveCanvas?.Document;
			if (doc == null)
			{
				DisplayMessage("Please open or create a document.");
				return;
			}

			var userResult = Dialogs.ShowEditBox("Load Saved States", "Please enter the URL of a Saved State", "", false, out var urlText);
			
			if (userResult == false)
				return;

			if (!Uri.TryCreate(urlText, UriKind.Absolute, out var uri))
			{ 
				DisplayMessage("Please enter a valid URL."); 
				return;
			}

			if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
			{ 
				DisplayMessage("Invalid scheme."); 
				return;
			}

			// The continuation runs whether the load completed, returned early or faulted, so the
			// flag alone decides whether success is reported.
			_ = LoadSavedStates(uri).ContinueWith(x =>
			{
				if (savedStateImported)
					DisplayMessage($"Saved state successfully imported.\n\nStructured geometry and data inputs are not yet supported and were ignored in the process.\n\nFile import components are not yet supported and were ignored in the process.");
			});
		}

		void DisplayMessage(string message)
		{
			RhinoUiUtils.DisplayInfoMessage(message, "Load Saved State");
		}

		async Task LoadSavedStates(Uri uri)
		{
			savedStateImported = false;
			try
			{
				// authenticate with ElviDex platform
				await sdk.AuthenticationClient.AuthenticateViaPlatform();
			}
			catch (AuthenticationViaPlatformError cre)
			{
				RhinoUiUtils.DisplayError(cre, $"An exception happened when authenticating via the ElviDex platform: ");
				return;
			}
			catch (Exception ex)
			{
				RhinoUiUtils.DisplayError(ex, $"A generic exception happened when authenticating via the ElviDex platform: ");
				return;
			}

			// For example, a query of "?saved-state=abc&x=1" yields the id "abc"; other keys are
			// ignored.
			var query = HttpUtility.ParseQueryString(uri.Query);

			if (!query.AllKeys.Contains("saved-state"))
			{
				DisplayMessage("URL is missing saved-state parameter.");
				return;
			}

			string savedStateId = query["saved-state"];

			try
			{
				var savedState = (await sdk.PlatformClient.SavedStateApi.Get(savedStateId)).Data;
				// Each key must parse as a Guid, so a malformed key throws FormatException, which
				// is caught and shown by the handler below.
				IEnumerable<GHInputParameterValueDto> parameters = savedState.Parameters.Select(p => 
				new GHInputParameterValueDto { Id = Guid.Parse(p.Key), Value = p.Value });

				List<GHInputParameterMessageLog> messageLog = new List<GHInputParameterMessageLog>();
				service.SetParameters(parameters, messageLog);

				// A log entry counts as an error when it has a non-empty message of that kind.
				var parameterNotFoundErrors = messageLog.Select(x => x.ParameterNotFoundMessage).Count(x => !string.IsNullOrEmpty(x));
				var parameterNotFoundByIdErrors = messageLog.Select(x => x.ParameterNotFoundByIdMessage).Count(x => !string.IsNullOrEmpty(x));
				// These lookup checks only inform the user and do not stop the load. With zero
				// parameters, 0 equals 0, so the mismatch message is shown.
				if (parameterNotFoundErrors == parameters.Count())
				{
					DisplayMessage("The parameters from the saved state do not match the parameters of this model.");
				}
				else if (parameterNotFoundErrors > 0)
				{
					DisplayMessage("The parameters of the saved state and the model do not overlap entirely.");
				}
				else if (parameterNotFoundByIdErrors == parameters.Count())
				{
					DisplayMessage("The parameters from the saved state do not match the parameters ids of this model.");
				}
				else if (parameterNotFoundByIdErrors > 0)
				{
					DisplayMessage("The parameters ids of the saved state and the model do not overlap entirely.");
				}

				// Any failure to set a value ends the load before the success flag is set, so no
				// success message follows.
				var setParameterValueErrors = messageLog.Select(x => x.ParameterSetValueMessage).Count(x => !string.IsNullOrEmpty(x));
				if (setParameterValueErrors == parameters.Count())
				{
					DisplayMessage("None of the parameters could be set.");
					return;
				}
				if (setParameterValueErrors > 0)
				{
					DisplayMessage("Some of the parameters could not be set.");
					return;
				}
				savedStateImported = true;
			}
			catch (Exception ex)
			{
				RhinoUiUtils.DisplayError(ex, $"An exception happened when loading the saved state: ");
				return;
			}
		}
	}
}
