/*
 * Declares no members beyond what Queriable<UserSecretsQuery> provides.
 */
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend
{
  public class UserSecretsQuery : Queriable<UserSecretsQuery>
  {

  }
}
