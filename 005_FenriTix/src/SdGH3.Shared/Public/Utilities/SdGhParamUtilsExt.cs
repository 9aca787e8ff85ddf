/*
 * Translates between the backend's parameter and output descriptions and Grasshopper parameter
 * objects, and reads component input into data trees. Three lookup tables are built once in the
 * constructor and are only read after that. The first maps a parameter type to a plain Grasshopper
 * parameter class. The second maps a type and visualisation pair to an interactive Grasshopper
 * object such as a slider or value list. The third maps an output type hint to an ordered list of
 * compatible parameter classes. The creation, compatibility and naming methods all resolve types
 * through these tables; the input readers and the string-to-goo converter work on Grasshopper data
 * directly.
 */
using ElviDex.SDK.Util;
using SdPublicInterfaces = ElviDex.Public.Interfaces;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.Public.Misc;
using ElviDex.Public.Grasshopper.Parameters;
using System.Drawing;
using GrasshopperHyperGooInfo.Params;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;
using ElviDex.Public.Interfaces.Grasshopper.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;

namespace ElviDex.Public.Grasshopper.Utilities
{
    /// <summary>
    /// Holds no mutable state beyond the three tables and the injected helpers, so every public
    /// method depends only on its arguments and those lookups.
    /// </summary>
    public class SdGhParamUtilsExtSingleton : ISdGhParamUtilsExt
    {
        /// <summary>
        /// Parameter type to default Grasshopper parameter class. Several keys share a class: Int,
        /// Even, Odd and sInteger all map to Param_Integer, so a reverse lookup by class can find
        /// more than one key.
        /// </summary>
        private Dictionary<ParameterTypeEnum, Type> MapSdParameterTypeToGhParamType;

        /// <summary>
        /// Keyed by a (type, visualisation) tuple. Tuple compares its items by value, so a freshly
        /// built tuple with the same two enums finds the entry. A pair with no entry falls back to
        /// the default map.
        /// </summary>
        private Dictionary<Tuple<ParameterTypeEnum, ParameterVisualisationEnum>, Type> MapSdParameterTypeToGhSpecialParamType;

        /// <summary>
        /// Type hint to an ordered list of parameter classes. The first entry is the class that
        /// gets instantiated, and the later entries are the looser fallbacks a parameter may be.
        /// Every list ends with Param_GenericObject.
        /// </summary>
        private Dictionary<OutputChunkTypehintEnum, IEnumerable<Type>> MapSdOutputChunkTypehintToGhParamType;

        /// <summary>
        /// The three helpers are stored before the tables are built. Every public method needs the
        /// tables, so no method can run on a half-built instance.
        /// </summary>
        public SdGhParamUtilsExtSingleton(IGeometryBackendUtil geometryBackendUtil, ICultureInfoProvider cultureInfoProvider, ISdGhInputUtil sdGhInputUtil)
        {
            GeometryBackendUtil = geometryBackendUtil;
            CultureInfoProvider = cultureInfoProvider;
            SdGhInputUtil = sdGhInputUtil;

            // Dictionary.Add throws on a repeated key, so each key below may appear only once.
            // Adding a duplicate entry makes the constructor throw.
            InitMaps();
        }

        /// <summary>
        /// Used only to decide whether a parameter type defaults to list access when the DTO gives
        /// no structure.
        /// </summary>
        private IGeometryBackendUtil GeometryBackendUtil { get; set; }
        /// <summary>
        /// Supplies the format provider for every Convert call on min, max and default values.
        /// Number text is therefore read in one fixed culture rather than the machine's culture.
        /// </summary>
        private ICultureInfoProvider CultureInfoProvider { get; set; }
        /// <summary>
        /// Applies default values to the interactive objects and converts colour text. Each call
        /// here passes false for its two flags.
        /// </summary>
        private ISdGhInputUtil SdGhInputUtil { get; set; }

