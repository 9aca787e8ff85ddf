/*
 * Turns Rhino objects into one glTF asset. Each object is expanded into its parts: the object
 * itself, or the objects of its block instance (nested ones too), each keeping its chain of parent
 * instances. Every part is checked against the chosen glTF version; objects with no supported part
 * are skipped, and partly supported ones are skipped or trimmed. Supported parts are discretized
 * into meshes, polylines or points and added to exactly one builder resolved from the container:
 * the hierarchical builder, keyed by dotted node names, or the generic builder, keyed by a
 * transformation group. Messages gather in the caller's list, and the builder is released in the
 * finally block on every exit.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry;
using ElviDex.Common.Container;
using ElviDex.Common.Rhino.Attributes;
using ElviDex.Common.Rhino.Geometry;
using ElviDex.Public.Assets;
using ElviDex.Public.Gltf;
using ElviDex.Public.Grasshopper.Import;
using ElviDex.Public.Material;
using ElviDex.Public.Rhino.Material;
using ElviDex.Public.Rhino.Misc;

namespace ElviDex.Public.Rhino.Assets
{
    /// <summary>
    /// Converts Rhino objects, and the objects of block instances, to a binary glTF 1.0 or a glTF 2.0 (GLB) asset,
    /// with the glTF asset builders: <see cref="IRhHierarchicalGltfAssetBuilder"/> when the object names name the nodes,
    /// <see cref="IRhGltfGenericGeometryAssetBuilder"/> otherwise.
    /// glTF 2.0 takes meshes, surfaces and breps (meshed); glTF 1.0 also curves and points, and point clouds with the
    /// ElviDex extension.
    /// </summary>
    public class RhObjectToGeometryAssetConverter : IRhObjectToGeometryAssetConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RhObjectToGeometryAssetConverter(
            IIocContainer iocContainer,
            IRhGeometryDiscretizer rhGeometryDiscretizer,
            IRhObjectAttributeReader attributeReader,
            IRhMaterialFactory rhMaterialFactory,
            IMaterialFactory materialFactory,
            IRhTransformUtilities rhTransformUtilities,
            IGltfV1ComponentFactory gltfV1ComponentFactory
        )
        {
            // The container is kept because the builders are resolved and released on every call
            // rather than injected once.
            IocContainer = iocContainer;
            RhGeometryDiscretizer = rhGeometryDiscretizer;
            AttributeReader = attributeReader;
            RhMaterialFactory = rhMaterialFactory;
            MaterialFactory = materialFactory;
            RhTransformUtilities = rhTransformUtilities;
            GltfV1ComponentFactory = gltfV1ComponentFactory;
        }

        private IIocContainer IocContainer { get; set; }

        private IRhGeometryDiscretizer RhGeometryDiscretizer { get; set; }

        private IRhObjectAttributeReader AttributeReader { get; set; }

        private IRhMaterialFactory RhMaterialFactory { get; set; }

        private IMaterialFactory MaterialFactory { get; set; }

        private IRhTransformUtilities RhTransformUtilities { get; set; }

        private IGltfV1ComponentFactory GltfV1ComponentFactory { get; set; }

        /// <inheritdoc/>
        public IAssetGeometry CreateGeometryAssetFromRhinoObjects(
            List<RhinoObject> rhinoObjects,
            bool bExportMaterial,
            bool bMaterialSourceIsMaterial,
            bool bExportNormals,
            bool bExportTextureCoordinates,
            bool bExportVertexColors,
            bool bUseObjectNames,
            bool bUseGltfv1Extension,
            bool bUseGltfv2,
            bool bSkipPartiallySupportedObjects,
            ref List<string> messages)
        {
            // A null list is replaced so callers may pass null. Because the parameter is by ref,
            // the new list reaches the caller.
            if (messages == null)
                messages = new List<string>();

            var version = bUseGltfv2 ? "glTF 2.0" : "glTF 1.0";
            // Only one builder is resolved, chosen by bUseObjectNames, and the other stays null.
            // Later steps pick their path by testing hierarchicalBuilder for null.
            IRhHierarchicalGltfAssetBuilder hierarchicalBuilder = bUseObjectNames ? IocContainer.Resolve<IRhHierarchicalGltfAssetBuilder>() : null;
            IRhGltfGenericGeometryAssetBuilder genericBuilder = bUseObjectNames ? null : IocContainer.Resolve<IRhGltfGenericGeometryAssetBuilder>();
            try
            {
                // Counts objects, not parts, that pass the support check. Partly supported objects
                // that were trimmed count too, even if discretizing then gave nothing.
                int nExported = 0;
                foreach (var rhinoObject in rhinoObjects)
                {
                    // Skipped null entries still count in rhinoObjects.Count, so the final message
                    // can read, for example, "2 of 3".
                    if (rhinoObject == null)
                        continue;

                    // ToList runs the lazy recursion once, so the parts can be counted and
                    // compared against the unsupported ones.
                    var parts = ExplodeBlock(new ExplodedBlockObject(rhinoObject)).ToList();
                    var unsupported = parts.Where(p => !IsSupportedGeometry(p.RhinoObject.Geometry, bUseGltfv2, bUseGltfv1Extension)).ToList();
                    // A block with three curves under glTF 2.0 gives 3 of 3 unsupported, so the
                    // object is skipped. A block instance whose definition has no objects gives 0
                    // == 0 and is skipped the same way.
                    if (unsupported.Count == parts.Count)
                    {
                        messages.Add($"Skipping object {rhinoObject.Id} of type {rhinoObject.ObjectType}: not supported by {version}");
                        continue;
                    }
                    // With one curve among three parts under glTF 2.0, the object is either
                    // dropped (bSkipPartiallySupportedObjects) or exported without the curve.
                    // Either case adds a message.
                    if (unsupported.Count > 0)
                    {
                        if (bSkipPartiallySupportedObjects)
                        {
                            messages.Add($"Skipping partially supported object {rhinoObject.Id} of type {rhinoObject.ObjectType}: {unsupported.Count} of its {parts.Count} objects are not supported by {version}");
                            continue;
                        }
                        messages.Add($"Object {rhinoObject.Id} of type {rhinoObject.ObjectType}: leaving out {unsupported.Count} of its {parts.Count} objects, not supported by {version}");
                    }

                    foreach (var part in parts.Except(unsupported))
                    {
                        // Built once per part and shared by all of its discretized pieces. When
                        // normals are not exported, the material is flat shaded.
                        var material = bExportMaterial ? CreateMaterial(part, bMaterialSourceIsMaterial, !bExportNormals) : null;
                        // An identity transform maps to null, so untransformed parts carry no
                        // transformation set.
                        HashSet<Transform> transformations = part.Transform.IsIdentity ? null : new HashSet<Transform> { part.Transform };
                        foreach (var geometry in Discretize(part.RhinoObject.Geometry, bExportTextureCoordinates, bExportVertexColors))
                        {
                            if (hierarchicalBuilder != null)
                            {
                                hierarchicalBuilder.AddGeometry(geometry, NodeName(part), material, transformations);
                                continue;
                            }

                            // The generic builder groups geometry by a hash of its transformation
                            // set, so parts with equal transforms share a group. Untransformed
                            // geometry goes to the fixed group name.
                            string group = "no_transformations";
                            if (transformations != null)
                            {
                                group = RhTransformUtilities.GetTransformListHashCode(transformations).ToString();
                                genericBuilder.SetTransformationsForGroup(group, transformations);
                            }
                            genericBuilder.AddGeometry(geometry, group, material);
                        }
                    }
                    nExported++;
                }

                // Fails when nothing was added, for example when every object was skipped or
                // discretizing gave no geometry. The method then returns null without the
                // exported-count message.
                var hasGeometry = hierarchicalBuilder != null ? hierarchicalBuilder.HasGeometry : genericBuilder.HasGeometry;
                if (!hasGeometry)
                {
                    messages.Add($"No object to export to {version}");
                    return null;
                }
                messages.Add($"Exported objects: {nExported} of {rhinoObjects.Count}");

                // The output is glTF 1.0 unless bUseGltfv2 is set, and meshes are kept separate
                // (mergeMeshes: false).
                var options = GltfV1ComponentFactory.GltfBuilderOptions(useGlTFv1: !bUseGltfv2, mergeMeshes: false);
                return hierarchicalBuilder != null ? hierarchicalBuilder.CreateAsset(options) : genericBuilder.CreateAsset(options);
            }
            finally
            {
                // The finally block releases whichever builder was resolved, including on the
                // early null return and when an exception is thrown.
                if (hierarchicalBuilder != null)
                    IocContainer.Release(hierarchicalBuilder);
                if (genericBuilder != null)
                    IocContainer.Release(genericBuilder);
            }
        }

        /// <summary>
        /// The object itself, or the objects of a block instance (of nested instances too), with the instance transformations.
        /// </summary>
        private IEnumerable<ExplodedBlockObject> ExplodeBlock(ExplodedBlockObject explodedObject)
        {
            // A non-instance object yields itself as its only part.
            if (!(explodedObject.RhinoObject is InstanceObject instance))
            {
                yield return explodedObject;
                yield break;
            }

            // Each definition object is wrapped with the current part as its parent. Nested
            // instances therefore build a parent chain that NodeName and CreateMaterial walk.
            foreach (var obj in instance.InstanceDefinition.GetObjects())
                foreach (var subObject in ExplodeBlock(new ExplodedBlockObject(obj, explodedObject)))
                    yield return subObject;
        }

        /// <summary>
        /// Meshes (surfaces, breps) go to any glTF; curves and points to glTF 1.0; point clouds to glTF 1.0 with the ElviDex extension.
        /// </summary>
        private bool IsSupportedGeometry(GeometryBase geometry, bool bUseGltfv2, bool bUseGltfv1Extension)
        {
            // The order of checks decides the result. Mesh-convertible geometry passes for both
            // versions. glTF 2.0 then rejects everything else. Point clouds are tested before
            // polylines and points, so for them only the extension flag counts.
            if (RhGeometryDiscretizer.CanBeConvertedToMesh(geometry))
                return true;
            if (bUseGltfv2)
                return false;
            if (geometry is PointCloud)
                return bUseGltfv1Extension;
            return RhGeometryDiscretizer.CanBeConvertedToPolyline(geometry) || RhGeometryDiscretizer.CanBeConvertedToPoint(geometry);
        }

        /// <summary>
        /// The geometry as meshes (without the texture coordinates and vertex colors that are not exported), polylines or points.
        /// </summary>
        private IEnumerable<object> Discretize(GeometryBase geometry, bool bExportTextureCoordinates, bool bExportVertexColors)
        {
            // Mesh conversion is tried first, so a geometry convertible to both a mesh and a
            // polyline exports as a mesh.
            if (RhGeometryDiscretizer.TryConvertToMesh(geometry, out Mesh mesh))
            {
                // When the converter returns the input mesh itself, it is duplicated. Clearing
                // texture coordinates or colours then leaves the object's own geometry untouched.
                if (ReferenceEquals(mesh, geometry))
                    mesh = mesh.DuplicateMesh();
                if (!bExportTextureCoordinates)
                    mesh.TextureCoordinates.Clear();
                if (!bExportVertexColors)
                    mesh.VertexColors.Clear();
                return new object[] { mesh };
            }
            // Each point of the cloud becomes its own Point3d entry. A cloud of 100 points adds
            // 100 points to the builder.
            if (geometry is PointCloud pointCloud)
                return pointCloud.GetPoints().Cast<object>();
            if (RhGeometryDiscretizer.TryConvertToPolyline(geometry, out Polyline polyline))
                return new object[] { polyline };
            if (RhGeometryDiscretizer.TryConvertToPoint(geometry, out Point3d point))
                return new object[] { point };
            // Nothing convertible gives an empty sequence, so the part adds no geometry.
            return new object[0];
        }

        /// <summary>
        /// The material of the object (following layer and parent instances), or a material of its display color with the
        /// metalness, roughness, transparency and textures its user text gives (as IxreNo bakes the objects it converts).
        /// A material without normals is flat shaded.
        /// </summary>
        private IMaterial CreateMaterial(ExplodedBlockObject part, bool bMaterialSourceIsMaterial, bool flatShading)
        {
            // The object's render material, resolved along the parent chain, is converted to a
            // display material and then to the exported material.
            if (bMaterialSourceIsMaterial)
                return RhMaterialFactory.CreateFromRhinoDisplayMaterial(
                    AttributeReader.CreateDisplayMaterialFromRenderMaterial(AttributeReader.GetRenderMaterial(part.RhinoObject, part.Parent)), flatShading);

            // Otherwise the display colour is combined with user-text values. The defaults are
            // metalness 0, roughness 1 and transparency 0.
            var attributes = part.RhinoObject.Attributes;
            return MaterialFactory.Create(
                AttributeReader.ReadColor(part.RhinoObject, part.Parent),
                UserTextNumber(attributes, "metalness", 0.0),
                UserTextNumber(attributes, "roughness", 1.0),
                UserTextNumber(attributes, "transparency", 0.0),
                attributes.GetUserString("bitmaptexture"),
                attributes.GetUserString("metalnesstexture"),
                flatShading);
        }

        private static double UserTextNumber(ObjectAttributes attributes, string key, double defaultValue)
        {
            // Parsing uses the invariant culture: "0.5" gives 0.5, while "0,5", a missing key or
            // any other unparsable text gives the default.
            return double.TryParse(attributes.GetUserString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// The object's name, below the names of the block instances it is part of (an unnamed instance by its block's
        /// name), separated by '.' as the hierarchical builder nests its nodes.
        /// </summary>
        private string NodeName(ExplodedBlockObject part)
        {
            // The name is built outermost first by inserting at index 0 while walking up the
            // parents. An object "Bolt" in an unnamed instance of block "Wheel", inside an
            // instance named "Car", gives "Car.Wheel.Bolt". Empty names are dropped.
            var names = new List<string> { part.RhinoObject.Name };
            for (var parent = part.Parent; parent != null; parent = parent.Parent)
            {
                var instance = parent.Object as InstanceObject;
                names.Insert(0, string.IsNullOrEmpty(instance?.Name) ? instance?.InstanceDefinition.Name : instance.Name);
            }
            return string.Join(".", names.Where(n => !string.IsNullOrEmpty(n)));
        }
    }
}
