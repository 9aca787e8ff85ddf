using System.Threading.Tasks;
using ElviDex.SDK.PlatformBackend.DTO;
using System;

namespace ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic
{
    /// <summary>
    /// Interface defining get actions.
    /// </summary>
    /// <typeparam name="TResult">Type of the expectd response.</typeparam>
    /// <typeparam name="TEmbeddable">Embeddable field enum.</typeparam>
    public interface IGetAction<TResult, TEmbeddable>
        where TEmbeddable : struct, System.IConvertible
    {
        Task<GetResponseDto<TResult>> Get(string id, params TEmbeddable[] embeddable_fields);

        Task<GetResponseDto<TResultLike>> Get<TResultLike>(string id, params TEmbeddable[] embeddable_fields)
            where TResultLike : TResult;
    }
}
