/*
 * Exposes the API client resource through the generic base resource API. The base class supplies
 * the operations, and this class only fixes the DTO types and the resource prefix.
 */
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Request;
using ElviDex.SDK.PlatformBackend.DTO.Response;

namespace ElviDex.SDK.PlatformBackend.Client.Resources
{
	class ApiClientApi : BaseResourceApi<ApiClientDto, ApiClientGetEmbeddableFields, ApiClientQueryEmbeddableFields, ApiClientQuery, ApiClientCreateDto, ApiClientPatchDto>, IApiClientApi
	{
		public ApiClientApi(PlatformHttpClient client) : base(client)
		{
		}
		
		protected override string ResourcePrefix()
		{
			// Prefix handed to the base class for this resource.
			return "apiclients";
		}
		
	}
}
