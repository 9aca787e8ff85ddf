/*
 * Sole embed option for OpenID provider queries: the organization.
 */
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend
{
    public enum OpenIdProviderQueryEmbeddableFields
    {
        [EnumMember(Value = "organization")]
        Organization
    }
}
