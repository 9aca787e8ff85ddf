/*
 * Sorts the faces of a brep, or the pieces of a mesh, into eight groups by how their normal lines
 * up with a reference plane's axes: along or against Z, Y and X, other planar faces, and unplanar
 * faces. Planarity and alignment use the active Rhino document's absolute and angle tolerances.
 * Three planar texture mappings are built once per solve from reoriented copies of the plane and
 * applied by group, while other planar faces get a mapping from their own plane. Breps are meshed
 * and textured only when MeshYN is true, and a mesh can first be unwelded at an angle and exploded
 * into pieces.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using Rhino.Render;
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace DalraDor
{
    public class ElviDexBrepSplitComponent : GH_Component
    {
        /// <summary>
        /// Parameter positions captured at registration and used in SolveInstance to address each
        /// input and each of the eight output lists.
        /// </summary>
        private int _idx_inp1;
        private int _idx_inp2;
        private int _idx_inp3;
        private int _idx_inp4;
        private int _idx_inp5;
        private int _idx_inp6;

        private int _idx_outp1;
        private int _idx_outp2;
        private int _idx_outp3;
        private int _idx_outp4;
        private int _idx_outp5;
        private int _idx_outp6;
        private int _idx_outp7;
        private int _idx_outp8;

        #region init

        public ElviDexBrepSplitComponent() : base("Split by Orientation", "OrientSplit", "Splits breps or meshes into groups of faces for texturing. Faces will be grouped by their normal vector. In case of meshes, texture coordinates will be defined as well.", GhTabNames.GH_TAB_ELVIDEX, GhPanelNames.GH_PANEL_ELVIDEX_TEXTURE)
        {
        }

        #endregion

        #region inputoutputhandling

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            _idx_inp1 = pManager.AddGeometryParameter("Geometry", "G", "Breps or meshes which should be split for texturing", GH_ParamAccess.item);
            _idx_inp2 = pManager.AddPlaneParameter("Plane", "P", "Plane to use for grouping faces", GH_ParamAccess.item);
            pManager[_idx_inp2].Optional = true;

            _idx_inp3 = pManager.AddIntervalParameter("dx", "dx", "Portion of the plane's x axis that is mapped to texture coordinates [0,1]", GH_ParamAccess.item);
            _idx_inp4 = pManager.AddIntervalParameter("dy", "dy", "Portion of the plane's y axis that is mapped to texture coordinates [0,1]", GH_ParamAccess.item);

            _idx_inp5 = pManager.AddNumberParameter("AngleTol", "A", "Angle tolerance in degrees for unwelding and splitting meshes, 0 to deactivate this", GH_ParamAccess.item, 0.0);
            pManager[_idx_inp5].Optional = true;

            // Read only on the brep path; mesh input is always textured.
            _idx_inp6 = pManager.AddBooleanParameter("MeshYN", "M", "Should all breps be meshed for output?", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            _idx_outp1 = pManager.AddGeometryParameter("Top", "Z+", "Planar faces whose normal vector points in the plane's Z coordinate direction", GH_ParamAccess.list);
            _idx_outp2 = pManager.AddGeometryParameter("Bottom", "Z-", "Planar faces whose normal vector points reverse to the plane's Z coordinate direction", GH_ParamAccess.list);

            _idx_outp3 = pManager.AddGeometryParameter("Back", "Y+", "Planar faces whose normal vector points in the plane's Y coordinate direction", GH_ParamAccess.list);
            _idx_outp4 = pManager.AddGeometryParameter("Front", "Y-", "Planar faces whose normal vector points reverse to the plane's Y coordinate direction", GH_ParamAccess.list);

            _idx_outp5 = pManager.AddGeometryParameter("Right", "X+", "Planar faces whose normal vector points in the plane's X coordinate direction", GH_ParamAccess.list);
            _idx_outp6 = pManager.AddGeometryParameter("Left", "X-", "Planar faces whose normal vector points reverse to the plane's X coordinate direction", GH_ParamAccess.list);

            _idx_outp7 = pManager.AddGeometryParameter("Planar", "P", "Remaining planar faces", GH_ParamAccess.list);

            _idx_outp8 = pManager.AddGeometryParameter("Unplanar", "U", "Remaining unplanar faces", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Plane pl = Plane.WorldXY;
            if (!DA.GetData(_idx_inp2, ref pl))
            {
                pl = Plane.WorldXY;
            }

            Brep b = null;
            Mesh m = null;
            GeometryBase g = null;

            // Anything that is neither a mesh nor a brep stops the solve with an error and no
            // output.
            if (!DA.GetData(_idx_inp1, ref g))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input geometry not a brep nor a mesh");
                return;
            }

            if (g is Mesh)
            {
                // Duplicated because Unweld below changes the mesh in place; breps are not copied
                // since each face is duplicated separately.
                m = (g as Mesh).DuplicateMesh();
            }
            else if (g is Brep)
            {
                b = g as Brep;
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input geometry not a brep nor a mesh");
                return;
            }

            // The default (0,1) maps plane coordinates 0 to 1 along an axis onto texture
            // coordinates 0 to 1.
            Interval dx = new Interval(0, 1);
            Interval dy = new Interval(0, 1);
            if (!DA.GetData(_idx_inp3, ref dx))
            {
                dx = new Interval(0, 1);
            }
            if (!DA.GetData(_idx_inp4, ref dy))
            {
                dy = new Interval(0, 1);
            }

            double at = 0;
            if (!DA.GetData(_idx_inp5, ref at))
            {
                at = 0.0;
            }

            bool my = false;
            if (!DA.GetData(_idx_inp6, ref my))
            {
                my = false;
            }


            // tol decides whether a face or piece counts as planar, and ang decides whether its
            // normal counts as aligned with an axis.
            double tol = Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            double ang = Rhino.RhinoDoc.ActiveDoc.ModelAngleToleranceRadians;

            // Projects onto the plane's own XY; used for both Z groups.
            TextureMapping tzp = TextureMapping.CreatePlaneMapping(pl, dx, dy, new Interval(0, 1));

            // Cycling the axes (X from Y, Y from Z, Z from old X) puts the mapping on the original
            // YZ plane, so X-facing faces get u from Y and v from Z. pztemp keeps the old X
            // because it is overwritten first.
            Plane pz = pl;
            Vector3d pztemp = pz.XAxis;
            pz.XAxis = pz.YAxis;
            pz.YAxis = pz.ZAxis;
            pz.ZAxis = pztemp;
            TextureMapping tzn = TextureMapping.CreatePlaneMapping(pz, dx, dy, new Interval(0, 1));

            // X is negated, Y takes Z and Z takes the old Y, so the mapping lies on the original
            // XZ plane for the Y groups and the frame stays right-handed ((-X) × Z = Y). pwtemp
            // keeps Y before it is replaced.
            Plane pw = pl;
            Vector3d pwtemp = pw.YAxis;
            pw.XAxis = pw.XAxis * -1;
            pw.YAxis = pw.ZAxis;
            pw.ZAxis = pwtemp;
            TextureMapping twp = TextureMapping.CreatePlaneMapping(pw, dx, dy, new Interval(0, 1));

            // One list per output, filled by either branch and written out at the end.
            List<GeometryBase> outp_zp = new List<GeometryBase>();
            List<GeometryBase> outp_zn = new List<GeometryBase>();

            List<GeometryBase> outp_yp = new List<GeometryBase>();
            List<GeometryBase> outp_yn = new List<GeometryBase>();

            List<GeometryBase> outp_xp = new List<GeometryBase>();
            List<GeometryBase> outp_xn = new List<GeometryBase>();

            List<GeometryBase> outp_p = new List<GeometryBase>();
            List<GeometryBase> outp_u = new List<GeometryBase>();

            if (b != null)
            {
                BrepFaceList faces = b.Faces;
                for (int i = 0; i < faces.Count; i++)
                {
                    BrepFace f = faces[i];
                    // A single-face brep that is either emitted as is or meshed below.
                    Brep fb = f.DuplicateFace(false);

                    Plane p;
                    // Faces that fail the planarity test go to U as breps, even when MeshYN is
                    // true.
                    if (f.TryGetPlane(out p, tol))
                    {
                        // The surface's plane follows the surface normal; flipping it for reversed
                        // faces makes p.Normal point the way the face does in the brep.
                        if (f.OrientationIsReversed)
                        {
                            p.Flip();
                        }

                        if (!my)
                        { 
                            // IsParallelTo returns 1 for the same direction, -1 for the opposite
                            // one, and 0 otherwise within ang. The tests run Z, Y, X, so a normal
                            // matching more than one axis lands in the first matching group.
                            if (p.Normal.IsParallelTo(pl.ZAxis, ang) == 1)
                            {
                                outp_zp.Add(fb);
                            }
                            else if (p.Normal.IsParallelTo(pl.ZAxis, ang) == -1)
                            {
                                outp_zn.Add(fb);
                            }
                            else if (p.Normal.IsParallelTo(pl.YAxis, ang) == 1)
                            {
                                outp_yp.Add(fb);
                            }
                            else if (p.Normal.IsParallelTo(pl.YAxis, ang) == -1)
                            {
                                outp_yn.Add(fb);
                            }
                            else if (p.Normal.IsParallelTo(pl.XAxis, ang) == 1)
                            {
                                outp_xp.Add(fb);
                            }
                            else if (p.Normal.IsParallelTo(pl.XAxis, ang) == -1)
                            {
                                outp_xn.Add(fb);
                            }
                            else
                            {
                                outp_p.Add(fb);
                            }
                        }
                        else
                        {
                            // A face may mesh into several meshes with default parameters; each
                            // one gets the group's mapping.
                            Mesh[] ms = Mesh.CreateFromBrep(fb, MeshingParameters.Default);

                            if (p.Normal.IsParallelTo(pl.ZAxis, ang) == 1)
                            {
                                foreach (var fm in ms)
                                {
                                    fm.TextureCoordinates.SetTextureCoordinates(tzp);
                                    outp_zp.Add(fm);
                                }
                            }
                            else if (p.Normal.IsParallelTo(pl.ZAxis, ang) == -1)
                            {
                                foreach (var fm in ms)
                                {
                                    // Top and bottom share tzp, so both project onto the plane's
                                    // XY.
                                    fm.TextureCoordinates.SetTextureCoordinates(tzp);
                                    outp_zn.Add(fm);
                                }
                            }
                            else if (p.Normal.IsParallelTo(pl.YAxis, ang) == 1)
                            {
                                foreach (var fm in ms)
                                {
                                    fm.TextureCoordinates.SetTextureCoordinates(twp);
                                    outp_yp.Add(fm);
                                }
                            }
                            else if (p.Normal.IsParallelTo(pl.YAxis, ang) == -1)
                            {
                                foreach (var fm in ms)
                                {
                                    fm.TextureCoordinates.SetTextureCoordinates(twp);
                                    outp_yn.Add(fm);
                                }
                            }
                            else if (p.Normal.IsParallelTo(pl.XAxis, ang) == 1)
                            {
                                foreach (var fm in ms)
                                {
                                    fm.TextureCoordinates.SetTextureCoordinates(tzn);
                                    outp_xp.Add(fm);
                                }
                            }
                            else if (p.Normal.IsParallelTo(pl.XAxis, ang) == -1)
                            {
                                foreach (var fm in ms)
                                {
                                    fm.TextureCoordinates.SetTextureCoordinates(tzn);
                                    outp_xn.Add(fm);
                                }
                            }
                            else
                            {
                                // A face aligned with no axis is mapped in its own plane, so the
                                // texture lies flat on it whatever its tilt.
                                TextureMapping tcalc = TextureMapping.CreatePlaneMapping(p, dx, dy, new Interval(0, 1));
                                foreach (var fm in ms)
                                {
                                    fm.TextureCoordinates.SetTextureCoordinates(tcalc);
                                    outp_p.Add(fm);
                                }
                            }
                        }
                    }
                    else
                    {
                        outp_u.Add(fb);
                    }
                }
            }
            else
            {
                Mesh[] ms;
                // Starts empty, so the copy loop below does nothing unless unwelding ran.
                var umdks = new System.Collections.Specialized.NameValueCollection();

                if (at > 0)
                {
                    // User strings are read before unwelding and exploding, then copied onto every
                    // piece in the loop.
                    umdks = m.GetUserStrings();
                    // The degree input is converted to radians (30 becomes about 0.524); edges
                    // whose angle exceeds it are unwelded, and the mesh is then split at those
                    // edges.
                    m.Unweld(at * Math.PI / 180, true);
                    ms = m.ExplodeAtUnweldedEdges();
                }
                else
                {
                    // With an angle of 0 or less, the whole mesh is handled as one piece.
                    ms = new Mesh[] { m };
                }

                for (int i = 0; i < ms.Length; i++)
                {
                    Mesh ml = ms[i];

                    foreach (string key in umdks.AllKeys)
                    {
                        ml.SetUserString(key, umdks[key]);
                    }

                    double me;
                    Plane p;
                    // me receives the deviation of the vertices from the fitted plane; comparing
                    // it with tol decides whether the piece counts as planar.
                    Plane.FitPlaneToPoints(ml.Vertices.ToPoint3dArray(), out p, out me);


                    if (me < tol)
                    {
                        // A fitted plane's normal need not match the mesh's facing, so it is
                        // flipped when it points against the first vertex normal (negative dot
                        // product).
                        if (Vector3d.Multiply(ml.Normals[0], p.Normal) < 0)
                        {
                            p.Flip();
                        }

                        if (p.Normal.IsParallelTo(pl.ZAxis, ang) == 1)
                        {
                            ml.TextureCoordinates.SetTextureCoordinates(tzp);
                            outp_zp.Add(ml);
                        }
                        else if (p.Normal.IsParallelTo(pl.ZAxis, ang) == -1)
                        {
                            ml.TextureCoordinates.SetTextureCoordinates(tzp);
                            outp_zn.Add(ml);
                        }
                        else if (p.Normal.IsParallelTo(pl.YAxis, ang) == 1)
                        {
                            ml.TextureCoordinates.SetTextureCoordinates(twp);
                            outp_yp.Add(ml);
                        }
                        else if (p.Normal.IsParallelTo(pl.YAxis, ang) == -1)
                        {
                            ml.TextureCoordinates.SetTextureCoordinates(twp);
                            outp_yn.Add(ml);
                        }
                        else if (p.Normal.IsParallelTo(pl.XAxis, ang) == 1)
                        {
                            ml.TextureCoordinates.SetTextureCoordinates(tzn);
                            outp_xp.Add(ml);
                        }
                        else if (p.Normal.IsParallelTo(pl.XAxis, ang) == -1)
                        {
                            ml.TextureCoordinates.SetTextureCoordinates(tzn);
                            outp_xn.Add(ml);
                        }
                        else
                        {
                            // As on the brep path, an unaligned planar piece is mapped in its own
                            // fitted plane.
                            TextureMapping tcalc = TextureMapping.CreatePlaneMapping(p, dx, dy, new Interval(0, 1));
                            ml.TextureCoordinates.SetTextureCoordinates(tcalc);
                            outp_p.Add(ml);
                        }
                    }
                    else
                    {
                        // Unplanar pieces are passed on without a new mapping.
                        outp_u.Add(ml);
                    }
                }
            }

            // set output
            if (!DA.SetDataList(_idx_outp1, outp_zp))
            {
                // Every list is written even when empty, so all eight outputs update on each
                // solve, and each failure gets its own message.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error setting Z+");
            }

            if (!DA.SetDataList(_idx_outp2, outp_zn))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error setting Z-");
            }

            if (!DA.SetDataList(_idx_outp3, outp_yp))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error setting Y+");
            }

            if (!DA.SetDataList(_idx_outp4, outp_yn))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error setting Y-");
            }

            if (!DA.SetDataList(_idx_outp5, outp_xp))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error setting X+");
            }

            if (!DA.SetDataList(_idx_outp6, outp_xn))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error setting X-");
            }

            if (!DA.SetDataList(_idx_outp7, outp_p))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error setting P");
            }

            if (!DA.SetDataList(_idx_outp8, outp_u))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error setting U");
            }
        }
        #endregion

        #region GH ids

        protected override System.Drawing.Bitmap Icon => Properties.Resources.SplitByOrientation_24;

        public override System.Guid ComponentGuid => new System.Guid("{A78045A2-EF84-4284-8931-CEE18D6BAF48}");

        #endregion
    }
}
