/*
 * Binds Stargate configuration to the generic base resource API and adds a single call that
 * fetches the configuration from a config sub-path under the resource path.
 */
using System;
using System.Threading.Tasks;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Request;
using ElviDex.SDK.PlatformBackend.DTO.Response;

namespace ElviDex.SDK.PlatformBackend.Client.Resources
{
	/// <summary>
	/// The query, create and patch type slots are all plain object.
	/// </summary>
	class StargateApi : BaseResourceApi<StargateConfigDto, StargateEmbeddableFields, StargateEmbeddableFields, object, object, object>,
		Interfaces.IStargateApi
	{
		public StargateApi(PlatformHttpClient client) : base(client)
		{
		}

		protected override string ResourcePrefix()
		{
			return "stargate";
		}
		
		/// <summary>
		///     Public Api
		/// </summary>
		/// <returns>ElviDex.SDK.PlatformBackend.DTO.Response.StargateConfigDto</returns>
		public async Task<StargateConfigDto> GetConfig()
		{
			// Appends "/config" to the path the base class builds and issues a GET through the
			// shared client.
			var response = await Client.GenericPlatformGetRequest<StargateConfigDto>($"{MakeResourcePath()}/config", true);
			
			// Returns only the payload and drops the response wrapper.
			return response.Data;
		}
	}
}
