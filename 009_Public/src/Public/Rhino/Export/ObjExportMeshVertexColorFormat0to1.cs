namespace ElviDex.Public.Rhino.Export
{
    /// <summary>
    /// How the OBJ export writes vertex colours: components from 0 to 1, or from 0 to 255.
    /// </summary>
    public enum ObjExportMeshVertexColorFormat0to1
    {
        VertexColorInUnitSpace = 0,
        VertexColorInRhinoSpace = 1
    }
}
