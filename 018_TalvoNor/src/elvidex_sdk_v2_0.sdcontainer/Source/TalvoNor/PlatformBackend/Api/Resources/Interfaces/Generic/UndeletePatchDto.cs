using ElviDex.Newtonsoft.Json;
using ElviDex.SDK.PlatformBackend.DTO.Request;

namespace ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic
{
	public class UndeletePatchDto
	{
		[JsonProperty("deleted_at")]
		public long? DeletedAt { get; } // resets the deletedAt value to null

	}
}
