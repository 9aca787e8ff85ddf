/*
 * Copies a model's settings from its previous version to a new version, then publishes the new
 * one. It fetches the previous model with its tags and opens a read context on the previous model
 * and a write context on the new one. Parameters are paired by name, and only differing default
 * values are sent, keyed by the new parameter ids. After both contexts are disposed, one platform
 * patch carries the remaining settings and the Done status. Progress is reported at 0, 40 (only
 * when defaults are sent), 70 and 100.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElviDex.Newtonsoft.Json;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;

namespace DalraDor.Service
{
    public partial class UploadServiceSingleton
    {
        /// <summary>
        /// Gives the new version of a model the settings of its previous version and publishes it: the default parameter
        /// values (matched by parameter name) on the geometry backend, then the description, tags, visibility, access and
        /// viewer settings on the platform.
        /// </summary>
        private async Task<bool> CopySettings(string previousId, string newId, Action<int, string> progress)
        {
            progress(0, "Copying the settings of the previous model...");
            // The tags must be requested as embedded fields here, because the patch below reads
            // their names from this model.
            var previous = await GetModel(previousId, ModelGetEmbeddableFields.Tags);

            // The previous model needs only read scopes and the new one needs write scopes. Both
            // contexts are disposed at the end of this block, before the platform patch runs.
            using (var previousContext = await SDK.GeometryBackendClient.GetContext(previousId, SDK.PlatformClient, ModelTokenScopesRead))
            using (var newContext = await SDK.GeometryBackendClient.GetContext(newId, SDK.PlatformClient, ModelTokenScopesWrite))
            {
                // This is null when the previous model has no parameters; the lookup then yields
                // null and no default is copied.
                var previousParameters = previousContext.ModelData.Parameters?.Values.ToList();
                var defaults = new RequestCustomizationDto();
                // If the new model has no parameters, the empty fallback list makes the loop a
                // no-op.
                foreach (var parameter in newContext.ModelData.Parameters?.Values.ToList() ?? new())
                {
                    // Parameter ids differ between versions, so the first old parameter with the
                    // same name is used. For example, new "Width" with default 10 and old "Width"
                    // with default 12 gives defaults[newWidthId] = 12.
                    var old = previousParameters?.FirstOrDefault(p => p.Name == parameter.Name);
                    if (old != null && old.Defval != parameter.Defval)
                        defaults[parameter.Id] = old.Defval;
                }
                // The backend call is skipped when nothing differs, so an unchanged model makes no
                // geometry request.
                if (defaults.Count > 0)
                {
                    progress(40, "Copying default parameter values...");
                    await SDK.GeometryBackendClient.CreateLowLevelApi(newContext).Model.SetDefaultParams(newContext.GeometryBackendModelId, defaults);
                }
            }

            progress(70, "Copying model settings and publishing the model...");
            // Settings are converted into the patch type by a JSON round trip, and a null stays
            // null. Setting the status to Done is what publishes the new model.
            await SDK.PlatformClient.ModelApi.Patch(newId, new ModelPatchDto
            {
                Description = previous.Description,
                Tags = previous.Tags?.Select(t => t.Name).ToList(),
                Visibility = previous.Visibility,
                RequireToken = previous.RequireToken,
                AllowWebhook = previous.AllowWebhook,
                AllowDirectEmbedding = previous.AllowDirectEmbedding,
                Settings = previous.Settings == null ? null : JsonConvert.DeserializeObject<ModelSettingsPatchDto>(JsonConvert.SerializeObject(previous.Settings)),
                Status = ModelStatusEnum.Done
            });

            progress(100, "Settings copied.");
            // The method only reaches this line on completion; any failure above surfaces as an
            // exception, not as false.
            return true;
        }
    }
}
