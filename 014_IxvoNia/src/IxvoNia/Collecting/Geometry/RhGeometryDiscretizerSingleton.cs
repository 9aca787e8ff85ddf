using Rhino.Geometry;
using System.Collections.Generic;
using Rhino.Geometry.Collections;

namespace ElviDex.Common.Rhino.Geometry
{
  /// <summary>
  /// The default implementation of the <see cref="IRhGeometryDiscretizer"/> interface.
  /// </summary>
  public class RhGeometryDiscretizerSingleton : IRhGeometryDiscretizer
  {
    /// <summary>
    /// The <see cref="MeshingParameters"/> used for converting a <see cref="Brep"/>
    /// or a <see cref="Surface"/> into a <see cref="Mesh"/>.
    /// 
    /// By default, <see cref="MeshingParameters.FastRenderMesh"/> with 
    /// <see cref="MeshingParameters.SimplePlanes"/> enabled are being used.
    /// </summary>
    private MeshingParameters MeshingParameters;

    /// <summary>
    /// Factor for simplifying curves before converting them into a polyline. The change in direction
    /// between adjacent points on the polyline must be greater than this number of radians to split.
    /// The units are in radians. The default tolerance is 5 degrees (.08726646259971647) or 10 degrees
    /// at corner regions. Use 0 to disable curve simplification.
    /// </summary>
    private double CurveSimplificationAngleTolerance = 0.08726646259971647;

    /// <summary>
    /// Factor for simplifying curves before converting them into a polyline. If you want tight
    /// fitting set this value to 0. Otherwise, this is the distance tolerance relative to the curve
    /// length at which test points are placed. The default value is 0.0001. Use 0 to disable curve
    /// simplification.
    /// </summary>
    private double CurveSimplificationLengthToDistanceToleranceFactor = 0.0001;

    public RhGeometryDiscretizerSingleton()
    {
      this.MeshingParameters = MeshingParameters.FastRenderMesh;
      this.MeshingParameters.SimplePlanes = true;
    }

