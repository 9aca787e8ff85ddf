/*
 * Binds the shared resource calls to the "images" path; the patch parameter type is plain object,
 * so Patch accepts any body and wraps it as JSON.
 */
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend
{
    internal class ImageApi : BaseResourceApi<ImageDto, ImageGetEmbeddableFields, ImageQueryEmbeddableFields, ImageQuery, ImageCreateDto, object>, IImageApi
    {
        public ImageApi(PlatformHttpClient client) : base(client)
        {
        }

        protected override string ResourcePrefix()
        {
            return "images";
        }
    }
}
