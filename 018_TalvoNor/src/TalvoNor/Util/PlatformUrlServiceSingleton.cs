/*
 * Maps each platform page type to a path under the environment's frontend URL plus "/app", with an
 * optional parameter that is escaped before it is put into the path.
 */
using ElviDex.SDK.Authentication;
using System;

namespace ElviDex.SDK.Util
{
	/// <summary>
	/// Builds the URLs of the platform's web pages from the platform frontend URL of the environment.
	/// </summary>
	public class PlatformUrlServiceSingleton : IPlatformUrlService
	{
		private readonly IPlatformClientEnvironment environment;

		public PlatformUrlServiceSingleton(IPlatformClientEnvironment platformClientEnvironment)
		{
			environment = platformClientEnvironment;
		}

		/// <inheritdoc/>
		public string GetUrl(PlatformPageTypeEnum type, string parameter = null)
		{
			var baseUrl = environment.GetPlatformFrontendUrl().TrimEnd('/') + "/app";
			// Null becomes an empty string. Escaping keeps a slash inside the parameter from
			// adding a path segment, for example "a/b" becomes "a%2Fb".
			var p = Uri.EscapeDataString(parameter ?? "");
			switch (type)
			{
				case PlatformPageTypeEnum.Model_Check:
				case PlatformPageTypeEnum.Model_View:
					return $"{baseUrl}/session/{p}";
				case PlatformPageTypeEnum.Model_Edit:
					return $"{baseUrl}/m/{p}/edit";
				case PlatformPageTypeEnum.Settings_Backend:
					return $"{baseUrl}/settings/backends/{p}";
				// BackendSystems ignores the parameter.
				case PlatformPageTypeEnum.BackendSystems:
					return $"{baseUrl}/settings/backends";
				case PlatformPageTypeEnum.SettingsModel:
					return $"{baseUrl}/m/{p}/settings";
				case PlatformPageTypeEnum.Preview:
					return $"{baseUrl}/m/{p}/preview";
				case PlatformPageTypeEnum.ModelSlug:
				case PlatformPageTypeEnum.Model:
					return $"{baseUrl}/m/{p}";
				// Any enum value without a case throws, so each new page type needs a case here.
				default:
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}
	}
}
