namespace SdRhCommon3dmLib
{
    /// <summary>
    /// Tells whether a Rhino object (or its geometry) is of a kind a getter picks, and gives it as that kind.
    /// </summary>
    public delegate bool TryCastRhinoObjectDelegate(Rhino.DocObjects.RhinoObject rhObject,
        Rhino.Geometry.GeometryBase geometry, Rhino.Geometry.ComponentIndex componentIndex, out object obj);
}
