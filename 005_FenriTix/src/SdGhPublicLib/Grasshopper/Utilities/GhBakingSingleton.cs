/*
 * Bakes Grasshopper data into a Rhino document. The parameter overload walks each branch of the
 * parameter's volatile data, keeps the non-null IGH_Goo items and passes each branch to the goo
 * overload. That overload skips items that are not bake-aware or whose exact type is excluded, and
 * gives each item its own copy of the incoming object attributes. When an item carries an
 * extracted hyper attribute, its values are cast and run through the attribute converter, using
 * the inclusion settings built once in the constructor, before the item bakes itself. Baked ids go
 * into the caller's list, and the result turns false when a bake reports success but yields an
 * empty id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;
using ElviDex.Common;
using ElviDex.Common.Attributes;
using ElviDex.Common.Rhino.Attributes;
using ElviDex.Public.Grasshopper.Attributes;
using ElviDex.Public.Rhino.Baking;


namespace ElviDex.Public.Grasshopper.Utilities
{
    public class GhBakingSingleton : IGhBaking
    {
        IGhCasting GhCasting;
        IRhObjectAttributeConverter RhObjectAttributeConverter;
        ISdCommonComponentsFactory SdCommonComponentsFactory;
        IRhCommonObjectBaking RhCommonObjectBaking;
        public GhBakingSingleton(IGhCasting ghCasting, IRhObjectAttributeConverter rhObjectAttributeConverter, ISdCommonComponentsFactory sdCommonComponentsFactory, IRhCommonObjectBaking rhCommonObjectBaking)
        {
            GhCasting = ghCasting;
            RhObjectAttributeConverter = rhObjectAttributeConverter;
            SdCommonComponentsFactory = sdCommonComponentsFactory;
            RhCommonObjectBaking = rhCommonObjectBaking;
            // Built once here and reused for every attribute conversion this instance performs.
            AttributeInclusionSettings = SdCommonComponentsFactory.CreateAttributeInclusionSettingsForBaking();
        }

        IAttributeInclusionSettings AttributeInclusionSettings;
        /// <summary>
        /// Compared against goo.GetType() with List.Contains, so only these exact runtime types are
        /// skipped, not subclasses of them.
        /// </summary>
        List<Type> TypesToAvoidBaking = new()
        {
            typeof(global::Grasshopper.Rhinoceros.Model.ModelInstanceDefinition)
        };

        public bool BakeGeometry(IGH_Param param, RhinoDoc doc, ObjectAttributes att, List<Guid> objectIds, List<string> errorMessages = null)
        {
            bool success = true;
            var structure = param.VolatileData;
            // Empty volatile data bakes nothing and reports success.
            if (structure.DataCount <= 0)
                return success;

            var paths = structure.Paths;
            foreach (var path in paths)
            {
                var list = structure.get_Branch(path);
                var goos = new List<IGH_Goo>();

                foreach (var obj in list)
                {
                    if (obj == null)
                        continue;

                    // Items in a branch that are not goo are dropped without any message.
                    if (obj is IGH_Goo)
                    {
                        goos.Add((IGH_Goo)obj);                        
                    }
                }

                // Each branch is baked on its own; a failing branch makes the overall result
                // false, but later branches are still baked.
                if (!BakeGeometry(goos, doc, att, objectIds, errorMessages))
                    success = false;
            }
            return success;
        }

        /// <summary>
        /// Bakes all bake-aware Grasshopper objects (IGH_Goo) into the given document.
        /// Types listed in TypesToAvoidBaking are skipped.
        /// If an object carries attached attributes, these are cast to non-Grasshopper types and
        /// converted into Rhino object attributes (e.g. user strings), which are applied to the baked object.
        /// Ids of baked objects are added to objectIds. Returns false if a successful bake yielded an empty id.
        /// </summary>
        public bool BakeGeometry(IEnumerable<IGH_Goo> goos, RhinoDoc doc, ObjectAttributes att, List<Guid> objectIds, List<string> errorMessages = null)
        {
            bool success = true;
            foreach (var goo in goos)
            {
                var type = goo.GetType();
                if (typeof(IGH_BakeAwareData).IsAssignableFrom(type))
                {
                    if (TypesToAvoidBaking.Contains(type))
                        continue;

                    IGH_BakeAwareData awareData = (IGH_BakeAwareData)goo;
                    // Duplicated per item so the converter's changes for one object do not carry
                    // over to the next; a null att stays null.
                    var attributes = att != null ? att.Duplicate() : null;

                    // search for attached attributes and modify ObjectAttributes accordingly
                    ISdGhObjectAttributes sdGhObjectAttributes;
                    if (GhCasting.TryExtractHyperAttribute(goo, out sdGhObjectAttributes))
                    {
                        ISdObjectAttributes sdObjectAttributes;
                        var success_ = GhCasting.CastAttributeValuesToNonGhTypes(sdGhObjectAttributes, out sdObjectAttributes);

                        // Set/add userStrings, userText elements for other attributes
                        attributes = RhObjectAttributeConverter.ConvertSdObjectAttributesToRhinoObjectAttributes(sdObjectAttributes, AttributeInclusionSettings, doc, attributes, errorMessages);
                    }

                    // An invalid goo or a bake that returns false is skipped without touching
                    // success; only an empty id after a reported success counts as failure.
                    if (goo.IsValid && awareData.BakeGeometry(doc, attributes, out Guid objectId))
                    {
                        // remember bake, for example for later undo
                        if (objectId != Guid.Empty)
                        {
                            // objectIds may be null, in which case ids are simply not collected.
                            objectIds?.Add(objectId);
                        }
                        else
                        {
                            success = false;
                        }
                    }
                }
            }
            return success;
        }
    }
}
