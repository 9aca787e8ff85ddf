/*
 * Imports a model file from a stream into a temporary headless Rhino document and turns its
 * objects into a Grasshopper tree of IHyperGoo items, grouped by display material. LoadUsingRhino
 * writes the stream to a temporary file and imports it into the headless document. It then hands
 * the document's objects to CollectGeometryAndMaterials, which flattens block instances through
 * ExplodeBlock, wraps each leaf's transformed geometry, attaches converted attributes and files
 * each result under one branch per distinct material. The returned material list runs parallel to
 * the order in which those branches are opened. The headless document is disposed before the
 * temporary file is deleted.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Render;
using ElviDex.Common;
using ElviDex.Common.Attributes;
using ElviDex.Common.Rhino;
using ElviDex.Common.Rhino.Attributes;
using ElviDex.Public.Grasshopper.Attributes;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.Rhino.Material;
using System.Collections.Generic;
using System.IO;

namespace ElviDex.Public.Grasshopper.Import
{
    public class RhinoHeadlessDocumentLoaderSingleton : IRhinoHeadlessDocumentLoader
    {
        /// <summary>
        /// Stores the injected services without null checks; each one is first used during loading.
        /// </summary>
        public RhinoHeadlessDocumentLoaderSingleton(
            IRhObjectAttributeReader attributeReader,
            IRhObjectAttributeConverter rhObjectAttributeConverter,
            IHyperGooUtils hyperGooUtils,
            ISdCommonComponentsFactory sdCommonComponentsFactory,
            IGhCasting ghCasting,
            IRhMaterialFactory rhMaterialFactory,
            Common.Attributes.IReservedAttributeKeys reservedAttributeKeys)
        {
            AttributeReader = attributeReader;
            RhObjectAttributeConverter = rhObjectAttributeConverter;
            HyperGooUtils = hyperGooUtils;
            SdCommonComponentsFactory = sdCommonComponentsFactory;
            GhCasting = ghCasting;
            RhMaterialFactory = rhMaterialFactory;
            ReservedAttributeKeys = reservedAttributeKeys;
        }

        /// <summary>
        /// Created lazily on first access and then cached. Every load by this instance therefore
        /// uses the same settings object, and a change a caller makes to it affects later loads.
        /// Layer, nested layer, material, name, both colours, plot weight and user text are
        /// included, with UserTextPriority off.
        /// </summary>
        public IAttributeInclusionSettings AttributeInclusionSettings
        {
            get
            {
                if (_AttributeInclusionSettings == null)
                {
                    _AttributeInclusionSettings = SdCommonComponentsFactory.CreateAttributeInclusionSettings();
                    _AttributeInclusionSettings.Layer = true;
                    _AttributeInclusionSettings.NestedLayer = true;
                    _AttributeInclusionSettings.Material = true;
                    _AttributeInclusionSettings.Name = true;
                    _AttributeInclusionSettings.ObjectColor = true;
                    _AttributeInclusionSettings.PlotColor = true;
                    _AttributeInclusionSettings.PlotWeight = true;
                    _AttributeInclusionSettings.UserText = true;
                    _AttributeInclusionSettings.UserTextPriority = false;
                }
                return _AttributeInclusionSettings;
            }
        }
        IAttributeInclusionSettings _AttributeInclusionSettings;

        IRhObjectAttributeReader AttributeReader { get; set; }

        IRhObjectAttributeConverter RhObjectAttributeConverter { get; set; }

        IHyperGooUtils HyperGooUtils { get; set; }

        ISdCommonComponentsFactory SdCommonComponentsFactory { get; set; }

        IGhCasting GhCasting { get; set; }

        IRhMaterialFactory RhMaterialFactory { get; set; }

        Common.Attributes.IReservedAttributeKeys ReservedAttributeKeys { get; set; }


        /// <summary>
        /// Builds the result tree and the material list together. Each new material hash opens a
        /// branch and appends its GH_Material, so a material's list index matches the order in
        /// which its branch was opened. The local dictionary maps each material hash to the branch
        /// already opened for it.
        /// </summary>
        void CollectGeometryAndMaterials(IEnumerable<RhinoObject> geometries, out DataTree<IHyperGoo> outputGeometry, out List<GH_Material> materialsPerBranch)
        {
            outputGeometry = new DataTree<IHyperGoo>();
            materialsPerBranch = new List<GH_Material>();
            Dictionary<int, GH_Path> displayMaterials = new Dictionary<int, GH_Path>();

            foreach (RhinoObject obj in geometries)
            {
                // Block instances are replaced by their leaf objects, each carrying a transform
                // and a parent; a plain object passes through as a single item.
                foreach (ExplodedBlockObject currentObj in ExplodeBlock(new ExplodedBlockObject(obj)))
                {
                    // Works on a duplicate, so applying the block transform does not move the
                    // object held by the headless document.
                    var geometryBase = currentObj.RhinoObject.Geometry.Duplicate();
                    geometryBase.Transform(currentObj.Transform);
                    IGH_Goo geometry = null;
                    GhCasting.WrapObjectForGrasshopper(geometryBase, ref geometry);
                    // An object whose geometry GhCasting cannot wrap leaves geometry null and is
                    // dropped without any error.
                    if (geometry != null)
                    {
                        // get material
                        var hasCustomMat = AttributeReader.UsesDefaultRenderMaterial(currentObj.RhinoObject, currentObj.Parent, out RenderMaterial rm);
                        DisplayMaterial dm;
                        // Branches on the call's result. False means the display material is
                        // derived from the render material the call returned; true means a plain
                        // display material is built from the colour read for the object and its
                        // parent.
                        if (!hasCustomMat)
                        {
                            dm = AttributeReader.CreateDisplayMaterialFromRenderMaterial(rm);
                        }
                        else
                        {
                            dm = new DisplayMaterial(AttributeReader.ReadColor(currentObj.RhinoObject, currentObj.Parent));
                        }
                        var material = new GH_Material(dm);

                        // get attributes
                        var sdObjectAttributes = RhObjectAttributeConverter.ConvertRhinoObjectAttributesToSdObjectAttributes(
                            currentObj.RhinoObject,
                            AttributeInclusionSettings,
                            currentObj.Parent);

                        // Block context is written under reserved user-dictionary keys only when
                        // it is present, so objects outside blocks carry no nested names and an
                        // identity transform is not stored.
                        if (!string.IsNullOrEmpty(currentObj.NestedBlockDefinitionName))
                            sdObjectAttributes.UserDictionary[ReservedAttributeKeys.NestedBlockDefinitionName] = currentObj.NestedBlockDefinitionName;
                        if (!string.IsNullOrEmpty(currentObj.NestedBlockInstanceName))
                            sdObjectAttributes.UserDictionary[ReservedAttributeKeys.NestedBlockInstanceName] = currentObj.NestedBlockInstanceName;
                        if (!string.IsNullOrEmpty(currentObj.NestedLayerName))
                            sdObjectAttributes.UserDictionary[ReservedAttributeKeys.NestedLayerName] = currentObj.NestedLayerName;
                        if (!currentObj.Transform.IsIdentity)
                            sdObjectAttributes.UserDictionary[ReservedAttributeKeys.Transform] = currentObj.Transform;

                        GhCasting.CastAttributeValuesToGhTypes(sdObjectAttributes, out var ghObjectAttributes);

                        // create hypergoo
                        var isGeoemtryAndAttributesConvertedSuccessfully = HyperGooUtils.TryCreateHyperGoo(geometry, ghObjectAttributes, out IHyperGoo hyperGoo);
                        // If geometry and attributes cannot be combined, the object is dropped and
                        // no material entry is added for it.
                        if (isGeoemtryAndAttributesConvertedSuccessfully)
                        {
                            // convert to the correct branch/output
                            int hash = RhMaterialFactory.CreateFromRhinoDisplayMaterial(dm).GetHashCode();
                            // Grouping uses the hash of the Rhino material built from the display
                            // material. Two materials with equal hashes share one branch, and only
                            // the first one's GH_Material is kept in the list.
                            if (!displayMaterials.ContainsKey(hash))
                            {
                                // Worked case with materials A, B, A. A finds the list empty, so
                                // it is added without a path, and the branch the tree creates,
                                // Paths[0], is remembered; the list becomes [A]. B opens
                                // GH_Path(1), because the count is 1, and the list becomes [A, B].
                                // The second A finds its hash and goes into the remembered first
                                // branch.
                                if (materialsPerBranch.Count > 0)
                                {
                                    GH_Path path = new GH_Path(materialsPerBranch.Count);
                                    outputGeometry.EnsurePath(path);
                                    outputGeometry.Add(hyperGoo, path);
                                    displayMaterials[hash] = path;
                                }
                                else
                                {
                                    outputGeometry.Add(hyperGoo);
                                    displayMaterials[hash] = outputGeometry.Paths[0];
                                }
                                // Appended only after the path is built, because the path number
                                // comes from the count before this material is added.
                                materialsPerBranch.Add(material);
                            }
                            else
                            {
                                var path = displayMaterials[hash];
                                outputGeometry.Add(hyperGoo, path);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first flattening. A non-instance is returned as it is. An instance yields each
        /// object of its definition, wrapped with the current wrapper as its parent, and recurses
        /// into nested instances. As a result only non-instance leaves come out, never the instance
        /// objects themselves.
        /// </summary>
        IEnumerable<ExplodedBlockObject> ExplodeBlock(ExplodedBlockObject expObj)
        {
            var instance = expObj.RhinoObject as InstanceObject;
            if (instance == null)
            {
                yield return expObj;
                yield break;
            }

            var objs = instance.InstanceDefinition.GetObjects();
            foreach (var obj in objs)
            {
                if (obj is InstanceObject subInstance)
                {
                    var subobjs = ExplodeBlock(new ExplodedBlockObject(obj, expObj));
                    foreach (var subobj in subobjs)
                        yield return subobj;
                }
                else
                    yield return new ExplodedBlockObject(obj, expObj);
            }
            yield break;
        }

        List<RhinoObject> GetBlockGeometries(InstanceObject block, Transform xform = new Transform())
        {
            var geometries = new List<RhinoObject>();
            var def = block.InstanceDefinition;

            // Update xform
            if (xform.IsZero)
                xform = block.InstanceXform;
            else
                xform = Transform.Multiply(xform, block.InstanceXform);

            // Object is Block Instance => Recurrence
            foreach (var obj in def.GetObjects())
            {
                if (obj is InstanceObject)
                {
                    var subBlock = (InstanceObject)obj;
                    var subGeometries = GetBlockGeometries(subBlock, xform);
                    geometries.AddRange(subGeometries);
                }
                else
                {
                    var geometry = obj.Geometry.Duplicate();
                    geometry.Transform(xform);
                    geometries.Add(obj);
                }
            }

            return geometries;
        }

        /// <summary>
        /// Returns null and sets err when the stream cannot be written or Rhino's import fails; on
        /// success err is an empty string. outputMaterial is always assigned: it stays empty on
        /// failure and is otherwise filled in branch order.
        /// </summary>
        public DataTree<IHyperGoo> LoadUsingRhino(Stream stream, string file_extension, bool scaleUsingCurrentDocument, out string err, out List<GH_Material> outputMaterial)
        {
            err = "";
            outputMaterial = new List<GH_Material>();

            // The temporary file lives only inside this block; its Dispose deletes the file after
            // the inner headless document has been disposed.
            using (var temp = new TempFileReader(file_extension))
            {
                var success = temp.WriteToFile(stream);
                if (success == false || temp.FilePath == null)
                {
                    err = "Failed to write the stream to a file";
                    return null;
                }

                using (var doc = RhinoDoc.CreateHeadless(null))
                {
                    // Requires RhinoDoc.ActiveDoc to be non-null. Before import, the headless
                    // document takes the active document's unit system with scaling enabled, so
                    // the imported model ends up in those units.
                    if (scaleUsingCurrentDocument)
                    {
                        doc.AdjustModelUnitSystem(RhinoDoc.ActiveDoc.ModelUnitSystem, true);
                    }

                    var import_success = doc.Import(temp.FilePath);

                    if (import_success == false)
                    {
                        err = "Failed to import the file using Rhino";
                        return null;
                    }
                    // Collection runs while the document is still open, because the objects are
                    // read from it; the geometry placed in the tree is duplicated first.
                    CollectGeometryAndMaterials(doc.Objects, out var genericGeometries, out outputMaterial);
                    return genericGeometries;
                }
            }
        }

        /// <summary>
        /// Overload that never rescales to the active document's units.
        /// </summary>
        public DataTree<IHyperGoo> LoadUsingRhino(Stream stream, string file_extension, out string err, out List<GH_Material> outputMaterial)
        {
            return LoadUsingRhino(stream, file_extension, false, out err, out outputMaterial);
        }
    }

    /// <summary>
    /// Wrapper class that encapsulates an unique filepath that can read an incoming
    /// stream to a specified filepath and autmoatically deletes 
    /// the file, when the streamreader is disposed.
    /// </summary>
    internal class TempFileReader : System.IDisposable
    {
        bool disposed;
        public string FilePath { get; private set; }
        /// <summary>
        /// The extension is given without its dot; for example, "obj" turns a temporary path ending
        /// in .tmp into the same path ending in .obj.
        /// </summary>
        public TempFileReader(string extension)
        {
            string path = System.IO.Path.GetTempFileName();
            path = System.IO.Path.ChangeExtension(path, "." + extension);
            if (string.IsNullOrEmpty(path))
                throw new System.ArgumentNullException("path not found");
            FilePath = path;
        }

        /// <summary>
        /// Writes the stream to the predefined filepath in constructor.
        /// </summary>
        public bool WriteToFile(Stream stream)
        {
            // Copies from the stream's current position to its end; the method either returns true
            // or throws, and never returns false.
            using (var fileStream = new FileStream(FilePath, FileMode.OpenOrCreate))
            {
                stream.CopyTo(fileStream);
                fileStream.Flush();
                return true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Repeated calls return at once through the disposed flag. Delete errors are swallowed,
        /// and FilePath is cleared afterwards even if the deletion failed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;
            if (disposing)
            {
                if (FilePath != null)
                {
                    try
                    {
                        System.IO.File.Delete(FilePath);
                    }
                    catch
                    {

                    }
                    FilePath = null;
                }
            }
            disposed = true;
        }

    }
}
