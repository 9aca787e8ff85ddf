/*
 * Turns a Grasshopper geometry parameter and a material parameter into glTF 2.0 geometry assets.
 * IterateParameterData pairs each geometric goo with a material and reads any material, transforms
 * and name stored in the item's attributes. Both Create methods consume that sequence, unwrap each
 * goo and add it to a builder resolved from the IoC container. They then build with glTF v1
 * disabled and release the builder. Objects that cannot be unwrapped or added are listed in the
 * report string instead of stopping the build.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ElviDex.Common.Attributes;
using ElviDex.Common.Container;
using ElviDex.Public.Assets;
using ElviDex.Public.Gltf;
using ElviDex.Public.Grasshopper.Attributes;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.Material;
using ElviDex.Public.Rhino.Assets;
using ElviDex.Public.Rhino.Misc;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElviDex.Public.Grasshopper.Display
{
    /// <summary>
    /// Implementation of <see cref="ISdGhDisplayComponentUtils"/> that is used to resolve multiple instances in the source project.
    /// </summary>
    public class SdGhDisplayComponentUtilsSingleton : ISdGhDisplayComponentUtils
    {
        /// <summary>
        /// Collaborators injected through the constructor and never reassigned afterwards.
        /// </summary>
        private IGhCasting GhCasting { get; set; }
        private IGhIterators GhIterators { get; set; }
        private IIocContainer IocContainer { get; set; }
        private IRhTransformUtilities RhTransformUtilities { get; set; }
        private IGltfV1ComponentFactory GltfV1ComponentFactory { get; set; }

        public SdGhDisplayComponentUtilsSingleton(IGhCasting ghCasting, IGhIterators ghIterators, IIocContainer iocContainer, IRhTransformUtilities rhTransformUtilities, IGltfV1ComponentFactory gltfV1ComponentFactory)
        {
            GhCasting = ghCasting;
            GhIterators = ghIterators;
            IocContainer = iocContainer;
            RhTransformUtilities = rhTransformUtilities;
            GltfV1ComponentFactory = gltfV1ComponentFactory;
        }

        public IAssetGeometry CreateGltfV2Asset(
            IGH_Param geometryParam,
            IGH_Param materialParam,
            out string report)
        {
            report = "";
            // ToList drains the iterator fully before the builder is resolved, so its trailing
            // Flatten of the material data has run by then.
            var paramDataIterator = IterateParameterData(geometryParam, materialParam).ToList();

            // The builder is released once CreateAsset has produced the asset.
            var geometryCollector = IocContainer.Resolve<IRhGltfGenericGeometryAssetBuilder>();

            foreach (var data in paramDataIterator)
            {
                var geom = data.GeometricGoo;
                var mat = data.Material;
                var transformations = data.Transformations;

                object obj = null;
                // Goo that cannot be unwrapped is skipped and reported by the goo's runtime type
                // name.
                if (!GhCasting.UnwrapObjectFromGrasshopper(geom, ref obj))
                {
                    report += $"Could not add object of type {geom.GetType().FullName}\n";
                    continue;
                }

                // Items without transforms share the group "no_transformations"; other items are
                // grouped by the hash of their transform set, so sets with the same hash end up in
                // one group.
                string groupName = "no_transformations";
                if (transformations != null && transformations.Count > 0)
                {
                    groupName = RhTransformUtilities.GetTransformListHashCode(transformations).ToString();
                }

                // A failed add is only reported; the group's transformations are still set below.
                if (!geometryCollector.AddGeometry(obj, groupName, mat))
                {
                    report += $"Could not add object of type {obj.GetType().FullName}\n";
                }

                if (transformations != null && transformations.Count > 0)
                {
                    // Runs for each item in the group, so the same group may receive its
                    // transformations repeatedly.
                    geometryCollector.SetTransformationsForGroup(groupName, transformations);
                }
            }

            // Meshes are never merged in this flat variant, unlike the hierarchical one where the
            // caller decides.
            var options = GltfV1ComponentFactory.GltfBuilderOptions(
                useGlTFv1: false, mergeMeshes: false);
            var asset = geometryCollector.CreateAsset(options);
            IocContainer.Release(geometryCollector);
            return asset;
        }
        public IAssetGeometry CreateHierarchicalGltfV2Asset(
          IGH_Param geometryParam, IGH_Param materialParam,
          bool mergeMeshes,
          out string report)
        {
            // AppendLine ends each line with Environment.NewLine, whereas the flat variant uses
            // "\n".
            var sb = new StringBuilder();
            var paramDataIteratorWithNames = IterateParameterData(geometryParam, materialParam).ToList();
            var geometryCollector = IocContainer.Resolve<IRhHierarchicalGltfAssetBuilder>();
            foreach (var data in paramDataIteratorWithNames)
            {
                var name = data.Name;
                var geom = data.GeometricGoo;
                var mat = data.Material;
                var transformations = data.Transformations;

                object obj = null;
                if (!GhCasting.UnwrapObjectFromGrasshopper(geom, ref obj))
                {
                    sb.AppendLine($"Could not add object of type {geom.GetType().FullName}");
                    continue;
                }

                // The name can be null when the item carried no "name" attribute; transforms go
                // with each object rather than with a group.
                if (!geometryCollector.AddGeometry(obj, name, mat, transformations))
                {
                    sb.AppendLine($"Could not add object of type {obj.GetType().FullName}");
                }
            }

            var options = GltfV1ComponentFactory.GltfBuilderOptions(
                useGlTFv1: false, mergeMeshes: mergeMeshes);
            var asset = geometryCollector.CreateAsset(options);
            IocContainer.Release(geometryCollector);

            // The out parameter is assigned only after the asset has been built.
            report = sb.ToString();

            return asset;
        }
        /// <summary>
        /// Lazy iterator: nothing runs until it is enumerated. It yields nothing when either
        /// parameter is null.
        /// </summary>
        public IEnumerable<SdGhDisplayComponentUtilsIteratorData> IterateParameterData(
            IGH_Param geomParam,
            IGH_Param matParam)
        {
            // guard clause
            if (geomParam == null || matParam == null)
                yield break;

            // get data structures containing the input
            var geomStructure = geomParam.VolatileData;

            // get material structure on the same level
            var matStructure = matParam.VolatileData;
            // Works on the material parameter's own VolatileData: flattening and then grafting
            // places each material in a separate branch, so material branch i can pair with
            // geometry branch i.
            matStructure.Flatten();
            matStructure.Graft(GH_GraftMode.IgnoreNulls | GH_GraftMode.IgnoreInvalids);

            // check the data trees sizes
            var trees = new List<IGH_Structure>() { geomStructure, matStructure };
            // Branches are matched with Longer when geometry has more paths (for example, 3
            // geometry paths against 2 material branches), otherwise with ShorterOrEqual. Elements
            // within branches are always matched with Longer.
            var compareStructure = geomStructure.PathCount > matStructure.PathCount ?
                GH_DataComparison.Longer :
                GH_DataComparison.ShorterOrEqual;

            // loop through all possible combinations thanks to GhIterator
            var paramData = GhIterators.StructureDataIteratorReturnNullIfNoData(
                trees: trees,
                modeBranches: compareStructure,
                modeElements: GH_DataComparison.Longer);
            // Each combination lists one item per tree in the order of trees: index 0 is geometry
            // and index 1 is material. Items whose first entry is not geometric goo are skipped.
            foreach (var geomMatDataEnumerable in paramData)
            {
                // Get input data as list
                var dataList = geomMatDataEnumerable.ToList();

                // cast first object into a IGH_GeometryGoo
                if (!(dataList[0] is IGH_GeometricGoo geom))
                    continue;

                // extract material
                IMaterial material = null;
                // Transforms and name stay null when the geometry has no attributes.
                HashSet<Transform> transformations = null;
                string name = null;
                if (GhCasting.TryExtractHyperAttribute(dataList[0], out ISdGhObjectAttributes attr))
                {
                    // A material found in the attributes takes precedence; the material input is
                    // only a fallback.
                    if (GhCasting.TryGetMaterialFromAttributes(attr, out var mat, true))
                        material = mat;
                    if (GhCasting.TryGetTransformFromAttributes(attr, out var ts))
                        transformations = ts;
                    GH_String ghString = null;
                    // A "name" stored as GH_String is read directly; any other goo under that key
                    // is converted with ToString.
                    if (attr.TryGetValue("name", out ghString))
                        name = ghString.Value;
                    else if (attr.TryGetValue("name", out IGH_Goo ghGoo))
                        name = ghGoo.ToString();

                }

                // fall back to input material
                if (material == null && dataList[1] is MaterialGoo matGoo)
                    material = matGoo.Value;

                yield return new SdGhDisplayComponentUtilsIteratorData()
                {
                    Name = name,
                    Material = material,
                    GeometricGoo = geom,
                    Transformations = transformations
                };
            }

            // flatten data of gh_structure
            matStructure.Flatten();
        }
    }
}
