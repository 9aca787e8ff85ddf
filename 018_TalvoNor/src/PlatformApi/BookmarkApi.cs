/*
 * Adds and removes bookmarks on models through the bookmarks resource, reporting only whether each
 * server call succeeded.
 */
using System.Net.Http;
using System.Threading.Tasks;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend
{
    internal class BookmarkApi
        : BaseResourceApi<object, BookmarkEmbeddableFields, BookmarkEmbeddableFields, object, object, object>,
            IBookmarkApi
    {
        public BookmarkApi(PlatformHttpClient client)
            : base(client) { }

        protected override string ResourcePrefix()
        {
            return "bookmarks";
        }

        /// <summary>
        /// Posts a BookmarkCreateDto holding just the model id to the bare resource path and
        /// returns the Success flag of the base response, so callers get no bookmark data back.
        /// </summary>
        public async Task<bool> CreateBookmarkForModel(string modelId)
        {
            var b = new HttpTransmittableJson<BookmarkCreateDto>(
                new BookmarkCreateDto
                {
                    ModelId = modelId,
                }
            );
            var response = await Client.GenericPlatformCreateRequest<BaseResponseDto, BookmarkCreateDto>(
                MakeResourcePath(),
                b
            );
            return response.Success;
        }

        public async Task<bool> DeleteBookmarkForModel(string modelId)
        {
            // Deletion addresses the bookmark by the model's id appended to the resource path, not
            // by a bookmark id.
            var response = await Client.GenericPlatformDeleteRequest(MakeResourcePath(modelId));
            return response.Success;
        }
    }
}
