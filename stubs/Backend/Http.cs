// Stand-in for the product's servers: the JSON reading/writing and error replies shared by the stand-in's
// routes (the platform's {error:{message, description, code}}, the geometry backend's {error, desc, message}
// and the sign-in service's {error, error_description}).
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Backend;

class HttpError : Exception
{
    public int Status { get; }
    public JsonNode Body { get; }
    public HttpError(int status, JsonNode body) : base(body.ToJsonString()) { Status = status; Body = body; }

    public static HttpError Platform(int status, string message, string description = null) =>
        new(status, new JsonObject { ["error"] = new JsonObject { ["message"] = message, ["description"] = description ?? message, ["code"] = status } });

    public static HttpError Geometry(int status, string error, string message) =>
        new(status, new JsonObject { ["error"] = error, ["desc"] = message, ["message"] = message });

    public static HttpError OAuth(int status, string error, string description) =>
        new(status, new JsonObject { ["error"] = error, ["error_description"] = description });
}

static class Http
{
    public static async Task<string> ReadText(HttpContext context)
    {
        using var reader = new StreamReader(context.Request.Body, Encoding.UTF8);
        return await reader.ReadToEndAsync();
    }

    public static async Task<byte[]> ReadBytes(HttpContext context)
    {
        using var ms = new MemoryStream();
        await context.Request.Body.CopyToAsync(ms);
        return ms.ToArray();
    }

    public static async Task<JsonNode> ReadJson(HttpContext context)
    {
        var text = await ReadText(context);
        if (string.IsNullOrWhiteSpace(text))
            return new JsonObject();
        try { return JsonNode.Parse(text); }
        catch (JsonException e) { throw HttpError.Platform(400, "Invalid JSON body", e.Message); }
    }

    public static Task Write(HttpContext context, int status, JsonNode body)
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        return context.Response.WriteAsync(body?.ToJsonString() ?? "{}");
    }

    public static string BaseUrl(HttpContext context) => $"{context.Request.Scheme}://{context.Request.Host}";

    public static string Bearer(HttpContext context)
    {
        var header = context.Request.Headers.Authorization.ToString();
        return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
    }

    /// <summary>Reads a value of a JSON object by one of its names, case-insensitively.</summary>
    public static JsonNode Get(JsonNode node, params string[] names)
    {
        if (node is not JsonObject obj)
            return null;
        foreach (var name in names)
            foreach (var kv in obj)
                if (string.Equals(kv.Key, name, StringComparison.OrdinalIgnoreCase))
                    return kv.Value;
        return null;
    }

    /// <summary>The text of a plain value of a JSON object (see <see cref="Get"/>), null for none or for an object or array.</summary>
    public static string Str(JsonNode node, params string[] names) => Get(node, names) is JsonValue v ? Text(v) : null;

    public static string Text(JsonNode value) =>
        value is JsonValue v && v.TryGetValue<string>(out var s) ? s : value?.ToJsonString();

    public static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
}
