/*
 * A Grasshopper component that reads one mesh and outputs its texture coordinates as a list of
 * points. The points are in the same order as the mesh vertices, so item i belongs to vertex i.
 */
using System;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;

namespace DalraDor
{
  public class ElviDexExtractMeshUVs : GH_Component
  {
    int _idx_inp1;
    int _idx_outp1;

    public ElviDexExtractMeshUVs() : base("Extract Mesh UV", "MeshUV", "Extract the UV coordinates of the mesh vertices, if they exist.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BTextures") { }

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      _idx_inp1 = pManager.AddGeometryParameter("Mesh", "M", "Mesh with texture coordinates", GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      _idx_outp1 = pManager.AddPointParameter("Mesh UVs", "UV", "The array of texture coordinates, indexed according to the vertex indices.", GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      Mesh mesh = null;
      // GetData fails when the input can't be read as a Mesh; the error is reported and no list is
      // output.
      if (!DA.GetData(_idx_inp1, ref mesh))
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input is not a mesh");
        return;
      }

      // A mesh without texture coordinates gives an empty collection, so the output is an empty
      // list rather than an error.
      var uvs = mesh.TextureCoordinates;

      // SetDataList returns false if the coordinates can't be stored in the point list, and that
      // case is reported as an error.
      if (!DA.SetDataList(_idx_outp1, uvs))
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error setting UV");
        return;
      }
    }

    protected override Bitmap Icon => Properties.Resources.ExtractUV_24;

    public override Guid ComponentGuid => new Guid("{E5B96A2B-DCA7-4807-A3BE-78F645ED2F94}");
  }
}
