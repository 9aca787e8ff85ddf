/*
 * Carries an AuthorizationCodeGrantRequestDto, passed unchanged to the HttpTransmittableJson base
 * constructor.
 */
using ElviDex.SDK.Authentication.DTO;
using ElviDex.SDK.Client;


namespace ElviDex.SDK.Authentication
{
    internal class AuthorizationCodeGrantRequest : HttpTransmittableJson<AuthorizationCodeGrantRequestDto>
    {
        public AuthorizationCodeGrantRequest(AuthorizationCodeGrantRequestDto dto) : base(dto)
        {
        }
    }
}
