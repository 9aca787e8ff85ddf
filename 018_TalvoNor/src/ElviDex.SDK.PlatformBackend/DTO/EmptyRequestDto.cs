namespace ElviDex.SDK.PlatformBackend.DTO;

/// <summary>
/// DTO for an API request without a request body.
/// </summary>
public class EmptyRequestDto
{
}