        /// <summary>
        /// Only parameter types added here can be created by the DTO overload of CreateGhParameter.
        /// Types with a comment and no Add line have no entry and yield null there.
        /// </summary>
        private void InitMaps()
        {
            // default param types
            MapSdParameterTypeToGhParamType = new Dictionary<ParameterTypeEnum, Type>();
            // bool
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.Bool, typeof(global::Grasshopper.Kernel.Parameters.Param_Boolean));
            // color
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.Color, typeof(global::Grasshopper.Kernel.Parameters.Param_Colour));
            // text
            // int
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.Int, typeof(global::Grasshopper.Kernel.Parameters.Param_Integer));
            // float
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.Float, typeof(global::Grasshopper.Kernel.Parameters.Param_Number));
            // int 1
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.Even, typeof(global::Grasshopper.Kernel.Parameters.Param_Integer));
            // sString
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sString, typeof(global::Grasshopper.Kernel.Parameters.Param_String));
            // long
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.Odd, typeof(global::Grasshopper.Kernel.Parameters.Param_Integer));
            // Bitmap
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sBitmap, typeof(GrasshopperBitmapParam));
            // BOOLTOGGLE
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sBool, typeof(global::Grasshopper.Kernel.Parameters.Param_Boolean));

            // dedicated geometric params
            // ---------------
            // box
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sBox, typeof(global::Grasshopper.Kernel.Parameters.Param_Box));
            // brep
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sBrep, typeof(global::Grasshopper.Kernel.Parameters.Param_Brep));
            // circle
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sCircle, typeof(global::Grasshopper.Kernel.Parameters.Param_Circle));
            // colour
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sColor, typeof(global::Grasshopper.Kernel.Parameters.Param_Colour));
            // contour
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sCurve, typeof(global::Grasshopper.Kernel.Parameters.Param_Curve));
            // custom - SKIP
            // domain
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sDomain, typeof(global::Grasshopper.Kernel.Parameters.Param_Interval));
            // domain2D
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sDomain2D, typeof(global::Grasshopper.Kernel.Parameters.Param_Interval2D));
            // encoding - SKIP
            // file - SKIP
            // sInt
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sInteger, typeof(global::Grasshopper.Kernel.Parameters.Param_Integer));
            // line
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sLine, typeof(global::Grasshopper.Kernel.Parameters.Param_Line));
            // mesh
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sMesh, typeof(global::Grasshopper.Kernel.Parameters.Param_Mesh));
            // number
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sNumber, typeof(global::Grasshopper.Kernel.Parameters.Param_Number));
            // plane
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sPlane, typeof(global::Grasshopper.Kernel.Parameters.Param_Plane));
            // point
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sPoint, typeof(global::Grasshopper.Kernel.Parameters.Param_Point));
            // rectangle
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sRectangle, typeof(global::Grasshopper.Kernel.Parameters.Param_Rectangle));
            // single line string
            // subd
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sSubdiv, typeof(global::Grasshopper.Kernel.Parameters.Param_SubD));
            // surface
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sSurface, typeof(global::Grasshopper.Kernel.Parameters.Param_Surface));
            // time
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.Time, typeof(global::Grasshopper.Kernel.Parameters.Param_Time));
            // version
            // string
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.String, typeof(global::Grasshopper.Kernel.Parameters.Param_String));
            // vector
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sVector, typeof(global::Grasshopper.Kernel.Parameters.Param_Vector));
            // TIME2
            MapSdParameterTypeToGhParamType.Add(ParameterTypeEnum.sTime, typeof(global::Grasshopper.Kernel.Parameters.Param_Time));

            // special param types
            MapSdParameterTypeToGhSpecialParamType = new Dictionary<Tuple<ParameterTypeEnum, ParameterVisualisationEnum>, Type>();
            // bool toggle
            MapSdParameterTypeToGhSpecialParamType.Add(new Tuple<ParameterTypeEnum, ParameterVisualisationEnum>(ParameterTypeEnum.Bool, ParameterVisualisationEnum.Toggle), typeof(global::Grasshopper.Kernel.Special.GH_BooleanToggle));
            // color
            MapSdParameterTypeToGhSpecialParamType.Add(new Tuple<ParameterTypeEnum, ParameterVisualisationEnum>(ParameterTypeEnum.Color, ParameterVisualisationEnum.Swatch), typeof(global::Grasshopper.Kernel.Special.GH_ColourSwatch));
            // number visualized as a slider
            MapSdParameterTypeToGhSpecialParamType.Add(new Tuple<ParameterTypeEnum, ParameterVisualisationEnum>(ParameterTypeEnum.Int, ParameterVisualisationEnum.Slider), typeof(global::Grasshopper.Kernel.Special.GH_NumberSlider));
            // Odd and Even sliders use the same GH_NumberSlider class as Int and Float. The
            // matching accuracy is set later from param.Type.
            MapSdParameterTypeToGhSpecialParamType.Add(new Tuple<ParameterTypeEnum, ParameterVisualisationEnum>(ParameterTypeEnum.Odd, ParameterVisualisationEnum.Slider), typeof(global::Grasshopper.Kernel.Special.GH_NumberSlider));
            MapSdParameterTypeToGhSpecialParamType.Add(new Tuple<ParameterTypeEnum, ParameterVisualisationEnum>(ParameterTypeEnum.Even, ParameterVisualisationEnum.Slider), typeof(global::Grasshopper.Kernel.Special.GH_NumberSlider));
            MapSdParameterTypeToGhSpecialParamType.Add(new Tuple<ParameterTypeEnum, ParameterVisualisationEnum>(ParameterTypeEnum.Float, ParameterVisualisationEnum.Slider), typeof(global::Grasshopper.Kernel.Special.GH_NumberSlider));
            // number visualized as a dial
            MapSdParameterTypeToGhSpecialParamType.Add(new Tuple<ParameterTypeEnum, ParameterVisualisationEnum>(ParameterTypeEnum.Int, ParameterVisualisationEnum.Dial), typeof(global::Grasshopper.Kernel.Special.GH_DialKnob));
            // Only Int and Float have a dial entry. An Odd or Even parameter with Dial
            // visualisation finds no special entry and gets the default Param_Integer instead.
            MapSdParameterTypeToGhSpecialParamType.Add(new Tuple<ParameterTypeEnum, ParameterVisualisationEnum>(ParameterTypeEnum.Float, ParameterVisualisationEnum.Dial), typeof(global::Grasshopper.Kernel.Special.GH_DialKnob));
            // string with value list
            MapSdParameterTypeToGhSpecialParamType.Add(new Tuple<ParameterTypeEnum, ParameterVisualisationEnum>(ParameterTypeEnum.String, ParameterVisualisationEnum.Checklist), typeof(global::Grasshopper.Kernel.Special.GH_ValueList));
            // All four list-style visualisations share GH_ValueList. The visualisation value later
            // picks the ListMode, so these keys differ only in how the list behaves.
            MapSdParameterTypeToGhSpecialParamType.Add(new Tuple<ParameterTypeEnum, ParameterVisualisationEnum>(ParameterTypeEnum.String, ParameterVisualisationEnum.Cycle), typeof(global::Grasshopper.Kernel.Special.GH_ValueList));
            MapSdParameterTypeToGhSpecialParamType.Add(new Tuple<ParameterTypeEnum, ParameterVisualisationEnum>(ParameterTypeEnum.String, ParameterVisualisationEnum.Dropdown), typeof(global::Grasshopper.Kernel.Special.GH_ValueList));
            MapSdParameterTypeToGhSpecialParamType.Add(new Tuple<ParameterTypeEnum, ParameterVisualisationEnum>(ParameterTypeEnum.String, ParameterVisualisationEnum.Sequence), typeof(global::Grasshopper.Kernel.Special.GH_ValueList));

            // maps OutputChunkTypehintEnum to Grasshopper Parameters; do NOT change the order of the types, as this map is used for lookup anywhere
            // Type hints are used if available, then "siblings" are looked up, then parameters with more typehint information.
            MapSdOutputChunkTypehintToGhParamType = new Dictionary<OutputChunkTypehintEnum, IEnumerable<Type>>();
            // bool
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.Boolean, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Boolean), typeof(global::Grasshopper.Kernel.Special.GH_BooleanToggle), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            // Color
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.Color, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Colour), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            // number
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.Double, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Number), typeof(global::Grasshopper.Kernel.Parameters.Param_Integer), typeof(global::Grasshopper.Kernel.Special.GH_NumberSlider), typeof(global::Grasshopper.Kernel.Special.GH_DialKnob), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            // Bitmap
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.Image, new List<Type>() { typeof(GrasshopperBitmapParam), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            // INT
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.Int32, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Integer), typeof(global::Grasshopper.Kernel.Special.GH_NumberSlider), typeof(global::Grasshopper.Kernel.Special.GH_DialKnob), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            // string
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.String, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_String), typeof(global::Grasshopper.Kernel.Special.GH_Panel), typeof(global::Grasshopper.Kernel.Special.GH_ValueList), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            // time
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.Datetime, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Time), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            // Geometry entries put the specific parameter first, then Param_Geometry, then
            // Param_GenericObject. This lets IsTypeCompatibleWithTypeHint accept a general
            // geometry parameter for any of these hints.
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.GeometryArc, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Arc), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.GeometryBox, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Box), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.GeometryCircle, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Circle), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            // Complex, interval, matrix, vector, transform and path hints skip Param_Geometry. A
            // Param_Geometry parameter is therefore not compatible with them.
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.GeometryComplex, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Complex), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.RhinoBrep, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Brep), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.RhinoCurve, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Curve), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.GeometryInterval, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Interval), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.GeometryInterval2D, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Interval2D), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.GeometryLine, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Line), typeof(global::Grasshopper.Kernel.Parameters.Param_Curve), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.GeometryMatrix, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Matrix), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.GeometryPlane, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Plane), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.GeometryPoint3d, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Point), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            // Point3d and Point are separate hints with identical lists, so either creates a
            // Param_Point.
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.GeometryPoint, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Point), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.GeometryPolyline, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Curve), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.GeometryVector3d, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Vector), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.GeometryRectangle, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Rectangle), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            // A single transform also accepts the transform-list parameter as its second choice.
            // The list hint does not accept Param_Transform in return.
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.GeometryTransform, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Transform), typeof(SdTransformListParam), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.GeometryTransformList, new List<Type>() { typeof(SdTransformListParam), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.GeometryVector, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Vector), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.GrasshopperPath, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_StructurePath), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.RhinoExtrusion, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Brep), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.RhinoNurbsCurve, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Curve), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.RhinoMesh, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Mesh), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            // Surface hints list Param_Brep as a fallback, so a Brep parameter counts as
            // compatible with a surface output.
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.RhinoNurbsSurface, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Surface), typeof(global::Grasshopper.Kernel.Parameters.Param_Brep), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.RhinoPoint, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Point), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.RhinoPolyCurve, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Curve), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.RhinoLineCurve, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Curve), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.RhinoSurface, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_Surface), typeof(global::Grasshopper.Kernel.Parameters.Param_Brep), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
            MapSdOutputChunkTypehintToGhParamType.Add(OutputChunkTypehintEnum.RhinoSubd, new List<Type>() { typeof(global::Grasshopper.Kernel.Parameters.Param_SubD), typeof(global::Grasshopper.Kernel.Parameters.Param_Geometry), typeof(global::Grasshopper.Kernel.Parameters.Param_GenericObject) });
        }

        /// <summary>
        /// Builds an output parameter for a chunk. The hint picks the class and the chunk supplies
        /// name and tooltip. Returns null when the hint has no usable class, so callers must check
        /// for it.
        /// </summary>
        public IGH_Param CreateGhParameter(global::ElviDex.SDK.GeometryBackend.DTO.GeometryBackendOutputChunkDto chunk)
        {
            // Delegates to the hint overload, which uses only the first class in the hint's list.
            IGH_Param gh_param = CreateGhParameter(chunk.TypeHint);
            if (gh_param == null)
                return null;

            // set name
            gh_param.Name = chunk.Name;
            // Name and nickname are the same text, so the component shows the full chunk name.
            gh_param.NickName = chunk.Name;

            // An empty or missing tooltip leaves the class's own default description in place.
            if (!string.IsNullOrEmpty(chunk.Tooltip))
                gh_param.Description = chunk.Tooltip;

            // set access to tree by default
            gh_param.Access = GH_ParamAccess.tree;

            // Access is always tree here, whatever the hint, so the output keeps any branch
            // structure.
            return gh_param;
        }

        /// <summary>
        /// Instantiates the first class listed for the hint and nothing else. The fallback entries
        /// matter only for compatibility checks.
        /// </summary>
        public IGH_Param CreateGhParameter(global::ElviDex.SDK.GeometryBackend.DTO.OutputChunkTypehintEnum typeHint)
        {

            // A hint with no table entry, Unknown included, returns null instead of throwing
            // KeyNotFoundException.
            if (!MapSdOutputChunkTypehintToGhParamType.ContainsKey(typeHint))
                return null;

            // get the param type
            Type ghParamType = MapSdOutputChunkTypehintToGhParamType[typeHint].First();
            // Activator.CreateInstance throws MissingMethodException for a class without a public
            // parameterless constructor. This check turns that case into a null result.
            if (ghParamType.GetConstructor(Type.EmptyTypes) == null)
                return null;

            // The as-cast returns null rather than throwing if the class does not implement
            // IGH_Param.
            return Activator.CreateInstance(ghParamType) as IGH_Param;
        }

        /// <summary>
        /// Accepts a hint as text. An exact enum member name is tried first, then JsonUtils.Parse.
        /// Only when that parse gives Unknown does the result become a generic object parameter
        /// instead of null.
        /// </summary>
        public IGH_Param CreateGhParameter(String str)
        {
            global::ElviDex.SDK.GeometryBackend.DTO.OutputChunkTypehintEnum th;
            // Enum.TryParse is case-sensitive here and also accepts numeric text. A number
            // matching no mapped hint parses successfully and then returns null from the hint
            // overload.
            if (Enum.TryParse(str, out th))
            {
                return CreateGhParameter(th);
            }
            else
            {
                // Reached only when the text is not a plain member name. The result of
                // JsonUtils.Parse is used as given.
                global::ElviDex.SDK.GeometryBackend.DTO.OutputChunkTypehintEnum th2 =
                    JsonUtils.Parse<global::ElviDex.SDK.GeometryBackend.DTO.OutputChunkTypehintEnum>(str);
                if (th2 == OutputChunkTypehintEnum.Unknown)
                {
                    // Unknown text still yields a working parameter that accepts any data. This is
                    // the one path in the class that never returns null.
                    return new global::Grasshopper.Kernel.Parameters.Param_GenericObject();
                }
                else return CreateGhParameter(th2);
            }
        }

        /// <summary>
        /// Builds an input parameter from a parameter DTO. With useSpecial true and a matching
        /// (type, visualisation) entry, it creates and configures an interactive object such as a
        /// toggle, swatch, slider, dial or value list. Otherwise it creates the plain parameter and
        /// sets its access from the structure.
        /// </summary>
        public IGH_Param CreateGhParameter(GeometryBackendParameterDto param, bool useSpecial)
        {
            // The default map gates both paths. A type without a default entry returns null even
            // if a special entry exists for it.
            if (!MapSdParameterTypeToGhParamType.ContainsKey(param.Type))
                return null;

            // get the special key
            var key = new Tuple<ParameterTypeEnum, ParameterVisualisationEnum>(param.Type, param.Visualization);
            // Computed whether or not useSpecial is set. The non-special branch still needs it to
            // treat checklist strings as lists.
            bool hasSpecialParam = MapSdParameterTypeToGhSpecialParamType.ContainsKey(key);

            // get the param type
            Type ghParamType = (hasSpecialParam && useSpecial) ? MapSdParameterTypeToGhSpecialParamType[key] : MapSdParameterTypeToGhParamType[param.Type];
            // instantiate the special param
            Type specialParamType = (hasSpecialParam) ? MapSdParameterTypeToGhSpecialParamType[key] : null;

            // Same guard as in the hint overload: a class without a parameterless constructor
            // returns null instead of throwing.
            if (ghParamType.GetConstructor(Type.EmptyTypes) == null)
                return null;

            // The special classes are Grasshopper document objects. The as-cast yields null for
            // any that is not also an IGH_Param.
            IGH_Param gh_param = Activator.CreateInstance(ghParamType) as IGH_Param;
            if (gh_param == null)
                return null;

            // set name
            gh_param.Name = param.Name;
            // Name and nickname both come from the DTO name.
            gh_param.NickName = param.Name;

            // Each interactive object is configured by its runtime class. Defaults are applied
            // only when Defval is non-empty, so the object keeps its built-in starting value
            // otherwise.
            if (hasSpecialParam && useSpecial)
            {
                // Toggle for a Bool parameter. The default text is handed to SdGhInputUtil, which
                // does the parsing.
                if (gh_param is global::Grasshopper.Kernel.Special.GH_BooleanToggle)
                {
                    if (!string.IsNullOrEmpty(param.Defval))
                        SdGhInputUtil.SetValue((global::Grasshopper.Kernel.Special.GH_BooleanToggle)gh_param, param.Defval, false, false);
                }
                else if (gh_param is global::Grasshopper.Kernel.Special.GH_ColourSwatch)
                {
                    // Swatch for a Color parameter. The colour text goes to SdGhInputUtil
                    // unchanged.
                    if (!string.IsNullOrEmpty(param.Defval))
                        SdGhInputUtil.SetValue((global::Grasshopper.Kernel.Special.GH_ColourSwatch)gh_param, param.Defval, false, false);
                }
                else if (gh_param is global::Grasshopper.Kernel.Special.GH_NumberSlider)
                {
                    // Min, max, decimal places and accuracy are set before the default goes to
                    // SetValue, so the value is applied to a slider whose range is already final.
                    // DecimalPlaces.Value requires the DTO to carry a value; it throws
                    // InvalidOperationException when it is null. Min and Max are converted with
                    // the fixed culture.
                    global::Grasshopper.Kernel.Special.GH_NumberSlider sld = (global::Grasshopper.Kernel.Special.GH_NumberSlider)gh_param;

                    // set min
                    sld.Slider.Minimum = Convert.ToDecimal(param.Min, CultureInfoProvider.Default);
                    // set max
                    sld.Slider.Maximum = Convert.ToDecimal(param.Max, CultureInfoProvider.Default);
                    // set decimal places
                    sld.Slider.DecimalPlaces = param.DecimalPlaces.Value;
                    // set type of slider
                    if (param.Type == ParameterTypeEnum.Even)
                        sld.Slider.Type = global::Grasshopper.GUI.Base.GH_SliderAccuracy.Even;
                    else if (param.Type == ParameterTypeEnum.Odd)
                        sld.Slider.Type = global::Grasshopper.GUI.Base.GH_SliderAccuracy.Odd;
                    else if (param.Type == ParameterTypeEnum.Int)
                        sld.Slider.Type = global::Grasshopper.GUI.Base.GH_SliderAccuracy.Integer;
                    else if (param.Type == ParameterTypeEnum.Float)
                        sld.Slider.Type = global::Grasshopper.GUI.Base.GH_SliderAccuracy.Float;
                    //
                    if (!string.IsNullOrEmpty(param.Defval))
                        SdGhInputUtil.SetValue((global::Grasshopper.Kernel.Special.GH_NumberSlider)gh_param, param.Defval, false, false);
                }
                else if (gh_param is global::Grasshopper.Kernel.Special.GH_DialKnob)
                {
                    // A dial gets the same range and decimals handling as a slider, with the same
                    // requirement that DecimalPlaces is set. It has no accuracy type, so an Int
                    // dial differs from a Float dial only through its decimals.
                    global::Grasshopper.Kernel.Special.GH_DialKnob dial = (global::Grasshopper.Kernel.Special.GH_DialKnob)gh_param;

                    // set min
                    dial.Minimum = Convert.ToDecimal(param.Min, CultureInfoProvider.Default);
                    // set max
                    dial.Maximum = Convert.ToDecimal(param.Max, CultureInfoProvider.Default);
                    // set decimal places
                    dial.Decimals = param.DecimalPlaces.Value;
                    //
                    if (!string.IsNullOrEmpty(param.Defval))
                        SdGhInputUtil.SetValue((global::Grasshopper.Kernel.Special.GH_DialKnob)gh_param, param.Defval, false, false);
                }
                else if (gh_param is global::Grasshopper.Kernel.Special.GH_ValueList)
                {
                    // Rebuilds the list from the DTO choices, then selects the default. ListMode
                    // comes from the visualisation, with DropDown when the visualisation matches
                    // none of the four.
                    global::Grasshopper.Kernel.Special.GH_ValueList valuelist = (global::Grasshopper.Kernel.Special.GH_ValueList)gh_param;

                    // set type of valuelist
                    if (param.Visualization == ParameterVisualisationEnum.Checklist)
                        valuelist.ListMode = global::Grasshopper.Kernel.Special.GH_ValueListMode.CheckList;
                    else if (param.Visualization == ParameterVisualisationEnum.Cycle)
                        valuelist.ListMode = global::Grasshopper.Kernel.Special.GH_ValueListMode.Cycle;
                    else if (param.Visualization == ParameterVisualisationEnum.Sequence)
                        valuelist.ListMode = global::Grasshopper.Kernel.Special.GH_ValueListMode.Sequence;
                    else if (param.Visualization == ParameterVisualisationEnum.Dropdown)
                        valuelist.ListMode = global::Grasshopper.Kernel.Special.GH_ValueListMode.DropDown;
                    else
                    {
                        // fallback for all non specified valuelists
                        valuelist.ListMode = global::Grasshopper.Kernel.Special.GH_ValueListMode.DropDown;
                    }

                    // clear all items in the valuelist
                    valuelist.ListItems.Clear();
                    // add new items
                    for (int i = 0; i < param.Choices.Count; i++)
                    {
                        // Each item shows the choice text and carries its zero-based index as its
                        // value expression. Choices ["low","high"] become items ("low","0") and
                        // ("high","1"), so downstream components receive the index, not the text.
                        string s = param.Choices[i];
                        // Items are added after Clear, so the list holds exactly the DTO choices
                        // in their given order.
                        valuelist.ListItems.Add(new global::Grasshopper.Kernel.Special.GH_ValueListItem(s, i.ToString()));
                    }

                    // set selected value
                    if (!string.IsNullOrEmpty(param.Defval))
                        SdGhInputUtil.SetValue((global::Grasshopper.Kernel.Special.GH_ValueList)gh_param, param.Defval, false, false);
                }
                // set description gh parameter
                if (!string.IsNullOrEmpty(param.Tooltip))
                    gh_param.Description = param.Tooltip;
            }
            else
            {
                // Grasshopper compatible ParamDefinitions that are SdTypes with check list visualization
                // need to be set to "Access.list"
                ParameterStructureEnum structure = (
                    hasSpecialParam &&
                    specialParamType == typeof(global::Grasshopper.Kernel.Special.GH_ValueList)
                    && param.Visualization == ParameterVisualisationEnum.Checklist
                ) ? ParameterStructureEnum.List
                    : (param.Structure ?? (GeometryBackendUtil.ParameterTypeRequiresSdtf(param.Type) ? ParameterStructureEnum.List : ParameterStructureEnum.Item));

                // set data-access according to the structure
                if (structure == ParameterStructureEnum.Item)
                    gh_param.Access = GH_ParamAccess.item;
                else if (structure == ParameterStructureEnum.List)
                    gh_param.Access = GH_ParamAccess.list;
                else if (structure == ParameterStructureEnum.Tree)
                    gh_param.Access = GH_ParamAccess.tree;

                // give the parameter a better tooltip
                if (!string.IsNullOrEmpty(param.Tooltip))
                    gh_param.Description = $"{param.Tooltip} - {structure} access";
                else
                    gh_param.Description = $"{structure} access - {ghParamType.Name}";
            }

            // Special objects keep their default access and get the plain tooltip. Plain
            // parameters get the access chosen from the structure and a description that names
            // that structure.
            return gh_param;
        }

        /// <summary>
        /// Tries to get input data from the input and convert it into a GH_Structure
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="DA"></param>
        /// <param name="idx">the data index of the input</param>
        /// <param name="access">the access type, so we can parse it directly</param>
        /// <returns>a GH_Structure of the known data or null</returns>
        public GH_Structure<T> GetInputDataAsStructure<T>(IGH_DataAccess DA, int idx, GH_ParamAccess access) where T : IGH_Goo
        {
            // Reads one input slot in the shape its access mode dictates and wraps the result in a
            // GH_Structure. Callers then handle item, list and tree inputs through a single type.
            // Returns null when the read fails.
            if (access == GH_ParamAccess.item)
            {
                T t = default(T);
                // GetData returns false when there is no usable item. Execution then falls through
                // to the null at the end.
                if (DA.GetData(idx, ref t))
                {
                    GH_Structure<T> ghStruct = new GH_Structure<T>();
                    // A single item becomes a one-element structure.
                    ghStruct.Append(t);
                    return ghStruct;
                }
            }
            else if (access == GH_ParamAccess.list)
            {
                List<T> tList = new List<T>();
                if (DA.GetDataList(idx, tList))
                {
                    GH_Structure<T> ghStruct = new GH_Structure<T>();
                    // The whole list is appended in order into one structure.
                    ghStruct.AppendRange(tList);
                    return ghStruct;
                }
            }
            else if (access == GH_ParamAccess.tree)
            {
                GH_Structure<T> tree;
                // Tree input is returned as Grasshopper supplies it, with no copy or
                // restructuring.
                if (DA.GetDataTree(idx, out tree))
                    return tree;
            }
            // Reached when the read failed or when access is not item, list or tree.
            return null;
        }
        /// <summary>
        /// Tries to get all input data for a parameter from the input and convert it into a GH_Structure.
        /// </summary>
        /// <param name="DA"></param>
        /// <param name="idx"></param>
        /// <param name="param"></param>
        /// <returns>null if it cannot be casted to appropriate type</returns>
        public IGH_Structure GetInputDataAsStructure(IGH_DataAccess DA, int idx, IGH_Param param)
        {
            // Chooses the goo type T from the parameter's declared data type so the typed overload
            // can read the slot. For example, a Param_Integer declares GH_Integer and is read as
            // GH_Structure<GH_Integer>. Any type not listed, generic object for instance, is read
            // as IGH_Goo.
            if (param.Type == typeof(GH_Boolean))
                return GetInputDataAsStructure<GH_Boolean>(DA, idx, param.Access);
            else if (param.Type == typeof(GH_Colour))
                return GetInputDataAsStructure<GH_Colour>(DA, idx, param.Access);
            else if (param.Type == typeof(GH_String))
                return GetInputDataAsStructure<GH_String>(DA, idx, param.Access);
            else if (param.Type == typeof(GH_Integer))
                return GetInputDataAsStructure<GH_Integer>(DA, idx, param.Access);
            else if (param.Type == typeof(GH_Number))
                return GetInputDataAsStructure<GH_Number>(DA, idx, param.Access);
            else if (param.Type == typeof(GrasshopperBitmapGoo))
                return GetInputDataAsStructure<GrasshopperBitmapGoo>(DA, idx, param.Access);
            else if (param.Type == typeof(GH_Box))
                return GetInputDataAsStructure<GH_Box>(DA, idx, param.Access);
            else if (param.Type == typeof(GH_Brep))
                return GetInputDataAsStructure<GH_Brep>(DA, idx, param.Access);
            else if (param.Type == typeof(GH_Circle))
                return GetInputDataAsStructure<GH_Circle>(DA, idx, param.Access);
            else if (param.Type == typeof(GH_Curve))
                return GetInputDataAsStructure<GH_Curve>(DA, idx, param.Access);
            else if (param.Type == typeof(GH_Interval))
                return GetInputDataAsStructure<GH_Interval>(DA, idx, param.Access);
            else if (param.Type == typeof(GH_Interval2D))
                return GetInputDataAsStructure<GH_Interval2D>(DA, idx, param.Access);
            else if (param.Type == typeof(GH_Line))
                return GetInputDataAsStructure<GH_Line>(DA, idx, param.Access);
            else if (param.Type == typeof(GH_Mesh))
                return GetInputDataAsStructure<GH_Mesh>(DA, idx, param.Access);
            else if (param.Type == typeof(GH_Plane))
                return GetInputDataAsStructure<GH_Plane>(DA, idx, param.Access);
            else if (param.Type == typeof(GH_Point))
                return GetInputDataAsStructure<GH_Point>(DA, idx, param.Access);
            else if (param.Type == typeof(GH_Rectangle))
                return GetInputDataAsStructure<GH_Rectangle>(DA, idx, param.Access);
            else if (param.Type == typeof(GH_Surface))
                return GetInputDataAsStructure<GH_Surface>(DA, idx, param.Access);
            else if (param.Type == typeof(GH_SubD))
                return GetInputDataAsStructure<GH_SubD>(DA, idx, param.Access);
            else if (param.Type == typeof(GH_Time))
                return GetInputDataAsStructure<GH_Time>(DA, idx, param.Access);
            else if (param.Type == typeof(GH_Vector))
                return GetInputDataAsStructure<GH_Vector>(DA, idx, param.Access);
            else return GetInputDataAsStructure<IGH_Goo>(DA, idx, param.Access);
        }

        /// <summary>
        /// Tests if a Grasshopper Parameter is compatible with a provided OutputChunkTypehintEnum string
        /// </summary>
        /// <param name="param"></param>
        /// <param name="hint"></param>
        /// <returns></returns>
        public bool IsTypeCompatibleWithTypeHint(IGH_Param param, string hint)
        {
            // The hint text goes through JsonUtils.Parse. Text that gives Unknown is never
            // compatible, even with a generic object parameter.
            OutputChunkTypehintEnum key = new OutputChunkTypehintEnum();
            key = JsonUtils.Parse<OutputChunkTypehintEnum>(hint);
            if (key == OutputChunkTypehintEnum.Unknown)
            {
                return false;
            }

            // Compatibility is judged on the parameter's runtime class, not on its declared data
            // type.
            var paramType = param.GetType();

            // Collects every hint whose list holds the parameter's class or a base class of it,
            // then tests whether the parsed hint is among them. A Param_Curve instance matches
            // GeometryLine, GeometryPolyline, RhinoCurve, RhinoNurbsCurve, RhinoPolyCurve and
            // RhinoLineCurve. So "RhinoCurve" returns true and "RhinoMesh" returns false.
            return MapSdOutputChunkTypehintToGhParamType
                    .Where(kvp => (kvp.Value.Contains(paramType)) || (kvp.Value.Where(t => t.IsAssignableFrom(paramType)).Count() > 0))
                    .Select(kvp => kvp.Key)
                    .Contains(key);
        }

        /// <summary>
        /// Tries to get the name of a parameter type starting with "s" that fits a Grasshopper Parameter
        /// </summary>
        /// <param name="param"></param>
        /// <param name="sTypeName"></param>
        /// <returns></returns>
        public bool TryGetSTypeName(IGH_Param param, out string sTypeName)
        {
            // Matching is by assignability, so a subclass of a mapped Grasshopper parameter class
            // also matches.
            var paramType = param.GetType();

            // Only keys whose enum name begins with a lowercase "s" qualify, which filters out
            // Int, Bool, String and the like. Param_Integer is shared by Int, Even, Odd and
            // sInteger, so it yields "sInteger". Param_String yields "sString", because "String"
            // starts with an uppercase S.
            sTypeName = MapSdParameterTypeToGhParamType
                .Where(kvp => kvp.Value.IsAssignableFrom(paramType) && kvp.Key.ToString().StartsWith("s"))
                .Select(kvp => (kvp.Key.ToString())).FirstOrDefault();

            // A class with no qualifying key, such as Param_GenericObject, gives false and
            // sTypeName stays null.
            return sTypeName != null;
        }

        /// <summary>
        /// Turns a stored text value into goo using the fixed culture. Bad number or boolean text
        /// throws FormatException from Convert rather than returning an empty list. Types not
        /// handled below fall through to one GH_String holding the raw text.
        /// </summary>
        public IEnumerable<IGH_Goo> ConvertParameterStringValueToGoo(ParameterTypeEnum type, string value)
        {
            if (type == ParameterTypeEnum.Color)
            {
                // Colour parsing is left to SdGhInputUtil, so its accepted formats are whatever
                // that helper supports.
                Color val = SdGhInputUtil.ConvertColor(value);
                return new List<IGH_Goo> { new GH_Colour(val) };
            }
            else if (type == ParameterTypeEnum.Bool)
            {
                // Convert.ToBoolean accepts only "True" or "False", with any casing and
                // surrounding whitespace. Text such as "1" throws FormatException.
                var val = Convert.ToBoolean(value, CultureInfoProvider.Default);
                return new List<IGH_Goo> { new GH_Boolean(val) };
            }
            else if (type == ParameterTypeEnum.Int || type == ParameterTypeEnum.Even || type == ParameterTypeEnum.Odd)
            {
                // Even and Odd are read as ordinary integers, and parity is not checked. Text such
                // as "2.5" throws FormatException.
                int val = Convert.ToInt32(value, CultureInfoProvider.Default);
                return new List<IGH_Goo> { new GH_Integer(val) };
            }
            else if (type == ParameterTypeEnum.Float)
            {
                var val = Convert.ToDouble(value, CultureInfoProvider.Default);
                return new List<IGH_Goo> { new GH_Number(val) };
            }
            else if (type == ParameterTypeEnum.String)
            {
                // A String value is treated as comma-separated, and empty pieces are dropped. For
                // example, "a,,b" gives ["a","b"].
                var values = value.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                // A single piece returns one item. An empty value gives no pieces and takes the
                // loop path, which returns an empty list.
                if (values.Length == 1)
                    return new List<IGH_Goo> { new GH_String(values[0]) };
                else
                {
                    // Each non-empty piece becomes its own GH_String, in order. "red,green" yields
                    // two items.
                    var tmp = new List<IGH_Goo>();
                    for (int i = 0; i < values.Length; i++)
                    {
                        tmp.Add(new GH_String(values[i]));
                    }
                    // Pieces keep any spaces around the commas, so "a, b" gives "a" and " b".
                    return tmp;
                }
            }
            // Every type not matched above, such as sString, Time or the geometry types, comes
            // back as one unparsed GH_String.
            return new List<IGH_Goo> { new GH_String(value) };
        }
    }
}
