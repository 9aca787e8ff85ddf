/*
 * Creates geometry backend tokens through the platform. The geometry backend client translates the
 * requested scopes, and a token is requested from the platform token API for the model id stored
 * at construction. The access token string from the response data is returned.
 */
using System;
using System.Collections.Generic;
using ElviDex.SDK.PlatformBackend;

namespace ElviDex.SDK.GeometryBackend
{
    public class GeometryBackendTokenGeneratorPlatform : IGeometryBackendTokenGenerator
    {
        private string PlatformModelId;
        private IPlatformClient PlatformClient;
        private IGeometryBackendClient GeometryBackendClient;

        public GeometryBackendTokenGeneratorPlatform(string platformModelId, IPlatformClient platformClient, IGeometryBackendClient geometryBackendClient)
        {
            PlatformModelId = platformModelId;
            PlatformClient = platformClient;
            GeometryBackendClient = geometryBackendClient;
        }

        public async Task<string> CreateToken(string subject, IEnumerable<DTO.TokenScopeEnum> scopes)
        {
            var tokenResponse = await PlatformClient.TokenApi.Create(PlatformModelId, GeometryBackendClient.ConvertScopes(scopes));
            return tokenResponse.Data!.AccessToken!;
        }
    }
}
