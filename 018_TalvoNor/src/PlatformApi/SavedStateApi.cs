/*
 * Exposes the saved_states resource through the generic base API with no added members; the type
 * arguments pick its read, query, create and patch DTOs and its embeddable field enums.
 */
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend
{
    internal class SavedStateApi
        : BaseResourceApi<
                SavedStateDto,
                SavedStateGetEmbeddableFields,
                SavedStateQueryEmbeddableFields,
                SavedStateQuery,
                SavedStateCreateDto,
                SavedStatePatchDto
            >,
            ISavedStateApi
    {
        public SavedStateApi(PlatformHttpClient client)
            : base(client) { }

        protected override string ResourcePrefix()
        {
            return "saved_states";
        }
    }
}
