/*
 * Wraps Mesh.CreatePatch as a Grasshopper component. It reads an optional outer boundary curve and
 * converts it to a polyline, using the angle tolerance when the curve is not already a polyline.
 * It then gathers the optional surface, hole curves, inner curves, points, trimback flag and
 * division count, and passes all of them to CreatePatch in one call. The resulting mesh, which may
 * be null, is written to the single output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace DalraDor.Utilities
{
    public class MeshPatchComponent : GH_Component
    {

        /// <summary>
        /// Input indices are assigned in RegisterInputParams and read back in SolveInstance.
        /// Because each index is taken from pManager's return value, reordering the registration
        /// calls keeps the lookups consistent.
        /// </summary>
        private int _idxOuterBoundary;
        private int _idxAngleToleranceRadians;
        private int _idxPullbackSurface;
        private int _idxInnerBoundaryCurves;
        private int _idxInnerBothSideCurves;
        private int _idxInnerPoints;
        private int _idxTrimback;
        private int _idxDivisions;

        /// <summary>
        /// Index of the only output, the patched mesh.
        /// </summary>
        private int _idxOutMesh;

        public MeshPatchComponent() : base(
            "Mesh Patch",
            "MeshPatch",
            "Construct a mesh patch from a variety of input geometry.",
            "ElviDex",
            "Utilities")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The outer boundary has no default value, so marking it Optional lets the component
            // solve with it unconnected.
            _idxOuterBoundary = pManager.AddCurveParameter(
                "Outer Boundary",
                "B",
                "Outer boundary curve. If provided, this will become the outer boundary of " +
                    "the resulting mesh. Any of the inputs that are completely outside of the " +
                    "outer boundary will be ignored and have no impact on the result. If any " +
                    "of the input intersects the outer boundary the result will be unpredictable " + 
                    "and is likely to not include the entire outer boundary.",
                GH_ParamAccess.item);
            // Optional input
            pManager[_idxOuterBoundary].Optional = true;

            // The angle tolerance defaults to 0.1 radians. It affects only the conversion of a
            // non-polyline outer boundary here; it is also passed on to CreatePatch.
            _idxAngleToleranceRadians = pManager.AddNumberParameter(
                "Angle Tolerance",
                "A",
                "Maximum angle (in radians) between unit tangents and adjacent vertices. " +
                    "Used to divide curve inputs that cannot otherwise be represented as a polyline.",
                GH_ParamAccess.item,
                0.1
                );

            _idxPullbackSurface = pManager.AddSurfaceParameter(
                "Pullback Surface",
                "S",
                "Optional initial surface where 3d inputs will be pulled to make a " +
                "2d representation used by the function that generates the mesh. " +
                "Providing a surface can be helpful when it is similar in shape to the pattern of " +
                "the input. The pulled 2d points will be a better representation of the 3d points. " +
                "If all of the inputs are more or less coplanar to start with, providing a surface has " +
                "no real benefit.",
                GH_ParamAccess.item);
            // Optional input
            pManager[_idxPullbackSurface].Optional = true;

            _idxInnerBoundaryCurves = pManager.AddCurveParameter(
                "Hole  Boundaries",
                "H",
                "Optional curves used to create holes in the output mesh. If hole " + 
                    "boundaries are the only input then the result may be null if Trimback is set " + 
                    "to false (see comments for trimback) because the resulting mesh could be invalid.",
                GH_ParamAccess.list);
            // Optional input
            pManager[_idxInnerBoundaryCurves].Optional = true;

            _idxInnerBothSideCurves = pManager.AddCurveParameter(
                "Inner Curves",
                "C",
                "Optional curves used to create faces on both sides of the edge. If there " +
                    "are only input points (see Points input), there is no way to guarantee a " +
                    "triangulation that will create an edge between two particular points. Adding " +
                    "a line, or polyline, to inner curves that includes points from the Points input " +
                    "will help guide the triangulation.",
                GH_ParamAccess.list);
            // Optional input
            pManager[_idxInnerBothSideCurves].Optional = true;

            _idxInnerPoints = pManager.AddPointParameter(
                "Points",
                "P",
                "Optional points used to generate the mesh. If the Outer Boundary is not " +
                    "empty, points outside of that boundary after it has been pulled to the pullback " + 
                    "Surface (or the best plane through the inputs if no surface is provided) will " +
                    "be ignored.",
                GH_ParamAccess.list);
            // Optional input
            pManager[_idxInnerPoints].Optional = true;

            _idxTrimback = pManager.AddBooleanParameter(
                "Trimback",
                "T",
                "Only used when an  Outer Boundary has not been provided. When that is the case, " + 
                    "the function uses the perimeter of the surface as the outer boundary instead. " + 
                    "If true, any face of the resulting triangulated mesh that contains a vertex " + 
                    "of the perimeter boundary will be removed.",
                GH_ParamAccess.item,
                false);
            // Optional input
            pManager[_idxTrimback].Optional = true;

            // The Divisions default of 1 and the Trimback default of false apply only when no
            // outer boundary is given, according to the parameter descriptions.
            _idxDivisions = pManager.AddIntegerParameter(
                "Divisions",
                "D",
                "Only used when a outerBoundary has not been provided. When that is the case, " + 
                    "division becomes the number of divisions each side of the surface's perimeter " + 
                    "will be divided into to create an outer boundary to work with.",
                GH_ParamAccess.item,
                1);
            // Optional input
            pManager[_idxDivisions].Optional = true;

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Registered with list access, although SolveInstance writes a single Mesh via
            // SetData.
            _idxOutMesh = pManager.AddMeshParameter(
                "Mesh",
                "M",
                "Mesh patch on success, null on failure",
                GH_ParamAccess.list
                );
        }

        /// <summary>
        /// Gathers every input, builds one mesh patch and sets it as output. Every input is
        /// optional, so each local variable starts at a fallback value that GetData leaves
        /// untouched when nothing is supplied.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            // 1. Extract variables

            // OuterBoundary
            Curve outerBoundaryCurve = null;
            // Stays null when no outer boundary is supplied, and null is what CreatePatch receives
            // in that case.
            Polyline outerBoundaryPolyline = null;
            DA.GetData(_idxOuterBoundary, ref outerBoundaryCurve);
            // AngleToleranceRadians
            double angleToleranceRadians = 0;
            // The angle tolerance must be read before the boundary conversion below, which depends
            // on it.
            DA.GetData(_idxAngleToleranceRadians, ref angleToleranceRadians);

            if (outerBoundaryCurve != null)
            {
                // A curve that is already a polyline is taken over vertex for vertex with no
                // approximation.
                if (outerBoundaryCurve.IsPolyline())
                {
                    outerBoundaryCurve.TryGetPolyline(out outerBoundaryPolyline);
                }
                else
                {
                    // Other curves are divided into a PolylineCurve and then unwrapped to a
                    // Polyline. For example, a full circle at the default 0.1 radians needs at
                    // least 2π / 0.1 ≈ 63 segments, because each segment may turn the tangent by
                    // no more than 0.1.
                    outerBoundaryPolyline = outerBoundaryCurve.ToPolyline(0, angleToleranceRadians, 0, 0).ToPolyline();
                }
            }

            // PullbackSurface
            Surface pullbackSurface = null;
            // Left null when no surface is connected.
            DA.GetData(_idxPullbackSurface, ref pullbackSurface);
            // InnerBoundaryCurves
            var innerBoundaryCurves = new List<Curve>();
            // Unconnected list inputs leave these lists empty, so CreatePatch receives empty
            // collections rather than null.
            DA.GetDataList(_idxInnerBoundaryCurves, innerBoundaryCurves);
            // InnerBothSideCurves
            var innerBothSideCurves = new List<Curve>();
            DA.GetDataList(_idxInnerBothSideCurves, innerBothSideCurves);
            // InnerPoints
            var innerPoints = new List<Point3d>();
            DA.GetDataList(_idxInnerPoints, innerPoints);
            // Trimback
            bool trimback = false;
            // Falls back to false, matching the parameter default.
            DA.GetData(_idxTrimback, ref trimback);
            // Divisions
            int divisions = 1;
            // Falls back to a single division, matching the parameter default.
            DA.GetData(_idxDivisions, ref divisions);


            // 2. Compute mesh
            Mesh mesh = Mesh.CreatePatch(
                outerBoundaryPolyline,
                angleToleranceRadians,
                pullbackSurface,
                innerBoundaryCurves,
                innerBothSideCurves,
                innerPoints,
                trimback,
                divisions
                );

            // 3. Set output
            DA.SetData(_idxOutMesh, mesh);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get => Properties.Resources.MeshPatch_24;
        }

        public override Guid ComponentGuid
        {
            // A fixed GUID identifies this component type.
            get { return new Guid("11116819-728f-4fbe-8c78-1c7da3db55d6"); }
        }

    }
}
