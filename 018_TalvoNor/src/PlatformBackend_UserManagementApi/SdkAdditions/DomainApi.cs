/*
 * Binds the shared resource calls to the "domains" path with the domain DTO types, adding no
 * behaviour of its own.
 */
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;

namespace ElviDex.SDK.PlatformBackend
{
    internal class DomainApi : BaseResourceApi<DomainDto, DomainGetEmbeddableFields, DomainQueryEmbeddableFields, DomainQuery, DomainCreateDto, DomainPatchDto>, IDomainApi
    {
        public DomainApi(PlatformHttpClient client) : base(client)
        {
        }

        protected override string ResourcePrefix()
        {
            return "domains";
        }
    }
}
