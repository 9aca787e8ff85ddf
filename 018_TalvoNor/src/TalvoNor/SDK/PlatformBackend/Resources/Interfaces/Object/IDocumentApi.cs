using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElviDex.SDK.PlatformBackend;

/// <summary>
/// Document API.
/// </summary>
public interface IDocumentApi :
  IQueryAction<DocumentDto, DocumentQueryEmbeddableFields, DocumentQuery>,
  ICreateAction<DocumentDto, DocumentCreateDto>,
  IDeleteAction
{
  /// <summary>
  /// Returns a list of documents associated with the current user.
  /// </summary>
  /// <param name="type">Type can take the values of the available document types. Usually license. Use "*" to retrieve all types.</param>
  /// <param name="requires_acceptance">Filter documents that user has not accepted.</param>
  /// <param name="active">Filter documents that are active.</param>
  /// <param name="account_owner">Filter documents that the user is account owner.</param>
  public Task<GetResponseDto<List<DocumentUserDto>>> List(
    string? type = null,
    bool? requires_acceptance = null,
    bool? active = null,
    bool? account_owner = null);
}
