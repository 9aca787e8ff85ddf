using System;

namespace SdRhCommon3dmLib
{
    /// <summary>
    /// Converts RhinoCommon objects to rhino3dm objects and back.
    /// </summary>
    public interface IRhCommon3dmConverter
    {
        /// <summary>
        /// Whether the object is a RhinoCommon object this converter converts.
        /// </summary>
        bool IsRCommonObject(object obj);

        /// <summary>
        /// Whether the object is a rhino3dm object this converter converts, or, with <paramref name="asList"/>,
        /// a list of such objects.
        /// </summary>
        bool IsR3dmObject(object obj, bool asList = false);

        /// <summary>
        /// Whether objects of the type are rhino3dm objects this converter converts.
        /// </summary>
        bool IsR3dmType(Type type);

        /// <summary>
        /// The rhino3dm equivalent of a RhinoCommon object, or null.
        /// </summary>
        object ConvertObjectToR3dm(object obj);

        /// <summary>
        /// The RhinoCommon equivalent of a rhino3dm object (or, with <paramref name="asList"/>, the list of the
        /// equivalents of a list of them), or null.
        /// </summary>
        object ConvertObjectToRhinoCommon(object obj, bool asList = false);
    }
}
