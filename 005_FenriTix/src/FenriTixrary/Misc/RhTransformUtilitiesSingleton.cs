using System;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Public.Geometry;
using ElviDex.Public.Extensions;
using Rhino.Collections;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using System.Collections;
using System.Runtime.InteropServices;
using Grasshopper;
using Grasshopper.Kernel;
using System.Runtime;
using ElviDex.Newtonsoft.Json;
using System.Windows.Forms;

namespace ElviDex.Public.Rhino.Misc {
  public class RhTransformUtilitiesSingleton : IRhTransformUtilities {

    #region MurmurHash3 employed by default and GH_Points

    private const uint Seed = 0x9E3779B9;
    private const uint c1 = 0xCC9E2D51;
    private const uint c2 = 0x1B873593;
    private const uint c3 = 0xE6546B64;
    private const uint c4 = 0x85EBCA6B;
    private const uint c5 = 0xC2B2AE35;

    /// <summary>
    /// Constructor
    /// </summary>
    public RhTransformUtilitiesSingleton(IBoundingBoxFactory boundingBoxFactory) {
      this.BoundingBoxFactory = boundingBoxFactory;
    }

    private IBoundingBoxFactory BoundingBoxFactory { get; set; }

    /// <summary>
    /// Get a subset of the input dictionary that is a collection of <see cref="Transform"/> instances.
    /// </summary>
    /// <param name="dict">Input dictionary</param>
    /// <returns>Subset of the input dictionary that is a collection of <see cref="Transform"/> instances</returns>
    public IEnumerable<Transform> GetTransformationsFromDictionary(ArchivableDictionary dict) {
      HashSet<Transform> transformations = new HashSet<Transform>();

      foreach(var key in dict.Keys) {
        var obj = dict[key];

        // Why no just use "if(obj is Transform)"?
        //
        // Because the same method is used to retrive Transforms parameters from both
        // .gh and .ghp files. The .gh file is not an .ghp file, but it looks
        // a lot alike. Same keys and the same sort of declarations with the
        // exception that the data in an .gh file is binary encoded.
        //
        // Why not check if "obj is Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Transform>"
        // like in GH_DictionaryComponent?
        //
        // Good thing you asked, because Rhino/Grasshopper is very inconsistent.
        // Evaluation of a file as "Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Transform>"
        // works perfectly fine, unless the file has been saved in .gh format
        // (use the file extension, luke). Then the same targeted object will
        // instead have been serialized as a "Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_GenericObject<Rhino.Geometry.Transform>>"
        // instance. And when that happens, you'll find that exceptions are
        // thrown instead Rhino/Grasshopper gracefully returning 'false'.
        //
        // In cases where you do not know what to expect (has it been serialized
        // as .gh, .ghp or not at all) it's wise to use the expression that
        // compare name of the class instead of using 'is'.
        if(obj.GetType().ToString() == "Rhino.Geometry.Transform") {
          var transformation = (Transform)obj;
          if(transformation.IsValid && !transformation.IsZero) {
            transformations.Add(transformation);
          }
        }
      }
      return transformations;
    }

    /// <summary>
    /// Convert input enumeration of <see cref="Transform"/> instances to 2D nested float arrays
    /// </summary>
    /// <param name="transforms">Input enumeration of <see cref="Transform"/> instances</param>
    /// <returns>2D nested float arrays corresponding to input enumeration of <see cref="Transform"/> instances</returns>
    public float[][] ConvertTransformationsToFloatArrays(IEnumerable<Transform> transforms) {
      if(transforms == null || transforms.Count() == 0) {
        return null;
      }

      var arrays = new float[transforms.Count()][];
      int offset = 0;
      foreach(var transformation in transforms) {
        arrays[offset++] = transformation.ToFloatArray(false);
      }

      return arrays;
    }

    /// <summary>
    /// Convert input array of doubles to a corresponding <see cref="Transform"/> instance
    /// </summary>
    /// <param name="array">Input array of doubles</param>
    /// <param name="rowDominant">If matrix is stored in row dominant order indexes 1,4,8,12 should be translation, 
    /// if column dominant indexes 1,2,3 should be translation</param>
    /// <returns>Corresponding <see cref="Transform"/> instance</returns>
    public Transform ConvertDoubleArrayToTransform(double[] array, bool rowDominant) {
      if(array.Length < 16) { throw new ArgumentException("Array must contain at least 16 elements"); }
      Transform t = new Transform();

      if(rowDominant) {
        t.M00 = array[0];
        t.M01 = array[1];
        t.M02 = array[2];
        t.M03 = array[3];
        t.M10 = array[4];
        t.M11 = array[5];
        t.M12 = array[6];
        t.M13 = array[7];
        t.M20 = array[8];
        t.M21 = array[9];
        t.M22 = array[10];
        t.M23 = array[11];
        t.M30 = array[12];
        t.M31 = array[13];
        t.M32 = array[14];
        t.M33 = array[15];
      } else {
        t.M00 = array[0];
        t.M10 = array[1];
        t.M20 = array[2];
        t.M30 = array[3];
        t.M01 = array[4];
        t.M11 = array[5];
        t.M21 = array[6];
        t.M31 = array[7];
        t.M02 = array[8];
        t.M12 = array[9];
        t.M22 = array[10];
        t.M32 = array[11];
        t.M03 = array[12];
        t.M13 = array[13];
        t.M23 = array[14];
        t.M33 = array[15];
      }

      return t;
    }

