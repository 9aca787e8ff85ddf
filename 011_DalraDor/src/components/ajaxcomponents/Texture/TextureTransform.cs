/*
 * Copies an input mesh and rewrites every texture coordinate through the planar part of an
 * optional transform, then adds one random offset per axis that is a whole multiple of a given
 * step. Missing transform or step inputs fall back to identity and no offset.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using System;
using System.Windows.Forms;
using System.Drawing;


namespace DalraDor
{
	public class ElviDexTextureTransformComponent : GH_Component
    {

        private int _idx_inp1;
        private int _idx_inp2;
        private int _idx_inp3;
        private int _idx_inp4;

        private int _idx_outp1;

        /// <summary>
        /// Created once per component instance and used by every solve, so each solve draws a new
        /// offset.
        /// </summary>
        private Random _r = new Random();


        public ElviDexTextureTransformComponent() : base("Transform Texture UV", "TransformUV", "Transform texture coordinates of meshes. Can also be used to randomly shift texture coordinates.", GhTabNames.GH_TAB_ELVIDEX, GhPanelNames.GH_PANEL_ELVIDEX_TEXTURE)
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            _idx_inp1 = pManager.AddMeshParameter("Mesh", "M", "Meshes whose texture coordinates should be transformed", GH_ParamAccess.item);
            _idx_inp2 = pManager.AddTransformParameter("Transform", "T", "Transformation which will be applied to the texture coordinates", GH_ParamAccess.item);

            pManager[_idx_inp2].Optional = true;

            _idx_inp3 = pManager.AddNumberParameter("RandomizeX", "RX", "Stepsize for randomizing texture X-coordinates, applied after transform", GH_ParamAccess.item);
            pManager[_idx_inp3].Optional = true;

            _idx_inp4 = pManager.AddNumberParameter("RandomizeY", "RY", "Stepsize for randomizing texture Y-coordinates, applied after transform", GH_ParamAccess.item);
            pManager[_idx_inp4].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            _idx_outp1 = pManager.AddMeshParameter("Mesh", "M", "Meshes whose texture coordinates have been transformed", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh m = null;
            // Without a mesh the output is cleared and only a remark is raised.
            if (!DA.GetData(_idx_inp1, ref m))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Could not get input mesh");
                DA.SetData(_idx_outp1, null);
                return;
            }

            Transform t = Transform.Identity;
            if (!DA.GetData(_idx_inp2, ref t))
            {
                t = Transform.Identity;
            }
            // Row-major flattening: v[0], v[1] and v[3] are the first row's X, Y and translation
            // terms, and v[4], v[5] and v[7] are the second row's. Nothing else is read, so only
            // the planar affine part reaches UV.
            float[] v = t.ToFloatArray(true);

            double rx = 0, ry = 0;

            if (!DA.GetData(_idx_inp3, ref rx))
            {
                rx = 0;
            }
            else if (rx < 0 || rx > 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "RX should be >= 0 and <= 1");
            }

            if (!DA.GetData(_idx_inp4, ref ry))
            {
                ry = 0;
            }
            else if (ry < 0 || ry > 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "RY should be >= 0 and <= 1");
            }

            if (rx != 0)
            {
                // The step splits [0,1] into n slots and Next(n) picks one, giving a whole-step
                // offset; rx = 0.3 gives n = ceil(3.33) = 4 and an offset of 0, 0.3, 0.6 or 0.9.
                int n = (int)Math.Ceiling(1.0 / rx);
                rx = rx * _r.Next(n);
            }

            if (ry != 0)
            {
                int n = (int)Math.Ceiling(1.0 / ry);
                ry = ry * _r.Next(n);
            }

            // A copy is taken because texture coordinates are overwritten in place below.
            m = m.DuplicateMesh();
            MeshTextureCoordinateList texvs = m.TextureCoordinates;

            for (int i = 0; i < texvs.Count; i++)
            {
                Point2f p = texvs[i];

                // The same offset goes on every coordinate, so the texture shifts rigidly; a
                // translation of (0.5, 0) with no offset maps (0.2, 0.4) to (0.7, 0.4).
                Point2f tp = new Point2f((float)(v[3] + v[0] * p.X + v[1] * p.Y + rx), (float)(v[7] + v[4] * p.X + v[5] * p.Y + ry));

                texvs[i] = tp;
            }

            if (!DA.SetData(_idx_outp1, m))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error setting output mesh");
            }
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.TransformUV_24;

        public override System.Guid ComponentGuid => new System.Guid("{EF454E80-91EE-4F29-8FE3-3FC58D9F7F15}");
    }
}
