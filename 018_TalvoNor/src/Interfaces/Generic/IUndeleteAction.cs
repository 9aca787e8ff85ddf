/*
 * Undelete contract that restores a resource by id, answered with the PatchResponseDto wrapper
 * that patches also use.
 */
using ElviDex.SDK.PlatformBackend.DTO;
using System.Threading.Tasks;

namespace ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic
{
    public interface IUndeleteAction<TResult>
    {
        Task<PatchResponseDto<TResult>> Undelete(string id);
    }
}
