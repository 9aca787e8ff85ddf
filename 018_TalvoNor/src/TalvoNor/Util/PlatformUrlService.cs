using System;

namespace ElviDex.SDK.Util
{
	public enum PlatformPageTypeEnum
	{
		/// <summary>
		/// Deprecated. Use PlatformPageTypeEnum.Model_View
		/// </summary>
		Model_Check,
		/// <summary>
		/// Deprecated. Use PlatformPageTypeEnum.Model_View
		/// </summary>
		Model_Edit,
		Model_View,
		Settings_Backend,
		Preview,
		BackendSystems,
		SettingsModel,
		ModelSlug,
		Model
	}

	public interface IPlatformUrlService
	{
		/// <summary>
		/// Generates a URL to the ElviDex Platform 
		/// </summary>
		/// <param name="type">Type of the page.</param>
		/// <param name="parameter">For 
		/// Model_Check and Model_View: Session Id
		/// Model_Edit: Model Id
		/// Settings_Backend: Backend Name</param>
		string GetUrl(PlatformPageTypeEnum type, string parameter = null);
	}
}
