/*
 * Defines how a model parameter is described: its data structure, type code and type family. The
 * parameter interface holds identity, group, name, type, structure, settings and UI index, and a
 * factory takes all of these at once. A generic factory builds a representation from a parsed SDTF
 * value, using an existing representation as its reference.
 */
using System;
using System.Collections.Generic;
using ElviDex.Public.Model.ParameterValueParsing;

/// <summary>
/// Defines key data of a model for a elvidex viewer document, 
/// in most cases a grasshopper document.
/// </summary>
namespace ElviDex.Public.Model
{
    /// <summary>
    /// Type structure of a parameter
    /// </summary>
    public enum ParamDataStructure
    {
        /// <summary>
        /// Unknown is -1, so the default value 0 of this enum is ITEM, not Unknown.
        /// </summary>
        Unknown = -1,
        ITEM = 0,
        LIST = 1,
        Tree = 2,
        Empty = 3
    }

    /// <summary>
    /// Type codes of a parameter, old ino version &lt; 1.6, or STypes &gt;= 1.6
    /// </summary>
    public enum ParamTypeCodes
    {
        /// <summary>
        /// Unknown is 0 and so the default. Simple types sit in the 100s and geometry types in the
        /// 200s, with Object at 999, so a code's range shows its group: for example 210 is Brep, in
        /// the geometry range.
        /// </summary>
        Unknown = 0,
        // General Simple Params
        Bool = 101,
        Int = 104,
        Float = 105,
        String = 106,
        Date = 116,
        Color = 117,
        Interval = 118,
        Interval2 = 119,
        Image = 120,
        File = 121,
        // RH Params
        Point = 201,
        Vector = 202,
        Line = 203,
        Curve = 204,
        Circle = 205,
        Plane = 206,
        Rectangle = 207,
        Box = 208,
        Surface = 209,
        Brep = 210,
        Mesh = 211,
        SubD = 212,
        Object = 999
    }

    public enum ParamTypeFamily
    {
        /// <summary>
        /// Unknown at 0 is the default value of this enum.
        /// </summary>
        Unknown = 0,
        Legacy = 1,
        sType = 2,
    }

    /// <summary>
    /// The constraint ties the reference type to the result type, so the rebuilt representation has
    /// the same concrete type the caller passed in.
    /// </summary>
    public interface ISdParamRepresentationTypeSpecificTypedFactory<ReprType>
        where ReprType : ISdParameterRepresentation
    {
        ReprType CreateFromParsedValue(IParameterSdtfParseResult forParsingResult, ReprType reference);
    }

    public interface ISdParameterRepresentation
    {
        Guid Guid { get; }
        Guid GroupGuid { get; }
        /// <summary>
        /// GroupGuid can only be changed through UpdateGroupGuid, just as Name and UiIndex have
        /// their own update methods.
        /// </summary>
        void UpdateGroupGuid(Guid groupGuid);

        string Name { get; }
        string Description { get; }

        ParamTypeCodes TypeCode { get; }
        ParamDataStructure Structure { get; }
        Dictionary<string, object> Settings { get; }
        int UiIndex { get; }

        string GetSTypeName();
        string GetSdtfTypeHint();

        void UpdateName(string name);
        void UpdateUiIndex(int uiIndex);

        void Update(ISdParameterRepresentation param);
        ISdParameterRepresentation Clone();
    }

    public interface ISdParameterRepresentationFactory
    {
        ISdParameterRepresentation Create(
            Guid guid,
            Guid paramGroupGuid,
            string name,
            string description,
            ParamTypeCodes typeCode, ParamDataStructure structure,
            int uiIndex, Dictionary<string, object> settings);
    }
}
