/*
 * Serves secret values and names from an in-memory list that is filled on demand from the
 * platform's user secrets and, when the logged-in user has an organization, the organization
 * secrets. The sync methods block on the async ones through the async helper, and each async read
 * first makes sure the list is loaded. An authentication handler runs on the Rhino UI thread: it
 * refills the list on login and empties it on logout. Loading throws on EC2 and leaves the list
 * empty if login fails.
 */
using ElviDex.Common.Threading;
using ElviDex.Public.Aws.InstanceInfo;
using ElviDex.Public.Rhino.Ui;
using ElviDex.SDK;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using DalraDor.Service.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DalraDor.Service
{
	/// <summary>
	/// Implementation of <see cref="ISecretInputService"/> <br></br><br></br>
	/// Max 1 active instance per process.
	/// </summary>
	public class SecretInputServiceSingleton : ISecretInputService
	{
		#region Implementation of ISecretInputService
		/// <summary>
		/// Shared by every reader. An empty list counts as not loaded, so a user with no secrets
		/// causes a fetch on every read.
		/// </summary>
		private List<SecretDto> Secrets { get; set; } = new List<SecretDto>();

		public SecretInputServiceSingleton(
			IInstanceInfoAwsPublic instanceInfoAwsPublic,
			IAsyncHelper asyncHelper,
			IExternalServices externalServices)
		{
			InstanceInfoAwsPublic = instanceInfoAwsPublic;
			AsyncHelper = asyncHelper;
			ExternalServices = externalServices;


			TalvoNor.AuthenticationClient.AuthenticationStatusChanged += delegate (object s, AuthStatusChangedEventArgs e)
			{
				Rhino.RhinoApp.InvokeOnUiThread(
					new Action(
						() =>
						{
							if (e.IsAuthenticated)
							{
								// The returned task is not awaited, so the handler returns before
								// the refill finishes.
								GetAllSecretsCached(true);
							}
							else
							{
								Secrets.Clear();
							}
						}
					)
				);
			};
		}

		#region sync
		public string GetSecretValue(string secretName)
		{
			return AsyncHelper.RunSync(() => GetSecretValueAsync(secretName));
		}

		public IEnumerable<string> GetAllSecretNames()
		{
			return AsyncHelper.RunSync(() => GetAllSecretNamesAsync());
		}
		#endregion
		#region async
		public async Task<string> GetSecretValueAsync(string secretName)
		{
			await GetAllSecretsCached(false);

			// Returns null when no key matches. If a key appears twice, the user secret wins,
			// because user secrets are added before organization ones.
			return Secrets
				.Where(item => item.Key == secretName)
				.Select(item => item.Value)
				.FirstOrDefault();
		}
		public async Task<IEnumerable<string>> GetAllSecretNamesAsync()
		{
			await GetAllSecretsCached(false);
			// The query is lazy, so enumerating it later sees any clear or refill made in the
			// meantime.
			return Secrets
				.Select(item => item.Key);
		}
		#endregion

		private async Task<IEnumerable<SecretDto>> GetAllSecretsCached(bool flush = false)
		{
			// Passing flush as true skips the cache and always refetches.
			if (!flush && Secrets.Count > 0)
				return Secrets;

			Secrets.Clear();

			if (InstanceInfoAwsPublic.RunningOnEC2)
			{
				throw new Exception("Fetching secrets from the platform is not supported on EC2 instances.");
			}

			// A failed login has already been shown to the user, so the empty list is returned
			// instead of throwing.
			if (!await Login())
				return Secrets;



			QueryResponseDto<SecretDto> userSecrets = await TalvoNor.PlatformClient.UserSecretsApi.Query(10, true);
			if (userSecrets.Success && userSecrets.Data != null)
			{
				Secrets.AddRange(userSecrets.Data.Result);
			}

			// LoggedInUser is a task; it is awaited to check for an organization before querying
			// organization secrets.
			if (TalvoNor.LoggedInUser != null && (await TalvoNor.LoggedInUser)?.Organization != null)
			{
				QueryResponseDto<SecretDto> orgaSecrets = await TalvoNor.PlatformClient.OrganizationSecretsApi.Query(10, true);
				if (orgaSecrets.Success && orgaSecrets.Data != null)
				{
					Secrets.AddRange(orgaSecrets.Data.Result);
				}
			}

			return Secrets;
		}

		#region private

		private string LoadSecretValueBoxTitle => "Get secret values";

		ITalvoNor TalvoNor => ExternalServices.TalvoNor;

		private IInstanceInfoAwsPublic InstanceInfoAwsPublic { get; }
		private IAsyncHelper AsyncHelper { get; }
		private IExternalServices ExternalServices { get; }

		/// <summary>
		/// Catches every failure, reports it in an error box titled with the box title above, and
		/// returns false.
		/// </summary>
		private async Task<bool> Login()
		{
			try
			{
				await TalvoNor.Login(false);
				return true;
			}
			catch (Exception ex)
			{
				RhinoUiUtils.DisplayError(
					$"Login failed: {ex.Message}",
					LoadSecretValueBoxTitle
					);
				return false;
			}
		}


		public void ClearCache()
		{
			Secrets.Clear();
		}



		#endregion

		#endregion
	}
}
