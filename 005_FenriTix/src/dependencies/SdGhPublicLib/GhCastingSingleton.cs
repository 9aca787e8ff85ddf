/*
 * Converts values in both directions between Grasshopper goo wrappers and plain Rhino, .NET and
 * library objects, and loads goo data trees into Grasshopper parameters. Two type tables drive the
 * conversions. WrapObjectForGrasshopper maps a plain value to a goo with a switch on its runtime
 * type. UnwrapObjectFromGrasshopper maps a goo back with a chain of type tests and uses a geometry
 * cast as its last resort. The attribute dictionary converters call these tables for each entry,
 * after pulling out the material through the injected material factory, while the transform
 * lookups read a reserved key from a hyper goo's attributes. The parameter methods cast a goo tree
 * to the parameter's own goo type before setting it as persistent data, and fall back to volatile
 * data when asked.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ElviDex.Newtonsoft.Json.Linq;
using PdfSharp.Pdf;
using Rhino.Geometry;
using Rhino.Runtime;
using ElviDex.Common.Attributes;
using ElviDex.Public.Grasshopper.Attributes;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Grasshopper.Material;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Material;
using ElviDex.Public.Rhino.Misc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using ElviDex.Common;
using Point = Rhino.Geometry.Point;

namespace ElviDex.Public.Grasshopper.Utilities;

public class GhCastingSingleton : IGhCasting
{
    /// <summary>
    /// Receives its collaborators by injection and does not check them for null; the material
    /// factory, reserved keys, transform comparer source, attribute factory and hyper goo helpers
    /// are each used by at least one conversion below.
    /// </summary>
    public GhCastingSingleton(IGhMaterialFactory materialFactory,
                              IReservedAttributeKeys reservedAttributeKeys,
                              IRhTransformUtilities rhTransformUtilities,
                              ISdCommonComponentsFactory sdCommonComponentsFactory,
                              IHyperGooUtils hyperGooUtils)
    {
        MaterialFactory = materialFactory;
        ReservedAttributeKeys = reservedAttributeKeys;
        RhTransformUtilities = rhTransformUtilities;
        SdCommonComponentsFactory = sdCommonComponentsFactory;
        HyperGooUtils=hyperGooUtils;
    }
    /// <summary>
    /// These services are assigned in the constructor and are only read by the conversion methods.
    /// </summary>
    private IGhMaterialFactory MaterialFactory { get; set; }
    private IReservedAttributeKeys ReservedAttributeKeys { get; set; }
    private IRhTransformUtilities RhTransformUtilities { get; set; }
    private ISdCommonComponentsFactory SdCommonComponentsFactory { get; set; }
    private IHyperGooUtils HyperGooUtils { get; set; }

    /// <summary>
    /// Looks up a material under the reserved material key and, failing that, under the reserved
    /// color key. The color key is only tried when the material key is absent. If a material entry
    /// exists but the factory returns null for it, the result is false and the color is never
    /// consulted. Passing false for fallbackToColorAttribute skips the color branch, so a plain
    /// color is not turned into a material. foundMaterial is null whenever the result is false.
    /// </summary>
    public bool TryGetMaterialFromAttributes(ISdGhObjectAttributes attributes,
                                             out IMaterial foundMaterial,
                                             bool fallbackToColorAttribute = true)
    {
        foundMaterial = null;

        if (attributes.TryGetValue(ReservedAttributeKeys.Material, out IGH_Goo material))
        {
            foundMaterial = MaterialFactory.TryCreateFromGrasshopperGoo(material);
            return foundMaterial != null;
        }
        else if (fallbackToColorAttribute && attributes.TryGetValue(ReservedAttributeKeys.Color, out IGH_Goo color))
        {
            foundMaterial = MaterialFactory.TryCreateFromGrasshopperGoo(color);
            return foundMaterial != null;
        }
        return false;
    }

    /// <summary>
    /// Reads the reserved transform key and accepts four shapes, tried in this order: a single
    /// GH_Transform, anything whose CastTo yields a List&lt;Transform&gt;, a sequence of
    /// GH_Transform, and a sequence of Transform. Sequences are first thinned with the injected
    /// comparer and then put into a HashSet, which compares with the default Transform equality.
    /// When the key exists but no shape fits, the result is false and foundTransforms stays null.
    /// </summary>
    public bool TryGetTransformFromAttributes(ISdGhObjectAttributes attributes,
                                              out HashSet<Transform> foundTransforms
                                          )
    {
        foundTransforms = null;
        if (attributes.TryGetValue(ReservedAttributeKeys.Transform, out IGH_Goo transformsObject))
        {
            if (transformsObject is GH_Transform ghS)
            {
                // A single transform gives a one-element set without going through the comparer.
                foundTransforms = new HashSet<Transform>() { ghS.Value };
                return true;
            }

            else if (transformsObject.CastTo(out List<Transform> list1) && list1 != null)
            {
                // CastTo is tried before the pattern checks, so a goo that can cast itself to a
                // list takes this path even if it also implements one of the sequences below. A
                // null list falls through to those checks. For example, a list holding the
                // identity transform twice yields a set with one entry.
                foundTransforms = new HashSet<Transform>(list1.Distinct(
                    RhTransformUtilities.TransformEqualityComparer));
                return true;
            }
            else if (transformsObject is IEnumerable<GH_Transform> list2)
            {
                foundTransforms = new HashSet<Transform>(list2.Select(t => t.Value).Distinct(
                    RhTransformUtilities.TransformEqualityComparer));
                return true;
            }
            else if (transformsObject is IEnumerable<Transform> list3)
            {
                foundTransforms = new HashSet<Transform>(list3.Distinct(
                    RhTransformUtilities.TransformEqualityComparer));
                return true;
            }
        }

        return false;
    }

    /// <inheritdoc/>
    public bool TryGetTransformFromAttributes(IGH_Goo goo,
                                              out HashSet<Transform> foundTransforms)
    {

        // Works on any goo. A null goo, or one that carries no hyper attributes, gives false with
        // foundTransforms null; otherwise the attribute overload above decides the result.
        foundTransforms = null;

        if (goo == null)
            return false;


        if (TryExtractHyperAttribute(goo, out var att))
        {
            return TryGetTransformFromAttributes(att, out foundTransforms);
        }
        return false;
    }

    public bool TryExtractHyperAttribute(IGH_Goo goo,
                                              out ISdGhObjectAttributes att)
    {
        // Only goo implementing IHyperGoo carries attributes here, and every other input gives
        // false with att null.
        att = null;

        if (goo == null)
            return false;

        if (goo is IHyperGoo h)
        {
            if (h.Attributes != null)
            {
                var a = h.Attributes;
                // The method returns true as soon as the Attributes wrapper is non-null, and hands
                // out its Value without testing that Value itself.
                att = a.Value;
                return true;
            }
        }
        return false;
    }

    public bool CastAttributeValuesToNonGhTypes(ISdGhObjectAttributes att_in, out ISdObjectAttributes att_out)
    {

        // Builds a plain-object attribute set from a goo attribute set. The material is resolved
        // first, without the color fallback, and stored as an IMaterial under the material key.
        // The loop then skips that key, so the material goo is not unwrapped a second time. If no
        // material could be made, the material entry goes through the loop like any other.
        Dictionary<string, Object> attDict = new();
        // An entry that fails, or that unwraps to null, is left out and turns the result false.
        // The remaining entries are still copied, so att_out is always created and may be partial.
        bool success = true;
        if (this.TryGetMaterialFromAttributes(att_in, out IMaterial material, false))
            attDict.Add(ReservedAttributeKeys.Material, material);
        foreach (var pair in att_in.UserDictionary)
        {
            if (!attDict.ContainsKey(pair.Key))
            {
                // obj starts as null because UnwrapObjectFromGrasshopper can return false without
                // assigning its ref argument.
                Object obj = null;

                if (this.UnwrapObjectFromGrasshopper(pair.Value, ref obj))
                {
                    // A true result that still leaves obj null counts as a failure, and the key is
                    // not added.
                    if (obj != null)
                    {
                        attDict.Add(pair.Key, obj);
                    }
                    else
                    {
                        success = false;
                    }
                }
                else
                {
                    success = false;
                }
            }
        }

        att_out = SdCommonComponentsFactory.CreateSdObjectAttributes(attDict);
        return success;
    }

    public bool CastAttributeValuesToGhTypes(ISdObjectAttributes att_in, out ISdGhObjectAttributes att_out)
    {

        // Works in the opposite direction: each plain value is wrapped through
        // WrapObjectForGrasshopper. Values that can't be wrapped are dropped and turn the result
        // false, while the rest are kept. Materials get no special handling here, because an
        // IMaterial entry is wrapped as MaterialGoo by the type table. The ContainsKey test only
        // skips a key already added in this loop.
        Dictionary<string, IGH_Goo> attDict_GH = new();
        bool success = true;
        foreach (var pair in att_in.UserDictionary)
        {
            if (!attDict_GH.ContainsKey(pair.Key))
            {
                IGH_Goo obj = null;

                // WrapObjectForGrasshopper returns false for unknown types even though it sets
                // objectOut to a GH_ObjectWrapper, so such values are dropped here rather than
                // kept as wrappers.
                if (this.WrapObjectForGrasshopper(pair.Value, ref obj))
                {
                    if (obj != null)
                    {
                        attDict_GH.Add(pair.Key, obj);
                    }
                    else
                    {
                        success = false;
                    }
                }
                else
                {
                    success = false;
                }
            }
        }

        att_out = HyperGooUtils.CreateSdGhObjectAttributes(attDict_GH);
        return success;
    }

    public bool WrapObjectForGrasshopper(object objectIn, ref IGH_Goo objectOut)
    {
        // A null input gives false with a null goo. Otherwise the first matching case of the
        // switch wins, so the order of cases matters where types overlap. Converted shapes such as
        // cone and cylinder breps, or sphere and torus surfaces, return false with objectOut null
        // if the Rhino conversion yields null.
        if (objectIn == null)
        {
            objectOut = null;
            return false;
        }
        switch (objectIn)
        {
            case Bitmap o:
                objectOut = new GrasshopperBitmapGoo(o);
                return true;
            case IMaterial o:
                objectOut = new MaterialGoo(o);
                return true;
            case PdfDocument o:
                objectOut = new GrasshopperPdfDocumentGoo(o);
                return true;
            // Transform[] and List<Transform> match here. Other sequences that hold boxed
            // Transform values are handled in the default branch.
            case IEnumerable<Transform> o:
                objectOut = new GrasshopperHyperGooInfo.Goos.SdTransformListGoo(o);
                return true;
            case Boolean o:
                objectOut = new GH_Boolean(o);
                return true;
            // A char becomes a one-character string goo, so unwrapping gives back a string, not a
            // char.
            case Char o:
                objectOut = new GH_String(o.ToString());
                return true;
            case Color o:
                objectOut = new GH_Colour(o);
                return true;
            // The decimal is narrowed to double, so digits beyond double precision are lost.
            case Decimal o:
                objectOut = new GH_Number((double)o);
                return true;
            case Double o:
                objectOut = new GH_Number(o);
                return true;
            case Guid o:
                objectOut = new GH_Guid(o);
                return true;
            case Single o:
                objectOut = new GH_Number(o);
                return true;
            case String o:
                objectOut = new GH_String(o);
                return true;
            case Byte o:
                objectOut = new GH_Integer(o);
                return true;
            case SByte o:
                objectOut = new GH_Integer(o);
                return true;
            case Int16 o:
                objectOut = new GH_Integer(o);
                return true;
            case UInt16 o:
                objectOut = new GH_Integer(o);
                return true;
            case Int32 o:
                objectOut = new GH_Integer(o);
                return true;
            // Unsigned and 64-bit integers are cast to int. In an unchecked context only the low
            // 32 bits survive, so 4294967295u becomes -1 and 5000000000L becomes 705032704.
            case UInt32 o:
                objectOut = new GH_Integer((int)o);
                return true;
            case Int64 o:
                objectOut = new GH_Integer((int)o);
                return true;
            case UInt64 o:
                objectOut = new GH_Integer((int)o);
                return true;
            case Arc o:
                objectOut = new GH_Arc(o);
                return true;
            // A BoundingBox is stored in a box goo, and unwrapping a GH_Box later yields a Box,
            // not a BoundingBox.
            case BoundingBox o:
                objectOut = new GH_Box(o);
                return true;
            case Box o:
                objectOut = new GH_Box(o);
                return true;
            case Circle o:
                objectOut = new GH_Circle(o);
                return true;
            case Complex o:
                objectOut = new GH_ComplexNumber(o);
                return true;
            case Cone o:
                {
                    // The cone becomes a brep with its base capped.
                    var brep = o.ToBrep(true);
                    if (brep == null)
                    {
                        objectOut = null;
                        return false;
                    }
                    objectOut = new GH_Brep(brep);
                    return true;
                }
            case Cylinder o:
                {
                    // Both the bottom and top caps are requested for the cylinder brep.
                    var brep = o.ToBrep(true, true);
                    if (brep == null)
                    {
                        objectOut = null;
                        return false;
                    }
                    objectOut = new GH_Brep(brep);
                    return true;
                }
            case Ellipse o:
                {
                    
                    // An ellipse has no goo of its own, so it travels as a NURBS curve and comes
                    // back from UnwrapObjectFromGrasshopper as a Curve.
                    var ellipseAsNurbsCurve = o.ToNurbsCurve();
                    if (ellipseAsNurbsCurve == null)
                    {
                        objectOut = null;
                        return false;
                    }
                    objectOut = new GH_Curve(ellipseAsNurbsCurve);
                    return true;
                }
            case Interval o:
                objectOut = new GH_Interval(o);
                return true;
            case UVInterval o:
                objectOut = new GH_Interval2D(o);
                return true;
            case Line o:
                objectOut = new GH_Line(o);
                return true;
            case Matrix o:
                objectOut = new GH_Matrix(o);
                return true;
            case Plane o:
                objectOut = new GH_Plane(o);
                return true;
            // 2D points and vectors are lifted to 3D with Z set to 0, so (3, 4) becomes (3, 4, 0).
            case Point2f o:
                objectOut = new GH_Point(new Point3d(o.X, o.Y, 0d));
                return true;
            case Point3f o:
                objectOut = new GH_Point(new Point3d(o));
                return true;
            case Point2d o:
                objectOut = new GH_Point(new Point3d(o.X, o.Y, 0d));
                return true;
            case Point3d o:
                objectOut = new GH_Point(o);
                return true;
            // Only the ray's direction is kept; its position is not carried into the vector goo.
            case Ray3d o:
                objectOut = new GH_Vector(o.Direction);
                return true;
            case Rectangle3d o:
                objectOut = new GH_Rectangle(o);
                return true;
            case Sphere o:
                {
                    // Spheres and tori are stored as NURBS surfaces, so unwrapping gives back a
                    // Surface or a Brep rather than the original primitive.
                    var nurbsSurface = o.ToNurbsSurface();
                    if (nurbsSurface == null)
                    {
                        objectOut = null;
                        return false;
                    }
                    objectOut = new GH_Surface(nurbsSurface);
                    return true;
                }
            case Torus o:
                {
                    var nurbsSurface = o.ToNurbsSurface();
                    if (nurbsSurface == null)
                    {
                        objectOut = null;
                        return false;
                    }
                    else
                    {
                        objectOut = new GH_Surface(nurbsSurface);
                        return true;
                    }

                }
            case Transform o:
                objectOut = new GH_Transform(o);
                return true;
            case Vector2f o:
                objectOut = new GH_Vector(new Vector3d(o.X, o.Y, 0d));
                return true;
            case Vector2d o:
                objectOut = new GH_Vector(new Vector3d(o.X, o.Y, 0d));
                return true;
            case Vector3f o:
                objectOut = new GH_Vector(o);
                return true;
            case Vector3d o:
                objectOut = new GH_Vector(o);
                return true;
            case Brep o:
                objectOut = new GH_Brep(o);
                return true;
            case LineCurve o:
                objectOut = new GH_Curve(o);
                return true;
            case Curve o:
                objectOut = new GH_Curve(o);
                return true;
            // Extrusion derives from Surface in RhinoCommon, so this case must stay above the
            // Surface case; otherwise extrusions would be wrapped as GH_Surface.
            case Extrusion o:
                objectOut = new GH_Extrusion(o);
                return true;
            case Mesh o:
                objectOut = new GH_Mesh(o);
                return true;
            case Point o:
                // Point is the Rhino point object aliased at the top of the file, and it is
                // reduced to its location.
                objectOut = new GH_Point(o.Location);
                return true;
            case Polyline o:
                {
                    // Polyline is itself a list of points, so this case has to sit before the
                    // default branch, which tests for IEnumerable.
                    var polylineCurve = o.ToPolylineCurve();
                    if (polylineCurve == null)
                    {
                        objectOut = null;
                        return false;
                    }
                    objectOut = new GH_Curve(polylineCurve);

                    return true;
                }
            case SubD o:
                objectOut = new GH_SubD(o);
                return true;
            case Surface o:
                objectOut = new GH_Surface(o);
                return true;
            case AngularDimension o:
                objectOut = new GH_AngularDimension(o);
                return true;
            case Centermark o:
                objectOut = new GH_Centermark(o);
                return true;
            case Hatch o:
                objectOut = new GH_Hatch(o);
                return true;
            case Leader o:
                objectOut = new GH_Leader(o);
                return true;
            case LinearDimension o:
                objectOut = new GH_LinearDimension(o);
                return true;
            case OrdinateDimension o:
                objectOut = new GH_OrdinateDimension(o);
                return true;
            case RadialDimension o:
                objectOut = new GH_RadialDimension(o);
                return true;
            case TextDot o:
                objectOut = new GH_TextDot(o);
                return true;
            case TextEntity o:
                objectOut = new GH_TextEntity(o);
                return true;
            case GH_Path o:
                // A GH_Path becomes a structure path goo, and unwrapping returns the GH_Path
                // again.
                objectOut = new GH_StructurePath(o);
                return true;
            case CultureInfo o:
                objectOut = new GH_Culture(o);
                return true;
            case DateTime o:
                objectOut = new GH_Time(o);
                return true;

            default:

                // Untyped sequences are accepted only when every element is a boxed Transform, and
                // the first other element stops the loop. An empty sequence of any element type
                // passes this test, becomes an empty transform list goo and gives a true result.
                if (objectIn is IEnumerable lst)
                {
                    bool success = true;
                    var gooLst = new List<Transform>();

                    foreach (var o in lst)
                    {
                        if (!(o is Transform))
                        {
                            success = false;
                            break;
                        }
                        gooLst.Add((Transform)o);
                    }

                    if (success)
                    {
                        objectOut = new GrasshopperHyperGooInfo.Goos.SdTransformListGoo(gooLst);
                        return true;
                    }
                }

                // Anything else is still wrapped in a GH_ObjectWrapper, but false tells callers
                // that no typed conversion was found.
                objectOut = new GH_ObjectWrapper(objectIn);
                return false;
        }

    }

    /// <inheritdoc/>
    public bool UnwrapObjectFromGrasshopper(object objectIn, ref object objectOut)
    {
        // Special case: MaterialGoo & Material
        if (objectIn is MaterialGoo m)
        {
            // Tests run in this order and the first match wins. Each known goo yields its Value,
            // so Rhino struct types such as Point3d, Line or Plane come back boxed. When the
            // method returns false, objectOut keeps whatever the caller passed in, because no
            // failing branch assigns it.
            objectOut = m.Value;
            return true;
        }
        else
        if (objectIn is GH_SubD subd)
        {
            objectOut = subd.Value;
            return true;
        }
        else if (objectIn is GH_Extrusion ext)
        {
            objectOut = ext.Value;
            return true;
        }
        else if (objectIn is GH_AngularDimension angularDim)
        {
            objectOut = angularDim.Value;
            return true;
        }
        else if (objectIn is GH_Centermark centermark)
        {
            objectOut = centermark.Value;
            return true;
        }
        else if (objectIn is GH_Hatch hatch)
        {
            objectOut = hatch.Value;
            return true;
        }
        else if (objectIn is GH_Leader leader)
        {
            objectOut = leader.Value;
            return true;
        }
        else if (objectIn is GH_LinearDimension linearDim)
        {
            objectOut = linearDim.Value;
            return true;
        }
        else if (objectIn is GH_OrdinateDimension ordinateDim)
        {
            objectOut = ordinateDim.Value;
            return true;
        }
        else if (objectIn is GH_RadialDimension radialDim)
        {
            objectOut = radialDim.Value;
            return true;
        }
        else if (objectIn is GH_TextDot texDot)
        {
            objectOut = texDot.Value;
            return true;
        }
        else if (objectIn is GH_TextEntity textEntity)
        {
            objectOut = textEntity.Value;
            return true;
        }
        // Commonly used Grasshopper types
        else if (objectIn is GH_Mesh gh_mesh)
        {
            objectOut = gh_mesh.Value;
            return true;
        }
        else if (objectIn is GH_Point gh_point)
        {
            objectOut = gh_point.Value;
            return true;
        }
        else if (objectIn is GH_Box gh_box)
        {
            objectOut = gh_box.Value;
            return true;
        }
        else if (objectIn is GH_Arc gh_Arc)
        {
            objectOut = gh_Arc.Value;
            return true;
        }
        else if (objectIn is GH_Circle gh_Circle)
        {
            objectOut = gh_Circle.Value;
            return true;
        }
        else if (objectIn is GH_Line gh_Line)
        {
            objectOut = gh_Line.Value;
            return true;
        }
        else if (objectIn is GH_Rectangle gh_Rectangle)
        {
            objectOut = gh_Rectangle.Value;
            return true;
        }
        else if (objectIn is GH_Curve gh_Curve)
        {
            objectOut = gh_Curve.Value;
            return true;
        }
        else if (objectIn is GH_Brep gh_Brep)
        {
            objectOut = gh_Brep.Value;
            return true;
        }
        else if (objectIn is GH_Plane gh_Plane)
        {
            objectOut = gh_Plane.Value;
            return true;
        }
        else if (objectIn is GH_Surface gh_Surface)
        {
            // GH_Surface holds a Brep. When the Brep reports that it is a single surface, the
            // first face's surface is duplicated and returned as a Surface. Otherwise the Brep
            // itself is returned, so callers must be ready for either type.
            var brep = gh_Surface.Value;
            if (brep.IsSurface)
            {
                var rhinoSurface = brep.Faces[0].DuplicateSurface();
                objectOut = rhinoSurface;
            }
            else
            {
                objectOut = brep;
            }
            return true;
        }
        else if (objectIn is GH_Vector gh_Vector)
        {
            objectOut = gh_Vector.Value;
            return true;
        }
        else if (objectIn is Point pointCommonObj)
        {
            // A Rhino point object that was never wrapped is passed through unchanged. Other raw
            // GeometryBase inputs are handled at the end.
            objectOut = pointCommonObj;
            return true;
        }
        else if (objectIn is GH_Number gh_Number)
        {
            // GH_Number gives a boxed double and GH_Integer a boxed int, so a whole number stored
            // as GH_Number stays a double.
            objectOut = gh_Number.Value;
            return true;
        }
        else if (objectIn is GH_Integer gh_Integer)
        {
            objectOut = gh_Integer.Value;
            return true;
        }
        else if (objectIn is GH_Boolean gh_Boolean)
        {
            objectOut = gh_Boolean.Value;
            return true;
        }
        else if (objectIn is GH_String gh_String)
        {
            objectOut = gh_String.Value;
            return true;
        }
        else if (objectIn is GH_Interval gh_Interval)
        {
            objectOut = gh_Interval.Value;
            return true;
        }
        else if (objectIn is GH_Transform gh_Transform)
        {
            objectOut = gh_Transform.Value;
            return true;
        }
        else if (objectIn is GH_Colour gh_Color)
        {
            objectOut = gh_Color.Value;
            return true;
        }
        else if (objectIn is GH_Guid gh_Guid)
        {
            objectOut = gh_Guid.Value;
            return true;
        }
        else if (objectIn is GH_StructurePath gh_StructurePath)
        {
            objectOut = gh_StructurePath.Value;
            return true;
        }
        else if (objectIn is GH_Interval2D gh_Interval2D)
        {
            objectOut = gh_Interval2D.Value;
            return true;
        }
        else if (objectIn is GH_Time gh_Time)
        {
            objectOut = gh_Time.Value;
            return true;
        }
        else if (objectIn is GH_ComplexNumber gh_ComplexNumber)
        {
            objectOut = gh_ComplexNumber.Value;
            return true;
        }
        else if (objectIn is GH_Matrix gh_Matrix)
        {
            objectOut = gh_Matrix.Value;
            return true;
        }
        else if (objectIn is GH_Culture gh_Culture)
        {
            objectOut = gh_Culture.Value;
            return true;
        }
        else if (objectIn is GrasshopperBitmapGoo gh_GrasshopperBitmapGoo)
        {
            objectOut = gh_GrasshopperBitmapGoo.Value;
            return true;
        }
        else if (objectIn is GrasshopperPdfDocumentGoo gh_GrasshopperPdfDocumentGoo)
        {
            objectOut = gh_GrasshopperPdfDocumentGoo.Value;
            return true;
        }
        else if (objectIn is GrasshopperHyperGooInfo.Goos.SdTransformListGoo gh_GrasshopperTransformListGoo)
        {
            objectOut = gh_GrasshopperTransformListGoo.Value;
            return true;
        }
        else
        {
            // Handles goo types not listed above. A goo that can cast itself to IGH_GeometricGoo
            // is passed back into this method, so the typed tests above apply to the cast result.
            // Failing that, a direct cast to GeometryBase is tried. Any exception thrown by CastTo
            // turns into false.
            GeometryBase geometryBaseObject = null;
            if (objectIn is IGH_Goo ghGoo)
            {
                try
                {
                    if (ghGoo.CastTo(out IGH_GeometricGoo geometricGoo))
                    {
                        return UnwrapObjectFromGrasshopper(geometricGoo, ref objectOut);
                    }
                    else if (ghGoo.CastTo(out geometryBaseObject) && geometryBaseObject != null)
                    {
                        objectOut = geometryBaseObject;
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
            // An input that is already a GeometryBase, such as a Brep or Curve that was never
            // wrapped, is returned as is.
            if (objectIn is GeometryBase geometryBaseObject2)
            {
                objectOut = geometryBaseObject2;
                return true;
            }
        }
        return false;
    }

    /// <inheritdoc/>
    public bool GetRhRuntimeCommonObjFromGhObject(object objectIn, ref CommonObject objectOut)
    {
        // Produces a RhinoCommon CommonObject and then copies hyper goo attributes onto it. The
        // attributes are read before the type tests, so a hyper goo that is also, say, a GH_Brep
        // keeps them. Brep, curve, mesh, surface and SubD goo are read directly. Any other goo
        // must cast to a non-null CommonObject, and a raw CommonObject is taken as is. Everything
        // else returns false and leaves objectOut unchanged.
        ISdGhObjectAttributes attributes = null;
        if (objectIn is IHyperGoo hyperGooObj)
        {
            attributes = hyperGooObj.Attributes?.Value;
        }
        CommonObject commonObj = null;
        if (objectIn is GH_Brep gh_brep)
        {
            commonObj = gh_brep.Value;
        }
        else if (objectIn is GH_Curve gh_curve)
        {
            commonObj = gh_curve.Value;
        }
        else if (objectIn is GH_Mesh gh_mesh)
        {
            commonObj = gh_mesh.Value;
        }
        else if (objectIn is GH_Surface gh_surf)
        {
            // GH_Surface stores a Brep, so the result here is a Brep rather than a Surface.
            commonObj = gh_surf.Value;
        }
        else if (objectIn is GH_SubD gh_subd)
        {
            commonObj = gh_subd.Value;
        }
        else if (objectIn is IGH_Goo goo)
        {
            CommonObject commonObjectLogic = null;
            if (goo.CastTo(out commonObjectLogic))
            {
                if (commonObjectLogic != null)
                {
                    commonObj=commonObjectLogic;
                }
                else return false;
            }
            else return false;
        }
        else if(objectIn is CommonObject commonObject)
        {
           commonObj=commonObject as CommonObject;
        }
        else
        {
            return false;
        }

        // Each attribute value is written under its own key as the text returned by its ToString,
        // so numbers, colors and other typed values arrive in the UserDictionary as strings.
        if (attributes != null)
        {
            
            foreach (var pair in attributes.UserDictionary)
            {
                
                commonObj?.UserDictionary.Set(pair.Key,pair.Value.ToString());
            }
        }
        objectOut = commonObj;
        return true;
    }

    /// <inheritdoc/>
    public GH_Structure<T> TryCastGhStructure<T>(IGH_Structure structure, bool bIncludeNulls)
        where T : IGH_Goo, new()
    {
        // Same paths; each item as T, or cast into a new T. Null when an item can't be cast.
        var result = new GH_Structure<T>();
        foreach (var path in structure.Paths)
        {
            // EnsurePath keeps branches that are empty, or whose items are all skipped, so the
            // result has the same paths as the input.
            result.EnsurePath(path);
            foreach (var item in structure.get_Branch(path))
            {
                if (item == null)
                {
                    // With bIncludeNulls false, null items are dropped and the branch gets
                    // shorter; with true, default(T) holds each item's place.
                    if (bIncludeNulls)
                        result.Append(default(T), path);
                    continue;
                }
                if (item is T t)
                {
                    result.Append(t, path);
                    continue;
                }
                // Items of another goo type get a fresh T and its CastFrom. A single refusal
                // abandons the whole tree, for example an item that GH_Number.CastFrom rejects
                // when T is GH_Number.
                var goo = new T();
                if (!goo.CastFrom(item))
                    return null;
                result.Append(goo, path);
            }
        }
        return result;
    }

    /// <inheritdoc/>
    public bool PopulateParamPersistent<T>(IGH_Param p, GH_Structure<IGH_Goo> ghStructure)
        where T : class, IGH_Goo, new()
    {
        // Convert the structure
        if (!(p is GH_PersistentParam<T> genericParam))
        {
            return false;
        }
        // Nulls are kept so every input item gets a slot and the count check below compares like
        // with like. A cast failure returns before the parameter is touched.
        var castedStructure = this.TryCastGhStructure<T>(ghStructure, true);
        if (castedStructure == null)
        {
            return false;
        }
        // SetPersistentData runs before the count check and is not undone if the counts differ;
        // the caller's fallback decides what happens next.
        genericParam.SetPersistentData(castedStructure);

        // Check whether the data was really added
        if (genericParam.PersistentDataCount != ghStructure.DataCount)
        {
            return false;
        }
        return true;
    }

    /// <inheritdoc/>
    public bool PopulateParamPersistent(IGH_Param param, GH_Structure<IGH_Goo> ghStructure, bool fallbackToVolatileData)
    {
        // Picks the generic overload from the parameter's persistent goo type. A type pattern
        // matches the closed generic or any class derived from it, such as Param_Number for
        // GH_Number. Parameters of a goo type not listed fall through with success false.
        bool success = false;
        switch (param)
        {
            case GH_PersistentParam<GrasshopperBitmapGoo> _:
                success = PopulateParamPersistent<GrasshopperBitmapGoo>(param, ghStructure);
                break;
            case GH_PersistentParam<MaterialGoo> _:
                success = PopulateParamPersistent<MaterialGoo>(param, ghStructure);
                break;
            case GH_PersistentParam<GrasshopperPdfDocumentGoo> _:
                success = PopulateParamPersistent<GrasshopperPdfDocumentGoo>(param, ghStructure);
                break;
            case GH_PersistentParam<GrasshopperHyperGooInfo.Goos.SdTransformListGoo> _:
                success = PopulateParamPersistent<GrasshopperHyperGooInfo.Goos.SdTransformListGoo>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Boolean> _:
                success = PopulateParamPersistent<GH_Boolean>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Colour> _:
                success = PopulateParamPersistent<GH_Colour>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Guid> _:
                success = PopulateParamPersistent<GH_Guid>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Integer> _:
                success = PopulateParamPersistent<GH_Integer>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Number> _:
                success = PopulateParamPersistent<GH_Number>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_String> _:
                success = PopulateParamPersistent<GH_String>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Arc> _:
                success = PopulateParamPersistent<GH_Arc>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Box> _:
                success = PopulateParamPersistent<GH_Box>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Brep> _:
                success = PopulateParamPersistent<GH_Brep>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Circle> _:
                success = PopulateParamPersistent<GH_Circle>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_ComplexNumber> _:
                success = PopulateParamPersistent<GH_ComplexNumber>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Curve> _:
                success = PopulateParamPersistent<GH_Curve>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Extrusion> _:
                success = PopulateParamPersistent<GH_Extrusion>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Interval> _:
                success = PopulateParamPersistent<GH_Interval>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Interval2D> _:
                success = PopulateParamPersistent<GH_Interval2D>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Line> _:
                success = PopulateParamPersistent<GH_Line>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Matrix> _:
                success = PopulateParamPersistent<GH_Matrix>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Mesh> _:
                success = PopulateParamPersistent<GH_Mesh>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Plane> _:
                success = PopulateParamPersistent<GH_Plane>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Point> _:
                success = PopulateParamPersistent<GH_Point>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Rectangle> _:
                success = PopulateParamPersistent<GH_Rectangle>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_SubD> _:
                success = PopulateParamPersistent<GH_SubD>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Surface> _:
                success = PopulateParamPersistent<GH_Surface>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Transform> _:
                success = PopulateParamPersistent<GH_Transform>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Vector> _:
                success = PopulateParamPersistent<GH_Vector>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_AngularDimension> _:
                success = PopulateParamPersistent<GH_AngularDimension>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Centermark> _:
                success = PopulateParamPersistent<GH_Centermark>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Hatch> _:
                success = PopulateParamPersistent<GH_Hatch>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Leader> _:
                success = PopulateParamPersistent<GH_Leader>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_LinearDimension> _:
                success = PopulateParamPersistent<GH_LinearDimension>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_OrdinateDimension> _:
                success = PopulateParamPersistent<GH_OrdinateDimension>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_RadialDimension> _:
                success = PopulateParamPersistent<GH_RadialDimension>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_TextDot> _:
                success = PopulateParamPersistent<GH_TextDot>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_TextEntity> _:
                success = PopulateParamPersistent<GH_TextEntity>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_StructurePath> _:
                success = PopulateParamPersistent<GH_StructurePath>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Culture> _:
                success = PopulateParamPersistent<GH_Culture>(param, ghStructure);
                break;
            case GH_PersistentParam<GH_Time> _:
                success = PopulateParamPersistent<GH_Time>(param, ghStructure);
                break;
            default:
                break;
        }

        // On failure, the data can still reach the parameter as volatile data when
        // fallbackToVolatileData is true. A warning is attached, the preview and solution are
        // expired without requesting a recompute, and the result of AddVolatileDataTree becomes
        // the return value. Without the fallback the method returns false and adds no volatile
        // data.
        if (!success)
        {
            if (fallbackToVolatileData)
            {
                param.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Data could not be added persistently.");
                param.ExpirePreview(true);
                param.ExpireSolution(false);
                return param.AddVolatileDataTree(ghStructure);
            }
        }
        else
        {
            // After a successful persistent set, the same tree is also added as volatile data. The
            // return value of that call is not used, so the method reports the persistent result.
            param.AddVolatileDataTree(ghStructure);
        }
        return success;
    }

    /// <inheritdoc/>
    public bool PopulateParamPersistentWithString(IGH_Param ghParam, string value)
    {
        // Wraps the text as a one-item tree and goes through the dispatcher with the volatile
        // fallback on. For a parameter of another goo type, that type's CastFrom must accept the
        // GH_String; otherwise the text ends up as volatile data with a warning.
        GH_Structure<IGH_Goo> ghStructure = new();
        ghStructure.Append(new GH_String(value));
        return PopulateParamPersistent(ghParam, ghStructure, true);
    }

    /// <inheritdoc/>
    public bool PopulateParamPersistent<Tgoo>(IGH_Param ghParam, Tgoo goo) where Tgoo : IGH_Goo
    {
        // Follows the same single-item route for any goo, with the volatile fallback always on.
        var ghStructure = new GH_Structure<IGH_Goo>();
        ghStructure.Append(goo);
        return PopulateParamPersistent(ghParam, ghStructure, true);
    }

    /// <inheritdoc/>
    public IGH_Goo UnwrapNewtonsoftJsonObjects(IGH_Goo goo)
    {
        // Converts a goo that holds a Json.NET token into a plain goo. Strings and booleans map to
        // their goo, integers and floats both become GH_Number doubles (the integer 3 becomes
        // 3.0), and a JSON null becomes a null goo. Objects, arrays and other token types, and goo
        // that hold no token, are returned unchanged.
        if (goo.CastTo(out JToken o))
        {
            switch (o.Type)
            {
                case JTokenType.String:
                    return new GH_String(o.Value<string>());
                case JTokenType.Boolean:
                    return new GH_Boolean(o.Value<bool>());
                case JTokenType.Integer:
                case JTokenType.Float:
                    return new GH_Number(o.Value<double>());
                case JTokenType.Null:
                    return null;
                default:
                    break;
            }
        }
        return goo;
    }
}
