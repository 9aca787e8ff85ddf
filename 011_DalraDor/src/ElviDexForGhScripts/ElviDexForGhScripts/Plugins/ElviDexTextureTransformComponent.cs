/*
 * Returns a copy of the input mesh in which every texture coordinate is mapped through the X and Y
 * rows of an optional transform and then shifted by an optional random offset on each axis. A
 * missing transform falls back to the identity and a missing step falls back to zero, so with no
 * optional inputs the copy keeps its coordinates unchanged.
 */
using System;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;

namespace DalraDor
{
  /// <summary>
  /// Plugin for transforming mesh texture coordinates
  /// </summary>
  [Obsolete("There is a new version of this component which preserves null data items.")]
  public class ElviDexTextureTransformComponentObsolete : GH_Component
  {
    /// <summary>
    /// Parameter indices returned by the managers at registration; SolveInstance reads and writes
    /// data through these indices, so registration must run first.
    /// </summary>
    int _idx_inp1;
    int _idx_inp2;
    int _idx_inp3;
    int _idx_inp4;
    int _idx_outp1;
    /// <summary>
    /// One generator serves the component's whole lifetime, so each solution draws a fresh offset,
    /// while every vertex within one solution gets the same offset.
    /// </summary>
    Random _r = new Random();

    public ElviDexTextureTransformComponentObsolete() : base("Transform Texture UV", "TransformUV", "Transform texture coordinates of meshes. Can also be used to randomly shift texture coordinates.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BTextures") { }

    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      _idx_inp1 = pManager.AddMeshParameter("Mesh", "M", "Meshes whose texture coordinates should be transformed", GH_ParamAccess.item);
      _idx_inp2 = pManager.AddTransformParameter("Transform", "T", "Transformation which will be applied to the texture coordinates", GH_ParamAccess.item);
      pManager[_idx_inp2].Optional = true;
      _idx_inp3 = pManager.AddNumberParameter("RandomizeX", "RX", "Stepsize for randomizing texture X-coordinates, applied after transform", GH_ParamAccess.item);
      pManager[_idx_inp3].Optional = true;
      _idx_inp4 = pManager.AddNumberParameter("RandomizeY", "RY", "Stepsize for randomizing texture Y-coordinates, applied after transform", GH_ParamAccess.item);
      pManager[_idx_inp4].Optional = true;
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      _idx_outp1 = pManager.AddMeshParameter("Mesh", "M", "Meshes whose texture coordinates have been transformed", GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      Mesh mesh = null;
      if (!DA.GetData(_idx_inp1, ref mesh))
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Could not get input mesh");
        return;
      }

      Transform t = Transform.Identity;
      if (!DA.GetData(_idx_inp2, ref t))
      {
        t = Transform.Identity;
      }
      // Row-major flattening: m[0], m[1] and m[3] form the first row, used for U; m[4], m[5] and
      // m[7] form the second row, used for V; Z and perspective terms are ignored.
      float[] m = t.ToFloatArray(true);

      double rand_stepX = 0, rand_stepY = 0;
      // An out-of-range step only raises a warning, and the value is still used below.
      if (!DA.GetData(_idx_inp3, ref rand_stepX))
      {
        rand_stepX = 0.0;
      }
      else if (rand_stepX < 0.0 || rand_stepX > 1.0)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "RX should be >= 0 and <= 1");
      }
      if (!DA.GetData(_idx_inp4, ref rand_stepY))
      {
        rand_stepY = 0.0;
      }
      else if (rand_stepY < 0.0 || rand_stepY > 1.0)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "RY should be >= 0 and <= 1");
      }

      Rhino.Geometry.Collections.MeshTextureCoordinateList texture;
      //prepare randomization
      if (rand_stepX != 0.0)
      {
        // Turns the step into a count of offsets covering 0..1; for example, RX = 0.3 gives
        // Ceiling(3.33) = 4 steps, so the offset is 0, 0.3, 0.6 or 0.9, and a step above 1 gives
        // one step and so offset 0.
        int steps = (int)Math.Ceiling(1.0 / rand_stepX);

        rand_stepX *= _r.Next(steps);
      }
      if (rand_stepY != 0.0)
      {
        int steps = (int)Math.Ceiling(1.0 / rand_stepY);

        rand_stepY *= _r.Next(steps);
      }
      
      // Works on a copy so the mesh held by the upstream parameter is left untouched.
      mesh = mesh.DuplicateMesh();
      texture = mesh.TextureCoordinates;
      for (int i = 0; i < texture.Count; i++)
      {
        Point2f uv = texture[i];
        // For the identity transform this reduces to (u + offsetX, v + offsetY).
        Point2f uv2 = new Point2f(m[3] + m[0] * uv.X + m[1] * uv.Y + rand_stepX,
                                  m[7] + m[4] * uv.X + m[5] * uv.Y + rand_stepY);
        texture[i] = uv2;
      }

      if (!DA.SetData(_idx_outp1, mesh))
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error setting output mesh");
        return;
      }
    }

    protected override Bitmap Icon => Properties.Resources.TransformUV_24;

    public override Guid ComponentGuid => new Guid("{A1FF874F-33D9-4777-BD7C-26909DA79D8E}");
  }
}
