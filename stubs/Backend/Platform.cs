// Stand-in for the product's platform REST API under /api/v1: users, models (get by id or slug, create, patch,
// query, swap slugs), model tokens for the geometry backend, saved states, user and organization secrets,
// bookmarks, tags, backend systems and the Stargate configuration. Replies are wrapped {success, version, data}
// (queries: data {result, pagination}); errors are {error: {message, description, code}}. Every route needs a
// sign-in access token (Bearer); an expired one is answered 401 "Token expired".
using System.Text.Json.Nodes;

namespace Backend;

static class Platform
{
    const string Version = "1.0.0";
    public const int ModelTokenLifetime = 3600;

    public static void Map(WebApplication app, Store store)
    {
        var api = "/api/v1";

        app.MapGet(api + "/users/{id}", async (HttpContext c, string id) =>
        {
            var me = SignedIn(c, store);
            lock (store.Sync)
            {
                var user = store.Users.GetValueOrDefault(id) ?? throw HttpError.Platform(404, "User not found");
                return Reply(c, RenderUser(store, user, Http.BaseUrl(c)));
            }
        });
        app.MapMethods(api + "/users/{id}", new[] { "PATCH" }, async (HttpContext c, string id) =>
        {
            var me = SignedIn(c, store);
            var body = await Http.ReadJson(c) as JsonObject ?? new JsonObject();
            lock (store.Sync)
            {
                if ((string)me["id"] != id)
                    throw HttpError.Platform(403, "Forbidden", "Only the signed-in user can be patched.");
                var alias = Http.Str(body, "backend_system_alias");
                if (alias != null)
                    me["backend_system_id"] = (string)store.BackendSystemFor(id, alias)["id"];
                foreach (var name in new[] { "first_name", "last_name", "username" })
                    if (body[name] != null)
                        me[name] = body[name]!.DeepClone();
                return Reply(c, RenderUser(store, me, Http.BaseUrl(c)), body.Select(kv => kv.Key));
            }
        });

        app.MapPost(api + "/models", async (HttpContext c) =>
        {
            var me = SignedIn(c, store);
            var body = await Http.ReadJson(c);
            lock (store.Sync)
                return Reply(c, RenderModel(store, store.CreateModel((string)me["id"], body), me, new HashSet<string>(), Http.BaseUrl(c)));
        });
        app.MapGet(api + "/models/{idOrSlug}", (HttpContext c, string idOrSlug) =>
        {
            var me = SignedIn(c, store);
            lock (store.Sync)
            {
                var model = Visible(store, store.FindModel(idOrSlug), me) ?? throw HttpError.Platform(404, "Model not found", $"No model '{idOrSlug}'.");
                return Reply(c, RenderModel(store, model, me, Embeds(c.Request.Query["embed"]), Http.BaseUrl(c)));
            }
        });
        app.MapMethods(api + "/models/{id}", new[] { "PATCH" }, async (HttpContext c, string id) =>
        {
            var me = SignedIn(c, store);
            var body = await Http.ReadJson(c) as JsonObject ?? new JsonObject();
            lock (store.Sync)
            {
                var model = Owned(store.FindModel(id), me);
                PatchModel(store, model, body);
                return Reply(c, RenderModel(store, model, me, new HashSet<string>(), Http.BaseUrl(c)), body.Select(kv => kv.Key));
            }
        });
        app.MapPost(api + "/models/query", async (HttpContext c) =>
        {
            var me = SignedIn(c, store);
            var body = await Http.ReadJson(c);
            lock (store.Sync)
            {
                var embeds = Embeds(body["embed"] as JsonArray);
                var models = store.Models.Where(m => Visible(store, m, me) != null).Select(m => RenderModel(store, m, me, embeds, Http.BaseUrl(c)));
                return Reply(c, Query.Run(models, body));
            }
        });
        app.MapPost(api + "/models/{id}/swap_slug", async (HttpContext c, string id) =>
        {
            var me = SignedIn(c, store);
            var body = await Http.ReadJson(c);
            lock (store.Sync)
            {
                var a = Owned(store.FindModel(id), me);
                var b = Owned(store.FindModel(Http.Str(body, "other") ?? ""), me);
                (a["slug"], b["slug"]) = ((string)b["slug"], (string)a["slug"]);
                var baseUrl = Http.BaseUrl(c);
                return Reply(c, new JsonObject { ["model_a"] = RenderModel(store, a, me, new(), baseUrl), ["model_b"] = RenderModel(store, b, me, new(), baseUrl) });
            }
        });

        app.MapPost(api + "/tokens", async (HttpContext c) =>
        {
            var me = SignedIn(c, store);
            var body = await Http.ReadJson(c);
            lock (store.Sync)
            {
                var ids = (Http.Get(body, "ids") as JsonArray)?.Select(Http.Text).ToList() ?? new List<string> { Http.Str(body, "id") };
                var models = ids.Select(i => Visible(store, store.FindModel(i ?? ""), me) ?? throw HttpError.Platform(404, "Model not found", $"No model '{i}'.")).ToList();
                var scopes = (Http.Get(body, "scope") as JsonArray)?.Select(Http.Text).ToList() ?? new List<string> { "group.view" };
                if (scopes.Contains("group.owner") && models.Any(m => (string)m["user_id"] != (string)me["id"]))
                    throw HttpError.Platform(403, "Forbidden", "Scope group.owner needs the model's owner.");
                var token = ModelToken(me, models, scopes, (int?)(Http.Get(body, "lifetime") as JsonValue) ?? ModelTokenLifetime);
                var data = new JsonObject
                {
                    ["access_token"] = token, ["model_view_url"] = Http.BaseUrl(c),
                    ["guid"] = (string)models[0]["guid"], ["guids"] = new JsonArray(models.Select(m => (JsonNode)(string)m["guid"]).ToArray()),
                    ["backend_system_alias"] = "default",
                };
                return Reply(c, data);
            }
        });

        app.MapPost(api + "/saved_states", async (HttpContext c) =>
        {
            var me = SignedIn(c, store);
            var body = await Http.ReadJson(c) as JsonObject ?? new JsonObject();
            lock (store.Sync)
            {
                var model = Visible(store, store.FindModel(Http.Str(body, "model_id") ?? ""), me) ?? throw HttpError.Platform(404, "Model not found");
                var state = (JsonObject)body.DeepClone();
                state["id"] = Store.NewId();
                state["model_id"] = (string)model["id"];
                state["owner_id"] = (string)me["id"];
                state["visibility"] ??= "private";
                state["parameters"] ??= new JsonObject();
                state["created_at"] = Http.Now();
                state["updated_at"] = Http.Now();
                state["permissions"] = new JsonArray();
                store.SavedStates.Add(state);
                return Reply(c, RenderSavedState(store, state, me, Http.BaseUrl(c)));
            }
        });
        app.MapGet(api + "/saved_states/{id}", (HttpContext c, string id) =>
        {
            var me = SignedIn(c, store);
            lock (store.Sync)
            {
                var state = store.SavedStates.FirstOrDefault(s => (string)s["id"] == id) ?? throw HttpError.Platform(404, "Saved state not found");
                return Reply(c, RenderSavedState(store, state, me, Http.BaseUrl(c)));
            }
        });
        app.MapMethods(api + "/saved_states/{id}", new[] { "PATCH" }, async (HttpContext c, string id) =>
        {
            var me = SignedIn(c, store);
            var body = await Http.ReadJson(c) as JsonObject ?? new JsonObject();
            lock (store.Sync)
            {
                var state = store.SavedStates.FirstOrDefault(s => (string)s["id"] == id) ?? throw HttpError.Platform(404, "Saved state not found");
                if ((string)state["owner_id"] != (string)me["id"])
                    throw HttpError.Platform(403, "Forbidden", "Only the saved state's owner may change it.");
                foreach (var name in new[] { "name", "description", "visibility", "image_id", "parameters", "settings", "show_iframe" })
                    if (body[name] != null)
                        state[name] = body[name]!.DeepClone();
                state["updated_at"] = Http.Now();
                return Reply(c, RenderSavedState(store, state, me, Http.BaseUrl(c)), body.Select(kv => kv.Key));
            }
        });
        app.MapPost(api + "/saved_states/query", async (HttpContext c) =>
        {
            var me = SignedIn(c, store);
            var body = await Http.ReadJson(c);
            lock (store.Sync)
            {
                var states = store.SavedStates.Where(s => (string)s["owner_id"] == (string)me["id"] || (string)s["visibility"] != "private")
                    .Select(s => RenderSavedState(store, s, me, Http.BaseUrl(c)));
                return Reply(c, Query.Run(states, body));
            }
        });

        MapSecrets(app, store, api + "/user_secrets", store.UserSecrets, me => (string)me["id"]);
        MapSecrets(app, store, api + "/organization_secrets", store.OrganizationSecrets, me => (string)me["organization_id"]);

        app.MapPost(api + "/bookmarks", async (HttpContext c) =>
        {
            var me = SignedIn(c, store);
            var body = await Http.ReadJson(c);
            lock (store.Sync)
            {
                var model = Visible(store, store.FindModel(Http.Str(body, "model_id") ?? ""), me) ?? throw HttpError.Platform(404, "Model not found");
                if (!IsBookmarked(store, model, me))
                    store.Bookmarks.Add(new JsonObject { ["user_id"] = (string)me["id"], ["model_id"] = (string)model["id"], ["created_at"] = Http.Now() });
                return Reply(c, new JsonObject { ["model_id"] = (string)model["id"] });
            }
        });
        app.MapDelete(api + "/bookmarks/{modelId}", (HttpContext c, string modelId) =>
        {
            var me = SignedIn(c, store);
            lock (store.Sync)
            {
                if (store.Bookmarks.RemoveAll(b => (string)b["user_id"] == (string)me["id"] && (string)b["model_id"] == modelId) == 0)
                    throw HttpError.Platform(404, "Bookmark not found");
                return Reply(c, null);
            }
        });
        app.MapPost(api + "/bookmarks/query", async (HttpContext c) =>
        {
            var me = SignedIn(c, store);
            var body = await Http.ReadJson(c);
            lock (store.Sync)
            {
                var marks = store.Bookmarks.Where(b => (string)b["user_id"] == (string)me["id"]).Select(b =>
                {
                    var copy = (JsonObject)b.DeepClone();
                    var model = store.FindModel((string)b["model_id"]);
                    copy["model"] = model == null ? null : RenderModel(store, model, me, new(), Http.BaseUrl(c));
                    return copy;
                });
                return Reply(c, Query.Run(marks, body));
            }
        });

        app.MapPost(api + "/tags/query", async (HttpContext c) =>
        {
            SignedIn(c, store);
            var body = await Http.ReadJson(c);
            lock (store.Sync)
                return Reply(c, Query.Run(store.Tags.Select(t => (JsonObject)t.DeepClone()), body));
        });
        app.MapGet(api + "/tags/{id}", (HttpContext c, string id) =>
        {
            SignedIn(c, store);
            lock (store.Sync)
                return Reply(c, store.Tags.FirstOrDefault(t => (string)t["id"] == id)?.DeepClone() ?? throw HttpError.Platform(404, "Tag not found"));
        });

        app.MapPost(api + "/backendsystems/query", async (HttpContext c) =>
        {
            SignedIn(c, store);
            var body = await Http.ReadJson(c);
            lock (store.Sync)
                return Reply(c, Query.Run(store.BackendSystems.Select(b => RenderBackendSystem(b, Http.BaseUrl(c))), body));
        });
        app.MapGet(api + "/backendsystems/{id}", (HttpContext c, string id) =>
        {
            SignedIn(c, store);
            lock (store.Sync)
                return Reply(c, RenderBackendSystem(store.BackendSystems.FirstOrDefault(b => (string)b["id"] == id) ?? throw HttpError.Platform(404, "Backend system not found"), Http.BaseUrl(c)));
        });

        app.MapGet(api + "/stargate/config", (HttpContext c) =>
        {
            SignedIn(c, store);
            return Reply(c, new JsonObject { ["endpoint"] = new JsonObject { ["default"] = $"127.0.0.1:{store.TlsPort}" } });
        });
    }

