/*
 * Patch contract that applies TParam data to the resource with the given id and returns the result
 * in a PatchResponseDto. A generic overload accepts derived types.
 */
using System.Threading.Tasks;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic
{
    public interface IPatchAction<TResult, TParam>
    {
        Task<PatchResponseDto<TResult>> Patch(string id, TParam data);

        Task<PatchResponseDto<TResultLike>> Patch<TResultLike, TParamLike>(string id, TParamLike data)
            where TResultLike : TResult
            where TParamLike : TParam;
    }
}
