/*
 * Wraps a PasswordCredentialsGrantRequestDto in an HttpTransmittableJson subclass that adds no
 * behaviour of its own.
 */
using ElviDex.SDK.Authentication.DTO;
using ElviDex.SDK.Client;


namespace ElviDex.SDK.Authentication
{
    internal class PasswordCredentialsGrantRequest : HttpTransmittableJson<PasswordCredentialsGrantRequestDto>
    {
        public PasswordCredentialsGrantRequest(PasswordCredentialsGrantRequestDto dto) : base(dto)
        {
        }
    }
}
