/*
 * Declares helpers that read transformations from a dictionary, convert them to and from float or
 * double arrays, and hash or compare them.
 */
using System.Collections.Generic;
using Rhino.Collections;
using Rhino.Geometry;

namespace ElviDex.Public.Rhino.Misc
{
    /// <summary>
    /// Reading, converting and hashing transformations.
    /// </summary>
    public interface IRhTransformUtilities
    {
        IEnumerable<Transform> GetTransformationsFromDictionary(ArchivableDictionary dict);

        float[][] ConvertTransformationsToFloatArrays(IEnumerable<Transform> transforms);

        Transform[] ConvertDoubleArrayArrayToTransformations(double[][] array, bool rowDominant);

        int GetTransformHashCode(Transform x);

        /// <summary>
        /// The converter uses this hash as the group name for geometry sharing the same
        /// transformation set.
        /// </summary>
        int GetTransformListHashCode(IEnumerable<Transform> hs);

        IEqualityComparer<Transform> TransformEqualityComparer { get; }
    }
}
