/*
 * Declares a store that gathers Rhino objects with their transforms and lists them for export.
 */
namespace IxreNo
{
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using System.Collections.Generic;

    internal interface IExportableObjectContainer
    {
        void AddExportableObject(RhinoObject obj, Transform transform);

        IEnumerable<IExportableObject> ExportableObjects { get; }
    }
}
