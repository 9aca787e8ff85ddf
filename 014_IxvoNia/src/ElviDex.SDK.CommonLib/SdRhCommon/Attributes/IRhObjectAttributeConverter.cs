/*
 * Declares the conversion of attributes between Rhino objects and ElviDex objects, filtered by
 * inclusion settings, and the addition of ElviDex materials to a Rhino document.
 */
using Rhino;
using Rhino.DocObjects;
using ElviDex.Common.Attributes;
using ElviDex.Public.Material;
using System.Collections.Generic;

namespace ElviDex.Common.Rhino.Attributes
{
    /// <summary>
    /// Converts the attributes of Rhino objects to ElviDex object attributes and back.
    /// </summary>
    public interface IRhObjectAttributeConverter
    {
        /// <summary>
        /// The parent hierarchy is optional and describes the block instances the object sits in.
        /// </summary>
        ISdObjectAttributes ConvertRhinoObjectAttributesToSdObjectAttributes(RhinoObject robj, IAttributeInclusionSettings options, IRhObjectParentHierarchy parent = null);
        ObjectAttributes ConvertSdObjectAttributesToRhinoObjectAttributes(ISdObjectAttributes attributes, IAttributeInclusionSettings options, RhinoDoc doc, List<string> errorMessages = null);
        /// <summary>
        /// This overload receives an existing ObjectAttributes instance instead of starting without
        /// one.
        /// </summary>
        ObjectAttributes ConvertSdObjectAttributesToRhinoObjectAttributes(ISdObjectAttributes attributes, IAttributeInclusionSettings options, RhinoDoc doc, ObjectAttributes objectAttributes, List<string> errorMessages = null);
        int AddMaterialToDoc(IMaterial material, RhinoDoc doc);
    }
}
