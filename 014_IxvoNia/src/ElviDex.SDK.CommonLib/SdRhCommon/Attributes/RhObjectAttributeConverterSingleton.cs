/*
 * Converts between a Rhino object's attributes and a flat key/value attribute set, in both
 * directions, with each attribute family switched on by a flag in the inclusion settings. Reading
 * goes through the injected attribute reader, which collects values under reserved keys and then
 * merges user text before the components factory wraps the dictionary. Writing fills an
 * ObjectAttributes from such a set, creating missing layers in the document and adding materials
 * the first time they are seen. Materials are tracked across calls through a document string
 * section that maps a material's hash code to its material-table index, so the add and lookup
 * methods must agree on the section key and the hash.
 */
using Rhino;
using Rhino.DocObjects;
using ElviDex.Common.Attributes;
using ElviDex.Public.Material;
using ElviDex.Public.Rhino.Material;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ElviDex.Common.Rhino.Attributes
{
    public class RhObjectAttributeConverterSingleton : IRhObjectAttributeConverter
    {
        /// <summary>
        /// Section name in the document's string table; each entry's key is a material hash code
        /// and its value is that material's index in the document material table.
        /// </summary>
        private readonly string ELVIDEXMATERIALS_SECTION_KEY = "ELVIDEX_MATERIALS";

        public RhObjectAttributeConverterSingleton(
            IRhObjectAttributeReader attributeReader,
            IReservedAttributeKeys reservedAttributeKeys,
            ISdCommonComponentsFactory sdCommonComponentsFactory,
            IRhMaterialFactory rhMaterialFactory)
        {
            AttributeReader = attributeReader;
            ReservedAttributeKeys = reservedAttributeKeys;
            SdCommonComponentsFactory = sdCommonComponentsFactory;
            RhMaterialFactory = rhMaterialFactory;
        }

        private IRhObjectAttributeReader AttributeReader { get; set; }

        private IReservedAttributeKeys ReservedAttributeKeys { get; set; }

        private ISdCommonComponentsFactory SdCommonComponentsFactory { get; set; }

        private IRhMaterialFactory RhMaterialFactory { get; set; }

        /// <summary>
        /// Generates a SdObjectAttributes object from a Rhino object,
        /// optionally reading and adding name, layer, object color, material and user text.
        /// </summary>
        /// <param name="robj">A RhinoObject instance.</param>
        /// <param name="options">Options determining which object attributes to include in the returned dictionary.</param>
        /// <param name="parent">Optional parameter. If not null, object attributes can be taken from this object's parent
        /// (e.g. for determining what material to use if robj's material source is set to MaterialFromParent).</param>
        /// <returns>A SdObjectAttributes instance.</returns>
        public ISdObjectAttributes ConvertRhinoObjectAttributesToSdObjectAttributes(RhinoObject robj, IAttributeInclusionSettings options, IRhObjectParentHierarchy parent = null)
        {
            IDictionary<string, object> attrDict = new Dictionary<string, object>();

            if (options.Name)
            {
                var name = AttributeReader.ReadName(robj);
                // A null name or layer name is left out rather than stored, while color, plot
                // color, plot weight and material are always added when their flag is set.
                if (name != null)
                    attrDict.Add(ReservedAttributeKeys.Name, name);
            }

            if (options.Layer)
            {
                var layer = AttributeReader.ReadLayerName(robj);
                if (layer != null)
                    attrDict.Add(ReservedAttributeKeys.Layer, layer);
            }

            if (options.NestedLayer)
            {
                var nestedLayer = AttributeReader.ReadLayerFullPath(robj);
                if (nestedLayer != null)
                {
                    attrDict.Add(ReservedAttributeKeys.NestedLayer, nestedLayer);
                }
            }

            if (options.ObjectColor)
            {
                // Passing the parent lets a from-parent color source on an instance resolve
                // through the hierarchy instead of falling back to the layer.
                var color = AttributeReader.ReadColor(robj, parent);
                attrDict.Add(ReservedAttributeKeys.Color, color);
            }

            if (options.PlotColor)
            {
                var color = AttributeReader.ReadPlotColor(robj, parent);
                attrDict.Add(ReservedAttributeKeys.PlotColor, color);
            }

            if (options.PlotWeight)
            {
                var weight = AttributeReader.ReadPlotWeight(robj, parent);
                attrDict.Add(ReservedAttributeKeys.PlotWeight, weight);
            }

            if (options.Material)
            {
                // GetRenderMaterial falls back to the default material, so a material entry is
                // present whenever the Material flag is on.
                var rhRenderMaterial = AttributeReader.GetRenderMaterial(robj, parent);
                var dispMat = AttributeReader.CreateDisplayMaterialFromRenderMaterial(rhRenderMaterial);
                IMaterial newMaterial = RhMaterialFactory.CreateFromRhinoDisplayMaterial(dispMat);
                attrDict.Add(ReservedAttributeKeys.Material, newMaterial);
            }

            if (options.UserText)
            {
                var userText = AttributeReader.ReadAttributeUserText(robj);

                // A user text key not yet in the dictionary is added; a key already filled by a
                // reserved attribute above keeps the reserved value unless UserTextPriority is on,
                // in which case the user string replaces it.
                foreach (string key in userText.AllKeys)
                {
                    var value = userText[key];
                    if (!attrDict.ContainsKey(key))
                        attrDict.Add(key, value);
                    else if (options.UserTextPriority)
                        attrDict[key] = value;
                }
            }

            return SdCommonComponentsFactory.CreateSdObjectAttributes(attrDict);
        }

        public ObjectAttributes ConvertSdObjectAttributesToRhinoObjectAttributes(ISdObjectAttributes attributes, IAttributeInclusionSettings options, RhinoDoc doc, List<string> errorMessages = null)
        {
            // Starts from a fresh ObjectAttributes, so only the included attributes differ from
            // Rhino's defaults.
            return ConvertSdObjectAttributesToRhinoObjectAttributes(attributes, options, doc, new ObjectAttributes(), errorMessages);
        }

        public ObjectAttributes ConvertSdObjectAttributesToRhinoObjectAttributes(ISdObjectAttributes attributes, IAttributeInclusionSettings options, RhinoDoc doc, ObjectAttributes objectAttributes, List<string> errorMessages = null)
        {
            // A null target is replaced rather than rejected, so callers can always use the
            // returned instance.
            if (objectAttributes == null)
                objectAttributes = new ObjectAttributes();

            if (options.Name)
            {
                if (attributes.TryGetValue<string>(ReservedAttributeKeys.Name, out string name))
                    objectAttributes.Name = name;
            }

            // The nested layer path takes precedence: the plain layer branch below runs only when
            // this condition fails, for example when no nested value is present or the doc is
            // null.
            if (options.NestedLayer && doc != null && attributes.TryGetValue<string>(ReservedAttributeKeys.NestedLayer, out string nestedLayer))
            {
                // Splits on "::", drops empty parts and trims each one, so " A :: B::::C" yields
                // A, B and C, and each level is found or created in turn.
                var layerStrings = nestedLayer.Split(new string[] { "::" }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim());
                // If the path gives no segments, the loop does nothing and LayerIndex ends up as
                // 0.
                int layerIndex = 0;
                Layer currentLayer = null;
                foreach (string layerStr in layerStrings)
                {
                    if (currentLayer == null)
                    {
                        // The first segment is matched only among top-level layers, those whose
                        // parent id is empty; if none matches and the name is valid, a black
                        // top-level layer is added.
                        currentLayer = doc.Layers?.FirstOrDefault(x => x.ParentLayerId == Guid.Empty && x.Name == layerStr);
                        if (currentLayer == null)
                        {
                            if (ModelComponent.IsValidComponentName(layerStr))
                            {
                                layerIndex = doc.Layers.Add(layerStr, System.Drawing.Color.Black);
                                currentLayer = doc.Layers.FindIndex(layerIndex);
                            }
                            else
                                errorMessages?.Add($"Invalid layer name \"{layerStr}\".");
                        }
                        else
                            layerIndex = currentLayer.Index;
                    }
                    else
                    {
                        // Later segments are matched by exact name among the current layer's
                        // children, and a missing child is created under the current layer with a
                        // black color. An invalid segment only adds an error message, so the next
                        // segment is looked up under the last resolved layer, or again at top
                        // level if none has resolved yet.
                        Layer childLayer = currentLayer.GetChildren()?.Where(l => l != null)?.FirstOrDefault(l => l.Name == layerStr);
                        if (childLayer == null)
                        {
                            if (ModelComponent.IsValidComponentName(layerStr))
                            {
                                childLayer = new Layer();
                                childLayer.Name = layerStr;
                                childLayer.ParentLayerId = currentLayer.Id;
                                childLayer.Color = System.Drawing.Color.Black;
                                layerIndex = doc.Layers.Add(childLayer);
                            }
                            else
                                errorMessages?.Add($"Invalid layer name \"{layerStr}\".");
                        }
                        else
                            layerIndex = childLayer.Index;

                        // Re-reads the layer from the table by index, so the next segment searches
                        // the children of the stored layer, including one added just now.
                        currentLayer = doc.Layers.FindIndex(layerIndex);
                    }
                }
                // The object goes onto the deepest layer that was resolved.
                objectAttributes.LayerIndex = layerIndex;
            }
            else if (options.Layer && doc != null && attributes.TryGetValue<string>(ReservedAttributeKeys.Layer, out string layer))
            {
                string layerName = layer.Trim();
                // A plain layer name is looked up after trimming; a missing one is created in
                // black if the name is valid, otherwise an error message is recorded and
                // LayerIndex is left unchanged.
                var rhLayer = doc.Layers.FindName(layerName, RhinoMath.UnsetIntIndex);
                if (rhLayer != null)
                {
                    objectAttributes.LayerIndex = rhLayer.Index;
                }
                else
                {
                    if (ModelComponent.IsValidComponentName(layerName))
                    {
                        int index = doc.Layers.Add(layerName, System.Drawing.Color.Black);
                        objectAttributes.LayerIndex = index;
                    }
                    else
                        errorMessages?.Add($"Invalid layer name \"{layerName}\".");
                }
            }

            if (options.ObjectColor)
            {
                if (attributes.TryGetValue<Color>(ReservedAttributeKeys.Color, out Color color))
                {
                    objectAttributes.ObjectColor = color;
                    // Setting the source to the object makes Rhino use the value just assigned
                    // instead of a layer or parent value; plot color, plot weight and material
                    // below do the same.
                    objectAttributes.ColorSource = ObjectColorSource.ColorFromObject;
                }
            }

            if (options.PlotColor)
            {
                if (attributes.TryGetValue<Color>(ReservedAttributeKeys.PlotColor, out Color color))
                {
                    objectAttributes.PlotColor = color;
                    objectAttributes.PlotColorSource = ObjectPlotColorSource.PlotColorFromObject;
                }
            }

            if (options.PlotWeight)
            {
                // Plot weight is accepted as a double or as a numeric string; a string that
                // Double.TryParse rejects leaves the weight and its source unchanged.
                if (attributes.TryGetValue<double>(ReservedAttributeKeys.PlotWeight, out double plotWeightDouble))
                {
                    objectAttributes.PlotWeight = plotWeightDouble;
                    objectAttributes.PlotWeightSource = ObjectPlotWeightSource.PlotWeightFromObject;
                }
                else if (attributes.TryGetValue<string>(ReservedAttributeKeys.PlotWeight, out string plotWeightString))
                {
                    if (Double.TryParse(plotWeightString, out double plotWeightStringAsDouble))
                    {
                        objectAttributes.PlotWeight = plotWeightStringAsDouble;
                        objectAttributes.PlotWeightSource = ObjectPlotWeightSource.PlotWeightFromObject;
                    }
                }
            }

            if (options.Material)
            {
                if (attributes.TryGetValue<IMaterial>(ReservedAttributeKeys.Material, out IMaterial material))
                {
                    int index = -1;
                    // Reuses the index recorded for this material's hash code if there is one;
                    // otherwise the material is added to the document and recorded.
                    if (!TryGetMaterialRhinoDocIndex(material, doc, out index))
                        index = AddMaterialToDoc(material, doc);

                    objectAttributes.MaterialIndex = index;
                    objectAttributes.MaterialSource = ObjectMaterialSource.MaterialFromObject;
                }
            }

            if (options.UserText)
            {
                var userDict = attributes.UserDictionary;

                // Only non-null entries under non-reserved keys whose values are value types or
                // strings become user strings, through ToString; reference values such as
                // materials are skipped.
                foreach (var kvp in userDict)
                {
                    var attrKey = kvp.Key;
                    var attrValue = kvp.Value;
                    var attrType = kvp.Value?.GetType();

                    if (attrValue != null && !ReservedAttributeKeys.IsReserved(attrKey))
                    {
                        if (attrType.IsPrimitive || attrType.IsValueType || attrValue is string)
                            objectAttributes.SetUserString(attrKey, attrValue.ToString());
                    }
                }
            }

            return objectAttributes;
        }

        public int AddMaterialToDoc(IMaterial material, RhinoDoc doc)
        {
            // Builds a display material from the material, turns it into a basic Rhino material,
            // and wraps that in a basic render material for the document.
            var dispMat = RhMaterialFactory.CreateRhinoDisplayMaterial(material, false);

            var rhinoMat = AttributeReader.CreateMaterialFromDisplayMaterial(dispMat);
            var rhinoRenderMat = global::Rhino.Render.RenderMaterial.CreateBasicMaterial(rhinoMat, doc);

            // The returned index is the position in the material table; the render material is
            // added separately and its position is not kept.
            int index = doc.Materials.Add(rhinoMat);
            doc.RenderMaterials.Add(rhinoRenderMat);

            //Bind the hash code of the material to the index of the added material in a document's user strings
            int materialHash = material.GetHashCode();
            // Recording the hash-to-index entry lets TryGetMaterialRhinoDocIndex find this
            // material later, so materials with equal hash codes share one document material.
            doc.Strings.SetString(ELVIDEXMATERIALS_SECTION_KEY, materialHash.ToString(), index.ToString());

            return index;
        }

        /// <summary>
        /// Returns true only when an entry exists for the hash code and parses as an int; otherwise
        /// foundIndex stays -1. The parsed index is not checked against the material table.
        /// </summary>
        private bool TryGetMaterialRhinoDocIndex(IMaterial materialToLookFor, RhinoDoc doc, out int foundIndex)
        {
            foundIndex = -1;

            int materialHash = materialToLookFor.GetHashCode();

            var indexString = doc.Strings.GetValue(ELVIDEXMATERIALS_SECTION_KEY, materialHash.ToString());

            if (!String.IsNullOrEmpty(indexString))
            {
                if (Int32.TryParse(indexString, out int index))
                {
                    foundIndex = index;
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }
    }
}