    static void MapSecrets(WebApplication app, Store store, string route, List<JsonObject> secrets, Func<JsonObject, string> owner)
    {
        JsonObject Find(string ownerId, string key) =>
            secrets.FirstOrDefault(s => (string)s["owner_id"] == ownerId && (string)s["key"] == key) ?? throw HttpError.Platform(404, "Secret not found");
        static JsonObject Render(JsonObject s) => new() { ["key"] = (string)s["key"], ["value"] = (string)s["value"] };

        app.MapPost(route, async (HttpContext c) =>
        {
            var me = SignedIn(c, store);
            var body = await Http.ReadJson(c);
            var key = Http.Str(body, "key") ?? throw HttpError.Platform(400, "Validation failed", "A secret needs a key.");
            lock (store.Sync)
            {
                if (secrets.Any(s => (string)s["owner_id"] == owner(me) && (string)s["key"] == key))
                    throw HttpError.Platform(409, "Conflict", $"A secret '{key}' exists already.");
                var secret = new JsonObject { ["owner_id"] = owner(me), ["key"] = key, ["value"] = Http.Str(body, "value"), ["created_at"] = Http.Now() };
                secrets.Add(secret);
                return Reply(c, Render(secret));
            }
        });
        app.MapGet(route + "/{key}", (HttpContext c, string key) =>
        {
            var me = SignedIn(c, store);
            lock (store.Sync)
                return Reply(c, Render(Find(owner(me), key)));
        });
        app.MapMethods(route + "/{key}", new[] { "PATCH" }, async (HttpContext c, string key) =>
        {
            var me = SignedIn(c, store);
            var body = await Http.ReadJson(c);
            lock (store.Sync)
            {
                var secret = Find(owner(me), key);
                secret["value"] = Http.Str(body, "value");
                return Reply(c, Render(secret), new[] { "value" });
            }
        });
        app.MapDelete(route + "/{key}", (HttpContext c, string key) =>
        {
            var me = SignedIn(c, store);
            lock (store.Sync)
            {
                secrets.Remove(Find(owner(me), key));
                return Reply(c, null);
            }
        });
        app.MapPost(route + "/query", async (HttpContext c) =>
        {
            var me = SignedIn(c, store);
            var body = await Http.ReadJson(c);
            lock (store.Sync)
                return Reply(c, Query.Run(secrets.Where(s => (string)s["owner_id"] == owner(me)).Select(Render), body));
        });
    }

