/*
 * Builds a Rhino ArchivableDictionary from a user-editable set of input parameters, keyed by each
 * input's nickname, and sends it out through a single output. The solver loop unwraps each input's
 * Grasshopper wrapper by reflection on its Value property. It then matches the runtime type
 * against a fixed list of types the dictionary can store, converting several analytic shapes to
 * curves, breps or surfaces before storing them. Inputs can be added and removed on the input side
 * only. Each input present when the component is placed in a document triggers a re-solve when it
 * changes.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;
using System;
using System.Drawing;
using System.Windows.Forms;

using Rhino.Collections;
using Rhino.Display;

namespace DalraDor
{
  public abstract partial class ElviDexPropertiesComponentBase : GH_Component, IGH_VariableParameterComponent
  {
    /// <summary>
    /// Derived components supply the name, nickname and description, while the category and
    /// subcategory are fixed here, so every subclass lands in the same place in the ribbon.
    /// </summary>
    public ElviDexPropertiesComponentBase(string name, string nickname, string description) : base(name, nickname, description, "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BOutputs")
    { }

    public override void AddedToDocument(GH_Document document)
    {
      // The base registration runs first, so the component belongs to the document before any
      // handlers are attached.
      base.AddedToDocument(document);

      // Register the ObjectChange event for all the input parameters,
      // so that every time a parameter is changed,
      // this component expires.
      foreach (IGH_Param param in Params.Input)
      {
        // Only the inputs present at this moment are subscribed, and the handler keeps no state,
        // so any change to one of them simply expires the component.
        param.ObjectChanged += (sender, e) =>
        {
          // Invoke runs the expiry on the main application window's thread, so a change event
          // raised from another thread still expires the solution on the UI thread.
          RhinoApp.MainApplicationWindow.Invoke(new Action(() =>
          {
            // Passing true asks the document to recompute after marking the result stale, so the
            // dictionary is rebuilt with the changed parameter.
            ExpireSolution(true);
          }));
        };
      }
    }

    /// <summary>
    /// No fixed inputs are registered; every input comes through the variable-parameter interface
    /// below, so a freshly placed component outputs an empty dictionary.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    { }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      // Item access gives one dictionary per solve iteration.
      pManager.AddGenericParameter("Object properties", "P", "The object properties as an archivable dictionary.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // A new dictionary is built on each solve, so nothing from an earlier solve carries over.
      var properties = new ArchivableDictionary();

      // Process inputs
      for (int i_param = 0; i_param < Params.Input.Count; i_param++)
      {
        // Get the NickName, i.e. the name of this property in the dict
        var name = Params.Input[i_param].NickName;
        // An input with a null or empty nickname has no key and is skipped entirely, even when it
        // carries data.
        if (name is null || name.Length <= 0) continue;

        object obj = null;
        // Reading into a plain object leaves the Grasshopper wrapper around the value, for example
        // a GH_Number rather than a double.
        DA.GetData(i_param, ref obj);
        if (obj is null) continue;

        // Reading the public property named Value by reflection lets one call handle every wrapper
        // type; for example, a GH_Integer holding 5 yields a boxed int 5.
        var data = obj.GetType().GetProperty("Value").GetValue(obj, null);

        // Depending on the input data type put it into the ArchivableDictionary
        if (data is ArchivableDictionary)
        {
          // A nested dictionary is stored under the nickname, which lets properties be grouped
          // hierarchically.
          var tmp = (ArchivableDictionary)data;
          // Set returns false when the dictionary refuses the entry; the failure becomes an error
          // message on the component, but the loop continues with the next input.
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding ArchivableDictionary {name} failed");
        }
        else if (data is bool)
        {
          var tmp = (bool)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding bool {name} failed");
        }
        else if (data is BoundingBox)
        {
          var tmp = (BoundingBox)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding BoundingBox {name} failed");
        }
        else if (data is byte)
        {
          var tmp = (byte)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding byte {name} failed");
        }
        else if (data is System.Drawing.Color)
        {
          var tmp = (System.Drawing.Color)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding System.Drawing.Color {name} failed");
        }
        else if (data is double)
        {
          var tmp = (double)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding double {name} failed");
        }
        else if (data is float)
        {
          var tmp = (float)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding float {name} failed");
        }
        else if (data is GeometryBase)
        {
          // Curves, breps, meshes and other geometry objects are caught here, before the fallback
          // branch is reached.
          var tmp = (GeometryBase)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding GeometryBase {name} failed");
        }
        else if (data is Guid)
        {
          var tmp = (Guid)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding Guid {name} failed");
        }
        else if (data is int)
        {
          // Type tests on a boxed value match its exact type only, so a boxed int 5 lands here
          // rather than in the double branch and stays an integer in the dictionary.
          var tmp = (int)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding int {name} failed");
        }
        else if (data is Interval)
        {
          var tmp = (Interval)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding Interval {name} failed");
        }
        else if (data is Line)
        {
          var tmp = (Line)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding Line {name} failed");
        }
        else if (data is long)
        {
          var tmp = (long)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding long {name} failed");
        }
        else if (data is MeshingParameters)
        {
          var tmp = (MeshingParameters)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding MeshingParameters {name} failed");
        }
        else if (data is Plane)
        {
          var tmp = (Plane)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding Plane {name} failed");
        }
        else if (data is Point2d)
        {
          var tmp = (Point2d)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding Point2d {name} failed");
        }
        else if (data is Point3d)
        {
          var tmp = (Point3d)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding Point3d {name} failed");
        }
        else if (data is Point3f)
        {
          var tmp = (Point3f)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding Point3f {name} failed");
        }
        else if (data is Point4d)
        {
          var tmp = (Point4d)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding Point4d {name} failed");
        }
        else if (data is PointF)
        {
          var tmp = (PointF)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding PointF {name} failed");
        }
        else if (data is Ray3d)
        {
          var tmp = (Ray3d)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding Ray3d {name} failed");
        }
        else if (data is Rectangle)
        {
          // This Rectangle is the System.Drawing one, as its error message states; Rectangle3d is
          // handled as geometry in the fallback below.
          var tmp = (Rectangle)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding System.Drawing.Rectangle {name} failed");
        }
        else if (data is RectangleF)
        {
          var tmp = (RectangleF)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding System.Drawing.RectangleF {name} failed");
        }
        else if (data is sbyte)
        {
          var tmp = (sbyte)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding sbyte {name} failed");
        }
        else if (data is short)
        {
          var tmp = (short)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding short {name} failed");
        }
        else if (data is Size)
        {
          var tmp = (Size)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding Size {name} failed");
        }
        else if (data is SizeF)
        {
          var tmp = (SizeF)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding SizeF {name} failed");
        }
        else if (data is string)
        {
          var tmp = (string)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding string {name} failed");
        }
        else if (data is Font)
        {
          // A Font is stored directly, like the other System.Drawing values above.
          var tmp = (Font)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding Font {name} failed");
        }
        else if (data is System.Drawing.Point)
        {
          var tmp = (System.Drawing.Point)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding System.Drawing.Point {name} failed");
        }
        else if (data is Transform)
        {
          // A Transform is stored as a matrix value, not applied to anything.
          var tmp = (Transform)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding Transform {name} failed");
        }
        else if (data is uint)
        {
          var tmp = (uint)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding uint {name} failed");
        }
        else if (data is ushort)
        {
          var tmp = (ushort)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding ushort {name} failed");
        }
        else if (data is Vector2d)
        {
          var tmp = (Vector2d)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding Vector2d {name} failed");
        }
        else if (data is Vector3d)
        {
          var tmp = (Vector3d)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding Vector3d {name} failed");
        }
        else if (data is Vector3f)
        {
          var tmp = (Vector3f)data;
          var suc = properties.Set(name, tmp);
          if (!suc) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Adding Vector3f {name} failed");
        }
        else
        {
          // Anything not matched above reaches this fallback, which turns analytic shape structs
          // into geometry objects so the dictionary can store them.
          GeometryBase geo = null;
          // Arcs, Bezier curves, circles, ellipses and 3D rectangles become NURBS curves; boxes,
          // spheres, cones and cylinders become breps, with the cone and cylinder calls passing
          // true so their ends are capped; a torus becomes a NURBS surface.
          if (data is Arc) geo = ((Arc)data).ToNurbsCurve();
          else if (data is BezierCurve) geo = ((BezierCurve)data).ToNurbsCurve();
          else if (data is Box) geo = ((Box)data).ToBrep();
          else if (data is Circle) geo = ((Circle)data).ToNurbsCurve();
          else if (data is Cone) geo = ((Cone)data).ToBrep(true);
          else if (data is Cylinder) geo = ((Cylinder)data).ToBrep(true, true);
          else if (data is Ellipse) geo = ((Ellipse)data).ToNurbsCurve();
          else if (data is Rectangle3d) geo = ((Rectangle3d)data).ToNurbsCurve();
          else if (data is Sphere) geo = ((Sphere)data).ToBrep();
          else if (data is Torus) geo = ((Torus)data).ToNurbsSurface();
          else geo = data as GeometryBase;

          // A value matching none of the shapes leaves geo null and is dropped without any runtime
          // message, so an unsupported input type simply does not appear in the output.
          if (!(geo is null)) properties.Set(name, geo);
        }
      }

      // Output the solved properties
      DA.SetData(0, properties);
    }

    #region IGH_VariableParameterComponent
    /// <summary>
    /// Only inputs may be inserted; the single dictionary output stays fixed at index 0, which
    /// SolveInstance relies on.
    /// </summary>
    public bool CanInsertParameter(GH_ParameterSide side, int index)
    {
      return side == GH_ParameterSide.Input;
    }

    /// <summary>
    /// Inputs may be removed; the output cannot be, for the same reason as above.
    /// </summary>
    public bool CanRemoveParameter(GH_ParameterSide side, int index)
    {
      return side == GH_ParameterSide.Input;
    }

    public bool DestroyParameter(GH_ParameterSide side, int index)
    {
      // Returning true on the input side lets Grasshopper delete the parameter, so its key is
      // absent once the component solves again.
      return side == GH_ParameterSide.Input;
    }

    /// <summary>
    /// Nothing is renamed or re-typed after an insertion or removal, so the nickname the user gives
    /// each input is exactly the key it writes.
    /// </summary>
    public void VariableParameterMaintenance()
    { }
    #endregion IGH_VariableParameterComponent
  }
}
