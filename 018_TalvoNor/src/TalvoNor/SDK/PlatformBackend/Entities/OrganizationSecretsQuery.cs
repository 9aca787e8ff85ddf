/*
 * Declares no members beyond what Queriable<OrganizationSecretsQuery> provides.
 */
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend
{
  public class OrganizationSecretsQuery : Queriable<OrganizationSecretsQuery>
  {

  }
}