    /// <summary>The signed-in user of a request (its Bearer access token), or 401.</summary>
    public static JsonObject SignedIn(HttpContext context, Store store)
    {
        var claims = Jwt.Read(Http.Bearer(context), out var error);
        if (claims == null || claims["sub"] == null)
            throw error == "expired" ? HttpError.Platform(401, "Token expired", "The access token has expired.") : HttpError.Platform(401, "Unauthorized", "A valid access token is required.");
        lock (store.Sync)
            return store.Users.GetValueOrDefault((string)claims["sub"]) ?? throw HttpError.Platform(401, "Unauthorized", "Unknown user.");
    }

    public static string ModelToken(JsonObject user, IEnumerable<JsonObject> models, IEnumerable<string> scopes, int lifetime) =>
        Jwt.Issue(new JsonObject
        {
            ["sd_user_id"] = (string)user["id"],
            ["mid"] = new JsonArray(models.Select(m => (JsonNode)(string)m["guid"]).ToArray()),
            ["scope"] = new JsonArray(scopes.Select(s => (JsonNode)s).ToArray()),
        }, lifetime);

    static IResult Reply(HttpContext c, JsonNode data, IEnumerable<string> patched = null)
    {
        var body = new JsonObject { ["success"] = true, ["version"] = Version, ["data"] = data };
        if (patched != null)
            body["patched_properties"] = new JsonArray(patched.Select(p => (JsonNode)p).ToArray());
        return Results.Text(body.ToJsonString(), "application/json");
    }

