// Stand-in for the product's token issuers: signs (HS256, a key made at start) and checks the JWTs of the
// sign-in service (user access tokens, "sub" = user id) and of the platform's token route (geometry backend
// model tokens, "sd_user_id", "mid" = geometry model ids, "scope").
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Backend;

static class Jwt
{
    static readonly byte[] Key = RandomNumberGenerator.GetBytes(32);

    static string B64(byte[] data) => Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    static byte[] UnB64(string text)
    {
        text = text.Replace('-', '+').Replace('_', '/');
        return Convert.FromBase64String(text + new string('=', (4 - text.Length % 4) % 4));
    }

    public static string Issue(JsonObject claims, int lifetimeSeconds)
    {
        var now = Http.Now();
        claims["iat"] = now;
        claims["exp"] = now + lifetimeSeconds;
        claims["jti"] = Guid.NewGuid().ToString();
        var head = B64(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
        var body = B64(Encoding.UTF8.GetBytes(claims.ToJsonString()));
        var sig = B64(HMACSHA256.HashData(Key, Encoding.UTF8.GetBytes(head + "." + body)));
        return head + "." + body + "." + sig;
    }

    /// <summary>Returns the claims of a token signed here, or null with the reason ("invalid" or "expired").</summary>
    public static JsonObject Read(string token, out string error)
    {
        error = "invalid";
        var parts = token?.Split('.');
        if (parts == null || parts.Length != 3)
            return null;
        var sig = B64(HMACSHA256.HashData(Key, Encoding.UTF8.GetBytes(parts[0] + "." + parts[1])));
        if (!CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(sig), Encoding.ASCII.GetBytes(parts[2])))
            return null;
        var claims = JsonNode.Parse(UnB64(parts[1])) as JsonObject;
        if (claims == null)
            return null;
        if ((long)claims["exp"] < Http.Now())
        {
            error = "expired";
            return null;
        }
        error = null;
        return claims;
    }
}
