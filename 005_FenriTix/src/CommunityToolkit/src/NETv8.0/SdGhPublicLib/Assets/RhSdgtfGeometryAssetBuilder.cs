/*
 * Sorts incoming Rhino geometry into typed lists: points, polylines, circles, arcs, NURBS curves,
 * NURBS surfaces, spheres and cylinders. It writes them into one binary sdgtf asset with a shared
 * bounding box. Geometry without such an exact form, such as boxes, SubDs and most Breps, is
 * meshed and handed to the injected glTF mesh builder, which keeps those meshes and its own box.
 * AddGeometry fills the lists and the running box, and CreateAsset converts every entry through
 * the component factories and packages the buffer. The lists are never cleared, so repeated
 * CreateAsset calls include everything added so far.
 */
using Rhino;
using Rhino.Geometry;
using ElviDex.Public.Assets;
using ElviDex.Public.Extensions;
using ElviDex.Public.Geometry;
using ElviDex.Public.Material;
using ElviDex.Public.Rhino.Gltf;
using ElviDex.Public.Rhino.Sdgtf;
using ElviDex.Public.Sdgtf;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Rhino.Assets
{
    /// <summary>
    /// Exact geometry stays in this class's lists, while anything that has to be meshed lives in
    /// the mesh builder instead.
    /// </summary>
    public class RhSdgtfGeometryAssetBuilder : IRhSdgtfGeometryAssetBuilder, IBoundingBoxable
    {
        public RhSdgtfGeometryAssetBuilder(
            IBoundingBoxFactory boundingBoxFactory,
            IRhGltfMeshGeometryAssetBuilder rhGltfMeshGeometryAssetBuilder,
            IRhSdgtfComponentFactory rhSdgtfComponentFactory,
            ISdgtfComponentFactory sdgtfComponentFactory,
            IAssetTypedFactory assetFactory,
            Common.Assets.IAssetUtilities assetUtilities)
        {
            BoundingBoxFactory = boundingBoxFactory;
            RhGltfMeshGeometryAssetBuilder = rhGltfMeshGeometryAssetBuilder;
            RhSdgtfComponentFactory = rhSdgtfComponentFactory;
            SdgtfComponentFactory = sdgtfComponentFactory;
            AssetFactory = assetFactory;
            AssetUtilities = assetUtilities;

            Polylines = new List<Polyline>();
            NurbsCurves = new List<NurbsCurve>();
            Points = new List<Point3d>();
            NurbsSurfaces = new List<NurbsSurface>();
            Spheres = new List<Sphere>();
            Cylinders = new List<Cylinder>();
            Circles = new List<Circle>();
            Arcs = new List<Arc>();

            // These are render-quality meshing settings; SimplePlanes lets planar regions mesh
            // with as few triangles as possible.
            MeshingParameters = MeshingParameters.FastRenderMesh;
            MeshingParameters.SimplePlanes = true;
            RhBoundingBox = global::Rhino.Geometry.BoundingBox.Unset;

            // True by default, so single-face Breps are meshed rather than kept as exact surfaces;
            // set it to false to keep them as NURBS, sphere or cylinder entries.
            PreferMeshingOfSurfaces = true;
        }

        private IBoundingBoxFactory BoundingBoxFactory { get; set; }
        private IRhGltfMeshGeometryAssetBuilder RhGltfMeshGeometryAssetBuilder { get; set; }
        private IRhSdgtfComponentFactory RhSdgtfComponentFactory { get; set; }
        private ISdgtfComponentFactory SdgtfComponentFactory { get; set; }
        private IAssetTypedFactory AssetFactory { get; set; }
        private Common.Assets.IAssetUtilities AssetUtilities { get; set; }

        /// <summary>
        /// Is there geometry, that can be processed by this builder?
        /// </summary>
        public bool HasBoundingBox => RhBoundingBox.IsValid;

        /// <summary>
        /// Whether or not to prefer meshing of surfaces
        /// </summary>
        public bool PreferMeshingOfSurfaces { get; set; }

        /// <summary>
        /// Widened by points, curves, Breps and surfaces; boxes and SubDs go straight to the mesh
        /// builder and do not widen it.
        /// </summary>
        private BoundingBox RhBoundingBox { get; set; }
        public IBoundingBox BoundingBox => HasBoundingBox
            ? BoundingBoxFactory.BoundingBox(RhBoundingBox.Min.ToDoubleArray(), RhBoundingBox.Max.ToDoubleArray())
            : BoundingBoxFactory.BoundingBox(null, null);

        /// <summary>
        /// Merge given bounding box into the existing one of this component
        /// </summary>
        /// <param name="box"></param>
        private void MergeBoundingBox(BoundingBox box)
        {
            // Invalid boxes are skipped, so they cannot disturb the union.
            if (box.IsValid)
                RhBoundingBox = global::Rhino.Geometry.BoundingBox.Union(RhBoundingBox, box);
        }

        /// <summary>
        /// Add geometry to the asset
        /// </summary>
        /// <param name="geometry">The geometry to add</param>
        /// <param name="group">The group, which the geometry belongs to</param>
        /// <returns>True if geometry is successfully added, otherwise false</returns>
        public bool AddGeometry(object geometry, string group)
        {
            // Points
            if (geometry is Point)
            {
                // A point's box has equal min and max, which is still valid, so it extends the
                // union.
                Point3d point = ((Point)geometry).Location;
                Points.Add(point);
                MergeBoundingBox(new BoundingBox(point, point));
                return true;
            }
            // Point3d
            if (geometry is Point3d)
            {
                Point3d point = (Point3d)geometry;
                Points.Add(point);
                MergeBoundingBox(new BoundingBox(point, point));
                return true;
            }
            // PointCloud
            if (geometry is PointCloud)
            {
                PointCloud pc = (PointCloud)geometry;
                foreach (PointCloudItem item in pc)
                {
                    Points.Add(item.Location);
                }
                // The cloud's box covers all its points at once, instead of merging one box per
                // point.
                MergeBoundingBox(pc.GetBoundingBox(false));
                return true;
            }

            // Arc
            if (geometry is Arc)
            {
                Arc arc = (Arc)geometry;
                Arcs.Add(arc);
                MergeBoundingBox(arc.BoundingBox());
                return true;
            }

            // Box
            if (geometry is Box)
            {
                Box box = (Box)geometry;
                // Boxes are meshed with one division per side and go to the mesh builder; they are
                // not kept in any list here.
                RhGltfMeshGeometryAssetBuilder.AddGeometry(Mesh.CreateFromBox(box, 1, 1, 1), group, null);
                return true;
            }

            // Circle
            if (geometry is Circle)
            {
                Circle circle = (Circle)geometry;
                Circles.Add(circle);
                MergeBoundingBox(circle.BoundingBox);
                return true;
            }

            // Line
            if (geometry is Line)
            {
                Line line = (Line)geometry;
                // A line is stored as a two-point polyline.
                Polyline polyline = new Polyline(line.ToPolyline());
                Polylines.Add(polyline);
                MergeBoundingBox(line.BoundingBox);
                return true;
            }

            // Rectangle
            if (geometry is Rectangle3d)
            {
                Rectangle3d rectangle = (Rectangle3d)geometry;
                // The rectangle becomes a closed polyline through its corners.
                Polyline polyline = rectangle.ToPolyline();
                Polylines.Add(polyline);
                MergeBoundingBox(rectangle.BoundingBox);
                return true;
            }

            // Polyline
            if (geometry is Polyline)
            {
                Polyline polyline = (Polyline)geometry;
                Polylines.Add(polyline);
                MergeBoundingBox(polyline.BoundingBox);
                return true;
            }

            // Curve
            if (geometry is Curve)
            {
                Curve curve = (Curve)geometry;
                // The whole curve's box is merged up front, so it counts even when some segments
                // later fail to convert.
                MergeBoundingBox(curve.GetBoundingBox(false));
                Curve[] curveSegments = null;

                bool good = true;

                if (curve is PolyCurve)
                {
                    PolyCurve polyCurve = (PolyCurve)curve;
                    // Simplify works within a tolerance of 1e-4 of the curve length and an angle
                    // of 1 degree; a 200-unit curve gets a tolerance of 0.02.
                    Curve curveClone = polyCurve.Simplify(
                          CurveSimplifyOptions.All
                        , 1e-4 * polyCurve.GetLength()
                        , RhinoMath.ToRadians(1.0)
                    );
                    // A null result means the curve was not simplified, so the original is
                    // exploded from a duplicate.
                    if (curveClone == null)
                        curveSegments = polyCurve.DuplicatePolyCurve().Explode();
                    else if (curveClone is PolyCurve)
                    {
                        polyCurve = (PolyCurve)curveClone;
                        // Nesting is removed first, so Explode yields leaf segments rather than
                        // inner polycurves.
                        if (polyCurve.IsNested)
                            polyCurve.RemoveNesting();
                        curveSegments = polyCurve.Explode();
                    }
                    else
                        curveSegments = new Curve[] { curveClone };
                }

                // Input that is not a PolyCurve, or a simplification that produced a single curve,
                // is handled as one segment.
                if (curveSegments == null)
                    curveSegments = new Curve[] { curve };

                Polyline currentPolyline = new Polyline();
                bool prevCurveLinear = false;
                // Consecutive linear segments are joined into one polyline. The first contributes
                // its start and end, and each following one only its end, since its start is taken
                // as the previous end. Lines A→B, B→C, C→D give the polyline A, B, C, D.
                for (int ii = 0; ii < curveSegments.Length; ii++)
                {
                    Curve c = curveSegments[ii];
                    if (c.IsLinear())
                    {
                        if (prevCurveLinear)
                            currentPolyline.Add(c.PointAtEnd);
                        else
                        {
                            currentPolyline.Add(c.PointAtStart);
                            currentPolyline.Add(c.PointAtEnd);
                            prevCurveLinear = true;
                        }
                        continue;
                    }
                    else
                        prevCurveLinear = false;

                    // Add accumulated previous polyline to polylines
                    if (currentPolyline.Count > 1)
                    {
                        Polylines.Add(currentPolyline);
                        currentPolyline = new Polyline();
                    }

                    // if curve is a circle
                    if (c.IsCircle() && c.TryGetCircle(out Circle circle))
                    {
                        this.Circles.Add(circle);
                        continue;
                    }
                    // if curve is an arc
                    else if (c.IsArc() && c.TryGetArc(out Arc arc))
                    {
                        this.Arcs.Add(arc);
                        continue;
                    }
                    // if curve is a polyline
                    else if (c.IsPolyline() && c.TryGetPolyline(out Polyline pl))
                    {
                        this.Polylines.Add(pl);
                        continue;
                    }
                    // if curve has a NURBS form
                    else if (c.HasNurbsForm() > 0)
                    {
                        NurbsCurve nc = c.ToNurbsCurve();
                        if (nc != null)
                        {
                            this.NurbsCurves.Add(nc);
                            continue;
                        }
                    }
                    // if curve is a line
                    if (c is LineCurve lc)
                    {
                        Line l = lc.Line;
                        Polylines.Add(l.ToPolyline());
                        continue;
                    }
                    // The segment fits none of the forms and is dropped. The loop still goes on,
                    // so the method can return false after storing the other segments.
                    good = false;
                }

                // Stores a linear run that reaches the last segment.
                if (currentPolyline.Count > 1)
                    Polylines.Add(currentPolyline);

                return good;
            }

            // SubD
            if (geometry is SubD)
            {
                // SubDs are meshed with 3 as the density argument and passed to the mesh builder,
                // whose result is returned.
                Mesh mesh = Mesh.CreateFromSubD((SubD)geometry, 3);
                return RhGltfMeshGeometryAssetBuilder.AddGeometry(mesh, group, null);
            }

            Surface surface = null;
            // Brep
            if (geometry is Brep)
            {
                Brep brep = (Brep)geometry;
                MergeBoundingBox(brep.GetBoundingBox(false));
                // Works on a duplicate, so ShrinkFaces does not alter the caller's Brep.
                brep = brep.DuplicateBrep();
                brep.Faces.ShrinkFaces();

                // A single-face Brep moves on to the surface handling below only when meshing is
                // not preferred; every other Brep is meshed and returns here.
                if (brep.IsSurface && !PreferMeshingOfSurfaces)
                    surface = brep.Surfaces[0];
                else
                {
                    Mesh[] meshes = Mesh.CreateFromBrep(brep, MeshingParameters);
                    // A null meshing result counts as failure, but the box merged above stays.
                    if (meshes == null)
                        return false;

                    foreach (Mesh mesh in meshes)
                        RhGltfMeshGeometryAssetBuilder.AddGeometry(mesh, group, null);
                    
                    return true;
                }
            }

            // Surface
            // Note: Brep directly derives from Geometry and not from Surface
            if (surface == null && geometry is Surface)
                surface = (Surface)geometry;

            if (surface != null)
            {
                MergeBoundingBox(surface.GetBoundingBox(false));

                // Sphere
                if (surface.IsSphere() && surface.IsSolid && surface.TryGetSphere(out Sphere s))
                {
                    Spheres.Add(s);
                    return true;
                }

                // Cylinder
                if (surface.IsCylinder() && surface.IsSolid && surface.TryGetCylinder(out Cylinder c))
                {
                    Cylinders.Add(c);
                    return true;
                }

                // Nurbs
                NurbsSurface nurbs = null;
                // A surface that is already NURBS is stored as it is; others are converted only
                // when they report a NURBS form.
                if (surface is NurbsSurface)
                    nurbs = (NurbsSurface)surface;
                else if (surface.HasNurbsForm() > 0)
                    nurbs = surface.ToNurbsSurface();

                if (nurbs != null)
                {
                    NurbsSurfaces.Add(nurbs);
                    return true;
                }

                // As a last resort, a surface without a NURBS form is meshed through a Brep and
                // the meshes are passed on.
                Mesh[] ms = Mesh.CreateFromBrep(surface.ToBrep(), MeshingParameters);
                if (ms == null)
                    return false;

                foreach (Mesh mesh in ms)
                    RhGltfMeshGeometryAssetBuilder.AddGeometry(mesh, group, null);

                return true;
            }

            // Types that are not handled return false without touching any state.
            return false;
        }

        /// <summary>
        /// Create a asset from the contained geometry
        /// </summary>
        /// <returns>An asset instance representing this component</returns>
        public IAssetGeometry CreateAsset()
        {
            // NURBS curves are passed to the Bezier curve factory as they are; every other list is
            // converted element by element and may be empty.
            var sdgtfPolylines = Polylines.Select(o => RhSdgtfComponentFactory.SdgtfPolyline(o)).ToList();
            var sdgtfCurves = NurbsCurves.Select(o => RhSdgtfComponentFactory.SdgtfBezierCurve(o)).ToList();
            var sdgtfPointLists = new List<ISdgtfPointArray>();
            // All points go into a single point array, created only when there is at least one
            // point.
            if (Points.Count > 0)
                sdgtfPointLists.Add(RhSdgtfComponentFactory.SdgtfPointArray(Points));
            var sdgtfPatches = NurbsSurfaces.Select(o => RhSdgtfComponentFactory.SdgtfSurfacePatch(o)).ToList();
            var sdgtfSpheres = Spheres.Select(o => RhSdgtfComponentFactory.SdgtfSphere(o)).ToList();
            var sdgtfCylinders = Cylinders.Select(o => RhSdgtfComponentFactory.SdgtfCylinder(o)).ToList();
            var sdgtfCircles = Circles.Select(o => RhSdgtfComponentFactory.SdgtfCircle(o)).ToList();
            var sdgtfArcs = Arcs.Select(o => RhSdgtfComponentFactory.SdgtfArc(o)).ToList();
            ISdgtfBuffer buffer = SdgtfComponentFactory.SdgtfBuffer();
            var sdgtfAsset = SdgtfComponentFactory.SdgtfAsset(
                buffer,
                sdgtfPolylines, sdgtfCurves, sdgtfPointLists, sdgtfPatches,
                SdgtfComponentFactory.SdgtfSphereList(sdgtfSpheres),
                SdgtfComponentFactory.SdgtfCylinderList(sdgtfCylinders),
                SdgtfComponentFactory.SdgtfCircleList(sdgtfCircles),
                SdgtfComponentFactory.SdgtfArcList(sdgtfArcs));

            // The content type comes from the glb extension alone, with no explicit media type.
            var assetGeom = AssetFactory.CreateAssetGeometry(
                sdgtfAsset.CreateBinarySdgtf(),
                BoundingBox,
                AssetUtilities.ContentTypeFromFileName("glb"),
                "glb");

            AssetFactory.Release(assetGeom);

            return assetGeom;
        }

        /// <summary>
        /// Polylines
        /// </summary>
        private List<Polyline> Polylines { get; set; }

        /// <summary>
        /// NurbsCurves
        /// </summary>
        private List<NurbsCurve> NurbsCurves { get; set; }

        /// <summary>
        /// Points
        /// </summary>
        private List<Point3d> Points { get; set; }

        /// <summary>
        /// NurbsSurfaces
        /// </summary>
        private List<NurbsSurface> NurbsSurfaces { get; set; }

        /// <summary>
        /// Spheres
        /// </summary>
        private List<Sphere> Spheres { get; set; }

        /// <summary>
        /// Cylinders
        /// </summary>
        private List<Cylinder> Cylinders { get; set; }

        /// <summary>
        /// Circles
        /// </summary>
        private List<Circle> Circles { get; set; }

        /// <summary>
        /// Arcs
        /// </summary>
        private List<Arc> Arcs { get; set; }


        /// <summary>
        /// Counts only the eight lists; meshes passed to the mesh builder are not reflected here.
        /// </summary>
        public bool HasGeometry => Polylines.Count > 0
            || NurbsCurves.Count > 0
            || Points.Count > 0
            || NurbsSurfaces.Count > 0
            || Spheres.Count > 0
            || Cylinders.Count > 0
            || Circles.Count > 0
            || Arcs.Count > 0;

        /// <summary>
        /// Accepts the same types AddGeometry handles, and Mesh is not among them. AddGeometry can
        /// still return false for an accepted Curve, Brep or Surface that fails to convert.
        /// </summary>
        public bool IsSupportedGeometry(object geometry)
        {
            // Points
            if (geometry is Point)
                return true;

            // Points 3d
            if (geometry is Point3d)
                return true;

            // Point clouds
            if (geometry is PointCloud)
                return true;

            // Arcs
            if (geometry is Arc)
                return true;

            // Box
            if (geometry is Box)
                return true;

            // Circle
            if (geometry is Circle)
                return true;

            // Line
            if (geometry is Line)
                return true;

            // Rectangle
            if (geometry is Rectangle3d)
                return true;

            // Polylines
            if (geometry is Polyline)
                return true;

            // Curves
            if (geometry is Curve)
                return true;

            // Surfaces
            if (geometry is Surface)
                return true;

            // Breps
            if (geometry is Brep)
                return true;

            // SubD
            if (geometry is SubD)
                return true;

            return false;
        }

        /// <summary>
        /// The current mesh parameters.
        /// </summary>
        private MeshingParameters MeshingParameters;
    }
}