    /// <summary>Embeddable field names, compared without case and underscores ("backend_system" = "backendsystem").</summary>
    static HashSet<string> Embeds(IEnumerable<string> values) =>
        new(values.SelectMany(v => (v ?? "").Split(',')).Select(v => v.Replace("_", "").Trim().ToLowerInvariant()).Where(v => v.Length > 0));

    static HashSet<string> Embeds(JsonArray values) => Embeds(values?.Select(Http.Text) ?? Enumerable.Empty<string>());

    static JsonObject Visible(Store store, JsonObject model, JsonObject me) =>
        model != null && ((string)model["user_id"] == (string)me["id"] || (string)model["visibility"] == "public"
            || ((string)model["visibility"] == "organization" && (string)model["organization_id"] == (string)me["organization_id"])) ? model : null;

    static JsonObject Owned(JsonObject model, JsonObject me)
    {
        if (model == null)
            throw HttpError.Platform(404, "Model not found");
        if ((string)model["user_id"] != (string)me["id"])
            throw HttpError.Platform(403, "Forbidden", "Only the model's owner may change it.");
        return model;
    }

    static bool IsBookmarked(Store store, JsonObject model, JsonObject me) =>
        store.Bookmarks.Any(b => (string)b["user_id"] == (string)me["id"] && (string)b["model_id"] == (string)model["id"]);

