/*
 * Describes one Rhino object to export together with every transform it is placed with. Equality
 * lets a container merge repeat placements, and BakeForExport meshes the object using the readers,
 * conversion and translation, updating the lists and counts by reference.
 */
namespace IxreNo
{
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using System;
    using System.Collections.Generic;

    internal interface IExportableObject : IEquatable<IExportableObject>
    {
        RhinoObject Object { get; }

        void AddTransform(Transform transform);

        void AddTransforms(IEnumerable<Transform> transforms);

        IEnumerable<Transform> Transforms { get; }

        bool BakeForExport(
            IBakeForExportOptionsReader optionsReader,
            IMeshingSettingsReader meshingSettingsReader,
            IConversion conversion,
            Vector3d translation,
            ref List<RhinoObject> rhinoObjects,
            ref List<string> messages,
            ref int nVertices,
            ref int nFaces);
    }
}
