using System;
using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// Creates geometry backend tokens (see <see cref="GeometryBackendTokenGeneratorPlatform"/>).
    /// </summary>
    public interface IGeometryBackendTokenGenerator
    {
        Task<string> CreateToken(string subject, IEnumerable<DTO.TokenScopeEnum> scopes);
    }
}
