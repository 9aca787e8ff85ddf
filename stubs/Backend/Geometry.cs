// Stand-in for the product's geometry backend under {model_view_url}/api/v2 and for the platform's webhook routes
// under /webhook/v1: model info and its file upload/download and check, sessions with their actions (close,
// customize, cache, export, export-cache, file-upload, sdtf-upload, defaultparam), computed output and export
// assets, uploaded sdTF assets, model states; the cache action also checks parameter values. Every /api/v2 route
// needs a model token from POST /api/v1/tokens (Bearer) naming the model; uploads go to one-time /upload/{ticket}
// targets. Errors are {error, desc, message}.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Xml;

namespace Backend;

static class Geometry
{
    const string Version = "2.0.0";

    public static void Map(WebApplication app, Store store)
    {
        var api = "/api/v2";

        app.MapGet(api + "/model/{guid}", (HttpContext c, string guid) =>
        {
            var token = Authorize(c, store, guid);
            lock (store.Sync)
                return Reply(ModelInfo(store, store.GeoModels[guid], token, Http.BaseUrl(c)));
        });
        app.MapPost(api + "/model/{guid}/session", (HttpContext c, string guid) =>
        {
            var token = Authorize(c, store, guid);
            lock (store.Sync)
            {
                var geo = store.GeoModels[guid];
                if (geo.Status != "confirmed")
                    throw HttpError.Geometry(403, "SdModelStatusError", $"The model is in status '{geo.Status}', sessions need a confirmed model.");
                var session = new Session { Id = Store.NewId(), ModelGuid = guid };
                store.Sessions[session.Id] = session;
                var result = ModelInfo(store, geo, token, Http.BaseUrl(c));
                var s = Http.BaseUrl(c) + api + "/session/" + session.Id;
                result["sessionId"] = session.Id;
                result["actions"] = new JsonArray(
                    Action("close", s + "/close", "POST"), Action("customize", s + "/output", "PUT"), Action("cache", s + "/output/cache", "PUT"),
                    Action("export", s + "/export", "PUT"), Action("export-cache", s + "/export/cache", "PUT"),
                    Action("file-upload", s + "/file/upload", "POST"), Action("sdtf-upload", s + "/sdtf/upload", "POST"),
                    Action("defaultparam", Http.BaseUrl(c) + api + "/model/" + guid + "/parameter/defval", "PATCH"));
                result["outputs"] = Outputs(store, geo, Resolve(store, geo, new Dictionary<string, string>()), Http.BaseUrl(c));
                return Reply(result);
            }
        });
        app.MapGet(api + "/model/{guid}/file/download", (HttpContext c, string guid) =>
        {
            Authorize(c, store, guid, "group.owner");
            lock (store.Sync)
            {
                var geo = store.GeoModels[guid];
                return geo.File == null ? throw HttpError.Geometry(404, "SdFileNotFoundError", "The model file has not been uploaded.")
                    : Results.File(geo.File, "application/octet-stream", geo.Filename);
            }
        });
        app.MapMethods(api + "/model/{guid}/parameter/defval", new[] { "PATCH" }, async (HttpContext c, string guid) =>
        {
            Authorize(c, store, guid, "group.owner");
            var values = Values(await Http.ReadJson(c));
            lock (store.Sync)
            {
                var geo = store.GeoModels[guid];
                Resolve(store, geo, values);
                foreach (var (id, value) in values)
                    geo.Defaults[id] = value;
                return Reply(new JsonObject { ["parameters"] = Definition(geo)["parameters"]!.DeepClone() });
            }
        });
        app.MapGet(api + "/model-state/{id}", (HttpContext c, string id) =>
        {
            lock (store.Sync)
            {
                var state = store.ModelStates.GetValueOrDefault(id) ?? throw HttpError.Geometry(404, "SdModelStateNotFoundError", $"No model state '{id}'.");
                Authorize(c, store, (string)state["modelId"]);
                return Reply(new JsonObject { ["modelState"] = state.DeepClone() });
            }
        });

        app.MapPost(api + "/session/{sid}/close", (HttpContext c, string sid) =>
        {
            var session = SessionOf(c, store, sid);
            lock (store.Sync)
                store.Sessions.Remove(session.Id);
            return Reply(new JsonObject());
        });
        app.MapPut(api + "/session/{sid}/output", async (HttpContext c, string sid) =>
        {
            var session = SessionOf(c, store, sid);
            var values = Values(await Http.ReadJson(c));
            lock (store.Sync)
            {
                var geo = store.GeoModels[session.ModelGuid];
                return Reply(new JsonObject { ["outputs"] = Outputs(store, geo, Resolve(store, geo, values), Http.BaseUrl(c)) });
            }
        });
        app.MapPut(api + "/session/{sid}/output/cache", async (HttpContext c, string sid) =>
        {
            var session = SessionOf(c, store, sid);
            var versions = Values(await Http.ReadJson(c));
            lock (store.Sync)
            {
                var geo = store.GeoModels[session.ModelGuid];
                // parameter values instead of output versions: the SDK's validation of values (answered 400 when invalid)
                if (versions.Keys.Any(((JsonObject)Definition(geo)["parameters"]).ContainsKey))
                {
                    Resolve(store, geo, versions);
                    return Reply(new JsonObject { ["outputs"] = new JsonObject() });
                }
                return Reply(new JsonObject { ["outputs"] = Cached(store, geo, versions, "outputs", Http.BaseUrl(c)) });
            }
        });
        app.MapPut(api + "/session/{sid}/export", async (HttpContext c, string sid) =>
        {
            var session = SessionOf(c, store, sid, "group.export");
            var body = await Http.ReadJson(c);
            lock (store.Sync)
            {
                var geo = store.GeoModels[session.ModelGuid];
                var resolved = Resolve(store, geo, Values(Http.Get(body, "parameters")));
                var exportIds = Http.Get(body, "exports") switch
                {
                    JsonArray a => a.Select(Http.Text).ToList(),
                    JsonObject o => new List<string> { Http.Str(o, "id") },
                    _ => new List<string>(),
                };
                var result = new JsonObject { ["exports"] = Exports(store, geo, resolved, exportIds, Http.BaseUrl(c)) };
                if (Http.Get(body, "outputs") is JsonArray outputIds)
                {
                    var outputs = Outputs(store, geo, resolved, Http.BaseUrl(c));
                    foreach (var id in outputs.Select(kv => kv.Key).ToList().Where(k => !outputIds.Select(Http.Text).Contains(k)))
                        outputs.Remove(id);
                    result["outputs"] = outputs;
                }
                return Reply(result);
            }
        });
        app.MapPut(api + "/session/{sid}/export/cache", async (HttpContext c, string sid) =>
        {
            var session = SessionOf(c, store, sid, "group.export");
            var versions = Values(await Http.ReadJson(c));
            lock (store.Sync)
                return Reply(new JsonObject { ["exports"] = Cached(store, store.GeoModels[session.ModelGuid], versions, "exports", Http.BaseUrl(c)) });
        });
        app.MapPost(api + "/session/{sid}/file/upload", async (HttpContext c, string sid) =>
        {
            SessionOf(c, store, sid);
            var body = await Http.ReadJson(c) as JsonObject ?? new JsonObject();
            lock (store.Sync)
            {
                var files = new JsonObject();
                foreach (var (paramId, part) in body)
                {
                    var id = Store.NewId();
                    files[paramId] = new JsonObject { ["id"] = id, ["href"] = UploadTarget(store, Http.BaseUrl(c), "file", id, Http.Str(part, "format")) };
                }
                return Reply(new JsonObject { ["asset"] = new JsonObject { ["file"] = files } });
            }
        });
        app.MapPost(api + "/session/{sid}/sdtf/upload", async (HttpContext c, string sid) =>
        {
            SessionOf(c, store, sid);
            var parts = await Http.ReadJson(c) as JsonArray ?? new JsonArray();
            lock (store.Sync)
            {
                var sdtf = new JsonArray();
                foreach (var part in parts)
                {
                    var id = Store.NewId();
                    sdtf.Add(new JsonObject { ["id"] = id, ["namespace"] = Http.Str(part, "namespace"), ["href"] = UploadTarget(store, Http.BaseUrl(c), "sdtf", id, "model/vnd.sdtf") });
                }
                return Reply(new JsonObject { ["asset"] = new JsonObject { ["sdtf"] = sdtf } });
            }
        });
        app.MapGet(api + "/session/{sid}/sdtf/{assetId}", (HttpContext c, string sid, string assetId) =>
        {
            SessionOf(c, store, sid);
            lock (store.Sync)
            {
                var asset = store.Assets.GetValueOrDefault("sdtf/" + assetId) ?? throw HttpError.Geometry(404, "SdAssetNotFoundError", $"No sdTF asset '{assetId}'.");
                return Results.File(asset.Data, asset.ContentType);
            }
        });
        app.MapPost(api + "/session/{sid}/model-state", async (HttpContext c, string sid) =>
        {
            var session = SessionOf(c, store, sid);
            var values = Values(Http.Get(await Http.ReadJson(c), "parameters"));
            lock (store.Sync)
            {
                var resolved = Resolve(store, store.GeoModels[session.ModelGuid], values);
                var state = new JsonObject
                {
                    ["id"] = Store.NewId(), ["modelId"] = session.ModelGuid, ["createdate"] = DateTime.UtcNow.ToString("o"),
                    ["parameters"] = new JsonObject(resolved.Select(kv => KeyValuePair.Create(kv.Key, (JsonNode)kv.Value))),
                };
                store.ModelStates[(string)state["id"]] = state;
                return Reply(new JsonObject { ["modelState"] = state.DeepClone() });
            }
        });
        app.MapGet(api + "/asset/{guid}/{**path}", (HttpContext c, string guid, string path) =>
        {
            Authorize(c, store, guid);
            lock (store.Sync)
            {
                var asset = store.Assets.GetValueOrDefault(guid + "/" + path) ?? throw HttpError.Geometry(404, "SdAssetNotFoundError", "No such asset.");
                return Results.File(asset.Data, asset.ContentType);
            }
        });
        app.MapPut("/upload/{ticket}", async (HttpContext c, string ticket) =>
        {
            Upload upload;
            lock (store.Sync)
                if (!store.Uploads.Remove(ticket, out upload))
                    throw HttpError.Geometry(403, "SdUploadTicketError", "Unknown or used upload target.");
            var data = await Http.ReadBytes(c);
            lock (store.Sync)
            {
                if (upload.Kind == "model")
                    ReceiveModelFile(store, store.GeoModels[upload.Target], data);
                else
                    store.Assets[upload.Kind + "/" + upload.Target] = new Asset(data, c.Request.ContentType ?? upload.ContentType);
            }
            return Results.Ok();
        });

        app.MapPost("/webhook/v1/{identifier}/{slug}/output", (HttpContext c, string identifier, string slug) => Webhook(c, store, identifier, slug, null));
        app.MapPost("/webhook/v1/{identifier}/{slug}/export/{exportId}", (HttpContext c, string identifier, string slug, string exportId) => Webhook(c, store, identifier, slug, exportId));
    }

