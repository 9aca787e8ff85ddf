using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElviDex.SDK.PlatformBackend;

/// <summary>
/// The API for Backend Systems
/// </summary>
public interface IBackendsystemApi :
  IGetAction<BackendSystemDto, BackendSystemGetEmbeddableFields>,
  IQueryAction<BackendSystemDto, BackendSystemQueryEmbeddableFields, BackendSystemQuery>,
  ICreateAction<BackendSystemDto, BackendSystemCreateDto>,
  IPatchAction<BackendSystemDto, BackendSystemPatchDto>,
  IDeleteAction
{
  /// <summary>
  /// Create a new Backend Systems token
  /// </summary>
  Task<CreateResponseDto<BackendSystemTokenDto>> CreateToken(string backendSystemId, IEnumerable< string> scopes);
}
