/*
 * Exposes two read-only-looking analytics resources, credit metrics per organization and per user,
 * as thin subclasses of the generic base resource API. Each class only fixes the result DTO, the
 * embeddable field enums and the query type through the base class's type arguments, and names its
 * resource with ResourcePrefix. All request logic is inherited, and object fills the last two type
 * slots, where ModelApi puts its create and patch DTOs.
 */
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Response;

namespace ElviDex.SDK.PlatformBackend
{
    internal class OrganizationCreditMetricsApi
        : BaseResourceApi<
                AnalyticsCreditMetricsOrganizationDto,
                OrganizationCreditMetricsGetEmbeddableFields,
                OrganizationCreditMetricsQueryEmbeddableFields,
                OrganizationCreditMetricsQuery,
                object,
                object
            >,
            IOrganizationCreditMetricsApi
    {
        public OrganizationCreditMetricsApi(PlatformHttpClient client)
            : base(client) { }

        protected override string ResourcePrefix()
        {
            return "organization_credit_metrics";
        }
    }

    internal class UserCreditMetricsApi
        : BaseResourceApi<
                AnalyticsCreditMetricsUserDto,
                UserCreditMetricsGetEmbeddableFields,
                UserCreditMetricsQueryEmbeddableFields,
                UserCreditMetricsQuery,
                object,
                object
            >,
            IUserCreditMetricsApi
    {
        public UserCreditMetricsApi(PlatformHttpClient client)
            : base(client) { }

        protected override string ResourcePrefix()
        {
            return "user_credit_metrics";
        }
    }
}