    /// <summary>A webhook call: its body is the parameter values, signed with the user's webhook secret.</summary>
    static async Task<IResult> Webhook(HttpContext c, Store store, string identifier, string slug, string exportId)
    {
        var raw = await Http.ReadBytes(c);
        lock (store.Sync)
        {
            var user = store.Users.Values.FirstOrDefault(u => (string)u["webhook_identifier"] == identifier) ?? throw HttpError.Platform(404, "Webhook not found");
            var expected = Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes(store.WebhookSecrets[(string)user["id"]]), raw));
            if (!string.Equals(expected, c.Request.Headers["X-WEBHOOK-SIGNATURE"].ToString(), StringComparison.OrdinalIgnoreCase))
                throw HttpError.Platform(401, "Unauthorized", "The webhook signature does not match.");
            var model = store.Models.FirstOrDefault(m => (string)m["slug"] == slug && (string)m["user_id"] == (string)user["id"]) ?? throw HttpError.Platform(404, "Model not found");
            if (model["allow_webhook"]?.GetValue<bool>() != true)
                throw HttpError.Platform(403, "Forbidden", "Webhooks are not allowed for this model.");
            var geo = store.GeoModels[(string)model["guid"]];
            var resolved = Resolve(store, geo, Values(JsonNode.Parse(raw.Length == 0 ? "{}" : Encoding.UTF8.GetString(raw))));
            return Reply(exportId == null
                ? new JsonObject { ["outputs"] = Outputs(store, geo, resolved, Http.BaseUrl(c)) }
                : new JsonObject { ["exports"] = Exports(store, geo, resolved, new List<string> { exportId }, Http.BaseUrl(c)) });
        }
    }

    static IResult Reply(JsonObject result)
    {
        result["version"] = Version;
        return Results.Text(result.ToJsonString(), "application/json");
    }

    static JsonObject Action(string name, string href, string method) => new() { ["name"] = name, ["title"] = name, ["href"] = href, ["method"] = method };

    /// <summary>Checks the Bearer model token for the model (and a scope); returns its claims.</summary>
    static JsonObject Authorize(HttpContext c, Store store, string guid, string scope = null)
    {
        var claims = Jwt.Read(Http.Bearer(c), out var error);
        if (claims == null)
            throw error == "expired" ? HttpError.Geometry(401, "SdTokenExpiredError", "The token has expired.") : HttpError.Geometry(401, "SdAuthorizationError", "A valid model token is required.");
        lock (store.Sync)
            if (!store.GeoModels.ContainsKey(guid))
                throw HttpError.Geometry(404, "SdModelNotFoundError", $"No model '{guid}'.");
        if (!(claims["mid"] as JsonArray ?? new JsonArray()).Any(m => (string)m == guid))
            throw HttpError.Geometry(403, "SdAuthorizationError", "The token does not grant access to this model.");
        var scopes = (claims["scope"] as JsonArray ?? new JsonArray()).Select(s => (string)s).ToList();
        if (scope != null && !scopes.Contains(scope) && !scopes.Contains("group.owner"))
            throw HttpError.Geometry(403, "SdAuthorizationError", $"The token lacks scope {scope}.");
        return claims;
    }

    static Session SessionOf(HttpContext c, Store store, string sid, string scope = null)
    {
        Session session;
        lock (store.Sync)
            session = store.Sessions.GetValueOrDefault(sid);
        if (session == null)
            throw HttpError.Geometry(410, "SdSessionGoneError", $"The session '{sid}' does not exist (anymore).");
        Authorize(c, store, session.ModelGuid, scope);
        return session;
    }

    static string UploadTarget(Store store, string baseUrl, string kind, string target, string contentType)
    {
        var ticket = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
        store.Uploads[ticket] = new Upload(kind, target, contentType);
        return baseUrl + "/upload/" + ticket;
    }

    static JsonObject ModelInfo(Store store, GeoModel geo, JsonObject token, string baseUrl)
    {
        var owner = (token["scope"] as JsonArray)!.Any(s => (string)s == "group.owner");
        var definition = Definition(geo);
        return new JsonObject
        {
            ["model"] = new JsonObject { ["id"] = geo.Guid, ["name"] = geo.Filename, ["filename"] = geo.Filename, ["stat"] = geo.Status, ["user_id"] = geo.UserId, ["msg"] = geo.DenyMessage },
            ["setting"] = new JsonObject
            {
                ["auth"] = new JsonObject
                {
                    ["ticket"] = new JsonObject { ["backendaccess"] = geo.BackendAccess, ["pub"] = false, ["accessdomains"] = new JsonArray() },
                    ["token"] = new JsonObject { ["require_token"] = true, ["require_iframe"] = false, ["auth_groups"] = new JsonArray() },
                },
                ["compute"] = new JsonObject { ["ftype"] = geo.FileType, ["max_comp_time"] = 10000, ["max_export_size"] = 16, ["max_output_size"] = 160 },
            },
            ["file"] = new JsonObject
            {
                ["upload"] = owner && geo.Status == "not_uploaded" ? UploadTarget(store, baseUrl, "model", geo.Guid, null) : null,
                ["download"] = owner && geo.File != null ? baseUrl + "/api/v2/model/" + geo.Guid + "/file/download" : null,
            },
            ["parameters"] = definition["parameters"]!.DeepClone(),
            ["exports"] = definition["exports"]!.DeepClone(),
        };
    }

    /// <summary>The model file arrives: the model is "uploaded", then checked a moment later.</summary>
    static void ReceiveModelFile(Store store, GeoModel geo, byte[] data)
    {
        geo.File = data;
        geo.Status = "uploaded";
        // The check here only looks at whether the file is empty and, for ghx, at its XML root
        // element, after a fixed one-second delay. The model is never run, which a real geometry
        // backend must do to compute it.
        _ = Task.Delay(1000).ContinueWith(_ =>
        {
            lock (store.Sync)
            {
                geo.DenyMessage = data.Length == 0 ? "The model file is empty." : geo.FileType == "ghx" && !IsGhx(data) ? "The file is not a Grasshopper XML archive." : null;
                geo.Status = geo.DenyMessage == null ? "confirmed" : "denied";
            }
        });
    }

    static bool IsGhx(byte[] data)
    {
        try
        {
            var doc = new XmlDocument();
            doc.LoadXml(Encoding.UTF8.GetString(data));
            return doc.DocumentElement?.Name == "Archive";
        }
        catch (XmlException) { return false; }
    }

    /// <summary>
    /// The model argument is ignored, so every model in this stub gets the same parameter, output
    /// and export ids.
    /// </summary>
    static string Id(GeoModel geo, string name) => Store.StableId("box/" + name);

    /// <summary>The stand-in's box definition of a checked model (none before the check).</summary>
    static JsonObject Definition(GeoModel geo)
    {
        var parameters = new JsonObject();
        var outputs = new JsonObject();
        var exports = new JsonObject();
        // Every confirmed model gets this same fixed box, whatever file was uploaded; a real
        // geometry backend takes a model's parameters, outputs and exports from its file.
        if (geo.Status == "confirmed")
        {
            void Param(string name, string type, string defval, double? min, double? max, int order)
            {
                var id = Id(geo, name);
                parameters[id] = new JsonObject
                {
                    ["id"] = id, ["name"] = name, ["displayname"] = name, ["type"] = type, ["structure"] = type == "sNumber" || type == "sMesh" ? "list" : "item",
                    ["defval"] = geo.Defaults.GetValueOrDefault(id, defval), ["min"] = min, ["max"] = max,
                    ["decimalplaces"] = type == "Float" ? 2 : null, ["order"] = order, ["hidden"] = false,
                };
            }
            Param("Width", "Float", "10", 1, 100, 0);
            Param("Height", "Float", "5", 1, 100, 1);
            Param("Label", "String", "Box", 0, 64, 2);
            // numbers given as an uploaded sdTF asset: when given, the box's height is their sum
            Param("Heights", "sNumber", "", null, null, 3);
            // objects (e.g. meshes) given as an uploaded sdTF asset: the output's chunk "Objects" holds them
            Param("Objects", "sMesh", "", null, null, 4);
            var box = Id(geo, "output/Box");
            outputs[box] = new JsonObject
            {
                ["id"] = box, ["uid"] = box, ["name"] = "Box", ["displayname"] = "Box", ["hidden"] = false,
                ["chunks"] = new JsonArray(new JsonObject { ["id"] = Id(geo, "chunk/Box"), ["name"] = "Box", ["typeHint"] = "double" },
                    // typed by the item it always holds (a Grasshopper client makes an output of that type): the box's point
                    new JsonObject { ["id"] = Id(geo, "chunk/Objects"), ["name"] = "Objects", ["typeHint"] = "geometry.point3d" }),
            };
            var file = Id(geo, "export/Box file");
            exports[file] = new JsonObject { ["id"] = file, ["uid"] = file, ["name"] = "Box file", ["displayname"] = "Box file", ["type"] = "geometry/glb", ["hidden"] = false };
        }
        return new JsonObject { ["parameters"] = parameters, ["outputs"] = outputs, ["exports"] = exports };
    }

    static Dictionary<string, string> Values(JsonNode body) =>
        (body as JsonObject ?? new JsonObject()).Where(kv => kv.Value != null).ToDictionary(kv => kv.Key, kv => Http.Text(kv.Value));

    /// <summary>Checks the values against the parameter definitions and fills in the defaults.</summary>
    static SortedDictionary<string, string> Resolve(Store store, GeoModel geo, Dictionary<string, string> values)
    {
        var parameters = (JsonObject)Definition(geo)["parameters"];
        var resolved = new SortedDictionary<string, string>(StringComparer.Ordinal);
        foreach (var (id, value) in values)
        {
            var p = parameters[id] ?? throw HttpError.Geometry(400, "SdParameterValidationError", $"Unknown parameter '{id}'.");
            double min = (double?)p["min"] ?? 0, max = (double?)p["max"] ?? 0;
            if ((string)p["type"] == "sNumber")
            {
                if (value.Length > 0 && SdtfNumbers(store, value) == null)
                    throw HttpError.Geometry(400, "SdParameterValidationError", $"Parameter '{p["name"]}': '{value}' names no uploaded sdTF asset with numbers.");
            }
            else if ((string)p["type"] == "sMesh")
            {
                if (value.Length > 0 && SdtfChunk(store, value, out _, out _) == null)
                    throw HttpError.Geometry(400, "SdParameterValidationError", $"Parameter '{p["name"]}': '{value}' names no chunk of an uploaded sdTF asset.");
            }
            else if ((string)p["type"] == "Float")
            {
                if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) || d < min || d > max)
                    throw HttpError.Geometry(400, "SdParameterValidationError", $"Parameter '{p["name"]}': '{value}' is not a number in [{min}, {max}].");
            }
            else if (value.Length < min || value.Length > max)
                throw HttpError.Geometry(400, "SdParameterValidationError", $"Parameter '{p["name"]}': the text must have {min} to {max} characters.");
            resolved[id] = value;
        }
        foreach (var (id, p) in parameters)
            if (!resolved.ContainsKey(id))
                resolved[id] = (string)p!["defval"];
        return resolved;
    }

    static string VersionOf(SortedDictionary<string, string> resolved) =>
        Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(string.Join("\n", resolved.Select(kv => kv.Key + "=" + kv.Value))))).Substring(0, 16).ToLowerInvariant();

    /// <summary>Computes the box from the values and stores its assets; returns the outputs with their contents.</summary>
    static JsonObject Outputs(Store store, GeoModel geo, SortedDictionary<string, string> resolved, string baseUrl)
    {
        var outputs = (JsonObject)Definition(geo)["outputs"]!.DeepClone();
        var version = VersionOf(resolved);
        foreach (var (id, node) in outputs)
        {
            var output = (JsonObject)node;
            var (width, height, label) = Box(store, geo, resolved);
            var objects = resolved[Id(geo, "Objects")];
            JsonObject objectsContent = null;
            byte[] objectsBinary = null;
            var objectsChunk = objects.Length > 0 ? SdtfChunk(store, objects, out objectsContent, out objectsBinary) : null;
            output["version"] = version;
            output["bbmin"] = new JsonArray(0, 0, 0);
            output["bbmax"] = new JsonArray(width, width, height);
            output["content"] = new JsonArray(
                Content(store, geo, $"output/{id}/{version}.glb", Assets.Glb(width, height, label), "glb", "model/gltf-binary", baseUrl),
                Content(store, geo, $"output/{id}/{version}.sdtf", Assets.Sdtf(width, height, label, Id(geo, "chunk/Box"), Id(geo, "chunk/Objects"), objectsContent, objectsChunk, objectsBinary), "sdtf", "model/vnd.sdtf", baseUrl));
        }
        store.Computations[geo.Guid + "/" + version] = resolved;
        return outputs;
    }

    static JsonObject Exports(Store store, GeoModel geo, SortedDictionary<string, string> resolved, List<string> exportIds, string baseUrl)
    {
        var definitions = (JsonObject)Definition(geo)["exports"];
        var exports = new JsonObject();
        var version = VersionOf(resolved);
        foreach (var id in exportIds)
        {
            var export = (JsonObject)(definitions[id ?? ""]?.DeepClone() ?? throw HttpError.Geometry(400, "SdExportNotFoundError", $"Unknown export '{id}'."));
            var (width, height, label) = Box(store, geo, resolved);
            export["version"] = version;
            export["filename"] = label;
            export["content"] = new JsonArray(Content(store, geo, $"export/{id}/{version}.glb", Assets.Glb(width, height, label), "glb", "model/gltf-binary", baseUrl));
            exports[id] = export;
        }
        store.Computations[geo.Guid + "/" + version] = resolved;
        return exports;
    }

    /// <summary>The outputs or exports of earlier computations, by their versions.</summary>
    static JsonObject Cached(Store store, GeoModel geo, Dictionary<string, string> versions, string kind, string baseUrl)
    {
        var result = new JsonObject();
        foreach (var (id, version) in versions)
        {
            var resolved = store.Computations.GetValueOrDefault(geo.Guid + "/" + version)
                ?? throw HttpError.Geometry(404, "SdCacheMissError", $"No computation of version '{version}'.");
            var computed = kind == "outputs" ? Outputs(store, geo, resolved, baseUrl) : Exports(store, geo, resolved, new List<string> { id }, baseUrl);
            result[id] = computed[id]?.DeepClone();
        }
        return result;
    }

    static (double, double, string) Box(Store store, GeoModel geo, SortedDictionary<string, string> resolved) => (
        double.Parse(resolved[Id(geo, "Width")], CultureInfo.InvariantCulture),
        resolved[Id(geo, "Heights")].Length > 0 ? SdtfNumbers(store, resolved[Id(geo, "Heights")]).Sum() : double.Parse(resolved[Id(geo, "Height")], CultureInfo.InvariantCulture),
        resolved[Id(geo, "Label")]);

    /// <summary>
    /// The numbers of one chunk (its items, then its nodes' items) of an uploaded sdTF asset; the value is the asset id or
    /// {"asset": {"id", "chunk": {"id", "name"}}} (the chunk by id or by its Name attribute, else the first chunk). Null if
    /// there is no such asset or chunk.
    /// </summary>
    static List<double> SdtfNumbers(Store store, string value)
    {
        var found = SdtfChunk(store, value, out var content, out _);
        if (found == null)
            return null;
        var items = content["items"] as JsonArray;
        // the chunk's items, then those of its nodes (Grasshopper writes a tree as one node per branch)
        var nodes = (found["nodes"] as JsonArray ?? new JsonArray()).Select(n => (content["nodes"] as JsonArray)?[(int)n]?["items"] as JsonArray);
        return (found["items"] as JsonArray ?? new JsonArray()).Concat(nodes.Where(n => n != null).SelectMany(n => n)).Select(i => items?[(int)i]?["value"])
            .Where(v => v is JsonValue n && n.TryGetValue<double>(out _)).Select(v => v.GetValue<double>()).ToList();
    }

    /// <summary>
    /// The chunk of an uploaded sdTF asset a value names (see <see cref="SdtfNumbers"/>), with the asset's JSON content
    /// and its binary body. Null if there is no such asset or chunk.
    /// </summary>
    static JsonNode SdtfChunk(Store store, string value, out JsonObject content, out byte[] binary)
    {
        content = null;
        binary = null;
        JsonNode reference = null;
        try { reference = value.TrimStart().StartsWith("{") ? JsonNode.Parse(value) : null; } catch (System.Text.Json.JsonException) { return null; }
        var asset = Http.Get(reference, "asset");
        var id = reference == null ? value : Http.Str(asset, "id");
        if (id == null || !store.Assets.TryGetValue("sdtf/" + id, out var data) || data.Data.Length < 20)
            return null;
        var length = (int)BitConverter.ToUInt32(data.Data, 12);
        try { content = JsonNode.Parse(Encoding.UTF8.GetString(data.Data, 20, length)) as JsonObject; } catch (Exception) { return null; }
        binary = data.Data.Skip(20 + length).ToArray();
        var chunk = Http.Get(asset, "chunk");
        string chunkId = Http.Str(chunk, "id"), chunkName = Http.Str(chunk, "name");
        var attributes = content?["attributes"] as JsonArray;
        return (content?["chunks"] as JsonArray ?? new JsonArray()).FirstOrDefault(c =>
            chunkId != null ? (string)c["name"] == chunkId
            : chunkName == null || (c["attributes"] is JsonValue a && Http.Str(Http.Get(attributes?[(int)a], "Name"), "value") == chunkName));
    }

    static JsonObject Content(Store store, GeoModel geo, string path, byte[] data, string format, string contentType, string baseUrl)
    {
        store.Assets[geo.Guid + "/" + path] = new Asset(data, contentType);
        return new JsonObject { ["format"] = format, ["contentType"] = contentType, ["size"] = data.Length, ["href"] = baseUrl + "/api/v2/asset/" + geo.Guid + "/" + path };
    }
}
