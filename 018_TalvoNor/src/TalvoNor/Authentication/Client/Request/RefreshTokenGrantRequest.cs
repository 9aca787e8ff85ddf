/*
 * Wraps a RefreshTokenGrantRequestDto and passes it unchanged to the HttpTransmittableJson base
 * constructor.
 */
using ElviDex.SDK.Authentication.DTO;
using ElviDex.SDK.Client;


namespace ElviDex.SDK.Authentication
{
    internal class RefreshTokenGrantRequest : HttpTransmittableJson<RefreshTokenGrantRequestDto>
    {
        public RefreshTokenGrantRequest(RefreshTokenGrantRequestDto dto) : base(dto)
        {
        }
    }
}
