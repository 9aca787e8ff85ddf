/*
 * Exposes secrets at organization and user level as two subclasses of the generic base API. They
 * differ only in their embeddable fields, query types and resource prefix. Both use SecretDto in
 * the slots where ModelApi puts its result and create DTOs, and SecretsPatchDto for patches, so a
 * secret has the same shape whichever owner it belongs to.
 */
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend
{
    internal class OrganizationSecretsApi
        : BaseResourceApi<
            SecretDto,
            OrganizationSecretsGetEmbeddableFields,
            OrganizationSecretsQueryEmbeddableFields,
            OrganizationSecretsQuery,
            SecretDto,
            SecretsPatchDto
            >,
            IOrganizationSecretsApi
    {
        public OrganizationSecretsApi(PlatformHttpClient client)
            : base(client) { }

        protected override string ResourcePrefix()
        {
            return "organization_secrets";
        }
    }

    internal class UserSecretsApi
        : BaseResourceApi<
            SecretDto,
            UserSecretsGetEmbeddableFields,
            UserSecretsQueryEmbeddableFields,
            UserSecretsQuery,
            SecretDto,
            SecretsPatchDto
            >,
            IUserSecretsApi
    {
        public UserSecretsApi(PlatformHttpClient client)
            : base(client) { }

        protected override string ResourcePrefix()
        {
            return "user_secrets";
        }
    }
}