    /// <summary>
    /// Convert input array of arrays of doubles to a collection of corresponding <see cref="Transform"/> instances
    /// </summary>
    /// <param name="array">Input array of arrays of doubles</param>
    /// <param name="rowDominant">If matrix is stored in row dominant order indexes 1,4,8,12 should be translation, 
    /// if column dominant indexes 1,2,3 should be translation</param>
    /// <returns>Corresponding collection of <see cref="Transform"/> instances</returns>
    public Transform[] ConvertDoubleArrayArrayToTransformations(double[][] array, bool rowDominant) {
      Transform[] transforms = new Transform[array.Length];
      for(int i = 0; i < array.Length; i++) {
        transforms[i] = ConvertDoubleArrayToTransform(array[i], rowDominant);
      }
      return transforms;
    }

    /// <summary>
    /// Estimate the bounding box of <see cref="Transform"/> instances
    /// </summary>
    /// <param name="transformations">Collection of <see cref="Transform"/> instances</param>
    /// <returns>Estimated bounding box</returns>
    public IBoundingBox EstimateBoundingBox(IEnumerable<Transform> transformations) {
      var point = new GH_Point(new Point3d(0, 0, 0));
      BoundingBox boundingBox = BoundingBox.Unset;

      foreach(var transformation in transformations) {
        if(!boundingBox.IsValid) {
          boundingBox = point.GetBoundingBox(transformation);
        } else {
          boundingBox.Union(point.GetBoundingBox(transformation));
        }
      }

      // It can happens that only zero matrix are there (not everything is cool these days, especially not .gh files)
      if(!boundingBox.IsValid) {
        return BoundingBoxFactory.BoundingBox(null, null);
      } else {
        return BoundingBoxFactory.BoundingBox(boundingBox.Min.ToDoubleArray(), boundingBox.Max.ToDoubleArray());
      }
    }

    /// <summary>
    /// This method works the same as that in .NET Core 6, <see cref="HashCode"/>, that was published on Nov 8, 2021.
    /// </summary>
    private uint MixIn(uint hash, uint value) {
      uint rol(uint i, int n) {
        return (i << n) | ((i >> (32 - n)));
      }

      uint k = value;

      k *= c1;
      k = rol(k, 15);
      k *= c2;

      hash ^= k;
      hash = rol(hash, 13);
      hash = hash * 5 + c3;

      return hash;
    }

    /// <summary>
    /// This method works the same as that in .NET Core 6, <see cref="HashCode"/>, that was published on Nov 8, 2021.
    /// </summary>
    private uint Finalize(uint h) {
      h ^= h >> 16;
      h *= c4;
      h ^= h >> 13;
      h *= c5;
      h ^= h >> 16;

      return h;
    }
    #endregion

    /// <summary>
    /// <seealso href="https://github.com/mcneel/rhinocommon/blob/b81e8fc2889249585ca238fe0ae7d9b3252b691a/dotnet/opennurbs/opennurbs_4x4.cs#L1162"/>
    /// </summary>
    public int GetTransformHashCode(Transform x) {
      uint hash = Seed;
      hash = MixIn(hash, (uint)x.M00.GetHashCode());
      hash = MixIn(hash, (uint)x.M01.GetHashCode());
      hash = MixIn(hash, (uint)x.M02.GetHashCode());
      hash = MixIn(hash, (uint)x.M03.GetHashCode());
      hash = MixIn(hash, (uint)x.M10.GetHashCode());
      hash = MixIn(hash, (uint)x.M11.GetHashCode());
      hash = MixIn(hash, (uint)x.M12.GetHashCode());
      hash = MixIn(hash, (uint)x.M13.GetHashCode());
      hash = MixIn(hash, (uint)x.M20.GetHashCode());
      hash = MixIn(hash, (uint)x.M21.GetHashCode());
      hash = MixIn(hash, (uint)x.M22.GetHashCode());
      hash = MixIn(hash, (uint)x.M23.GetHashCode());
      hash = MixIn(hash, (uint)x.M30.GetHashCode());
      hash = MixIn(hash, (uint)x.M31.GetHashCode());
      hash = MixIn(hash, (uint)x.M32.GetHashCode());
      hash = MixIn(hash, (uint)x.M33.GetHashCode());
      return (int)Finalize(hash);
    }

    public int GetTransformListHashCode(IEnumerable<Transform> hs) {
      // This method works the same as that in .NET Core 6, HashCode, that was published on Nov 8, 2021.
      uint hash = Seed;
      uint length = 0;
      foreach(var item in hs) {
        uint h = (uint)GetTransformHashCode(item);
        hash = MixIn(hash, h);
        length++;
      }
      hash ^= length;

      return (int)Finalize(hash);
    }

    public IEqualityComparer<Transform> TransformEqualityComparer => 
      new TransformEqualityComparer(this);

  }

  class TransformEqualityComparer : EqualityComparer<Transform> {

    IRhTransformUtilities Util;
    public TransformEqualityComparer(IRhTransformUtilities rhTransformUtilities) {
      Util = rhTransformUtilities;
    }

    public override bool Equals(Transform x, Transform y) {
      for(int i = 0; i < 4; i++) {
        for(int j = 0; j < 4; j++) {
          if(x[i, j] != y[i, j]) {
            return false;
          }
        }
      }
      return true;
    }

    public override int GetHashCode(Transform obj) {
      return Util.GetTransformHashCode(obj);
    }
  }
}
