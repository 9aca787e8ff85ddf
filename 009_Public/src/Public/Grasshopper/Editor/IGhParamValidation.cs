/*
 * Maps Grasshopper document objects to enums of supported input and output kinds, and from those
 * enums to the model's ParamTypeCodes. SupportedIn and SupportedOut list the same plain types in
 * the same order, so their numeric values match from String to SubD. SupportedIn adds special
 * parameters starting at 100, which leaves a gap after the plain types.
 */
using Grasshopper.Kernel;
using ElviDex.Public.Model;

namespace ElviDex.Public.Grasshopper.Editor
{
    public enum SupportedIn
    {
        // Input Parameters
        String,
        StringListString,
        Bool,
        Float,
        Int,
        Color,
        Interval,
        Domain2D,
        Date,
        Bitmap,
        Point,
        Line,
        Circle,
        Curve,
        Box,
        Surface,
        Brep,
        Mesh,
        Rectangle,
        Vector,
        Plane,
        SubD,
        // Special Parameters
        SliderFloat = 100,
        /// <summary>
        /// Implicitly 101; BoolList and ValueList follow as 102 and 103.
        /// </summary>
        SliderInt,
        BoolList,
        ValueList
    }

    /// <summary>
    /// Mirrors the first 22 members of SupportedIn with identical values, String 0 to SubD 21, but
    /// has no special-parameter members.
    /// </summary>
    public enum SupportedOut
    {
        // Output Parameters
        String,
        StringListString,
        Bool,
        Float,
        Int,
        Color,
        Interval,
        Domain2D,
        Date,
        Bitmap,
        Point,
        Line,
        Circle,
        Curve,
        Box,
        Surface,
        Brep,
        Mesh,
        Rectangle,
        Vector,
        Plane,
        /// <summary>
        /// Value 21, the same as SupportedIn.SubD.
        /// </summary>
        SubD
    }

    public interface IGhParamValidation
    {
        bool                IsSupportedInput(IGH_DocumentObject param);
        bool                IsSupportedOutput(IGH_DocumentObject param);
        // special params like NumberSlider, DialKnob, BooleanToggle and ValueList
        bool                IsSpecialInput(IGH_DocumentObject param);
        SupportedIn         GetInputEnum(IGH_DocumentObject param);
        SupportedOut        GetOutputEnum(IGH_DocumentObject param);
        ParamTypeCodes      GetInputParamTypeCode(IGH_DocumentObject param);
        ParamTypeCodes      GetOutputParamTypeCode(IGH_DocumentObject param);
        /// <summary>
        /// One overload per enum, so a caller maps whichever enum it holds to ParamTypeCodes.
        /// </summary>
        ParamTypeCodes      MapToParamTypeCode(SupportedIn inputType);
        ParamTypeCodes      MapToParamTypeCode(SupportedOut outputType);
    }
}
