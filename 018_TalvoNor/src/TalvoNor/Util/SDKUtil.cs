using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace ElviDex.SDK.Util
{
	/// <summary>
	/// Helpers of the OAuth 2.0 PKCE flow.
	/// </summary>
	public static class SDKUtil
	{
		/// <summary>
		/// A URL-safe string of cryptographically random bytes (RFC 7636 code verifier: 43 characters).
		/// </summary>
		public static string CreateCryptoSafeRandomString(int byteCount = 32)
		{
			var bytes = new byte[byteCount];
			using (var rng = RandomNumberGenerator.Create())
				rng.GetBytes(bytes);
			return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		/// <summary>
		/// SHA-256 of the UTF-8 bytes of the text, as lower-case hex.
		/// </summary>
		public static string ComputeSHA256(string text)
		{
			using (var sha256 = SHA256.Create())
			{
				var hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(text));
				var sb = new StringBuilder(hash.Length * 2);
				foreach (var b in hash)
					sb.Append(b.ToString("x2"));
				return sb.ToString();
			}
		}

		/// <summary>
		/// Base64 of the UTF-8 bytes of the text.
		/// </summary>
		public static string Base64Encode(string text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
		}

		/// <summary>
		/// Answers the request with an HTML page and closes the response.
		/// </summary>
		public static void OutputHtmlContent(this HttpListenerContext context, string html)
		{
			var buffer = Encoding.UTF8.GetBytes($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"></head><body>{html}</body></html>");
			var response = context.Response;
			response.StatusCode = 200;
			response.ContentType = "text/html; charset=utf-8";
			response.ContentLength64 = buffer.Length;
			response.OutputStream.Write(buffer, 0, buffer.Length);
			response.OutputStream.Close();
		}
	}
}
