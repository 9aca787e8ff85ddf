/*
 * Classifies Grasshopper canvas objects as supported inputs or outputs and translates them into
 * ParamTypeCodes in two steps: the object's runtime type becomes a SupportedIn or SupportedOut
 * value, and that value becomes a ParamTypeCodes. The constructor merges the ordinary parameter
 * tables and the special-object tables into SupportedInputs and SupportedOutputs. Every later
 * lookup reads only those merged tables, except IsSpecialInput, which reads the special input
 * table directly. A type matches either by exact key or, failing that, by deriving from a key.
 * Callers should ask IsSupportedInput or IsSupportedOutput before requesting an enum or type code.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Grasshopper.Editor
{
    public class GhParamValidationSingleton : IGhParamValidation
    {
        /// <summary>
        /// Standard parameter types accepted as inputs. GH_Panel is listed here rather than among
        /// the special objects, so IsSpecialInput returns false for a panel even though it maps to
        /// StringListString.
        /// </summary>
        Dictionary<Type, SupportedIn> SupportedParamInputs { set; get; } = new Dictionary<Type, SupportedIn>()
        {
            { typeof(GrasshopperBitmapParam),   SupportedIn.Bitmap },
            { typeof(Param_Boolean),            SupportedIn.Bool },
            { typeof(Param_Box),                SupportedIn.Box },
            { typeof(Param_Brep),               SupportedIn.Brep },
            { typeof(Param_Circle),             SupportedIn.Circle },
            { typeof(Param_Colour),             SupportedIn.Color },
            { typeof(Param_Curve),              SupportedIn.Curve },
            { typeof(Param_Integer),            SupportedIn.Int },
            { typeof(Param_Interval),           SupportedIn.Interval },
            { typeof(Param_Interval2D),         SupportedIn.Domain2D },
            { typeof(Param_Number),             SupportedIn.Float },
            { typeof(Param_Line),               SupportedIn.Line },
            { typeof(Param_Mesh),               SupportedIn.Mesh },
            { typeof(Param_Plane),              SupportedIn.Plane },
            { typeof(Param_Point),              SupportedIn.Point },
            { typeof(Param_Rectangle),          SupportedIn.Rectangle },
            { typeof(Param_String),             SupportedIn.String },
            { typeof(Param_SubD),               SupportedIn.SubD },
            { typeof(Param_Surface),            SupportedIn.Surface },
            { typeof(Param_Time),               SupportedIn.Date },
            { typeof(Param_Vector),             SupportedIn.Vector },
            { typeof(GH_Panel),                 SupportedIn.StringListString },
        };

        /// <summary>
        /// Canvas widgets such as sliders and toggles; IsSpecialInput matches only these exact
        /// types. None of them also appears in SupportedParamInputs, which the constructor needs
        /// because Dictionary.Add throws on a repeated key.
        /// </summary>
        Dictionary<Type, SupportedIn> SupportedSpecialInputs { set; get; } = new Dictionary<Type, SupportedIn>()
        {
            { typeof(GH_BooleanToggle),         SupportedIn.BoolList },
            { typeof(GH_ColourPickerObject),    SupportedIn.Color },
            { typeof(GH_ColourSwatch),          SupportedIn.Color },
            { typeof(GH_DialKnob),              SupportedIn.SliderInt },
            { typeof(GH_NumberSlider),          SupportedIn.SliderFloat },
            { typeof(GH_ValueList),             SupportedIn.ValueList },
        };

        /// <summary>
        /// Starts empty and is filled by the constructor with the union of the two input tables;
        /// every input lookup depends on that having happened.
        /// </summary>
        Dictionary<Type, SupportedIn> SupportedInputs { set; get; } = new Dictionary<Type, SupportedIn>();

        /// <summary>
        /// Output counterpart of SupportedParamInputs, mapping the same types to the same-named
        /// SupportedOut values.
        /// </summary>
        Dictionary<Type, SupportedOut> SupportedParamOutputs { set; get; } = new Dictionary<Type, SupportedOut>()
        {
            { typeof(GrasshopperBitmapParam),   SupportedOut.Bitmap },
            { typeof(Param_Boolean),            SupportedOut.Bool },
            { typeof(Param_Box),                SupportedOut.Box },
            { typeof(Param_Brep),               SupportedOut.Brep },
            { typeof(Param_Circle),             SupportedOut.Circle },
            { typeof(Param_Colour),             SupportedOut.Color },
            { typeof(Param_Curve),              SupportedOut.Curve },
            { typeof(Param_Integer),            SupportedOut.Int },
            { typeof(Param_Interval),           SupportedOut.Interval },
            { typeof(Param_Interval2D),         SupportedOut.Domain2D },
            { typeof(Param_Number),             SupportedOut.Float },
            { typeof(Param_Line),               SupportedOut.Line },
            { typeof(Param_Mesh),               SupportedOut.Mesh },
            { typeof(Param_Plane),              SupportedOut.Plane },
            { typeof(Param_Point),              SupportedOut.Point },
            { typeof(Param_Rectangle),          SupportedOut.Rectangle },
            { typeof(Param_String),             SupportedOut.String },
            { typeof(Param_SubD),               SupportedOut.SubD },
            { typeof(Param_Surface),            SupportedOut.Surface },
            { typeof(Param_Time),               SupportedOut.Date },
            { typeof(Param_Vector),             SupportedOut.Vector },
            { typeof(GH_Panel),                 SupportedOut.StringListString },
        };

        /// <summary>
        /// Empty, so SupportedOutputs ends up holding only the ordinary parameter types, and no
        /// slider, toggle or other widget is accepted as an output.
        /// </summary>
        Dictionary<Type, SupportedOut> SupportedSpecialOutputs { set; get; } = new Dictionary<Type, SupportedOut> ()
        {

        };

        public Dictionary<Type, SupportedOut> SupportedOutputs { get; private set; } = new Dictionary<Type, SupportedOut> ();

        /// <summary>
        /// Widget kinds collapse onto plain codes: SliderFloat and SliderInt both become Float,
        /// BoolList becomes Bool, and ValueList becomes Unknown. A SupportedIn missing from this
        /// table makes MapToParamTypeCode throw KeyNotFoundException.
        /// </summary>
        Dictionary<SupportedIn, ParamTypeCodes> MapSupportedInToParamTypeCode { set; get; } = new Dictionary<SupportedIn, ParamTypeCodes> ()
        {
            { SupportedIn.String,           ParamTypeCodes.String },
            { SupportedIn.StringListString, ParamTypeCodes.String },
            { SupportedIn.Bool,             ParamTypeCodes.Bool },
            { SupportedIn.Float,            ParamTypeCodes.Float },
            { SupportedIn.Int,              ParamTypeCodes.Int },
            { SupportedIn.Color,            ParamTypeCodes.Color },
            { SupportedIn.Interval,         ParamTypeCodes.Interval },
            { SupportedIn.Domain2D,         ParamTypeCodes.Interval2 },
            { SupportedIn.Date,             ParamTypeCodes.Date },
            { SupportedIn.Bitmap,           ParamTypeCodes.Image },
            { SupportedIn.Point,            ParamTypeCodes.Point },
            { SupportedIn.Line,             ParamTypeCodes.Line },
            { SupportedIn.Circle,           ParamTypeCodes.Circle },
            { SupportedIn.Curve,            ParamTypeCodes.Curve },
            { SupportedIn.Box,              ParamTypeCodes.Box },
            { SupportedIn.Surface,          ParamTypeCodes.Surface },
            { SupportedIn.Brep,             ParamTypeCodes.Brep },
            { SupportedIn.Mesh,             ParamTypeCodes.Mesh },
            { SupportedIn.Rectangle,        ParamTypeCodes.Rectangle },
            { SupportedIn.Vector,           ParamTypeCodes.Vector },
            { SupportedIn.Plane,            ParamTypeCodes.Plane },
            { SupportedIn.SubD,             ParamTypeCodes.SubD },

            { SupportedIn.SliderFloat,      ParamTypeCodes.Float },
            { SupportedIn.SliderInt,        ParamTypeCodes.Float },
            { SupportedIn.BoolList,         ParamTypeCodes.Bool },
            { SupportedIn.ValueList,        ParamTypeCodes.Unknown },
        };

        /// <summary>
        /// Output mapping without widget entries, since SupportedOutputs never yields widget kinds.
        /// </summary>
        Dictionary<SupportedOut, ParamTypeCodes> MapSupportedOutToParamTypeCode { set; get; } = new Dictionary<SupportedOut, ParamTypeCodes>()
        {
            { SupportedOut.String,              ParamTypeCodes.String },
            { SupportedOut.StringListString,    ParamTypeCodes.String },
            { SupportedOut.Bool,                ParamTypeCodes.Bool },
            { SupportedOut.Float,               ParamTypeCodes.Float },
            { SupportedOut.Int,                 ParamTypeCodes.Int },
            { SupportedOut.Color,               ParamTypeCodes.Color },
            { SupportedOut.Interval,            ParamTypeCodes.Interval },
            { SupportedOut.Domain2D,            ParamTypeCodes.Interval2 },
            { SupportedOut.Date,                ParamTypeCodes.Date },
            { SupportedOut.Bitmap,              ParamTypeCodes.Image },
            { SupportedOut.Point,               ParamTypeCodes.Point },
            { SupportedOut.Line,                ParamTypeCodes.Line },
            { SupportedOut.Curve,               ParamTypeCodes.Curve },
            { SupportedOut.Circle,              ParamTypeCodes.Circle },
            { SupportedOut.Box,                 ParamTypeCodes.Box },
            { SupportedOut.Surface,             ParamTypeCodes.Surface },
            { SupportedOut.Brep,                ParamTypeCodes.Brep },
            { SupportedOut.Mesh,                ParamTypeCodes.Mesh },
            { SupportedOut.Rectangle,           ParamTypeCodes.Rectangle },
            { SupportedOut.Vector,              ParamTypeCodes.Vector },
            { SupportedOut.Plane,               ParamTypeCodes.Plane },
            { SupportedOut.SubD,                ParamTypeCodes.SubD },
        };

        /// <summary>
        /// Copies the param tables and then the special tables into the merged tables. A type
        /// listed in both a param table and its special counterpart would make Dictionary.Add throw
        /// ArgumentException during construction.
        /// </summary>
        public GhParamValidationSingleton()
        {
            SupportedParamInputs.ToList().ForEach(kvp => SupportedInputs.Add(kvp.Key, kvp.Value));
            SupportedSpecialInputs.ToList().ForEach(kvp => SupportedInputs.Add(kvp.Key, kvp.Value));
            SupportedParamOutputs.ToList().ForEach(kvp => SupportedOutputs.Add(kvp.Key, kvp.Value));
            SupportedSpecialOutputs.ToList().ForEach(kvp => SupportedOutputs.Add(kvp.Key, kvp.Value));
        }

        /// <summary>
        /// Resolves a runtime type to the table key that stands for it. An exact key wins;
        /// otherwise the first key in enumeration order that the type derives from or implements is
        /// used. Returns null when no key fits. For example, a subclass of GH_NumberSlider has no
        /// key of its own, so it resolves to typeof(GH_NumberSlider) and is treated as SliderFloat.
        /// </summary>
        Type FindMatchingInputType(Type type)
        {
            // The exact lookup comes first so that a type which is both a key and derived from
            // another key keeps its own entry.
            if (SupportedInputs.ContainsKey(type))
                return type;
            return
                SupportedInputs
                .Where(t => t.Key.IsAssignableFrom(type))
                .Select(t => t.Key)
                .FirstOrDefault();
        }

        /// <summary>
        /// Searches SupportedOutputs with the same exact-then-derived rule as
        /// FindMatchingInputType.
        /// </summary>
        Type FindMatchingOutputType(Type type)
        {
            if (SupportedOutputs.ContainsKey(type))
                return type;
            return
                SupportedOutputs
                .Where(t => t.Key.IsAssignableFrom(type))
                .Select(t => t.Key)
                .FirstOrDefault();
        }

        /// <summary>
        /// An unsupported object gives a null key, and the dictionary indexer then throws
        /// ArgumentNullException, so check IsSupportedInput first.
        /// </summary>
        public SupportedIn GetInputEnum(IGH_DocumentObject param)
        {
            return SupportedInputs[FindMatchingInputType(param.GetType())];
        }

        /// <summary>
        /// Same precondition as GetInputEnum, checked with IsSupportedOutput.
        /// </summary>
        public SupportedOut GetOutputEnum(IGH_DocumentObject param)
        {
            return SupportedOutputs[FindMatchingOutputType(param.GetType())];
        }

        /// <summary>
        /// Uses the same derived-type matching as GetInputEnum, so a true result means GetInputEnum
        /// will find a key.
        /// </summary>
        public bool IsSupportedInput(IGH_DocumentObject obj)
        {
            return FindMatchingInputType(obj.GetType()) != null;
        }

        /// <summary>
        /// Because the special output table is empty, widgets such as sliders return false here.
        /// </summary>
        public bool IsSupportedOutput(IGH_DocumentObject obj)
        {
            return FindMatchingOutputType(obj.GetType()) != null;
        }
        
        /// <summary>
        /// Exact-type test only, unlike IsSupportedInput: a class derived from GH_NumberSlider
        /// counts as a supported input but is not reported as special.
        /// </summary>
        public bool IsSpecialInput(IGH_DocumentObject param)
        {
            return SupportedSpecialInputs.ContainsKey(param.GetType()); 
        }

        public ParamTypeCodes MapToParamTypeCode(SupportedIn inputType)
        {
            return MapSupportedInToParamTypeCode[inputType];
        }

        public ParamTypeCodes MapToParamTypeCode(SupportedOut outputType)
        {
            return MapSupportedOutToParamTypeCode[outputType];
        }

        /// <summary>
        /// Chains the object lookup and the code mapping. For example, a GH_DialKnob gives
        /// SupportedIn.SliderInt and then ParamTypeCodes.Float, while a GH_ValueList gives
        /// ValueList and then Unknown. Throws for unsupported objects, as GetInputEnum does.
        /// </summary>
        public ParamTypeCodes GetInputParamTypeCode(IGH_DocumentObject param)
        {
            return MapToParamTypeCode(GetInputEnum(param));
        }

        /// <summary>
        /// For example, a GH_Panel gives SupportedOut.StringListString and then
        /// ParamTypeCodes.String.
        /// </summary>
        public ParamTypeCodes GetOutputParamTypeCode(IGH_DocumentObject param)
        {
            return MapToParamTypeCode(GetOutputEnum(param));
        }
    }
}