    /// <summary>
    /// Tries to convert a geometry into a point.
    /// </summary>
    /// <param name="geometry">Geometry to be converted</param>
    /// <param name="point">Output point, if the conversion was successful</param>
    /// <returns><c>true</c> if the conversion was successful, otherwise <c>false</c></returns>
    public bool TryConvertToPoint(object geometry, out Point3d point)
    {
      point = Point3d.Unset;

      if (geometry is Point3d)
      {
        {
          point = (Point3d)geometry;
          return true;
        }
      }

      if (geometry is Point)
      {
        point = ((Point)geometry).Location;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Tries to convert a geometry into a polyline.
    /// </summary>
    /// <param name="geometry">Geometry to be converted</param>
    /// <param name="polyline">Output polyline, if the conversion was successful</param>
    /// <returns><c>true</c> if the conversion was successful, otherwise <c>false</c></returns>
    public bool TryConvertToPolyline(object geometry, out Polyline polyline)
    {
      polyline = null;

      if (geometry is Polyline)
      {
        polyline = (Polyline)geometry;
        return true;
      }

      if (geometry is PolylineCurve)
      {
        polyline = ((PolylineCurve)geometry).ToPolyline();
        return true;
      }

      if (geometry is Line line)
      {
        polyline = new Polyline(new List<Point3d>() { line.From, line.To });
        return true;
      }

      if (geometry is Rectangle3d rect)
      {
        polyline = rect.ToPolyline();
        return true;
      }

      Curve curve = null;
      if (geometry is Arc arc)
      {
        curve = arc.ToNurbsCurve();
      }
      else if (geometry is Circle circle)
      {
        curve = circle.ToNurbsCurve();
      }
      else
      {
        curve = geometry as Curve;
      }

      if (curve != null)
      {
        double length = curve.GetLength(0.1);

        // convert a PolyCurve to a Curve if possible
        if (curve is PolyCurve polyCurve)
        {
          if (polyCurve.IsNested)
            polyCurve.RemoveNesting();
          Curve tempCurve = polyCurve.Simplify(
            CurveSimplifyOptions.All,
            length * CurveSimplificationLengthToDistanceToleranceFactor,
            CurveSimplificationAngleTolerance);
          if (tempCurve != null)
            curve = tempCurve;
        }

        PolylineCurve pl = curve.ToPolyline(
          1,
          CurveSimplificationAngleTolerance,
          0.001 * length,
          0.1 * length);

        if (pl != null)
        {
          polyline = pl.ToPolyline();
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Tries to convert a geometry into a mesh.
    /// </summary>
    /// <param name="geometry">Geometry to be converted</param>
    /// <param name="mesh">Output mesh, if the conversion was successful</param>
    /// <returns><c>true</c> if the conversion was successful, otherwise <c>false</c></returns>
    public bool TryConvertToMesh(object geometry, out Mesh mesh)
    {
      mesh = null;

      if (geometry is Mesh)
      {
        mesh = (Mesh)geometry;
        return true;
      }

      if (geometry is Box)
      {
        mesh = Mesh.CreateFromBox((Box)geometry, 1, 1, 1);
        return mesh != null;
      }

      if (geometry is Brep)
      {
        mesh = CreateRenderMeshFromBrep((Brep)geometry);
        return mesh != null;
      }

      if (geometry is Surface)
      {
        mesh = CreateRenderMeshFromBrep(((Surface)geometry).ToBrep());
        return mesh != null;
      }

      if (geometry is SubD)
      {
        mesh = Mesh.CreateFromSubD((SubD)geometry, SubdDisplayDensity);
        return mesh != null;
      }

      return false;
    }

    /// <summary>
    /// '-1' means adaptive - display density varies. An SubD cage at display density -1
    /// produces a SubD mesh at display density 0.
    /// </summary>
    private int SubdDisplayDensity => 3;

    /// <summary>
    /// Creates a mesh from a given Brep. Issues in the meshing process:
    /// 
    /// Always creates an array of meshes -
    /// see https://discourse.mcneel.com/t/brep-createmesh-memory-leak/162475/7
    /// and https://mcneel.myjetbrains.com/youtrack/issue/RH-53598/brep.CreateMesh-memory-leak
    /// </summary>
    private Mesh CreateRenderMeshFromBrep(Brep brep)
    {
      if (brep == null)
        return null;

      Mesh[] meshes = Mesh.CreateFromBrep(brep, this.MeshingParameters);
      if (meshes == null)
        return null;

      Mesh mesh = meshes.Length > 0 ? meshes[0] : new Mesh();

      if (meshes.Length > 1)
      {
        for (int i = 1, count = meshes.Length; i < count; i++)
        {
          mesh.Append(meshes[i]);
        }
      }

      return mesh;
    }

    /// <summary>
    /// Checks if <paramref name="geometry"/> can be converted to a mesh.
    /// </summary>
    /// <param name="geometry">Geometry to be checked</param>
    /// <returns><c>true</c> if it can be converted to a Mesh, otherwise <c>false</c></returns>
    public bool CanBeConvertedToMesh(object geometry)
    {
      if (geometry is Mesh)
        return true;

      if (geometry is Box)
        return true;

      if (geometry is Brep)
        return true;

      if (geometry is Surface)
        return true;

      if (geometry is SubD)
        return true;

      return false;
    }

    /// <summary>
    /// Checks if <paramref name="geometry"/> can be converted to a polyline.
    /// </summary>
    /// <param name="geometry">Geometry to be checked</param>
    /// <returns><c>true</c> if it can be converted to a polyline, otherwise <c>false</c></returns>
    public bool CanBeConvertedToPolyline(object geometry)
    {
      if (geometry is Polyline)
        return true;

      if (geometry is PolylineCurve)
        return true;

      if (geometry is Line)
        return true;

      if (geometry is Rectangle3d)
        return true;

      if (geometry is Arc)
        return true;

      if (geometry is Circle)
        return true;

      if (geometry is Curve)
        return true;

      return false;
    }

    /// <summary>
    /// Checks if <paramref name="geometry"/> can be converted to a point.
    /// </summary>
    /// <param name="geometry">Geometry to be checked</param>
    /// <returns><c>true</c> if it can be converted to a point, otherwise <c>false</c></returns>
    public bool CanBeConvertedToPoint(object geometry)
    {
      if (geometry is Point3d)
        return true;

      if (geometry is Point)
        return true;

      return false;
    }
  }
}
