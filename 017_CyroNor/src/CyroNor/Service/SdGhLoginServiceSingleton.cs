/*
 * Runs logins through one shared task. Login awaits a pending or finished task and reuses it while
 * authentication is unexpired. Otherwise it starts a new task that authenticates via the platform
 * if needed and then fetches the user with customizations. Logout deauthenticates, clears the
 * persisted refresh token and drops the cached user and task.
 */
using ElviDex.SDK.Authentication;
using ElviDex.SDK.PlatformBackend.DTO;
using System;
using System.Threading.Tasks;
using Interfaces = CyroNor.Service.Interfaces;

namespace CyroNor.Service
{
    public class SdGhLoginServiceSingleton : Interfaces.ISdGhLoginService
    {
        public SdGhLoginServiceSingleton(Interfaces.ISdGhExternalServicesFacade facade)
        {
            this.facade = facade;
        }

        public async Task Login()
        {
            // Concurrent callers await the same task; once it completes, unexpired authentication
            // means its result stands, otherwise a fresh task is started.
            if (this.loginTask != null)
            {
                // there is an existing login task, wait for the result:
                await this.loginTask;

                // if there is no login anymore:
                if (!this.facade.AuthenticationClient.IsLatestSuccessResponseExpired())
                    return;
            }

            // login task:
            this.loginTask = Task.Run(async () =>
                {
                    try
                    {
                        // authenticate
                        if (this.facade.AuthenticationClient.IsLatestSuccessResponseExpired())
                        {
                            // Cleared before re-authenticating so the previous user isn't reported
                            // during a new login.
                            this.LoggedInUser = null;

                            await this.facade.AuthenticationClient.AuthenticateViaPlatform();
                        }

                        // get the information of the logged in user:
                        var userDto = await this.facade.PlatformClient.UserApi.Get<UserDto>(this.facade.AuthenticationClient.GetUserId(),
                            ElviDex.SDK.PlatformBackend.UserGetEmbeddableFields.Customizations);

                        // save the response
                        this.LoggedInUser = userDto.Data;
                    }
                    catch (AuthenticationClientError e)
                    {
                        // Dropping the failed task lets the next Login start over instead of
                        // awaiting the faulted task again.
                        this.loginTask = null;
                        throw e;
                    }
                    catch (Exception)
                    {
                        this.loginTask = null;
                        throw;
                    }
                });

            await this.loginTask;
        }

        public void Logout()
        {
            this.facade.AuthenticationClient.Deauthenticate();
            this.facade.AuthenticationClient.ClearPersistedRefreshToken();

            this.LoggedInUser = null;
            this.loginTask = null;
        }

        private Interfaces.ISdGhExternalServicesFacade facade;
        /// <summary>
        /// Kept after success so later calls await the completed task and rerun it only once
        /// authentication expires.
        /// </summary>
        private Task loginTask = null;

        public UserDto LoggedInUser { get; private set; }
    }
}
