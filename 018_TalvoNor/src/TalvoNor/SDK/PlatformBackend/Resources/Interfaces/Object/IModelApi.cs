using System.Collections.Generic;
using System.Threading.Tasks;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend;

/// <summary>
/// API for /model and /modifications
/// </summary>
public interface IModelApi :
  IGetAction<ModelPublicDto, ModelGetEmbeddableFields>,
  IQueryAction<ModelPublicDto, ModelQueryEmbeddableFields, ModelQuery>,
  IPatchAction<ModelPublicDto, ModelPatchDto>,
  ICreateAction<ModelPublicDto, ModelCreateDto>,
  IDeleteAction,
  IUndeleteAction<ModelAdminDto>
{
  /// <summary>
  /// Query models by title.
  /// </summary>
  /// <param name="title">The title to search for.</param>
  /// <param name="exact">Whether to search for an exact match. Will improve the performance of the query.</param>
  /// <param name="owned">Whether to search for owned models.</param>
  /// <param name="fields">Optional: Fields to embed in the response.</param>
  /// <typeparam name="Tresponse">Result type.</typeparam>
  /// <returns>The model 'Tresponse'.</returns>
  public Task<Tresponse> QueryByTitle<Tresponse>(string title, bool exact, bool owned,
    IEnumerable<ModelQueryEmbeddableFields>? fields = null) where Tresponse : ModelPublicDto;

  /// <summary>
  /// Query models by title.
  /// </summary>
  /// <param name="title">The title to search for.</param>
  /// <param name="exact">Whether to search for an exact match. Will improve the performance of the query.</param>
  /// <param name="owned">Whether to search for owned models.</param>
  /// <param name="fields">Optional: Fields to embed in the response.</param>
  /// <returns>The model.</returns>
  public Task<ModelPublicDto> QueryByTitle(string title, bool exact, bool owned, IEnumerable<ModelQueryEmbeddableFields>? fields = null);

  /// <summary>
  /// Update the model
  /// </summary>
  /// <param name="modelId">ID of the model</param>
  /// <param name="data">Data to be updated</param>
  /// <returns>updated mode</returns>
  public Task<PatchResponseDto<ModelDto>> Patch(string modelId, ModelPatchDto data);

  /// <summary>
  /// Patch and refresh a model
  /// </summary>
  /// <param name="modelId">ID of the model</param>
  public Task<PatchResponseDto<ModelDto>> Patch(string modelId);

  /// <summary>
  /// Create model with direct uploads.
  ///
  /// IMPORTANT: The model should be uploaded to the returned path
  /// </summary>
  /// <param name="data">Data for the new model</param>
  /// <returns>The created model</returns>
  public Task<CreateResponseDto<ModelDto>> Create(ModelCreateDto data);

  /// <summary>
  /// Decrypt models created stateless tickets
  /// </summary>
  /// <param name="ticket">stateless ticket</param>
  /// <returns>The decrypted ticket</returns>
  public Task<DecryptTicketResultDto> DecryptTicket(string ticket);

  /// <summary>
  /// Setup the slug of two existing Models.
  /// </summary>
  /// <param name="modelId">The ID of the model that should get the slug of the other model.</param>
  /// <param name="otherModelId">The ID of the model that should change the slug.</param>
  /// <param name="otherSlug">The slug name that the removed model should get.</param>
  public Task<CreateResponseDto<ModelSlugSwapResponseDto>> SwapSlug(string modelId, string otherModelId, string otherSlug);
}
