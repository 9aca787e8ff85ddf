using System;
using System.Collections.Generic;

namespace ElviDex.Public.Model
{
    public enum DocumentPayloadGltfVersionEnum
    {
        Gltf1 = 1,
        Gltf2 = 2
    }

    public interface IDocumentPayload
    {
        // Name of the model, which is saved in the model file.
        string DocumentName { get; }

        // Name of the app, which is saved in the nodel file.
        string AppName { get; }

        // An additional description, which should be a short piece of HTML.
        string Description { get; }
        Guid DocumentId { get; }
        DocumentPayloadGltfVersionEnum GltfVersion { get; }
        void SetGltfVersion(DocumentPayloadGltfVersionEnum gltfVersion);
        Version VersionCreated { get; }
        Version VersionSaved { get; }
        string RhinoVersion { get; }
        string GrasshopperVersion { get; }

        List<Guid> PlatformModelIds { get; }
        List<Guid> PendingModelIds { get; }
        bool HasPlatformModelIds { get; }
        bool HasPendingModelIds { get; }
        void AddPlatformModelId(Guid modelId);
        void AddPendingModelId(Guid modelId);
        void RemovePendingModelId(Guid modelId);

        List<ISdParameterRepresentation> InputParameters { get; }
        List<ISdParameterRepresentation> OutputParameters { get; }

        IModelToleranceSettings ToleranceSettings { get; }

        void SetTolerance(IModelToleranceSettings tolerance);

        bool AddInputParameter(ISdParameterRepresentation rep);
        bool AddOutputParameter(ISdParameterRepresentation rep);

        void AddInputParameters(List<ISdParameterRepresentation> reps);
        void AddOutputParameters(List<ISdParameterRepresentation> reps);

        IDocumentPayload Clone();
    }
}
