/*
 * Sole embed option when fetching an OpenID provider: its organization.
 */
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend
{
    public enum OpenIdProviderGetEmbeddableFields
    {
        [EnumMember(Value = "organization")]
        Organization
    }
}
