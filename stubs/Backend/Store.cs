// Stand-in for the product's servers: the in-memory state of the sign-in service, the platform and the
// geometry backend. It holds what the clients send (models, saved states, secrets, bookmarks, tags, uploaded
// files, sessions, computed assets) and starts with a small seed: one organization, one backend system, one
// user (user@example.com / password, webhook identifier "user-webhook" with secret "webhook-secret") and one
// confirmed model "Box" (slug "box") tagged "sample".
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Backend;

class GeoModel
{
    public string Guid, PlatformId, UserId, FileType, Filename, Status = "not_uploaded", DenyMessage;
    public byte[] File;
    public bool BackendAccess;
    public Dictionary<string, string> Defaults = new();
}

class Session
{
    public string Id, ModelGuid;
}

record Asset(byte[] Data, string ContentType);
record Upload(string Kind, string Target, string ContentType);
record RefreshGrant(string UserId, string ClientId, long Expires);
record AuthCode(string UserId, string ClientId, string RedirectUri, string Challenge, long Expires);

class Store
{
    public readonly object Sync = new();
    public readonly int TlsPort;
    public readonly Dictionary<string, JsonObject> Users = new();
    public readonly Dictionary<string, string> Passwords = new();
    public readonly Dictionary<string, string> WebhookSecrets = new();
    public readonly List<JsonObject> BackendSystems = new();
    public readonly List<JsonObject> Models = new();
    public readonly Dictionary<string, GeoModel> GeoModels = new();
    public readonly List<JsonObject> SavedStates = new();
    public readonly List<JsonObject> UserSecrets = new();
    public readonly List<JsonObject> OrganizationSecrets = new();
    public readonly List<JsonObject> Bookmarks = new();
    public readonly List<JsonObject> Tags = new();
    public readonly Dictionary<string, RefreshGrant> RefreshTokens = new();
    public readonly Dictionary<string, AuthCode> Codes = new();
    public readonly Dictionary<string, Session> Sessions = new();
    public readonly Dictionary<string, Asset> Assets = new();
    public readonly Dictionary<string, Upload> Uploads = new();
    public readonly Dictionary<string, JsonObject> ModelStates = new();
    public readonly Dictionary<string, SortedDictionary<string, string>> Computations = new();
    public readonly JsonObject Organization;

    public Store(int tlsPort)
    {
        TlsPort = tlsPort;
        Organization = new JsonObject { ["id"] = NewId(), ["name"] = "Stand-in Organization", ["slug"] = "stand-in-organization" };
        var backend = new JsonObject { ["id"] = NewId(), ["alias"] = "default", ["description"] = "Local geometry backend stand-in" };
        BackendSystems.Add(backend);
        var userId = NewId();
        Users[userId] = new JsonObject
        {
            ["id"] = userId, ["username"] = "user", ["email"] = "user@example.com", ["slug"] = "user",
            ["first_name"] = "Stand", ["last_name"] = "In", ["visibility"] = "private",
            ["organization_id"] = Organization["id"]!.GetValue<string>(), ["organization_role"] = "admin",
            ["backend_system_id"] = backend["id"]!.GetValue<string>(), ["webhook_identifier"] = "user-webhook",
            ["created_at"] = Http.Now(), ["roles"] = new JsonArray(), ["permissions"] = new JsonArray(),
        };
        Passwords[userId] = "password";
        WebhookSecrets[userId] = "webhook-secret";

        var model = CreateModel(userId, new JsonObject { ["title"] = "Box", ["ftype"] = "gh", ["filename"] = "box.gh", ["tags"] = new JsonArray("sample"), ["backendaccess"] = true });
        var geo = GeoModels[model["guid"]!.GetValue<string>()];
        geo.File = Encoding.UTF8.GetBytes("seeded model");
        geo.Status = "confirmed";
        model["status"] = "done";
    }

    public static string NewId() => System.Guid.NewGuid().ToString();

    /// <summary>A stable id derived from a text (parameter/output ids of a model).</summary>
    public static string StableId(string text) => new Guid(SHA256.HashData(Encoding.UTF8.GetBytes(text)).AsSpan(0, 16)).ToString();

    public JsonObject CreateModel(string userId, JsonNode dto)
    {
        var title = Http.Str(dto, "title") ?? "Untitled";
        var model = new JsonObject
        {
            ["id"] = NewId(), ["guid"] = NewId(), ["slug"] = UniqueSlug(title), ["title"] = title,
            ["description"] = Http.Str(dto, "description"), ["comment"] = Http.Str(dto, "comment"),
            ["filename"] = Http.Str(dto, "filename"), ["ftype"] = Http.Str(dto, "ftype") ?? "gh",
            ["status"] = "start", ["visibility"] = Http.Str(dto, "visibility") ?? "private",
            ["user_id"] = userId, ["organization_id"] = Users[userId]["organization_id"]?.GetValue<string>(),
            ["backend_system_id"] = BackendSystemFor(userId, Http.Str(dto, "backend_system_alias"))["id"]!.GetValue<string>(),
            ["prev_id"] = Http.Str(dto, "prev_id"), ["document_id"] = Http.Str(dto, "document_id"),
            ["backend_access"] = Get<bool>(dto, "backendaccess"), ["require_token"] = true, ["allow_webhook"] = false,
            ["tag_ids"] = TagIds(Http.Get(dto, "tags")), ["created_at"] = Http.Now(), ["updated_at"] = Http.Now(),
            ["deleted_at"] = null,
        };
        Models.Add(model);
        GeoModels[model["guid"]!.GetValue<string>()] = new GeoModel
        {
            Guid = model["guid"]!.GetValue<string>(), PlatformId = model["id"]!.GetValue<string>(), UserId = userId,
            FileType = model["ftype"]!.GetValue<string>(), Filename = Http.Str(dto, "filename"),
            BackendAccess = Get<bool>(dto, "backendaccess"),
        };
        return model;
    }

    static T Get<T>(JsonNode dto, string name) => Http.Get(dto, name) is JsonValue v && v.TryGetValue<T>(out var t) ? t : default;

    public string UniqueSlug(string title)
    {
        var baseSlug = new string(title.ToLowerInvariant().Select(c => char.IsLetterOrDigit(c) ? c : '-').ToArray()).Trim('-');
        if (baseSlug.Length == 0) baseSlug = "model";
        var slug = baseSlug;
        for (var i = 2; Models.Any(m => (string)m["slug"] == slug); i++)
            slug = baseSlug + "-" + i;
        return slug;
    }

    public JsonObject BackendSystemFor(string userId, string alias)
    {
        if (alias != null)
            return BackendSystems.FirstOrDefault(b => (string)b["alias"] == alias)
                ?? throw HttpError.Platform(400, "Unknown backend system alias", $"No backend system with alias '{alias}'.");
        var id = (string)Users[userId]["backend_system_id"];
        return BackendSystems.First(b => (string)b["id"] == id);
    }

    public JsonArray TagIds(JsonNode names)
    {
        var ids = new JsonArray();
        foreach (var name in (names as JsonArray ?? new JsonArray()).Select(Http.Text))
        {
            var tag = Tags.FirstOrDefault(t => (string)t["name"] == name);
            if (tag == null)
                Tags.Add(tag = new JsonObject { ["id"] = NewId(), ["name"] = name, ["created_at"] = Http.Now() });
            ids.Add((string)tag["id"]);
        }
        return ids;
    }

    public JsonObject FindModel(string idOrSlug) =>
        Models.FirstOrDefault(m => ((string)m["id"] == idOrSlug || (string)m["slug"] == idOrSlug) && m["deleted_at"] == null);
}
