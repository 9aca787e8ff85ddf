/*
 * Gathers the user-added inputs of an abstract Grasshopper component into one ArchivableDictionary
 * output, keyed by each input's nickname. Inputs can be created and removed only on the input
 * side. Each new input is a generic optional item named by the next free letter. SolveInstance
 * unwraps each input's Value property by reflection and stores it with the matching Set overload,
 * first turning common Rhino shapes into NURBS curves, surfaces or Breps. Every input re-solves
 * the component when the input object changes, so renaming a key updates the output.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using ElviDex.Public.Grasshopper.Parameters;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace DalraDor
{
    public abstract class ElviDexPropertiesComponentBaseObsolete : GH_Component, IGH_VariableParameterComponent
    {
        /// <summary>
        /// Category is fixed to ElviDex and the subcategory string is fixed here, so subclasses
        /// choose only the name, nickname and description.
        /// </summary>
        public ElviDexPropertiesComponentBaseObsolete(string name, string nickname, string description) : base(name, nickname, description, "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BOutputs")
        {
        }

        /// <summary>
        /// Inputs that already exist when the component is added to a document get the same change
        /// handler that CreateParameter attaches to new inputs; without it, renaming such an input
        /// would not re-run the solution.
        /// </summary>
        public override void AddedToDocument(GH_Document document)
        {
            base.AddedToDocument(document);

            foreach (IGH_Param input in Params.Input)
            {
                input.ObjectChanged += (sender, e) => {
                    // The expiry is marshalled to the Rhino UI thread; passing true also schedules
                    // a new solve, which rebuilds the dictionary with the changed nickname as its
                    // key.
                    RhinoApp.InvokeOnUiThread(() => {
                        ExpireSolution(true);
                    });
                };
            }
        }

        /// <summary>
        /// No fixed inputs are registered; every input comes from CreateParameter when one is
        /// added.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // The single output sits at index 0, which SolveInstance writes directly.
            pManager.AddGenericParameter("Object properties", "P", "The object properties as an archivable dictionary.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A fresh dictionary is built on every solve, so keys from removed or renamed inputs
            // do not carry over.
            ArchivableDictionary dict = new ArchivableDictionary();

            for (int i = 0; i < Params.Input.Count; i++)
            {
                string name = Params.Input[i].NickName;
                // The nickname is the dictionary key, so inputs with a null or empty nickname are
                // skipped, as are inputs whose data comes back null.
                if (name != null && name.Length > 0)
                {
                    object obj = null;
                    DA.GetData(i, ref obj);
                    if (obj != null)
                    {
                        // Grasshopper wraps data in goo objects, and reading the Value property by
                        // reflection unwraps any goo type without a cast. For a number input
                        // carrying 2.5 under nickname A, value is a boxed double and the double
                        // branch stores A = 2.5.
                        object value = obj.GetType().GetProperty("Value").GetValue(obj, null);
                        // Each branch tests the runtime type and calls the Set overload for that
                        // type. A false return from Set is reported as a warning naming the type
                        // and key, and the loop goes on with the next input.
                        if (value is ArchivableDictionary)
                        {
                            if (!dict.Set(name, (ArchivableDictionary)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding ArchivableDictionary {name} failed");
                        }
                        else if (value is bool)
                        {
                            if (!dict.Set(name, (bool)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding bool {name} failed");
                        }
                        else if (value is BoundingBox)
                        {
                            if (!dict.Set(name, (BoundingBox)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding BoundingBox {name} failed");
                        }
                        else if (value is byte)
                        {
                            if (!dict.Set(name, (byte)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding byte {name} failed");
                        }
                        else if (value is Color)
                        {
                            if (!dict.Set(name, (Color)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding System.Drawing.Color {name} failed");
                        }
                        else if (value is double)
                        {
                            if (!dict.Set(name, (double)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding double {name} failed");
                        }
                        else if (value is float)
                        {
                            if (!dict.Set(name, (float)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding float {name} failed");
                        }
                        else if (value is GeometryBase)
                        {
                            if (!dict.Set(name, (GeometryBase)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding GeometryBase {name} failed");
                        }
                        else if (value is Guid)
                        {
                            if (!dict.Set(name, (Guid)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding Guid {name} failed");
                        }
                        else if (value is int)
                        {
                            if (!dict.Set(name, (int)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding int {name} failed");
                        }
                        else if (value is Interval)
                        {
                            if (!dict.Set(name, (Interval)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding Interval {name} failed");
                        }
                        else if (value is Line)
                        {
                            if (!dict.Set(name, (Line)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding Line {name} failed");
                        }
                        else if (value is long)
                        {
                            if (!dict.Set(name, (long)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding long {name} failed");
                        }
                        else if (value is MeshingParameters)
                        {
                            if (!dict.Set(name, (MeshingParameters)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding MeshingParameters {name} failed");
                        }
                        else if (value is Plane)
                        {
                            if (!dict.Set(name, (Plane)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding Plane {name} failed");
                        }
                        else if (value is Point2d)
                        {
                            if (!dict.Set(name, (Point2d)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding Point2d {name} failed");
                        }
                        else if (value is Point3d)
                        {
                            if (!dict.Set(name, (Point3d)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding Point3d {name} failed");
                        }
                        else if (value is Point3f)
                        {
                            if (!dict.Set(name, (Point3f)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding Point3f {name} failed");
                        }
                        else if (value is Point4d)
                        {
                            if (!dict.Set(name, (Point4d)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding Point4d {name} failed");
                        }
                        else if (value is PointF)
                        {
                            if (!dict.Set(name, (PointF)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding PointF {name} failed");
                        }
                        else if (value is Ray3d)
                        {
                            if (!dict.Set(name, (Ray3d)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding Ray3d {name} failed");
                        }
                        else if (value is Rectangle)
                        {
                            if (!dict.Set(name, (Rectangle)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding System.Drawing.Rectangle {name} failed");
                        }
                        else if (value is RectangleF)
                        {
                            if (!dict.Set(name, (RectangleF)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding System.Drawing.RectangleF {name} failed");
                        }
                        else if (value is sbyte)
                        {
                            if (!dict.Set(name, (sbyte)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding sbyte {name} failed");
                        }
                        else if (value is short)
                        {
                            if (!dict.Set(name, (short)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding short {name} failed");
                        }
                        else if (value is Size)
                        {
                            if (!dict.Set(name, (Size)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding Size {name} failed");
                        }
                        else if (value is SizeF)
                        {
                            if (!dict.Set(name, (SizeF)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding SizeF {name} failed");
                        }
                        else if (value is string)
                        {
                            if (!dict.Set(name, (string)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding string {name} failed");
                        }
                        else if (value is Font)
                        {
                            if (!dict.Set(name, (Font)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding Font {name} failed");
                        }
                        else if (value is System.Drawing.Point)
                        {
                            if (!dict.Set(name, (System.Drawing.Point)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding System.Drawing.Point {name} failed");
                        }
                        else if (value is Transform)
                        {
                            if (!dict.Set(name, (Transform)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding Transform {name} failed");
                        }
                        else if (value is uint)
                        {
                            if (!dict.Set(name, (uint)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding uint {name} failed");
                        }
                        else if (value is ushort)
                        {
                            if (!dict.Set(name, (ushort)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding ushort {name} failed");
                        }
                        else if (value is Vector2d)
                        {
                            if (!dict.Set(name, (Vector2d)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding Vector2d {name} failed");
                        }
                        else if (value is Vector3d)
                        {
                            if (!dict.Set(name, (Vector3d)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding Vector3d {name} failed");
                        }
                        else if (value is Vector3f)
                        {
                            if (!dict.Set(name, (Vector3f)value))
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Adding Vector3f {name} failed");
                        }
                        else
                        {
                            // Values of no listed type reach here. Rhino shape structs without a
                            // Set overload are converted to geometry first: a Circle becomes a
                            // NURBS curve and a Box becomes a Brep, stored under the same key. Any
                            // other type, or a conversion returning null, leaves geoBase null, and
                            // the input is dropped without a message.
                            GeometryBase geoBase = null;
                            if (value is Arc)
                            {
                                geoBase = ((Arc)value).ToNurbsCurve();
                            }
                            else if (value is BezierCurve)
                            {
                                geoBase = ((BezierCurve)value).ToNurbsCurve();
                            }
                            else if (value is Box)
                            {
                                geoBase = ((Box)value).ToBrep();
                            }
                            else if (value is Circle)
                            {
                                geoBase = ((Circle)value).ToNurbsCurve();
                            }
                            else if (value is Cone)
                            {
                                // The flag caps the cone's base, so the Brep is closed.
                                geoBase = ((Cone)value).ToBrep(true);
                            }
                            else if (value is Cylinder)
                            {
                                // Both flags cap the bottom and top ends, giving a closed Brep.
                                geoBase = ((Cylinder)value).ToBrep(true, true);
                            }
                            else if (value is Ellipse)
                            {
                                geoBase = ((Ellipse)value).ToNurbsCurve();
                            }
                            else if (value is Rectangle3d)
                            {
                                geoBase = ((Rectangle3d)value).ToNurbsCurve();
                            }
                            else if (value is Sphere)
                            {
                                geoBase = ((Sphere)value).ToBrep();
                            }
                            else if (value is Torus)
                            {
                                // A torus is stored as a NURBS surface rather than as a Brep.
                                geoBase = ((Torus)value).ToNurbsSurface();
                            }
                            else
                            {
                                geoBase = value as GeometryBase;
                            }

                            if (geoBase != null)
                            {
                                dict.Set(name, geoBase);
                            }
                        }
                    }
                }
            }

            // The dictionary is written even when no input added anything, so a component with
            // nothing connected outputs an empty dictionary.
            DA.SetData(0, dict);
        }

        /// <summary>
        /// Inputs may be added anywhere on the input side; the single output is fixed.
        /// </summary>
        public bool CanInsertParameter(GH_ParameterSide side, int index)
        {
            return side == GH_ParameterSide.Input;
        }

        public bool CanRemoveParameter(GH_ParameterSide side, int index)
        {
            return side == GH_ParameterSide.Input;
        }

        /// <summary>
        /// Builds each user-added input. InventUniqueNickname picks a letter not yet used as a
        /// nickname among the current inputs, so with A and B present the new input is C. Name and
        /// NickName start equal, and editing the nickname later sets the dictionary key.
        /// </summary>
        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            Param_GenericObject param0 = new Param_GenericObject();
            param0.Name = GH_ComponentParamServer.InventUniqueNickname("ABCDEFGHIJKLMNOPQRSTUVWXYZ", Params.Input);
            param0.NickName = param0.Name;
            param0.Description = "Property Name";
            // Optional item access lets the component solve while a new input is still
            // unconnected, and SolveInstance skips its null data.
            param0.Optional = true;
            param0.Access = GH_ParamAccess.item;
            // Inputs created here do not pass through the loop in AddedToDocument, so the re-solve
            // handler is attached here as well.
            param0.ObjectChanged += (sender, e) => {
                RhinoApp.InvokeOnUiThread(() => {
                    ExpireSolution(true);
                });
            };
            return param0;
        }

        /// <summary>
        /// Allows removing any input; the next solve rebuilds the dictionary without that input's
        /// key.
        /// </summary>
        public bool DestroyParameter(GH_ParameterSide side, int index)
        {
            return side == GH_ParameterSide.Input;
        }

        public void VariableParameterMaintenance()
        {

        }
    }
}
