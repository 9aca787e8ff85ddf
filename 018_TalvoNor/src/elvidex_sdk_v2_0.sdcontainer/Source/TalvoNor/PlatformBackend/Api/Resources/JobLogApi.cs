/*
 * Binds job logs to the generic base resource API under the "joblogs" prefix, with plain object as
 * the create and patch types.
 */
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Request;
using ElviDex.SDK.PlatformBackend.DTO.Response;

namespace ElviDex.SDK.PlatformBackend.Client.Resources
{
	/// <summary>
	/// One embeddable-fields type fills both the get and the query slots.
	/// </summary>
	class JobLogApi : BaseResourceApi<JobLogDto, JobLogEmbeddableFields, JobLogEmbeddableFields, JobLogQuery, object, object>, IJobLogApi
	{
		public JobLogApi(PlatformHttpClient client) : base(client)
		{
		}
		
		protected override string ResourcePrefix()
		{
			return "joblogs";
		}
		
	}
}