    static void PatchModel(Store store, JsonObject model, JsonObject body)
    {
        foreach (var name in new[] { "title", "description", "comment", "filename", "visibility", "require_token", "allow_webhook", "allow_direct_embedding", "settings", "organization_settings" })
            if (body[name] != null)
                model[name] = body[name]!.DeepClone();
        if (body["backendaccess"] != null)
            store.GeoModels[(string)model["guid"]].BackendAccess = (bool)body["backendaccess"];
        if (body["tags"] is JsonArray tags)
            model["tag_ids"] = store.TagIds(tags);
        var slug = Http.Str(body, "slug");
        if (slug != null && slug != (string)model["slug"])
        {
            if (store.Models.Any(m => (string)m["slug"] == slug))
                throw HttpError.Platform(400, "Validation failed", $"The slug '{slug}' is taken.");
            model["slug"] = slug;
        }
        // the platform takes over the result of the geometry backend's model check
        var geo = store.GeoModels[(string)model["guid"]];
        if ((string)model["status"] is "start" or "waiting" && geo.Status is "confirmed" or "denied" or "pending")
            model["status"] = geo.Status;
        var status = Http.Str(body, "status");
        if (status != null)
        {
            if (status == "done" && (string)model["status"] != "confirmed" && (string)model["status"] != "done")
                throw HttpError.Platform(400, "Validation failed", $"A model in status '{model["status"]}' cannot be published.");
            model["status"] = status;
        }
        model["updated_at"] = Http.Now();
    }

    static JsonObject RenderBackendSystem(JsonObject system, string baseUrl)
    {
        var copy = (JsonObject)system.DeepClone();
        copy["model_view_url"] = baseUrl;
        return copy;
    }

    static JsonObject RenderUser(Store store, JsonObject user, string baseUrl)
    {
        var copy = (JsonObject)user.DeepClone();
        copy["organization"] = (string)user["organization_id"] == (string)store.Organization["id"] ? store.Organization.DeepClone() : null;
        copy["backend_system"] = RenderBackendSystem(store.BackendSystems.First(b => (string)b["id"] == (string)user["backend_system_id"]), baseUrl);
        return copy;
    }

    static JsonObject MinimalUser(JsonObject user) => new()
    {
        ["id"] = (string)user["id"], ["username"] = (string)user["username"], ["slug"] = (string)user["slug"],
        ["first_name"] = (string)user["first_name"], ["last_name"] = (string)user["last_name"],
    };

    static JsonObject RenderModel(Store store, JsonObject model, JsonObject me, HashSet<string> embeds, string baseUrl)
    {
        var copy = (JsonObject)model.DeepClone();
        copy.Remove("tag_ids");
        copy["tags"] = new JsonArray(((JsonArray)model["tag_ids"]).Select(id => store.Tags.First(t => (string)t["id"] == (string)id).DeepClone()).ToArray());
        copy["user"] = MinimalUser(store.Users[(string)model["user_id"]]);
        copy["backend_system"] = RenderBackendSystem(store.BackendSystems.First(b => (string)b["id"] == (string)model["backend_system_id"]), baseUrl);
        copy["organization"] = (string)model["organization_id"] == (string)store.Organization["id"] ? store.Organization.DeepClone() : null;
        copy["bookmark"] = new JsonObject { ["bookmarked"] = IsBookmarked(store, model, me) };
        var geo = store.GeoModels[(string)model["guid"]];
        copy["backend_properties"] = new JsonObject
        {
            ["stat"] = geo.Status,
            ["msg"] = geo.DenyMessage == null ? null : new JsonObject { ["display_message"] = geo.DenyMessage, ["user_message"] = geo.DenyMessage, ["deny_reason"] = geo.DenyMessage },
        };
        var owner = (string)model["user_id"] == (string)me["id"];
        copy["permissions"] = owner
            ? new JsonArray("get", "patch", "delete", "get-token-scope-group-view", "get-token-scope-group-export", "get-token-scope-group-owner", "get-token-scope-group-analytics")
            : new JsonArray("get", "get-token-scope-group-view");
        var scopes = embeds.Contains("tokenowner") || (embeds.Contains("tokenownerfallback") && owner) ? new[] { "group.view", "group.export", "group.owner" }
            : embeds.Contains("tokenexport") ? new[] { "group.view", "group.export" }
            : embeds.Contains("tokenview") || embeds.Contains("tokenownerfallback") ? new[] { "group.view" } : null;
        if (scopes != null && (owner || !scopes.Contains("group.owner")))
            copy["access_token"] = ModelToken(me, new[] { model }, scopes, ModelTokenLifetime);
        return copy;
    }

    static JsonObject RenderSavedState(Store store, JsonObject state, JsonObject me, string baseUrl)
    {
        var copy = (JsonObject)state.DeepClone();
        copy["owner"] = MinimalUser(store.Users[(string)state["owner_id"]]);
        var model = store.FindModel((string)state["model_id"]);
        // the model comes with every saved state (the plug-ins read its slug and geometry backend id unasked)
        if (model != null)
            copy["model"] = RenderModel(store, model, me, new(), baseUrl);
        return copy;
    }
}
