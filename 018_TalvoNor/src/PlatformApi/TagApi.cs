/*
 * Exposes the tags resource through the generic base API and adds no members. In the create slot,
 * where ModelApi puts ModelCreateDto, it has object, next to TagPatchDto for patches.
 */
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend
{
    internal class TagApi
        : BaseResourceApi<
                TagDto,
                TagGetEmbeddableFields,
                TagQueryEmbeddableFields,
                TagQuery,
                object,
                TagPatchDto
            >,
            ITagApi
    {
        public TagApi(PlatformHttpClient client)
            : base(client) { }

        protected override string ResourcePrefix()
        {
            return "tags";
        }
    }
}
