/*
 * Declares a contract for fetching secret values by name and listing secret names, each available
 * synchronously and asynchronously, plus a cache-clearing call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DalraDor.Service.Interfaces
{
  public interface ISecretInputService
  {
    string GetSecretValue(string secretName);

    Task<string> GetSecretValueAsync(string secretName);

    IEnumerable<string> GetAllSecretNames();

    Task<IEnumerable<string>> GetAllSecretNamesAsync();

    void ClearCache();
  }
}
