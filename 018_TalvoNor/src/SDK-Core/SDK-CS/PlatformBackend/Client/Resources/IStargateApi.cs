/*
 * Single call that fetches a StargateConfigDto configuration asynchronously.
 */
using ElviDex.SDK.PlatformBackend.DTO.Response;
using System.Threading.Tasks;

namespace ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces
{
    public interface IStargateApi
    {
        Task<StargateConfigDto> GetConfig();
    }
}
