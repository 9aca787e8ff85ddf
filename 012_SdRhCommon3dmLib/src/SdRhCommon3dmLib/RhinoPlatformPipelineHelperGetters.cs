/*
 * Provides filters that turn a picked object's geometry into the kind of object wanted, and
 * getters that build values from picked points. A filter returns false, with a null out value, to
 * reject a pick. Every getter except the polyline one calls GetPoints with one prompt per point.
 * On anything but Success, GetPoints returns null and the getter returns the type's default; the
 * Rhino result goes out either way. The polyline getter loops on its own point getter and decides
 * its result from the number of points.
 */
using System.Collections.Generic;
using IxvoNia;

namespace SdRhCommon3dmLib
{
    /// <summary>
    /// The object filters for picking and the getters that draw new values with picked points.
    /// </summary>
    public partial class RhinoPlatformPipelineHelper
    {
        private bool FilterBrep(Rhino.DocObjects.RhinoObject rhObject,
            Rhino.Geometry.GeometryBase geometry, Rhino.Geometry.ComponentIndex componentIndex, out object obj)
        {
            obj = null;

            // A Brep is passed through unchanged, while a Surface is wrapped into a Brep. Anything
            // else is rejected.
            if (geometry is Rhino.Geometry.Brep brep)
                obj = brep;
            else if (geometry is Rhino.Geometry.Surface surface)
                obj = surface.ToBrep();

            return obj != null;
        }

        private bool FilterMesh(Rhino.DocObjects.RhinoObject rhObject,
            Rhino.Geometry.GeometryBase geometry, Rhino.Geometry.ComponentIndex componentIndex, out object obj)
        {
            // The as-cast leaves null for anything that is not a Mesh, so the filter rejects it.
            obj = geometry as Rhino.Geometry.Mesh;
            return obj != null;
        }

        private bool FilterSurface(Rhino.DocObjects.RhinoObject rhObject,
            Rhino.Geometry.GeometryBase geometry, Rhino.Geometry.ComponentIndex componentIndex, out object obj)
        {
            obj = null;

            if (geometry is Rhino.Geometry.Surface surface)
                obj = surface;
            else if (geometry is Rhino.Geometry.Brep brep && brep.IsSurface)
                obj = brep.Faces[0].DuplicateSurface();

            return obj != null;
        }

        /// <summary>
        /// Picks one point per prompt; the result is that of the last pick.
        /// </summary>
        private Rhino.Geometry.Point3d[] GetPoints(out Rhino.Commands.Result resultRhino, params string[] prompts)
        {
            var points = new List<Rhino.Geometry.Point3d>();
            resultRhino = Rhino.Commands.Result.Nothing;
            // Points are picked in prompt order. The first result that is not Success stops the
            // loop and returns null, with that result left in resultRhino. An empty prompt list
            // returns an empty array with result Nothing.
            foreach (var prompt in prompts)
            {
                var gp = new Rhino.Input.Custom.GetPoint();
                gp.SetCommandPrompt(prompt);
                gp.Get();
                resultRhino = gp.CommandResult();
                if (resultRhino != Rhino.Commands.Result.Success)
                    return null;
                points.Add(gp.Point());
            }

            return points.ToArray();
        }

        private Rhino.Geometry.Box GetBox(out Rhino.Commands.Result resultRhino)
        {
            var p = GetPoints(out resultRhino, "First corner of box", "Opposite corner of base", "Height of box");
            // The box is the world-aligned bounding box of all three picks. For example, (0,0,0),
            // (2,3,0) and (2,3,5) give X 0..2, Y 0..3, Z 0..5. The third point's X and Y can widen
            // the base too.
            return p == null ? default : new Rhino.Geometry.Box(new Rhino.Geometry.BoundingBox(p));
        }

        private Rhino.Geometry.Plane GetOnePlane(out Rhino.Commands.Result resultRhino)
        {
            var p = GetPoints(out resultRhino, "Origin of plane", "Point on X axis", "Point in plane");
            // The second and third picks become direction vectors from the origin. For example,
            // (0,0,0), (1,0,0) and (0,1,0) give the world XY plane.
            return p == null ? default : new Rhino.Geometry.Plane(p[0], p[1] - p[0], p[2] - p[0]);
        }

        private Rhino.Geometry.Rectangle3d GetOneRectangle(out Rhino.Commands.Result resultRhino)
        {
            var p = GetPoints(out resultRhino, "First corner of rectangle", "Other corner of rectangle");
            // The rectangle always lies in world XY, so the picks' Z values are ignored. Corners
            // (5,1) and (2,4) give an X interval of 5..2, kept in pick order.
            return p == null ? default : new Rhino.Geometry.Rectangle3d(Rhino.Geometry.Plane.WorldXY,
                new Rhino.Geometry.Interval(p[0].X, p[1].X), new Rhino.Geometry.Interval(p[0].Y, p[1].Y));
        }

        private Rhino.Geometry.Circle GetOneCircle(out Rhino.Commands.Result resultRhino)
        {
            var p = GetPoints(out resultRhino, "Center of circle", "Point on circle");
            // The radius is the 3D distance between the picks, and the circle lies parallel to
            // world XY at the centre.
            return p == null ? default : new Rhino.Geometry.Circle(p[0], p[0].DistanceTo(p[1]));
        }

        private Rhino.Geometry.Line GetOneLine(out Rhino.Commands.Result resultRhino)
        {
            var p = GetPoints(out resultRhino, "Start of line", "End of line");
            return p == null ? default : new Rhino.Geometry.Line(p[0], p[1]);
        }

        private Rhino.Geometry.Vector3d GetOneVector(out Rhino.Commands.Result resultRhino)
        {
            var p = GetPoints(out resultRhino, "Base point of vector", "Tip of vector");
            // Only the difference is kept, so the base point's position is lost; (1,1,0) to
            // (3,1,0) gives (2,0,0).
            return p == null ? default : p[1] - p[0];
        }

        private Rhino.Geometry.Polyline GetOnePolyline(out Rhino.Commands.Result resultRhino)
        {
            var gp = new SdGetPoints(true);
            gp.SetCommandPrompt("Pick polyline points, Enter when done");
            // Points are collected until a Get returns anything but a point, such as Enter or
            // cancel.
            while (gp.Get() == Rhino.Input.GetResult.Point)
                gp.Points.Add(gp.Point());

            // Cancel wins; otherwise at least two points mean Success, and zero or one mean
            // Nothing.
            if (gp.CommandResult() == Rhino.Commands.Result.Cancel)
                resultRhino = Rhino.Commands.Result.Cancel;
            else
                resultRhino = gp.Points.Count > 1 ? Rhino.Commands.Result.Success : Rhino.Commands.Result.Nothing;
            // Unlike the other getters, a polyline is returned even when the result is not
            // Success.
            return new Rhino.Geometry.Polyline(gp.Points);
        }

        private partial class GenericGetObjectGeometryFilter
        {
            private readonly TryCastRhinoObjectDelegate caster;
        }
    }
}
