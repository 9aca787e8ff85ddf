/*
 * Hooks a top-level ElviDex menu into Grasshopper while plugin assemblies load. PriorityLoad
 * initializes the shared service container and, only if that succeeds, subscribes to the menu
 * creator's initialized event; the handler then builds the items on the Rhino UI thread. Menu
 * actions reach their services through the static SdForGhIocContainer, so they depend on that
 * earlier initialization. Log-in state links two items: the status-changed event relabels the log
 * in/out entry and refills the account details submenu through PopulateAccountDetailsMenu.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Rhino;
using Rhino.Geometry;
using Rhino.UI;
using ElviDex.Public.Grasshopper.Menu;
using ElviDex.Public.Model;
using ElviDex.Public.Rhino.Ui;
using ElviDex.SDK;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using DalraDor.Service.Interfaces;
using Color = System.Drawing.Color;
using EventHandler = System.EventHandler;
using IServiceProvider = System.IServiceProvider;
using ToolStripMenuItem = System.Windows.Forms.ToolStripMenuItem;

namespace DalraDor
{
  public class ElviDexTopLevelMenuCreator : GH_AssemblyPriority
  {
    public override GH_LoadingInstruction PriorityLoad()
    {
      // A failed container init aborts loading of this assembly, and the menu handler is never
      // subscribed.
      if (!SdForGhIocContainer.Init())
        return GH_LoadingInstruction.Abort;
      
      SdTopLevelMenuServer.SdMenuCreatorInitialized += AddTopLevelMenuItems;

      return GH_LoadingInstruction.Proceed;
    }

    private void AddTopLevelMenuItems(object sender, EventArgs eventArgs)
    {
      // Menu strips are WinForms controls, so items are added on the UI thread, and the order of
      // the calls below is the order in which the items appear.
      RhinoApp.InvokeOnUiThread(() =>
      {
        try
        {
          SdTopLevelMenuServer.Creator.AddSeparator();
          
          // upload
          SdTopLevelMenuServer.Creator.AddSubMenuItem("Upload", false, false, async (_, __) =>
          {
            try
            {
              // Resolves to null when no canvas is open, and the upload service receives that
              // value as is.
              var doc = Instances.ActiveCanvas?.Document;
              await SdForGhIocContainer.InternalServices.UploadService.UploadDocument(doc);
            }
            catch (Exception ex)
            {
              RhinoUiUtils.DisplayError("Upload failed: " + ex.Message, "ElviDex Upload Error",  SdForGhIocContainer.DocumentEditor);
            }
          });
          

          // get SdSdk from IoC container
          var sdk = SdForGhIocContainer.TalvoNor;

          // log in/out
          var logInText = "Log In";
          var logOutText = "Log Out";

          // Only refresh token if not running on EC2, if running on EC2 this will fail
          if (!SdForGhIocContainer.InstanceInfoAwsPublic.RunningOnEC2)
            sdk.Login(true, false).ContinueWith(t => { }, TaskContinuationOptions.OnlyOnFaulted);

          // The startup login attempt above is not awaited and its continuation only swallows
          // failures, so this initial label reflects the state at this moment and is corrected
          // later by AuthenticationStatusChanged.
          var logInOutMenu = SdTopLevelMenuServer.Creator.AddSubMenuItem(sdk.AuthenticationClient.IsAuthenticated ? logOutText : logInText, false, false, (s, e) =>
          {
            // The current authentication state, not the label text, decides whether a click logs
            // out or logs in.
            if (sdk.AuthenticationClient.IsAuthenticated)
              sdk.Logout();
            else
              sdk.Login(false, true).ContinueWith(t =>
              {
                if (t.IsFaulted)
                {
                  // GetBaseException unwraps the AggregateException of the faulted task, the
                  // null-conditional operators keep the message building even without an exception
                  // object, and the dialog is marshalled back to the UI thread.
                  var ex = t.Exception?.GetBaseException();
                  RhinoApp.InvokeOnUiThread(()=>RhinoUiUtils.DisplayError("Login failed: " + ex?.Message, "ElviDex Authentication Error", SdForGhIocContainer.DocumentEditor));
                }
              });
          });

          var accountDetailsMenu = SdTopLevelMenuServer.Creator.AddSubMenuItem("Account Details", false);

          // Subscribed once here, so every later log-in or log-out updates both the label and the
          // account details; the handler is async void, so failures are caught inside rather than
          // escaping to a caller.
          sdk.AuthenticationClient.AuthenticationStatusChanged += async (s, e) =>
          {
            RhinoApp.InvokeOnUiThread(() => logInOutMenu.Text = e.IsAuthenticated ? logOutText : logInText);
            try
            {
              await PopulateAccountDetailsMenu(accountDetailsMenu, sdk);
            }
            catch (Exception ex)
            {
              RhinoApp.InvokeOnUiThread(() => RhinoUiUtils.DisplayError("Failed to load account details: " + ex.Message, "ElviDex Authentication Error", SdForGhIocContainer.DocumentEditor));
            }
          };

          SdTopLevelMenuServer.Creator.AddSeparator();

          // load sdtf
          SdTopLevelMenuServer.Creator.AddSubMenuItem("Load sdTF", false, false, (_, __) =>
          {
            try
            {
              var canvas = Instances.ActiveCanvas;
              var doc = canvas?.Document;
              if (doc == null)
              {
                RhinoUiUtils.DisplayInfoMessage("Please open or create a document.", "sdTF Loader", SdForGhIocContainer.DocumentEditor);
              }
              else
              {
                // The centre of the visible canvas is handed to the loader as the placement point
                // for what it adds.
                var p = canvas.Viewport.MidPoint;
                // A message appears only when loading fails and the loader supplied text; a
                // success or a failure without text shows nothing.
                if (!SdForGhIocContainer.GhSdtfLoader.LoadSdtf(doc, p, out var msg) && !string.IsNullOrEmpty(msg))
                {
                  RhinoUiUtils.DisplayInfoMessage(msg, "sdTF Loader", SdForGhIocContainer.DocumentEditor);
                }
                // The canvas is redrawn whether or not loading succeeded.
                Instances.ActiveCanvas.ScheduleRegen(1);
              }
            }
            catch (Exception e)
            {
              RhinoUiUtils.DisplayError(e, "Exception when loading sdTF: ", "sdTF Loader", SdForGhIocContainer.DocumentEditor);
            }
          });

          //document
          var depMenu = SdTopLevelMenuServer.Creator.AddSubMenuItem("Document", false);
          depMenu.AddSubMenuItem("Set default glTF version", false, false, (_, __) =>
          {
            try
            {
              var canvas = Instances.ActiveCanvas;
              var doc = canvas?.Document;
              if (doc == null)
              {
                RhinoUiUtils.DisplayInfoMessage("Please open or create a document.", "Default glTF version", SdForGhIocContainer.DocumentEditor);
              }
              else
              {
                var p = canvas.Viewport.MidPoint;
                var payload = SdForGhIocContainer.DocumentPayloadManager.GetDocumentPayload(doc, true);
                // Any version other than Gltf1 is reported as 2.0, so the prompt offers the
                // opposite of the stored value.
                var is1 = payload.GltfVersion == DocumentPayloadGltfVersionEnum.Gltf1;
                var current = is1 ? "1.0" : "2.0";
                var NotCurrent = is1 ? "2.0" : "1.0";
                if (RhinoUiUtils.DisplayYesNoMessage($"This document uses glTF {current} by default. Do you want to switch to glTF {NotCurrent} ?", "Default glTF version", SdForGhIocContainer.DocumentEditor) == ShowMessageResult.Yes)
                {
                  payload.SetGltfVersion(is1?DocumentPayloadGltfVersionEnum.Gltf2:DocumentPayloadGltfVersionEnum.Gltf1);
                  // The flipped version is written back to the document only after the user
                  // confirms with Yes.
                  SdForGhIocContainer.DocumentPayloadManager.SaveDocumentPayload(doc, payload);
                  RhinoUiUtils.DisplayInfoMessage($"This document now uses glTF {NotCurrent} by default.", "Default glTF version", SdForGhIocContainer.DocumentEditor);
                }
              }
            }
            catch (Exception e)
            {
              RhinoUiUtils.DisplayError(e, "Exception when switching default glTF version: ", "Default glTF version", SdForGhIocContainer.DocumentEditor);
            }
          });
          depMenu.AddSubMenuItem("Remove payload", false, false, (_, __) =>
          {
            try
            {
              var canvas = Instances.ActiveCanvas;
              var doc = canvas?.Document;
              if (doc == null)
              {
                RhinoUiUtils.DisplayInfoMessage("No active document found.", "Remove payload", SdForGhIocContainer.DocumentEditor);
                return;
              }

              // The manager's boolean result tells apart a removed payload from a document that
              // had none.
              if (SdForGhIocContainer.DocumentPayloadManager.RemoveFromDocumentAndCache(doc))
              {
                RhinoUiUtils.DisplayInfoMessage("Payload removed.", "Remove payload", SdForGhIocContainer.DocumentEditor);
              }
              else
              {
                RhinoUiUtils.DisplayInfoMessage("No payload found to remove.", "Remove payload", SdForGhIocContainer.DocumentEditor);
              }
            }
            catch (Exception e)
            {
              RhinoUiUtils.DisplayError(e, "Exception when removing payload: ", "Remove payload", SdForGhIocContainer.DocumentEditor);
            }
          });
          
          // parameters
          var paramMenu = SdTopLevelMenuServer.Creator.AddSubMenuItem("Parameter values");
          // The handler is resolved once at menu creation and captured by both items below.
          var loadParametersHandler = SdForGhIocContainer.LoadParameterValuesHandler;
          paramMenu.AddSubMenuItem("Load from JSON", false, false, (o, e) => loadParametersHandler.LoadJsonParameters());
          paramMenu.AddSubMenuItem("Load from State", false, false, (o, e) => loadParametersHandler.LoadSavedStateParameters());

          SdTopLevelMenuServer.Creator.AddSubMenuItem("Clear texture cache", false, false, (_, __) =>
          {
            try
            {
              SdForGhIocContainer.SdToRhMaterialConverter.ClearTextureCache();
              RhinoUiUtils.DisplayInfoMessage("Texture cache cleared.", "Clear texture cache", SdForGhIocContainer.DocumentEditor);
            }
            catch (Exception e)
            {
              RhinoUiUtils.DisplayError(e, "Exception when clearing texture cache: ", "Clear texture cache", SdForGhIocContainer.DocumentEditor);
            }
          });

          SdTopLevelMenuServer.Creator.AddSeparator();

          SdTopLevelMenuServer.Creator.AddUrlMenuItem("Go to Platform", "http://platform.example/app/m");
          var supportMenu = SdTopLevelMenuServer.Creator.AddSubMenuItem("Support");
          supportMenu.AddUrlMenuItem("Help Center", "https://help.platform.example/doc/grasshopper");
          supportMenu.AddUrlMenuItem("Video Tutorials", "https://www.youtube.com/c/example-channel");
          supportMenu.AddUrlMenuItem("Forum", "https://forum.platform.example");
          
          SdTopLevelMenuServer.Creator.AddSeparator();
          // add version info
          Assembly currentAssembly = GetType().Assembly;
          // Finds the Grasshopper library entry whose assembly contains this class; if none
          // matches, no version item is added.
          var currentPlugin = Instances.ComponentServer.Libraries.Where(p => p.Assembly == currentAssembly).FirstOrDefault();
          if (currentPlugin != null)
          {
            SdTopLevelMenuServer.Creator.AddUrlMenuItem($"Version {currentPlugin.Version}", "https://help.platform.example/doc/plugin-release-notes-1");
          }
        }
        catch (Exception e)
        {
          RhinoUiUtils.DisplayError(e, "An exception happened when adding menu items: ", null, SdForGhIocContainer.DocumentEditor);
          // The error is shown and then rethrown, so a failure part way through leaves the items
          // added so far in place.
          throw;
        }
      });
    }

    /// <summary>
    /// Populates the account details menu based on the current authentication status.
    /// </summary>
    /// <param name="accountDetailsMenu">The menu to add the account details to.</param>
    /// <param name="sdk">The ElviDex SDK.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    private async Task PopulateAccountDetailsMenu(ToolStripMenuItem accountDetailsMenu, ITalvoNor sdk)
    {
      // When logged out, the submenu is emptied and disabled, and no request is made.
      if (!sdk.AuthenticationClient.IsAuthenticated)
      {
        RhinoApp.InvokeOnUiThread(() =>
        {
          accountDetailsMenu.DropDownItems.Clear();
          accountDetailsMenu.Enabled = false;
        });
        return;
      }

      var userId = sdk.AuthenticationClient.GetUserId();

      // request basic data, extended by backend system
      var userRes = await sdk.PlatformClient.UserApi.Get<UserDto>(userId, true, UserGetEmbeddableFields.Backend_System);
      // The request embeds the backend system, whose description and alias fill the Backend entry
      // below; the awaited result is applied to the menu through InvokeOnUiThread.
      var user = userRes.Data;

      // Re-enables the submenu and adds display-only entries whose click handler is null.
      RhinoApp.InvokeOnUiThread(() =>
      {
        accountDetailsMenu.Enabled = true;
        if (user != null)
        {
          accountDetailsMenu.AddSubMenuItem("Username: " + user.Username, false, false, null);
          accountDetailsMenu.AddSubMenuItem("Email: " + user.Email, false, false, null);
          accountDetailsMenu.AddSubMenuItem($"Backend: {user.BackendSystem.Description} ({user.BackendSystem.Alias})", false, false, null);
        }
        else
        {
          accountDetailsMenu.AddSubMenuItem("Not logged in", false, false, null); // this case is not expected to happen
        }
      });
    }
  }
}
