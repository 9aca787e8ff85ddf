/*
 * Create contract for a resource API: send TParam and get back a CreateResponseDto wrapping
 * TResult.
 */
using System.Threading.Tasks;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic
{
    public interface ICreateAction<TResult, TParam>
    {
        Task<CreateResponseDto<TResult>> Create(TParam param);

        /// <summary>
        /// This overload lets callers pass and receive derived types.
        /// </summary>
        Task<CreateResponseDto<TResultLike>> Create<TResultLike, TParamLike>(TParamLike param)
            where TResultLike : TResult
            where TParamLike : TParam;
    }
}
