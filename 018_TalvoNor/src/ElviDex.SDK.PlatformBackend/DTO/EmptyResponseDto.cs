namespace ElviDex.SDK.PlatformBackend.DTO;

using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for an API response without a response body.
/// </summary>
public class EmptyResponseDto
{
}
