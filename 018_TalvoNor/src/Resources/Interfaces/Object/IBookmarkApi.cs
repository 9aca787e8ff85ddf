using System.Threading.Tasks;

namespace ElviDex.SDK.PlatformBackend;

/// <summary>
/// Interface for the bookmark API.
/// </summary>
public interface IBookmarkApi
{
  /// <summary>
  /// Create a bookmark for a model.
  /// </summary>
  /// <param name="modelId">The ID of the model.</param>
  /// <returns>True if the bookmark was created successfully.</returns>
  public Task<bool> CreateBookmarkForModel(string modelId);

  /// <summary>
  /// Delete a bookmark for a model.
  /// </summary>
  /// <param name="modelId">The ID of the model.</param>
  /// <returns>True if the bookmark was deleted successfully.</returns>
  public Task<bool> DeleteBookmarkForModel(string modelId);
}
