/*
 * Wraps one document object together with the transforms at which it should appear, and bakes it
 * into export-ready meshes. BakeForExport reads the matching options and skips ignored objects. It
 * duplicates the geometry, turns breps and surfaces into meshes using layered meshing settings,
 * and gives each mesh a planar texture mapping plus material values stored as user strings. Each
 * mesh is added to the document either as a plain mesh or as a block definition with one instance
 * per transform. The new objects, log messages and vertex and face totals are returned through ref
 * parameters that persist across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;
using Rhino;
using Rhino.Geometry;
using Rhino.Render;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace IxreNo
{
    internal class ExportableObject : IExportableObject, IEquatable<IExportableObject>
    {
        /// <summary>
        /// Starts with a single identity transform. An object built this way and given no further
        /// transforms is baked as a plain mesh rather than as a block instance.
        /// </summary>
        public ExportableObject(RhinoObject obj)
        {
            Object = obj;
            _Transforms = new List<Transform>() { Transform.Identity };
        }
        public ExportableObject(RhinoObject obj, Transform transform)
        {
            Object = obj;
            _Transforms = new List<Transform>() { transform };
        }

        /// <summary>
        /// Hashes on the object's Id so it agrees with Equals, which also compares only Ids.
        /// </summary>
        public override int GetHashCode()
        {
            return Object.Id.GetHashCode();
        }

        public RhinoObject Object
        {
            get;
        }
        /// <summary>
        /// The starting transform from either constructor stays in the list. Calling AddTransform
        /// on an identity-constructed object therefore yields two placements, one of them the
        /// identity.
        /// </summary>
        private List<Transform> _Transforms;
        public void AddTransform(Transform transform)
        {
            _Transforms.Add(transform);
        }
        public void AddTransforms(IEnumerable<Transform> transforms)
        {
            _Transforms.AddRange(transforms);
        }
        public IEnumerable<Transform> Transforms
        {
            get
            {
                return _Transforms;
            }
        }

        /// <summary>
        /// Two wrappers are equal when they refer to the same object Id, whatever their transforms.
        /// The other wrapper must not be null, because its Object is read directly.
        /// </summary>
        public bool Equals(IExportableObject other)
        {
            return Object.Id == other.Object.Id;
        }
        /// <summary>
        /// Creates MeshingParameters for an IMeshingSettings
        /// See https://github.com/mcneel/rhino-developer-samples/blob/master/rhinocommon/Rhino8_Windows/cs/HelloMeshConversionCommand/HelloMeshConversionCommand/HelloMeshConversionCommand.cs#L126
        /// </summary>
        /// <param name="meshingSettings"></param>
        /// <returns></returns>
        private MeshingParameters MeshingParametersFromOptions(IMeshingSettings meshingSettings)
        {
            // Copies each value from the settings one to one. ComputeCurvature, TextureRange and
            // ClosedObjectPostProcess are fixed here, whatever the settings say.
            var parameters = new MeshingParameters()
            {
                // Setting the mesh's maximum number of grid cells, setting a large value can
                // help reduce cases where polygons are too large for their allocated cell.
                GridMaxCount = meshingSettings.GridMaxCount,

                // Setting the minimum UI values for absolute and relative tolerance.
                // If you are having problems with the mesh self intersecting set these values low
                // and experiment with MESH and its options for setting different max angles for the 
                // mesh.  MESH uses custom values for MinimumTolerance and MinimumAngle.  See the
                // Meshing Parameters section of the help file for information on these two values.
                MinimumTolerance = meshingSettings.MinimumTolerance,
                RelativeTolerance = meshingSettings.RelativeTolerance,

                MinimumEdgeLength = meshingSettings.MinimumEdgeLength,
                Tolerance = meshingSettings.Tolerance,
                GridAmplification = meshingSettings.GridAmplification,
                GridAspectRatio = meshingSettings.GridAspectRatio,
                GridAngle = meshingSettings.GridAngle,
                GridMinCount = meshingSettings.GridMinCount,
                JaggedSeams = meshingSettings.JaggedSeams,

                // Do not take nto account the curvature of the mesh, their refine parameter is enough
                ComputeCurvature = false,

                // Setting refine grid to true means the mesher will insert points as necessary
                // to meet various angle and tolerance parameters.
                SimplePlanes = meshingSettings.SimplePlanes,
                RefineGrid = meshingSettings.RefineGrid,
                MaximumEdgeLength = meshingSettings.MaximumEdgeLength,
                TextureRange = MeshingParameterTextureRange.Unknown,
                ClosedObjectPostProcess = false,
                
                RefineAngle = meshingSettings.RefineAngle
            };
            return parameters;
        }
        /// <summary>
        /// Returns false only when no options are found or no meshable geometry results. It returns
        /// true for ignored objects, for meshing that yields nothing, and for successful bakes. The
        /// messages list must be non-null, because it is written first, while a null rhinoObjects
        /// list is replaced with a new one.
        /// </summary>
        public bool BakeForExport(IBakeForExportOptionsReader optionsReader, IMeshingSettingsReader meshingSettingsReader, IConversion conversion, Vector3d translation, ref List<RhinoObject> rhinoObjects, ref List<string> messages, ref int nVerticesTotal, ref int nFacesTotal)
        {
            messages.Add(string.Format("BakeForExport: Starting to convert object {0}", Object.Id.ToString()));

            if (rhinoObjects == null)
            {
                rhinoObjects = new List<RhinoObject>();
            }
            IBakeForExportOptions bakeOption = optionsReader.GetOptionsForRhinoObject(Object, conversion, ref messages);
            if(bakeOption == null)
            {
                messages.Add(string.Format("BakeForExport: Options not found"));
                return false;
            }
            messages.Add(string.Format("BakeForExport: Using options {0}", bakeOption.Name));

            // An ignored object counts as handled: nothing is added to the document and the totals
            // stay unchanged.
            if (bakeOption.Ignore)
            {
                messages.Add(string.Format("BakeForExport: Ignoring object"));
                return true;
            }

            // The threshold is on the squared length, so only translations longer than 1e-6 units
            // are applied. For example, (0, 0, 1e-7) has a squared length of 1e-14 and is treated
            // as no translation.
            bool isTranslate = translation.SquareLength > 0.000000000001;

            var doc = Object.Document;

            // Go from RhinoObject to RhinoCommon geometry and 
            // make a copy so it doesn't mess up the original.

            GeometryBase geomToMesh = null;

            GeometryBase geom = Object.DuplicateGeometry();
            if(geom.ObjectType == ObjectType.Brep)
            {
                messages.Add(string.Format("BakeForExport: Object type brep"));
                var brep = (Brep)geom;

                // Standardize the brep - this sometimes fixes wierd edge cases.
                brep.Standardize();

                // Remove any empty space inside the brep to make it smaller where possible.
                brep.Compact();

                // RemoveHoles can return null. In that case the check below falls back to the
                // standardized brep.
                if (bakeOption.RemoveHoles)
                {
                    geomToMesh = brep.RemoveHoles(doc.ModelAbsoluteTolerance);
                }
                if (geomToMesh == null)
                {
                    geomToMesh = brep;
                }
            }
            else if (geom.ObjectType == ObjectType.Surface)
            {
                messages.Add(string.Format("BakeForExport: Object type surface"));
                var surf = (Surface)geom;
                // If the surface has a brep form and RemoveHoles gives a result, that brep is
                // meshed. Otherwise geomToMesh stays the surface itself, which is converted with
                // ToBrep again further down.
                if (surf.HasBrepForm)
                {
                    Brep brep = surf.ToBrep();
                    // Standardize the brep - this sometimes fixes wierd edge cases.
                    brep.Standardize();

                    // Remove any empty space inside the brep to make it smaller where possible.
                    brep.Compact();
                    if (bakeOption.RemoveHoles)
                    {
                        geomToMesh = brep.RemoveHoles(doc.ModelAbsoluteTolerance);
                    }
                }
                if (geomToMesh == null)
                {
                    geomToMesh = geom;
                }

            }
            else if (geom.ObjectType == ObjectType.Mesh)
            {
                messages.Add(string.Format("BakeForExport: Object type mesh"));
                geomToMesh = geom;
            }
            else
            {
                // Any other type leaves geomToMesh null, so the check below returns false for it.
                messages.Add(string.Format("BakeForExport: Object type unsupported {0}", geom.ObjectType));
            }

            if (geomToMesh == null)
            {
                messages.Add(string.Format("BakeForExport: No meshable geometry found"));
                return false;
            }

            // Settings are layered from lowest to highest priority: the defaults, then the
            // conversion's named settings, then the bake option's. A name that cannot be found
            // keeps the previous choice. The resulting message is logged only when a brep or
            // surface is actually meshed.
            IMeshingSettings settings = meshingSettingsReader.GetDefaultMeshingSettings();
            string str = "BakeForExport: Using default meshing settings";
            if (conversion.MeshingSettings != null)
            {
                IMeshingSettings settingsForConversion = meshingSettingsReader.GetMeshingSettings(conversion.MeshingSettings, ref messages);
                if(settingsForConversion != null)
                {
                    settings = settingsForConversion;
                    str = "BakeForExport: Using meshing settings \"" + settings.Name + "\"";
                }
            }
            if (bakeOption.MeshingSettings != null)
            {
                IMeshingSettings settingsForBakeOption = meshingSettingsReader.GetMeshingSettings(bakeOption.MeshingSettings, ref messages);
                if (settingsForBakeOption != null)
                {
                    settings = settingsForBakeOption;
                    str = "BakeForExport: Using meshing settings \"" + settings.Name + "\"";
                }
            }

            var meshingParams = MeshingParametersFromOptions(settings);

            Mesh[] meshesToConvert = null;
            if (geomToMesh.ObjectType == ObjectType.Brep)
            {
                meshesToConvert = Rhino.Geometry.Mesh.CreateFromBrep((Brep)geomToMesh, meshingParams);
                messages.Add(str);
            }
            else if (geomToMesh.ObjectType == ObjectType.Surface)
            {
                meshesToConvert = Rhino.Geometry.Mesh.CreateFromBrep(((Surface)geomToMesh).ToBrep(), meshingParams);
                messages.Add(str);
            }
            else if (geomToMesh.ObjectType == ObjectType.Mesh)
            {
                // An existing mesh is used as it is, so the meshing settings chosen above have no
                // effect on it.
                meshesToConvert = new Rhino.Geometry.Mesh[1] { (Rhino.Geometry.Mesh)geomToMesh };
            }

            // Meshing that returns null is logged but still reported as success, and no totals are
            // added.
            if (meshesToConvert == null)
            {
                messages.Add(string.Format("BakeForExport: No meshes to be baked for object {0} of type {1}", Object.Id.ToString(), Object.ObjectType.ToString()));
                return true;
            }

            // The totals count each source mesh once, not once per transform, so instanced copies
            // do not increase them.
            int nVerticesTmp = meshesToConvert.Select(m => m.Vertices.Count).Sum();
            int nFacesTmp = meshesToConvert.Select(m => m.Faces.Count).Sum();
            nVerticesTotal += nVerticesTmp;
            nFacesTotal += nFacesTmp;

            messages.Add(string.Format("BakeForExport: Number of meshes for export: {0}", meshesToConvert.Count()));
            messages.Add(string.Format("BakeForExport: Number of vertices/faces: {0}/{1}", nVerticesTmp, nFacesTmp));
            messages.Add(string.Format("BakeForExport: Number of transforms: {0}", Transforms.Count()));

            for (int i = 0; i < meshesToConvert.Length; i++)
            {
                Mesh m = meshesToConvert[i];

                // A plane fitted through the vertices orients the texture mapping. For flat parts
                // it follows the face. If fitting fails, the world XY plane is used.
                Plane plane = new Plane();
                if(Plane.FitPlaneToPoints(m.Vertices.Select(o => new Point3d(o)), out plane) == PlaneFitResult.Failure)
                {
                    messages.Add(string.Format("Plane fit for texture coordinate computation failed for {0}, using world xy plane", Object.Id));
                    plane = Plane.WorldXY;
                }
                Box mappingBox = new Box();
                var bbox = m.GetBoundingBox(plane, out mappingBox);

                // Plane.Rotate with sine 1 and cosine 0 turns the plane 90 degrees about its
                // normal, which swaps the X and Y extents. Take a portrait texture and a box 4
                // wide by 2 high: X > Y, so the plane rotates and the long side lies along Y. The
                // box is then measured again in the rotated plane.
                if ((bakeOption.TextureIsLandscape == false && bbox.Diagonal.X > bbox.Diagonal.Y)
                    || (bakeOption.TextureIsLandscape == true && bbox.Diagonal.X < bbox.Diagonal.Y))
                {
                    plane.Rotate(1.0, 0.0, plane.ZAxis);
                    bbox = m.GetBoundingBox(plane, out mappingBox);
                }

                // Moves the plane origin to the minimum corner of the mapping box's bounding box,
                // so texture coordinates start from that corner.
                plane.Origin = mappingBox.BoundingBox.Min;

                // Shifts the origin by a random fraction of the scale on each axis, so identical
                // parts do not show the same texture offset. A new Random is created for each
                // mesh.
                if(bakeOption.RandomizeTextureCoordinates == true)
                {
                    var rnd = new Random();
                    var rnd1 = rnd.NextDouble();
                    var rnd2 = rnd.NextDouble();
                    var rnd3 = rnd.NextDouble();

                    plane.Origin -= new Vector3d(bakeOption.TextureCoordinateScaleX * rnd1, 
                        bakeOption.TextureCoordinateScaleY * rnd2,
                        bakeOption.TextureCoordinateScaleZ * rnd3);
                }

                Interval xInterval, yInterval, zInterval;
                // A scale of zero maps the mesh's full extent on that axis to one texture repeat.
                // A non-zero scale gives one repeat per that many units: the default 1000 on a
                // 2500-unit part gives 2.5 repeats.
                if (bakeOption.TextureCoordinateScaleX == 0)
                {
                    xInterval = new Interval(0, bbox.Diagonal.X);
                }
                else
                {
                    xInterval = new Interval(0, bakeOption.TextureCoordinateScaleX);
                }
                if (bakeOption.TextureCoordinateScaleY == 0)
                {
                    yInterval = new Interval(0, bbox.Diagonal.Y);
                }
                else
                {
                    yInterval = new Interval(0, bakeOption.TextureCoordinateScaleY);
                }
                if (bakeOption.TextureCoordinateScaleZ == 0)
                {
                    zInterval = new Interval(0, bbox.Diagonal.Z);
                }
                else
                {
                    zInterval = new Interval(0, bakeOption.TextureCoordinateScaleZ);
                }

                TextureMapping tm = TextureMapping.CreatePlaneMapping(plane, xInterval, yInterval, zInterval);

                m.TextureCoordinates.SetTextureCoordinates(tm);

                // Color always comes from the object, using the option's Color, which is white if
                // unset. Numbers are written with the fixed en-US culture, so 0.5 is stored as
                // "0.5" on every machine.
                var atts = new ObjectAttributes();
                atts.ColorSource = ObjectColorSource.ColorFromObject;
                atts.ObjectColor = bakeOption.Color;
                atts.SetUserString("metalness", bakeOption.Metalness.ToString(CultureInfo));
                atts.SetUserString("roughness", bakeOption.Roughness.ToString(CultureInfo));
                atts.SetUserString("transparency", bakeOption.Transparency.ToString(CultureInfo));
                // Texture paths are made relative to the conversion's output file path whenever
                // the option knows the texture folder.
                atts.SetUserString("bitmaptexture", bakeOption.GetBitmapTextureRelative(conversion.OutputFilePath).ToString(CultureInfo));
                atts.SetUserString("metalnesstexture", bakeOption.GetMetalnessRoughnessTextureRelative(conversion.OutputFilePath).ToString(CultureInfo));

                // A plain mesh is added when there are no transforms, or exactly one that matches
                // identity to within 1e-12 per entry. Any other case goes through a block
                // definition.
                if (Transforms.Count() == 0 || (Transforms.Count() == 1 && TransformsEqualWithinEps(Transforms.First(), Transform.Identity, 0.000000000001)))
                {
                    if(isTranslate)
                    {
                        // The translation is applied to a copy, and that copy is what gets added.
                        m = m.DuplicateMesh();
                        m.Translate(translation);
                    }
                    var guidNew = doc.Objects.AddMesh(m, atts);
                    var objNew = doc.Objects.Find(guidNew);
                    rhinoObjects.Add(objNew);
                }
                else
                {
                    // The definition is named after the object Id and the mesh index, such as
                    // "<id>_0", with its base point at the world origin.
                    var ido = doc.InstanceDefinitions.Add(Object.Id.ToString() + "_" + i.ToString(), "", new Point3d(0, 0, 0), m, atts);
                    foreach (var transform in Transforms)
                    {
                        var tTmp = transform;
                        if(isTranslate)
                        {
                            // The translation is multiplied on the left, so the instance is first
                            // placed by its own transform and then shifted. A transform that moves
                            // the part 10 units in X, combined with a translation of 5 in Y,
                            // places it at (10, 5, 0) relative to its definition.
                            tTmp = Transform.Multiply(Transform.Translation(translation), transform);
                        }
                        var guidNew = doc.Objects.AddInstanceObject(ido, tTmp);
                        var instNew = doc.Objects.Find(guidNew);
                        rhinoObjects.Add(instNew);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Compares all 16 matrix entries; each difference must be strictly below eps for the
        /// transforms to count as equal.
        /// </summary>
        private bool TransformsEqualWithinEps(Transform x, Transform y, double eps)
        {
            if (
                System.Math.Abs(x.M00 - y.M00) < eps &&
                System.Math.Abs(x.M01 - y.M01) < eps &&
                System.Math.Abs(x.M02 - y.M02) < eps &&
                System.Math.Abs(x.M03 - y.M03) < eps &&
                System.Math.Abs(x.M10 - y.M10) < eps &&
                System.Math.Abs(x.M11 - y.M11) < eps &&
                System.Math.Abs(x.M12 - y.M12) < eps &&
                System.Math.Abs(x.M13 - y.M13) < eps &&
                System.Math.Abs(x.M20 - y.M20) < eps &&
                System.Math.Abs(x.M21 - y.M21) < eps &&
                System.Math.Abs(x.M22 - y.M22) < eps &&
                System.Math.Abs(x.M23 - y.M23) < eps &&
                System.Math.Abs(x.M30 - y.M30) < eps &&
                System.Math.Abs(x.M31 - y.M31) < eps &&
                System.Math.Abs(x.M32 - y.M32) < eps &&
                System.Math.Abs(x.M33 - y.M33) < eps
                )
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// One culture shared by all instances keeps the decimal separator in user strings
        /// independent of the system locale.
        /// </summary>
        static private CultureInfo CultureInfo = CultureInfo.CreateSpecificCulture("en-US");
    }
}
