/*
 * Models one declared parameter, plus the factory that builds it. The type code maps through a
 * fixed table to an sType name and an sdTF type hint. Name, group and UI index can each be changed
 * on their own. Update takes every field except the Guid from another representation. Update and
 * Clone both copy the settings into a new dictionary, although the entry values stay shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Model
{
    /// <summary>
    /// A parameter of a model as an ElviDex Input or Output component declares it (the source parameter's id, name, type
    /// and place), as it goes into the document payload.
    /// </summary>
    public class SdParameterRepresentation : ISdParameterRepresentation
    {
        /// <summary>
        /// Lookup from type code to (sType, typeHint). A null hint, for example for Date or Plane,
        /// makes GetSdtfTypeHint return null, just as it does for a code that is not in the table.
        /// </summary>
        private static readonly Dictionary<ParamTypeCodes, (string sType, string typeHint)> Types = new Dictionary<ParamTypeCodes, (string, string)>
        {
            { ParamTypeCodes.Bool, ("sBool", "boolean") },
            { ParamTypeCodes.Int, ("sInteger", "int32") },
            { ParamTypeCodes.Float, ("sNumber", "double") },
            { ParamTypeCodes.String, ("sString", "string") },
            { ParamTypeCodes.Date, ("sTime", null) },
            { ParamTypeCodes.Color, ("sColor", "color") },
            { ParamTypeCodes.Interval, ("sDomain", null) },
            { ParamTypeCodes.Interval2, ("sDomain2D", null) },
            { ParamTypeCodes.Image, ("sBitmap", null) },
            { ParamTypeCodes.Point, ("sPoint", "rhino.point") },
            { ParamTypeCodes.Vector, ("sVector", null) },
            { ParamTypeCodes.Line, ("sLine", "rhino.curve") },
            { ParamTypeCodes.Curve, ("sCurve", "rhino.curve") },
            { ParamTypeCodes.Circle, ("sCircle", "rhino.curve") },
            { ParamTypeCodes.Plane, ("sPlane", null) },
            { ParamTypeCodes.Rectangle, ("sRectangle", "rhino.curve") },
            { ParamTypeCodes.Box, ("sBox", "rhino.brep") },
            { ParamTypeCodes.Surface, ("sSurface", "rhino.surface") },
            { ParamTypeCodes.Brep, ("sBrep", "rhino.brep") },
            { ParamTypeCodes.Mesh, ("sMesh", "rhino.mesh") },
            { ParamTypeCodes.SubD, ("sSubD", "rhino.subd") },
        };

        public SdParameterRepresentation(Guid guid, Guid groupGuid, string name, string description, ParamTypeCodes typeCode,
            ParamDataStructure structure, int uiIndex, Dictionary<string, object> settings)
        {
            Guid = guid;
            GroupGuid = groupGuid;
            Name = name;
            Description = description;
            TypeCode = typeCode;
            Structure = structure;
            UiIndex = uiIndex;
            // Null settings become an empty dictionary, so Clone can call ToDictionary on Settings
            // without checking for null.
            Settings = settings ?? new Dictionary<string, object>();
        }

        /// <summary>
        /// Guid is set only in the constructor and is never changed by Update, so the object keeps
        /// the identity it was built with.
        /// </summary>
        public Guid Guid { get; private set; }
        public Guid GroupGuid { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public ParamTypeCodes TypeCode { get; private set; }
        public ParamDataStructure Structure { get; private set; }
        public Dictionary<string, object> Settings { get; private set; }
        public int UiIndex { get; private set; }

        /// <summary>
        /// Example: TypeCode Curve gives "sCurve", while a code missing from Types gives null.
        /// </summary>
        public string GetSTypeName() => Types.TryGetValue(TypeCode, out var t) ? t.sType : null;

        /// <summary>
        /// Example: Point gives "rhino.point", and Interval gives null because its hint is empty in
        /// the table.
        /// </summary>
        public string GetSdtfTypeHint() => Types.TryGetValue(TypeCode, out var t) ? t.typeHint : null;

        public void UpdateGroupGuid(Guid groupGuid) => GroupGuid = groupGuid;

        public void UpdateName(string name) => Name = name;

        public void UpdateUiIndex(int uiIndex) => UiIndex = uiIndex;

        /// <summary>
        /// Takes over what the given representation (made anew from the same source parameter) says.
        /// </summary>
        public void Update(ISdParameterRepresentation param)
        {
            // A null argument leaves every field unchanged.
            if (param == null)
                return;
            GroupGuid = param.GroupGuid;
            Name = param.Name;
            Description = param.Description;
            TypeCode = param.TypeCode;
            Structure = param.Structure;
            UiIndex = param.UiIndex;
            // Copied into a new dictionary, so later changes to the argument's dictionary do not
            // reach this object.
            Settings = param.Settings.ToDictionary(kv => kv.Key, kv => kv.Value);
        }

        /// <summary>
        /// The clone keeps the same Guid, so it stands for the same parameter as the original.
        /// </summary>
        public ISdParameterRepresentation Clone() =>
            new SdParameterRepresentation(Guid, GroupGuid, Name, Description, TypeCode, Structure, UiIndex, Settings.ToDictionary(kv => kv.Key, kv => kv.Value));
    }

    /// <summary>
    /// Implements the factory interface by passing every argument straight to the constructor, so
    /// null settings become an empty dictionary here too.
    /// </summary>
    public class SdParameterRepresentationFactory : ISdParameterRepresentationFactory
    {
        public ISdParameterRepresentation Create(Guid guid, Guid paramGroupGuid, string name, string description,
            ParamTypeCodes typeCode, ParamDataStructure structure, int uiIndex, Dictionary<string, object> settings) =>
            new SdParameterRepresentation(guid, paramGroupGuid, name, description, typeCode, structure, uiIndex, settings);
    }
}
