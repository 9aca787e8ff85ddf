// Stand-in for the product's sign-in service (OIDC): POST /oauth/token with the password, refresh_token and
// authorization_code (PKCE) grants, and /oauth/authorize, the page a browser shows to sign in, which sends the
// browser back to the client's redirect_uri with a one-time code.
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Backend;

static class Auth
{
    public const int AccessTokenLifetime = 3600;
    const int RefreshTokenLifetime = 30 * 24 * 3600;

    public static void Map(WebApplication app, Store store)
    {
        app.MapPost("/oauth/token", async context =>
        {
            var form = await ReadForm(context);
            // A missing grant_type is guessed here from the fields present; OAuth 2.0 makes
            // grant_type required at the token endpoint and answers its absence with
            // invalid_request.
            var grant = form.GetValueOrDefault("grant_type")
                ?? (form.ContainsKey("password") ? "password" : form.ContainsKey("code") ? "authorization_code" : form.ContainsKey("refresh_token") ? "refresh_token" : null);
            var clientId = form.GetValueOrDefault("client_id");
            string userId;
            lock (store.Sync)
            {
                switch (grant)
                {
                    case "password":
                        userId = CheckPassword(store, form.GetValueOrDefault("username"), form.GetValueOrDefault("password"))
                            ?? throw HttpError.OAuth(400, "invalid_grant", "Invalid username and/or password.");
                        break;
                    case "refresh_token":
                        var token = form.GetValueOrDefault("refresh_token") ?? "";
                        if (!store.RefreshTokens.Remove(token, out var refresh))
                            throw HttpError.OAuth(400, "invalid_grant", "Invalid refresh_token");
                        if (refresh.Expires < Http.Now())
                            throw HttpError.OAuth(400, "invalid_grant", "The refresh_token has expired.");
                        userId = refresh.UserId;
                        break;
                    case "authorization_code":
                        if (!store.Codes.Remove(form.GetValueOrDefault("code") ?? "", out var code) || code.Expires < Http.Now())
                            throw HttpError.OAuth(400, "invalid_grant", "Invalid or expired authorization code.");
                        if (code.RedirectUri != form.GetValueOrDefault("redirect_uri") || code.ClientId != clientId)
                            throw HttpError.OAuth(400, "invalid_grant", "The redirect_uri or client_id does not match the authorization request.");
                        if (!VerifierMatches(form.GetValueOrDefault("code_verifier"), code.Challenge))
                            throw HttpError.OAuth(400, "invalid_grant", "The code_verifier does not match the code_challenge.");
                        userId = code.UserId;
                        break;
                    default:
                        throw HttpError.OAuth(400, "unsupported_grant_type", $"The grant type '{grant}' is not supported for this client.");
                }
            }
            await Http.Write(context, 200, IssueTokens(store, userId, clientId));
        });

        app.MapGet("/oauth/authorize", context => SignInPage(context, context.Request.Query.ToDictionary(q => q.Key, q => q.Value.ToString()), null));

        app.MapPost("/oauth/authorize", async context =>
        {
            var form = await ReadForm(context);
            string userId;
            lock (store.Sync)
                userId = CheckPassword(store, form.GetValueOrDefault("username"), form.GetValueOrDefault("password"));
            if (userId == null)
            {
                await SignInPage(context, form, "Invalid username and/or password.");
                return;
            }
            var code = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            lock (store.Sync)
                store.Codes[code] = new AuthCode(userId, form.GetValueOrDefault("client_id"), form.GetValueOrDefault("redirect_uri"),
                    form.GetValueOrDefault("code_challenge"), Http.Now() + 300);
            var redirect = form.GetValueOrDefault("redirect_uri") ?? "";
            context.Response.Redirect(redirect + (redirect.Contains('?') ? "&" : "?") +
                $"code={Uri.EscapeDataString(code)}&state={Uri.EscapeDataString(form.GetValueOrDefault("state") ?? "")}");
        });
    }

    static string CheckPassword(Store store, string username, string password) =>
        store.Users.Values.Where(u => (string)u["email"] == username || (string)u["username"] == username)
            .Select(u => (string)u["id"]).FirstOrDefault(id => store.Passwords[id] == password);

    /// <summary>S256 as the SDK computes it (base64 of the hex SHA-256 of the verifier), or as RFC 7636 does
    /// (base64url of the raw SHA-256).</summary>
    static bool VerifierMatches(string verifier, string challenge)
    {
        if (verifier == null || challenge == null)
            return false;
        static string Norm(string s) => s.TrimEnd('=').Replace('+', '-').Replace('/', '_');
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes(verifier));
        var hex = Encoding.UTF8.GetBytes(Convert.ToHexString(hash).ToLowerInvariant());
        return Norm(Convert.ToBase64String(hex)) == Norm(challenge) || Norm(Convert.ToBase64String(hash)) == Norm(challenge);
    }

    static JsonObject IssueTokens(Store store, string userId, string clientId)
    {
        var refresh = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
        lock (store.Sync)
            store.RefreshTokens[refresh] = new RefreshGrant(userId, clientId, Http.Now() + RefreshTokenLifetime);
        return new JsonObject
        {
            ["access_token"] = Jwt.Issue(new JsonObject { ["sub"] = userId, ["client_id"] = clientId }, AccessTokenLifetime),
            ["refresh_token"] = refresh, ["expires_in"] = AccessTokenLifetime, ["token_type"] = "Bearer",
        };
    }

    /// <summary>Reads a JSON or form-encoded body into names and values.</summary>
    static async Task<Dictionary<string, string>> ReadForm(HttpContext context)
    {
        // JSON bodies are accepted here, with their keys lowercased; the OAuth 2.0 token endpoint
        // takes form-encoded bodies.
        if (context.Request.HasFormContentType)
            return (await context.Request.ReadFormAsync()).ToDictionary(f => f.Key, f => f.Value.ToString());
        var json = await Http.ReadJson(context) as JsonObject ?? new JsonObject();
        return json.Where(kv => kv.Value != null).ToDictionary(kv => kv.Key.ToLowerInvariant(), kv => Http.Text(kv.Value));
    }

    static Task SignInPage(HttpContext context, IDictionary<string, string> query, string error)
    {
        var hidden = string.Concat(query.Where(q => q.Key != "username" && q.Key != "password")
            .Select(q => $"<input type=\"hidden\" name=\"{WebUtility.HtmlEncode(q.Key)}\" value=\"{WebUtility.HtmlEncode(q.Value)}\"/>"));
        context.Response.StatusCode = error == null ? 200 : 401;
        context.Response.ContentType = "text/html";
        return context.Response.WriteAsync("<html><body><h1>Sign in</h1>" + (error == null ? "" : $"<p>{error}</p>") +
            "<form method=\"post\" action=\"/oauth/authorize\">" + hidden +
            "<input name=\"username\"/><input name=\"password\" type=\"password\"/><button>Sign in</button></form></body></html>");
    }
}
