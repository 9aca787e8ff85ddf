/*
 * Holds the metadata of one document: its names and description, the lists of input and output
 * parameters, tolerance settings, glTF version, the versions it was created and saved with, host
 * version strings, its id, and two lists of model ids. The properties have private setters, so
 * after construction the state changes only through the Add, Remove and Set methods. The add
 * methods skip entries that are already present. Clone builds an independent copy whose lists a
 * caller can change without touching this payload's lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Model
{
  /// <summary>
  /// The ElviDex metadata of a Grasshopper document (see <see cref="ElviDex.Public.Grasshopper.DocumentPayloadGoo"/>).
  /// A new payload has the values the goo reads for entries a document does not hold.
  /// </summary>
  public class DocumentPayload : IDocumentPayload
  {
    /// <summary>
    /// Tolerance values of -1 make the resulting settings report IsValid false. Both the created
    /// and the saved version are the version of the assembly that holds this class.
    /// </summary>
    public DocumentPayload()
      : this(null, null, null, new List<ISdParameterRepresentation>(), new List<ISdParameterRepresentation>(),
          new ModelToleranceSettings(-1, -1, -1, -1, 0), DocumentPayloadGltfVersionEnum.Gltf2,
          typeof(DocumentPayload).Assembly.GetName().Version, typeof(DocumentPayload).Assembly.GetName().Version,
          null, null, Guid.Empty, new List<Guid>(), new List<Guid>())
    {
    }

    /// <summary>
    /// The lists are stored as the given references, not copied, so later adds through this payload
    /// also show up in the caller's lists. A null list makes the Has properties and the add methods
    /// throw.
    /// </summary>
    public DocumentPayload(
      string documentName,
      string appName,
      string description,
      List<ISdParameterRepresentation> inputParameters,
      List<ISdParameterRepresentation> outputParameters,
      IModelToleranceSettings toleranceSettings,
      DocumentPayloadGltfVersionEnum gltfVersion,
      Version versionCreated,
      Version versionSaved,
      string rhinoVersion,
      string grasshopperVersion,
      Guid documentId,
      List<Guid> platformModelIds,
      List<Guid> pendingModelIds)
    {
      DocumentName = documentName;
      AppName = appName;
      Description = description;
      InputParameters = inputParameters;
      OutputParameters = outputParameters;
      ToleranceSettings = toleranceSettings;
      GltfVersion = gltfVersion;
      VersionCreated = versionCreated;
      VersionSaved = versionSaved;
      RhinoVersion = rhinoVersion;
      GrasshopperVersion = grasshopperVersion;
      DocumentId = documentId;
      PlatformModelIds = platformModelIds;
      PendingModelIds = pendingModelIds;
    }

    public string DocumentName { get; private set; }
    public string AppName { get; private set; }
    public string Description { get; private set; }
    public Guid DocumentId { get; private set; }
    public DocumentPayloadGltfVersionEnum GltfVersion { get; private set; }
    public Version VersionCreated { get; private set; }
    public Version VersionSaved { get; private set; }
    public string RhinoVersion { get; private set; }
    public string GrasshopperVersion { get; private set; }
    public List<Guid> PlatformModelIds { get; private set; }
    public List<Guid> PendingModelIds { get; private set; }
    public List<ISdParameterRepresentation> InputParameters { get; private set; }
    public List<ISdParameterRepresentation> OutputParameters { get; private set; }
    public IModelToleranceSettings ToleranceSettings { get; private set; }

    public bool HasPlatformModelIds => PlatformModelIds.Count > 0;
    public bool HasPendingModelIds => PendingModelIds.Count > 0;

    /// <summary>
    /// Adds a model id unless it is there already.
    /// </summary>
    public void AddPlatformModelId(Guid modelId)
    {
      if (!PlatformModelIds.Contains(modelId))
        PlatformModelIds.Add(modelId);
    }

    public void AddPendingModelId(Guid modelId)
    {
      if (!PendingModelIds.Contains(modelId))
        PendingModelIds.Add(modelId);
    }

    /// <summary>
    /// List.Remove takes out only the first match and does nothing when the id is absent.
    /// Duplicates can only come from a list passed to the constructor, since AddPendingModelId
    /// never inserts one.
    /// </summary>
    public void RemovePendingModelId(Guid modelId)
    {
      PendingModelIds.Remove(modelId);
    }

    public void SetGltfVersion(DocumentPayloadGltfVersionEnum gltfVersion)
    {
      GltfVersion = gltfVersion;
    }

    public void SetTolerance(IModelToleranceSettings tolerance)
    {
      ToleranceSettings = tolerance;
    }

    /// <summary>
    /// Adds a parameter unless one with its id is there already.
    /// </summary>
    private static bool AddParameter(List<ISdParameterRepresentation> parameters, ISdParameterRepresentation rep)
    {
      // Representations are compared by Guid alone, so a later one with the same Guid is rejected
      // and the first one stays. The false return also covers a null representation.
      if (rep == null || parameters.Any(p => p.Guid == rep.Guid))
        return false;
      parameters.Add(rep);
      return true;
    }

    public bool AddInputParameter(ISdParameterRepresentation rep) => AddParameter(InputParameters, rep);

    public bool AddOutputParameter(ISdParameterRepresentation rep) => AddParameter(OutputParameters, rep);

    /// <summary>
    /// A null list is ignored. The per-item results are dropped, so the caller cannot learn which
    /// entries were skipped as null or duplicate.
    /// </summary>
    public void AddInputParameters(List<ISdParameterRepresentation> reps) => reps?.ForEach(r => AddInputParameter(r));

    public void AddOutputParameters(List<ISdParameterRepresentation> reps) => reps?.ForEach(r => AddOutputParameter(r));

    public IDocumentPayload Clone()
    {
      // Parameters and tolerance are cloned through their own Clone methods and the id lists are
      // copied. Strings and Version objects are shared, since both are immutable. A null parameter
      // in either list makes this throw.
      return new DocumentPayload(DocumentName, AppName, Description,
        InputParameters.Select(p => p.Clone()).ToList(), OutputParameters.Select(p => p.Clone()).ToList(),
        ToleranceSettings?.Clone(), GltfVersion, VersionCreated, VersionSaved, RhinoVersion, GrasshopperVersion, DocumentId,
        PlatformModelIds.ToList(), PendingModelIds.ToList());
    }
  }
}
