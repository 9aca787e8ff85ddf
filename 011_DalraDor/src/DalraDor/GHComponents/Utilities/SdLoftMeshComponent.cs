/*
 * Builds a quad mesh through a stack of polylines: each polyline becomes one row of vertices, and
 * each matching pair of segments in neighbouring rows becomes one quad face. SolveInstance
 * converts the input curves to polylines and checks them. It rejects the whole input if any curve
 * is null or not a polyline, or if the point counts differ. It then hands the list and the UV
 * options to LoftMesh. When UVs are requested, LoftMesh first measures column and row lengths over
 * all polylines, then walks the rows again to place vertices, texture coordinates and faces.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Rhino.Geometry;

namespace DalraDor.Utilities
{
    public class LoftMeshComponent : GH_Component
    {

        /// <summary>
        /// Slot indices returned by the parameter managers, stored so SolveInstance and
        /// registration agree on positions.
        /// </summary>
        private int _idxPolylines;
        private int _idxUV;
        private int _idxUVType;
        private int _idxUVSize;
        private int _idxOutMesh;

        public LoftMeshComponent(): base ("Loft Mesh", "LoftMesh", "Create a lofted mesh through a set of polylines.", "ElviDex", "Utilities")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // List access: the order of the curves sets the order of the mesh rows.
            _idxPolylines = pManager.AddCurveParameter(
                "Polylines", 
                "P", 
                "A set of polyline curves used to create a mesh loft.", 
                GH_ParamAccess.list);

            _idxUV = pManager.AddBooleanParameter(
                "Compute UV", 
                "UV", 
                "Compute texture coordinates and store them in the resulting mesh.",
                GH_ParamAccess.item, false);
            pManager[_idxUV].Optional = true;

            _idxUVType = pManager.AddBooleanParameter(
                "Isometric UV", 
                "I", 
                "Try to map the texture coordinates according to the cross and transversal lengths of the mesh. When disabled, a unit [0,1]x[0,1] domain will be used.",
                GH_ParamAccess.item, false);
            pManager[_idxUV].Optional = true;

            _idxUVSize = pManager.AddNumberParameter(
                "UV Size", 
                "S", 
                "Size of the UV space.", 
                GH_ParamAccess.item, 1.0);
            pManager[_idxUV].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            _idxOutMesh = pManager.AddMeshParameter(
                "Mesh",
                "M",
                "Lofted mesh.",
                GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var inputCurves = new List<Curve>();
            var inputPolylines = new List<Polyline>();

            // Any single bad curve aborts the solve, so no partial mesh is produced.
            if (!DA.GetDataList(_idxPolylines, inputCurves) || inputCurves == null)
            {
                this.AddRuntimeMessage(
                    GH_RuntimeMessageLevel.Error,
                    "Please provide valid curves.");
                return;
            }

            foreach (var c in inputCurves)
            {
                Polyline p = null;
                if (c == null || !c.TryGetPolyline(out p))
                {
                    if (c == null)
                    {
                        this.AddRuntimeMessage(
                            GH_RuntimeMessageLevel.Error,
                            "Some curves are null.");
                        return;
                    }
                    else
                    {
                        this.AddRuntimeMessage(
                            GH_RuntimeMessageLevel.Error,
                            "Some curves are not polylines.");
                        return;
                    }
                }
                // Polyline is a reference type, so a successful cast can still leave it null.
                if (p == null)
                {
                    this.AddRuntimeMessage(
                        GH_RuntimeMessageLevel.Error,
                        "Some curves are not valid polylines.");
                    return;
                }
                inputPolylines.Add(p);
            }

            // Every row must contribute the same number of vertices, because LoftMesh computes
            // vertex indices as row times points per row. An empty list passes this test, since
            // All over no items returns true.
            int vertex_count = inputPolylines.Any() ?
                inputPolylines.First().Count :
                0;
            if (!inputPolylines.All(x => x.Count == vertex_count)) 
            {
                this.AddRuntimeMessage(
                    GH_RuntimeMessageLevel.Error,
                    "All polylines should have the same number of segments.");
                return;
            }
                
            // Only a warning, so an empty list still reaches LoftMesh, which returns an empty
            // mesh.
            if (!inputPolylines.Any())
            {
                this.AddRuntimeMessage(
                    GH_RuntimeMessageLevel.Warning,
                    "No polylines found or cast to polyline failed!");
            }

            bool computeUV = false;
            DA.GetData(_idxUV, ref computeUV);

            bool isometricUV = false;
            DA.GetData(_idxUVType, ref isometricUV);

            double sizeUV = 1.0;
            DA.GetData(_idxUVSize, ref sizeUV);

            // The three UV inputs keep their defaults (false, false, 1.0) when GetData finds
            // nothing.
            DA.SetData(_idxOutMesh, LoftMesh(inputPolylines, computeUV, isometricUV, sizeUV));
        }

        private Mesh LoftMesh(List<Polyline> polylines, bool computeUV, bool isometric, double sizeUV)
        {
            var mesh = new Mesh();
            if (polylines.Count == 0)
                return mesh;

            // Rows are polylines and columns are point positions within them, so polylines[j][i]
            // is row j, column i.
            int ptsPerPoly = polylines[0].Count;
            int polyPoints = polylines.Count;

            // Compute UVs
            double[] meshWidth = new double[ptsPerPoly];
            double meshLength = 0.0;
            double meshMaxWidth = 0.0;
            double meshLengthChangeTotalMax = 0.0;
            double meshWidthChangeTotal = 0.0;
            double meshLengthChangeTotal = 0.0;
            if (computeUV)
            {
                // meshWidth[i] is the distance walked across rows along column i. meshLength sums
                // these, and meshMaxWidth keeps the largest.
                for (int i = 0; i < ptsPerPoly; i++)
                {
                    double widthChange = 0.0;
                    for (int j = 1; j < polyPoints; j++)
                    {
                        var p1 = polylines[j][i];
                        var p0 = polylines[j - 1][i];
                        var segmentLength = (p1 - p0).Length;
                        widthChange += segmentLength;
                    }
                    meshWidth[i] = widthChange;
                    meshLength += widthChange;
                    meshMaxWidth = meshWidth[i] > meshMaxWidth ?
                        meshWidth[i] : meshMaxWidth;
                }
                var meshLengthData = from pl in polylines select pl.Length;
                meshLengthChangeTotalMax = polylines.Max(pl => pl.Length);

                // Both factors are averages divided by the UV size: the mean column width and the
                // mean polyline length. Example: two straight 3-point rows of length 2, three
                // units apart, with size 1. Widths are 3 each, so meshLength is 9 and this factor
                // is 9/3 = 3. The length factor is 4/2 = 2.
                meshWidthChangeTotal = meshLength / (ptsPerPoly * sizeUV);
                meshLengthChangeTotal = meshLengthData.Sum() / (polyPoints * sizeUV);
            }

            for (int j = 0; j < polylines.Count; j++)
            {

                var polyline = polylines[j];

                // Entry 0 stays zero, and every entry stays zero when UVs are off.
                double meshLengthChange = 0.0;
                var meshLengthChangeCurve = new double[ptsPerPoly];
                meshLengthChangeCurve[0] = meshLengthChange;
                for (int i = 1; i < ptsPerPoly; i++)
                {
                    var p1 = polyline[i];
                    var p0 = polyline[i - 1];
                    if (computeUV)
                    {
                        var segmentLength = (p1 - p0).Length;
                        meshLengthChange += segmentLength;
                        // Isometric divides the running arc length by the longest polyline, so
                        // shorter rows end below 1. Otherwise each row is scaled to end exactly at
                        // 1. In the example, point 1 gets 1/2 = 0.5, which becomes U = 0.5 × 2 =
                        // 1.
                        if (isometric)
                            meshLengthChangeCurve[i] = meshLengthChange / meshLengthChangeTotalMax;
                        else
                            meshLengthChangeCurve[i] = meshLengthChange / polyline.Length;
                    }
                }

                // Vertex indices

                int idx0 = j * ptsPerPoly;
                // Row j's vertices start at j × ptsPerPoly, because each row adds exactly
                // ptsPerPoly vertices. idx1 is the next row, whose vertices are added on the
                // following pass.
                int idx1 = (j + 1) * ptsPerPoly;

                // Create vertices and faces
                for (int i = 0; i < ptsPerPoly; i++)
                {

                    double widthChange = 0.0;
                    // Recomputes the distance from row 0 to row j along column i. In the example,
                    // row 1 column 1 gives 3.
                    for (int k = 1; k <= j; k++)
                    {

                        var p1 = polylines[k][i];
                        var p0 = polylines[k-1][i];

                        if (computeUV)
                        {
                            var segmentLength = (p1 - p0).Length;
                            widthChange += segmentLength;
                        }
                            

                    } // k

                    // Point at (i,j)
                    var pt = polylines[j][i];
                    mesh.Vertices.Add(pt);
                    if (computeUV)
                    {
                        // V is the column distance scaled by the mean width. It is divided by the
                        // widest column (isometric) or by this column's own width. In the example,
                        // V = 3 × 3 / 3 = 3, so UVs follow true distances when rows are straight
                        // and parallel.
                        if (isometric)
                            mesh.TextureCoordinates.Add(meshLengthChangeCurve[i] * meshLengthChangeTotal, widthChange * meshWidthChangeTotal / meshMaxWidth);
                        else
                            mesh.TextureCoordinates.Add(meshLengthChangeCurve[i] * meshLengthChangeTotal, widthChange * meshWidthChangeTotal / meshWidth[i]);
                    }


                    // Add Faces
                    if (i > 0 && j < polylines.Count - 1)
                    {
                        // The points are arranged as follows:
                        //  3 ----  4
                        //  |       |
                        //  2 ----  1
                        int pt1 = idx1 + i - 1;
                        // The face joins column i−1 and column i of this row and the next. It is
                        // skipped for column 0 and for the last row, which has no next row.
                        int pt2 = idx1 + i;
                        int pt3 = idx0 + i;
                        int pt4 = idx0 + i - 1;
                        mesh.Faces.AddFace(pt1, pt2, pt3, pt4);
                    }
                }

            }

            mesh.Vertices.UseDoublePrecisionVertices = false;
            // Removes vertices that no face references, so a single polyline, which gets no faces,
            // ends up with no vertices. Degenerate-face culling removes quads collapsed where
            // neighbouring rows share points.
            mesh.Vertices.CullUnused();
            mesh.Faces.CullDegenerateFaces();
            mesh.RebuildNormals();
            return mesh;
        }

        protected override System.Drawing.Bitmap Icon
        {
            get => Properties.Resources.LoftMesh_24;
        }

        public override Guid ComponentGuid
        {
            // A fixed identifier: Grasshopper uses it to match saved component instances to this
            // class.
            get { return new Guid("F5CABF49-AC03-40F0-9AA2-5071F93E8A19"); }
        }

    }
}
