/*
 * Delete contract that removes a resource by string id and returns a DeleteResponseDto.
 */
using System.Threading.Tasks;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic
{
    public interface IDeleteAction
    {
        Task<DeleteResponseDto> Delete(string id);
    }
}
