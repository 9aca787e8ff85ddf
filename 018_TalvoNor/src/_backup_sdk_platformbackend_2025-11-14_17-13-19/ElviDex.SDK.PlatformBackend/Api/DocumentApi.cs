using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend
{
    internal class DocumentApi : BaseResourceApi<DocumentDto, DocumentGetEmbeddableFields, DocumentQueryEmbeddableFields, DocumentQuery, DocumentCreateDto, object>,
        IDocumentApi,
        IQueryAction<DocumentDto, DocumentQueryEmbeddableFields, DocumentQuery>,
        ICreateAction<DocumentDto, DocumentCreateDto>,
        IDeleteAction
    {
        public DocumentApi(PlatformHttpClient client) : base(client) { }

        protected override string ResourcePrefix() => "documents";

        private string BoolToString(bool? b) => b == false ? "false" : "true";

        /// <summary>
        ///     Returns a paginated list of documents the current user has accepted.
        /// </summary>
        public Task<GetResponseDto<List<DocumentUserDto>>> List(
            string? type = null,
            bool? requires_acceptance = null,
            bool? active = null,
            bool? account_owner = null
        )
        {
            var queryParams = "";
            if (type != null) queryParams += "&type=" + type;
            if (requires_acceptance != null) queryParams += "&requires_acceptance=" + BoolToString(requires_acceptance);
            if (active != null) queryParams += "&active=" + BoolToString(active);
            if (account_owner != null) queryParams += "&account_owner=" + BoolToString(account_owner);
            if (!string.IsNullOrEmpty(queryParams))
            {
                queryParams = "?" + queryParams.Substring(1);
            }
            return Client.GenericPlatformGetRequest<List<DocumentUserDto>>(MakeResourcePath(
                queryParams
            ), true);
        }

        /// <summary>
        ///     Query Body Arguments.
        ///
        ///     limit:              Maximum number of entities in the response.
        ///     strictLimit:        If set to true a missing limit is not replaced by a default value.
        ///     offset:             ID of the last received entity (for pagination).
        ///     sorter:             Attribute and order by which the results are sorted.
        ///     filter:             Attribute and filter used to filter the results.
        /// </summary>
        public Task<QueryResponseDto<DocumentDto>> Query(
            int limit = 10,
            bool strictLimit = false,
            string? offset = null,
            ISorter? sorter = null,
            IQueryCollection? filter = null
        )
        {
            var body = Client.MakeGenericQueryDtoTransmittable<DocumentQueryEmbeddableFields>(
                limit,
                strictLimit,
                offset,
                sorters: sorter != null ? new[] { sorter } : null,
                filters: filter != null ? new[] { filter } : null
            );
            return Client.GenericPlatformQueryRequest<DocumentDto>(MakeResourcePath("query"), body, true);
        }
    }
}
