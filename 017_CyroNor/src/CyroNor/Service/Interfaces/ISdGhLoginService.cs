/*
 * Contract for a login service: log in, read the signed-in user and log out.
 */
using ElviDex.SDK.PlatformBackend.DTO;
using System.Threading.Tasks;

namespace CyroNor.Service.Interfaces
{
    public interface ISdGhLoginService
    {
        Task Login();

        UserDto LoggedInUser { get; }
        void Logout();
    }
}
