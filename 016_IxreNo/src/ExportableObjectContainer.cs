/*
 * Collects the objects to export, keeping one entry per object. When an existing entry reports
 * itself equal to a new one, the new placement is added to that entry's transforms instead of
 * creating a second entry.
 */
namespace IxreNo
{
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using System.Collections.Generic;
    using System.Linq;

    internal class ExportableObjectContainer : IExportableObjectContainer
    {
        private HashSet<IExportableObject> _ExportableObjects;

        public ExportableObjectContainer()
        {
            _ExportableObjects = new HashSet<IExportableObject>();
        }

        public void AddExportableObject(RhinoObject obj, Transform transform)
        {
            var newExportableObject = new ExportableObject(obj, transform) as IExportableObject;
            // Matching uses a linear scan with each entry's own Equals, so merging depends on
            // IExportableObject equality rather than on the set's hashing.
            var existingExportableObject = _ExportableObjects
                .Where(o => o.Equals(newExportableObject))
                .FirstOrDefault();
            if (existingExportableObject != null)
            {
                existingExportableObject.AddTransform(transform);
                return;
            }
            _ExportableObjects.Add(newExportableObject);
        }

        public IEnumerable<IExportableObject> ExportableObjects => _ExportableObjects;
    }
}
