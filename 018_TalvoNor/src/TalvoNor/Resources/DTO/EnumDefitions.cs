/*
 * Defines, as C# enums, the fixed string values exchanged with the geometry backend. Each member's
 * EnumMember attribute records its exact wire string. Each enum's JsonConverter attribute sends
 * Newtonsoft.Json reads and writes of that enum through a dedicated converter type. All nine enums
 * begin with an Unknown member that has no wire string. ModelFileTypeEnum numbers its Unknown -1,
 * while every other enum leaves Unknown at 0. Member numbers follow declaration order, and the
 * wire strings are independent of those numbers.
 */
using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO
{
    /// <summary>
    /// Because of this attribute, Newtonsoft.Json uses the named converter for every property of
    /// this type instead of its default enum handling, so reading and writing rules live in that
    /// converter and not here.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(ModelComputationStatusEnumConverter))]
    public enum ModelComputationStatusEnum
    {
        /// <summary>
        /// Unknown has no number given, so it is 0 and is the value an unassigned field of this
        /// type holds. It has no EnumMember, so it has no wire string of its own.
        /// </summary>
        Unknown,
        /// <summary>
        /// Wire strings in this enum are the member name in lowercase with words run together; for
        /// example, MaxDbSizePerOutputExceeded becomes "maxdbsizeperoutputexceeded". A new member
        /// needs its string spelled exactly, since only the attribute ties the name to the text.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "success")]
        Success,
        [System.Runtime.Serialization.EnumMember(Value = "timeout")]
        Timeout,
        /// <summary>
        /// The three "check" statuses use the same words (confirmed, denied, pending) as the
        /// Confirmed, Denied and Pending members of ModelStatusEnum, but with a "check" prefix, so
        /// the two sets of strings never collide.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "checkconfirmed")]
        CheckConfirmed,
        [System.Runtime.Serialization.EnumMember(Value = "checkdenied")]
        CheckDenied,
        [System.Runtime.Serialization.EnumMember(Value = "checkpending")]
        CheckPending,
        /// <summary>
        /// Seven "max...exceeded" members follow; the five ending in "peroutputexceeded" or
        /// "sizeexceeded" differ from the plain MaxPartsExceeded and MaxAssetPartsExceeded only in
        /// the middle of the string.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "maxcombinedassetsizeexceeded")]
        MaxCombinedAssetSizeExceeded,
        [System.Runtime.Serialization.EnumMember(Value = "maxdbsizeperoutputexceeded")]
        MaxDbSizePerOutputExceeded,
        [System.Runtime.Serialization.EnumMember(Value = "maxpartsperoutputexceeded")]
        MaxPartsPerOutputExceeded,
        [System.Runtime.Serialization.EnumMember(Value = "maxassetpartsperoutputexceeded")]
        MaxAssetPartsPerOutputExceeded,
        [System.Runtime.Serialization.EnumMember(Value = "maxtransformationsperoutputexceeded")]
        MaxTransformationsPerOutputExceeded,
        [System.Runtime.Serialization.EnumMember(Value = "maxpartsexceeded")]
        MaxPartsExceeded,
        [System.Runtime.Serialization.EnumMember(Value = "maxassetpartsexceeded")]
        MaxAssetPartsExceeded,
        /// <summary>
        /// RecoverableError and UnrecoverableError differ only by the "un" prefix in both the name
        /// and the wire string.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "recoverableerror")]
        RecoverableError,
        [System.Runtime.Serialization.EnumMember(Value = "unrecoverableerror")]
        UnrecoverableError,
        [System.Runtime.Serialization.EnumMember(Value = "nooutputdatafordefaultparametervalues")]
        NoOutputDataForDefaultParameterValues,
        [System.Runtime.Serialization.EnumMember(Value = "modelwithoutgeometryoutput")]
        ModelWithoutGeometryOutput,
        /// <summary>
        /// Numbers follow declaration order: Success is 1, Scheduled 17 and Terminated 20.
        /// Inserting a member anywhere above shifts every later number, while the wire strings stay
        /// as they are.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "scheduled")]
        Scheduled,
        [System.Runtime.Serialization.EnumMember(Value = "processing")]
        Processing,
        [System.Runtime.Serialization.EnumMember(Value = "finished")]
        Finished,
        [System.Runtime.Serialization.EnumMember(Value = "terminated")]
        Terminated,
    }


    /// <summary>
    /// File-type codes; each wire string here is a short lowercase code rather than the member
    /// name.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(ModelFileTypeEnumConverter))]
    public enum ModelFileTypeEnum
    {
        Unknown = -1,  // This value needs to be -1, as the underlying mapping (code) expects it to be -1
        /// <summary>
        /// Because Unknown is -1, numbering continues from it: GrasshopperBinary is 0 and
        /// GrasshopperXml is 1. So default(ModelFileTypeEnum) is GrasshopperBinary, unlike the
        /// other enums in this file, whose default is Unknown.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "gh")]
        GrasshopperBinary,
        [System.Runtime.Serialization.EnumMember(Value = "ghx")]
        GrasshopperXml,
    }


    /// <summary>
    /// Model lifecycle states. Unknown is 0, NotUploaded 1, through Deleted 6.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(ModelStatusEnumConverter))]
    public enum ModelStatusEnum
    {
        Unknown,
        /// <summary>
        /// "not_uploaded" is the only string in this enum with a separator; the others are single
        /// lowercase words.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "not_uploaded")]
        NotUploaded,
        [System.Runtime.Serialization.EnumMember(Value = "uploaded")]
        Uploaded,
        [System.Runtime.Serialization.EnumMember(Value = "pending")]
        Pending,
        [System.Runtime.Serialization.EnumMember(Value = "confirmed")]
        Confirmed,
        [System.Runtime.Serialization.EnumMember(Value = "denied")]
        Denied,
        [System.Runtime.Serialization.EnumMember(Value = "deleted")]
        Deleted,
    }


    /// <summary>
    /// Unknown is 0, Full 1 and None 2.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(ModelTrustEnumConverter))]
    public enum ModelTrustEnum
    {
        Unknown,
        [System.Runtime.Serialization.EnumMember(Value = "full")]
        Full,
        /// <summary>
        /// None is a real member with the wire string "none", not an absent value. Code that checks
        /// whether no trust level was set must compare against Unknown, not None.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "none")]
        None,
    }


    /// <summary>
    /// Wire strings come in four forms: bare primitive names such as "double", "geometry."-prefixed
    /// shapes, "rhino."-prefixed objects, and the single "grasshopper.path". Member names join the
    /// prefix and the rest in PascalCase.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(OutputChunkTypehintEnumConverter))]
    public enum OutputChunkTypehintEnum
    {
        Unknown,
        [System.Runtime.Serialization.EnumMember(Value = "boolean")]
        Boolean,
        [System.Runtime.Serialization.EnumMember(Value = "char")]
        Char,
        [System.Runtime.Serialization.EnumMember(Value = "color")]
        Color,
        [System.Runtime.Serialization.EnumMember(Value = "data")]
        Data,
        [System.Runtime.Serialization.EnumMember(Value = "decimal")]
        Decimal,
        [System.Runtime.Serialization.EnumMember(Value = "double")]
        Double,
        [System.Runtime.Serialization.EnumMember(Value = "guid")]
        Guid,
        [System.Runtime.Serialization.EnumMember(Value = "image")]
        Image,
        /// <summary>
        /// Integer widths map to lowercase strings with the bit count, from "int8" to "uint64". The
        /// unsigned members carry a leading "u" in the string and a "U" in the name.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "int8")]
        Int8,
        [System.Runtime.Serialization.EnumMember(Value = "int16")]
        Int16,
        [System.Runtime.Serialization.EnumMember(Value = "int32")]
        Int32,
        [System.Runtime.Serialization.EnumMember(Value = "int64")]
        Int64,
        [System.Runtime.Serialization.EnumMember(Value = "single")]
        Single,
        [System.Runtime.Serialization.EnumMember(Value = "string")]
        String,
        [System.Runtime.Serialization.EnumMember(Value = "uint8")]
        UInt8,
        [System.Runtime.Serialization.EnumMember(Value = "uint16")]
        UInt16,
        [System.Runtime.Serialization.EnumMember(Value = "uint32")]
        UInt32,
        [System.Runtime.Serialization.EnumMember(Value = "uint64")]
        UInt64,
        /// <summary>
        /// The member is spelled Datetime with a lowercase t, matching the string "datetime".
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "datetime")]
        Datetime,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.arc")]
        GeometryArc,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.boundingbox")]
        GeometryBoundingBox,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.box")]
        GeometryBox,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.circle")]
        GeometryCircle,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.complex")]
        GeometryComplex,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.cone")]
        GeometryCone,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.cylinder")]
        GeometryCylinder,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.ellipse")]
        GeometryEllipse,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.interval")]
        GeometryInterval,
        /// <summary>
        /// GeometryInterval2D's string is "geometry.interval2", with no trailing "d". By contrast,
        /// the point and vector members below end in "2d" in both the name and the string.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "geometry.interval2")]
        GeometryInterval2D,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.line")]
        GeometryLine,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.matrix")]
        GeometryMatrix,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.plane")]
        GeometryPlane,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.point")]
        GeometryPoint,
        /// <summary>
        /// GeometryPoint and the 2d, 3d and 4d members are separate values with distinct strings;
        /// "geometry.point" is not shorthand for any of them.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "geometry.point2d")]
        GeometryPoint2d,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.point3d")]
        GeometryPoint3d,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.point4d")]
        GeometryPoint4d,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.polyline")]
        GeometryPolyline,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.ray")]
        GeometryRay,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.rectangle")]
        GeometryRectangle,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.sphere")]
        GeometrySphere,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.torus")]
        GeometryTorus,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.transform")]
        GeometryTransform,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.transformlist")]
        GeometryTransformList,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.vector")]
        GeometryVector,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.vector2d")]
        GeometryVector2d,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.vector3d")]
        GeometryVector3d,
        [System.Runtime.Serialization.EnumMember(Value = "geometry.vector4d")]
        GeometryVector4d,
        /// <summary>
        /// GrasshopperPath is the only member with the "grasshopper." prefix.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "grasshopper.path")]
        GrasshopperPath,
        /// <summary>
        /// From here to the end, members carry the "rhino." prefix. Each name is "Rhino" plus the
        /// rest of the string in PascalCase, for example "rhino.nurbssurface" becomes
        /// RhinoNurbsSurface.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "rhino.arccurve")]
        RhinoArcCurve,
        [System.Runtime.Serialization.EnumMember(Value = "rhino.brep")]
        RhinoBrep,
        [System.Runtime.Serialization.EnumMember(Value = "rhino.curve")]
        RhinoCurve,
        [System.Runtime.Serialization.EnumMember(Value = "rhino.extrusion")]
        RhinoExtrusion,
        [System.Runtime.Serialization.EnumMember(Value = "rhino.linecurve")]
        RhinoLineCurve,
        [System.Runtime.Serialization.EnumMember(Value = "rhino.mesh")]
        RhinoMesh,
        [System.Runtime.Serialization.EnumMember(Value = "rhino.nurbscurve")]
        RhinoNurbsCurve,
        [System.Runtime.Serialization.EnumMember(Value = "rhino.nurbssurface")]
        RhinoNurbsSurface,
        [System.Runtime.Serialization.EnumMember(Value = "rhino.planesurface")]
        RhinoPlaneSurface,
        [System.Runtime.Serialization.EnumMember(Value = "rhino.point")]
        RhinoPoint,
        [System.Runtime.Serialization.EnumMember(Value = "rhino.polycurve")]
        RhinoPolyCurve,
        [System.Runtime.Serialization.EnumMember(Value = "rhino.polylinecurve")]
        RhinoPolylineCurve,
        [System.Runtime.Serialization.EnumMember(Value = "rhino.revsurface")]
        RhinoRevSurface,
        [System.Runtime.Serialization.EnumMember(Value = "rhino.subd")]
        RhinoSubd,
        [System.Runtime.Serialization.EnumMember(Value = "rhino.surface")]
        RhinoSurface,
    }


    /// <summary>
    /// Unknown is 0, Item 1, List 2 and Tree 3, each written as its lowercase name.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(ParameterStructureEnumConverter))]
    public enum ParameterStructureEnum
    {
        Unknown,
        [System.Runtime.Serialization.EnumMember(Value = "item")]
        Item,
        [System.Runtime.Serialization.EnumMember(Value = "list")]
        List,
        [System.Runtime.Serialization.EnumMember(Value = "tree")]
        Tree,
    }


    /// <summary>
    /// Unlike the other enums in this file, every wire string here equals the member name character
    /// for character, including case: "Int", "StringList", "sDomain2D". Renaming a member therefore
    /// also means renaming its string if the two are to stay alike.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(ParameterTypeEnumConverter))]
    public enum ParameterTypeEnum
    {
        Unknown,
        [System.Runtime.Serialization.EnumMember(Value = "Int")]
        Int,
        [System.Runtime.Serialization.EnumMember(Value = "Float")]
        Float,
        [System.Runtime.Serialization.EnumMember(Value = "Even")]
        Even,
        [System.Runtime.Serialization.EnumMember(Value = "Odd")]
        Odd,
        [System.Runtime.Serialization.EnumMember(Value = "Bool")]
        Bool,
        [System.Runtime.Serialization.EnumMember(Value = "String")]
        String,
        [System.Runtime.Serialization.EnumMember(Value = "StringList")]
        StringList,
        [System.Runtime.Serialization.EnumMember(Value = "Color")]
        Color,
        [System.Runtime.Serialization.EnumMember(Value = "File")]
        File,
        [System.Runtime.Serialization.EnumMember(Value = "Time")]
        Time,
        /// <summary>
        /// The lowercase-"s" members form a second set. Five of them (sBool, sString, sStringList,
        /// sColor, sTime) sit beside unprefixed members with the same stem; the rest, such as
        /// sNumber, sDomain and sMesh, have no unprefixed twin.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "sBool")]
        sBool,
        [System.Runtime.Serialization.EnumMember(Value = "sString")]
        sString,
        [System.Runtime.Serialization.EnumMember(Value = "sStringList")]
        sStringList,
        [System.Runtime.Serialization.EnumMember(Value = "sNumber")]
        sNumber,
        [System.Runtime.Serialization.EnumMember(Value = "sInteger")]
        sInteger,
        [System.Runtime.Serialization.EnumMember(Value = "sColor")]
        sColor,
        [System.Runtime.Serialization.EnumMember(Value = "sDomain")]
        sDomain,
        [System.Runtime.Serialization.EnumMember(Value = "sDomain2D")]
        sDomain2D,
        [System.Runtime.Serialization.EnumMember(Value = "sTime")]
        sTime,
        [System.Runtime.Serialization.EnumMember(Value = "sBitmap")]
        sBitmap,
        [System.Runtime.Serialization.EnumMember(Value = "sPoint")]
        sPoint,
        [System.Runtime.Serialization.EnumMember(Value = "sLine")]
        sLine,
        [System.Runtime.Serialization.EnumMember(Value = "sCircle")]
        sCircle,
        [System.Runtime.Serialization.EnumMember(Value = "sCurve")]
        sCurve,
        [System.Runtime.Serialization.EnumMember(Value = "sBox")]
        sBox,
        [System.Runtime.Serialization.EnumMember(Value = "sSurface")]
        sSurface,
        [System.Runtime.Serialization.EnumMember(Value = "sBrep")]
        sBrep,
        [System.Runtime.Serialization.EnumMember(Value = "sMesh")]
        sMesh,
        [System.Runtime.Serialization.EnumMember(Value = "sVector")]
        sVector,
        [System.Runtime.Serialization.EnumMember(Value = "sRectangle")]
        sRectangle,
        [System.Runtime.Serialization.EnumMember(Value = "sPlane")]
        sPlane,
        [System.Runtime.Serialization.EnumMember(Value = "sSubdiv")]
        sSubdiv,
        /// <summary>
        /// The last four types return to unprefixed PascalCase strings. Drawing is 35 and Download
        /// 38 in declaration order.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "Drawing")]
        Drawing,
        [System.Runtime.Serialization.EnumMember(Value = "Interaction")]
        Interaction,
        [System.Runtime.Serialization.EnumMember(Value = "Event")]
        Event,
        [System.Runtime.Serialization.EnumMember(Value = "Download")]
        Download,
    }


    /// <summary>
    /// Wire strings are the lowercase member names. Unknown is 0, Button 1, and so on in
    /// declaration order up to Color at 16.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(ParameterVisualisationEnumConverter))]
    public enum ParameterVisualisationEnum
    {
        Unknown,
        [System.Runtime.Serialization.EnumMember(Value = "button")]
        Button,
        [System.Runtime.Serialization.EnumMember(Value = "calendar")]
        Calendar,
        [System.Runtime.Serialization.EnumMember(Value = "checklist")]
        Checklist,
        [System.Runtime.Serialization.EnumMember(Value = "clock")]
        Clock,
        [System.Runtime.Serialization.EnumMember(Value = "cycle")]
        Cycle,
        [System.Runtime.Serialization.EnumMember(Value = "dial")]
        Dial,
        [System.Runtime.Serialization.EnumMember(Value = "dropdown")]
        Dropdown,
        [System.Runtime.Serialization.EnumMember(Value = "geometry")]
        Geometry,
        [System.Runtime.Serialization.EnumMember(Value = "image")]
        Image,
        [System.Runtime.Serialization.EnumMember(Value = "sequence")]
        Sequence,
        [System.Runtime.Serialization.EnumMember(Value = "slider")]
        Slider,
        [System.Runtime.Serialization.EnumMember(Value = "swatch")]
        Swatch,
        [System.Runtime.Serialization.EnumMember(Value = "text")]
        Text,
        [System.Runtime.Serialization.EnumMember(Value = "toggle")]
        Toggle,
        /// <summary>
        /// MultiLine and Color come after the alphabetical run from Button to Toggle. MultiLine
        /// writes as "multiline" with no capital. Appending here keeps the numbers of earlier
        /// members unchanged.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "multiline")]
        MultiLine,
        [System.Runtime.Serialization.EnumMember(Value = "color")]
        Color,
    }


    /// <summary>
    /// Scope strings are dot-separated patterns, and most end in ".*". Unknown is 0, and the rest
    /// are numbered in declaration order across both blocks below.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(TokenScopeEnumConverter))]
    public enum TokenScopeEnum
    {
        Unknown,
        /// <summary>
        /// This first block holds the narrower scopes, mostly area, resource and action segments
        /// followed by ".*", for example "asset.sdtf.get.*".
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "analytics.model.get.*")]
        AnalyticsModelGet,
        [System.Runtime.Serialization.EnumMember(Value = "auth_group.create.*")]
        AuthGroupCreate,
        [System.Runtime.Serialization.EnumMember(Value = "asset.file.create.*")]
        AssetFileCreate,
        [System.Runtime.Serialization.EnumMember(Value = "asset.file.delete.*")]
        AssetFileDelete,
        [System.Runtime.Serialization.EnumMember(Value = "asset.file.get.*")]
        AssetFileGet,
        [System.Runtime.Serialization.EnumMember(Value = "asset.file.list.*")]
        AssetFileList,
        [System.Runtime.Serialization.EnumMember(Value = "asset.sdtf.create.*")]
        AssetSdtfCreate,
        [System.Runtime.Serialization.EnumMember(Value = "asset.sdtf.delete.*")]
        AssetSdtfDelete,
        [System.Runtime.Serialization.EnumMember(Value = "asset.sdtf.get.*")]
        AssetSdtfGet,
        [System.Runtime.Serialization.EnumMember(Value = "asset.sdtf.list.*")]
        AssetSdtfList,
        /// <summary>
        /// Some scopes carry no trailing ".*": "auth.session", "create", the two "delete." members,
        /// the two "file." members, the "set." members and the four "group." members. Each string
        /// must be kept exactly as written.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "auth.session")]
        AuthSession,
        /// <summary>
        /// "create" is the only single-segment scope string.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "create")]
        Create,
        [System.Runtime.Serialization.EnumMember(Value = "cache.export.list.*")]
        CacheExportList,
        [System.Runtime.Serialization.EnumMember(Value = "cache.export.get.*")]
        CacheExportGet,
        [System.Runtime.Serialization.EnumMember(Value = "cache.export.delete.*")]
        CacheExportDelete,
        [System.Runtime.Serialization.EnumMember(Value = "cache.output.list.*")]
        CacheOutputList,
        [System.Runtime.Serialization.EnumMember(Value = "cache.output.get.*")]
        CacheOutputGet,
        [System.Runtime.Serialization.EnumMember(Value = "cache.output.delete.*")]
        CacheOutputDelete,
        [System.Runtime.Serialization.EnumMember(Value = "cache.texture.list.*")]
        CacheTextureList,
        [System.Runtime.Serialization.EnumMember(Value = "cache.texture.get.*")]
        CacheTextureGet,
        [System.Runtime.Serialization.EnumMember(Value = "cache.texture.delete.*")]
        CacheTextureDelete,
        /// <summary>
        /// As text, "compute.*" further down is a prefix pattern covering both "compute.output.*"
        /// and "compute.export.*".
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "compute.output.*")]
        ComputeOutput,
        [System.Runtime.Serialization.EnumMember(Value = "compute.export.*")]
        ComputeExport,
        [System.Runtime.Serialization.EnumMember(Value = "delete.soft")]
        DeleteSoft,
        [System.Runtime.Serialization.EnumMember(Value = "delete.hard")]
        DeleteHard,
        [System.Runtime.Serialization.EnumMember(Value = "file.upload")]
        FileUpload,
        [System.Runtime.Serialization.EnumMember(Value = "file.download")]
        FileDownload,
        [System.Runtime.Serialization.EnumMember(Value = "get.export.*")]
        GetExport,
        [System.Runtime.Serialization.EnumMember(Value = "set.export.ui")]
        SetExportUi,
        [System.Runtime.Serialization.EnumMember(Value = "get.output.*")]
        GetOutput,
        [System.Runtime.Serialization.EnumMember(Value = "set.output.ui")]
        SetOutputUi,
        [System.Runtime.Serialization.EnumMember(Value = "get.parameter.*")]
        GetParameter,
        [System.Runtime.Serialization.EnumMember(Value = "set.parameter.defval")]
        SetParameterDefval,
        [System.Runtime.Serialization.EnumMember(Value = "set.parameter.ui")]
        SetParameterUi,
        [System.Runtime.Serialization.EnumMember(Value = "get.statistic.*")]
        GetStatistic,
        [System.Runtime.Serialization.EnumMember(Value = "get.plugin.*")]
        GetPlugin,
        [System.Runtime.Serialization.EnumMember(Value = "script.confirm.*")]
        ScriptConfirm,
        [System.Runtime.Serialization.EnumMember(Value = "script.deny.*")]
        ScriptDeny,
        [System.Runtime.Serialization.EnumMember(Value = "script.delete.*")]
        ScriptDelete,
        [System.Runtime.Serialization.EnumMember(Value = "script.list.*")]
        ScriptList,
        /// <summary>
        /// The setting scopes follow a "setting.area[.sub].action.*" shape, for example
        /// "setting.auth.ticket.create.*" and "setting.cache.get.*".
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "setting.auth.ticket.create.*")]
        SettingAuthTicketCreate,
        [System.Runtime.Serialization.EnumMember(Value = "setting.auth.ticket.decrypt.*")]
        SettingAuthTicketDecrypt,
        [System.Runtime.Serialization.EnumMember(Value = "setting.auth.ticket.get.*")]
        SettingAuthTicketGet,
        [System.Runtime.Serialization.EnumMember(Value = "setting.auth.ticket.set.*")]
        SettingAuthTicketSet,
        [System.Runtime.Serialization.EnumMember(Value = "setting.auth.token.get.*")]
        SettingAuthTokenGet,
        [System.Runtime.Serialization.EnumMember(Value = "setting.auth.token.set.*")]
        SettingAuthTokenSet,
        [System.Runtime.Serialization.EnumMember(Value = "setting.cache.get.*")]
        SettingCacheGet,
        [System.Runtime.Serialization.EnumMember(Value = "setting.cache.set.*")]
        SettingCacheSet,
        [System.Runtime.Serialization.EnumMember(Value = "setting.compute.get.*")]
        SettingComputeGet,
        [System.Runtime.Serialization.EnumMember(Value = "setting.compute.set.*")]
        SettingComputeSet,
        [System.Runtime.Serialization.EnumMember(Value = "setting.info.set.*")]
        SettingInfoSet,
        [System.Runtime.Serialization.EnumMember(Value = "setting.model.get.*")]
        SettingModelGet,
        [System.Runtime.Serialization.EnumMember(Value = "setting.model.set.*")]
        SettingModelSet,
        [System.Runtime.Serialization.EnumMember(Value = "setting.system.get.*")]
        SettingSystemGet,
        [System.Runtime.Serialization.EnumMember(Value = "setting.system.set.*")]
        SettingSystemSet,
        [System.Runtime.Serialization.EnumMember(Value = "setting.viewer.get.*")]
        SettingViewerGet,
        [System.Runtime.Serialization.EnumMember(Value = "setting.viewer.set.*")]
        SettingViewerSet,

        /// <summary>
        /// This block holds the broader wildcards. As text, each pattern minus its "*" is a prefix
        /// of the narrower strings above; for example, "asset.file." begins "asset.file.create.*"
        /// and "analytics." begins "analytics.model.get.*".
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "analytics.*")]
        Analytics,
        [System.Runtime.Serialization.EnumMember(Value = "auth_group.*")]
        AuthGroup,
        [System.Runtime.Serialization.EnumMember(Value = "asset.file.*")]
        AssetFileAll,
        [System.Runtime.Serialization.EnumMember(Value = "asset.sdtf.*")]
        AssetSdtfAll,
        /// <summary>
        /// "asset.*" textually covers both "asset.file.*" and "asset.sdtf.*", so AssetAll is wider
        /// than AssetFileAll and AssetSdtfAll together.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "asset.*")]
        AssetAll,
        [System.Runtime.Serialization.EnumMember(Value = "cache.export.*")]
        CacheExportAll,
        [System.Runtime.Serialization.EnumMember(Value = "cache.output.*")]
        CacheOutputAll,
        [System.Runtime.Serialization.EnumMember(Value = "cache.texture.*")]
        CacheTextureAll,
        [System.Runtime.Serialization.EnumMember(Value = "cache.*")]
        CacheAll,
        [System.Runtime.Serialization.EnumMember(Value = "compute.*")]
        ComputeAll,
        [System.Runtime.Serialization.EnumMember(Value = "delete.*")]
        DeleteAll,
        [System.Runtime.Serialization.EnumMember(Value = "file.*")]
        FileAll,
        [System.Runtime.Serialization.EnumMember(Value = "get.*")]
        GetAll,
        [System.Runtime.Serialization.EnumMember(Value = "script.*")]
        ScriptAll,
        [System.Runtime.Serialization.EnumMember(Value = "set.*")]
        SetAll,
        [System.Runtime.Serialization.EnumMember(Value = "setting.auth.ticket.*")]
        SettingAuthTicketAll,
        [System.Runtime.Serialization.EnumMember(Value = "setting.auth.token.*")]
        SettingAuthTokenAll,
        /// <summary>
        /// "setting.auth.*" textually spans both the ticket and token patterns above it, and
        /// "setting.*" below spans every setting scope.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "setting.auth.*")]
        SettingAuthAll,
        [System.Runtime.Serialization.EnumMember(Value = "setting.cache.*")]
        SettingCacheAll,
        [System.Runtime.Serialization.EnumMember(Value = "setting.compute.*")]
        SettingComputeAll,
        [System.Runtime.Serialization.EnumMember(Value = "setting.viewer.*")]
        SettingViewerAll,
        [System.Runtime.Serialization.EnumMember(Value = "setting.*")]
        SettingAll,
        /// <summary>
        /// The four "group." scopes carry no wildcard and are not prefixes of any other string in
        /// this enum. GroupView is the last member.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "group.analytics")]
        GroupAnalytics,
        [System.Runtime.Serialization.EnumMember(Value = "group.export")]
        GroupExport,
        [System.Runtime.Serialization.EnumMember(Value = "group.owner")]
        GroupOwner,
        [System.Runtime.Serialization.EnumMember(Value = "group.view")]
        GroupView,
    }
}
