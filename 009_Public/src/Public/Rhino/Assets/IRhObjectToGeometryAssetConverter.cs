/*
 * Contract converting a list of Rhino objects into one geometry asset, with boolean switches for
 * materials, normals, texture coordinates, vertex colours, object names and glTF flavour; messages
 * come back through the list passed by reference.
 */
using System.Collections.Generic;
using Rhino.DocObjects;
using ElviDex.Public.Assets;

namespace ElviDex.Public.Rhino.Assets
{
    public interface IRhObjectToGeometryAssetConverter
    {
        IAssetGeometry CreateGeometryAssetFromRhinoObjects(
            List<RhinoObject> rhinoObjects,
            bool bExportMaterial,
            bool bMaterialSourceIsMaterial,
            bool bExportNormals,
            bool bExportTextureCoordinates,
            bool bExportVertexColors,
            bool bUseObjectNames,
            bool bUseGltfv1Extension,
            bool bUseGltfv2,
            bool bSkipPartiallySupportedObjects,
            ref List<string> messages);
    }
}
