/*
 * Wraps a list of Rhino transforms as Grasshopper data and packs it into a byte array for saving.
 * Write stores the output of ValueToByteArray under the "Transform" key, and Read decodes that key
 * through FromBytes, so the two methods must agree on one layout: a 4-byte count followed by 16
 * single-precision floats per transform. Casting takes in a lone transform and hands out the list
 * itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace GrasshopperHyperGooInfo.Goos
{
  public class SdTransformListGoo : GH_Goo<List<Transform>>
  {

    public SdTransformListGoo()
    {
      Value = new List<Transform>();
    }

    public SdTransformListGoo(IEnumerable<Transform> transformations)
    {
      Value = transformations.ToList();
    }

    public SdTransformListGoo(IEnumerable<GH_Transform> transformations)
    {
      Value = transformations.Select(x => x.Value).ToList();
    }

    /// <summary>
    /// The copy goes into a new list, and Transform is a struct, so the duplicate's items don't
    /// share storage with this instance.
    /// </summary>
    private SdTransformListGoo(SdTransformListGoo other)
    {
      Value = other.Value.Select(x => x).ToList();
    }

    public byte[] ValueToByteArray()
    {
      // 4 bytes for count and 64 byte per transformation
      byte[] bytes = new byte[4 + 64*Value.Count];
      // For example, two transforms give 4 + 2*64 = 132 bytes; BitConverter writes in the
      // machine's byte order.
      byte[] countBytes = BitConverter.GetBytes(Value.Count);
      int globalCounter = 0;

      // add the count
      for (; globalCounter < 4; globalCounter++)
      {
        bytes[globalCounter] = countBytes[globalCounter];
      }
    
      // convert each transformation into 64 bytes
      for (int i = 0; i < Value.Count; i++)
      {
        Transform t = Value[i];
        // ToFloatArray(false) yields the values column by column (M00, M10, M20, M30, M01, ...),
        // which FromBytes mirrors when it fills the fields; globalCounter keeps running across
        // transforms.
        foreach (float number in t.ToFloatArray(false))
        {
          byte[] floatBytes = BitConverter.GetBytes(number);
          for (int floatBytesIndex = 0; floatBytesIndex < 4; floatBytesIndex++)
          {
            bytes[globalCounter] = floatBytes[floatBytesIndex];
            globalCounter++;
          }
        }
      }
      return bytes;
    }

    public List<Transform> FromBytes(byte[] bytes)
    {
      // get the count
      int count = BitConverter.ToInt32(bytes, 0);    
      // The count is taken as stored, so an array shorter than 4 + 64*count makes BitConverter
      // throw partway through.
      List<Transform> transforms = new List<Transform>(count);

      int globalCounter = 4;
      for (int i = 0; i < count; i++)
      {
        // convert the byte array into the 4x4 float matrix

        // store all 16 floats
        float[] floats = new float[16];
        for (int j = 0; j < 16; j++)
        {
          floats[j] = BitConverter.ToSingle(bytes, globalCounter);
          globalCounter += 4;
        }
        // The floats widen back into the double fields, so values read back carry only single
        // precision.
        Transform transform = new Transform();
        transform.M00 = floats[0];
        transform.M10 = floats[1];
        transform.M20 = floats[2];
        transform.M30 = floats[3];
        transform.M01 = floats[4];
        transform.M11 = floats[5];
        transform.M21 = floats[6];
        transform.M31 = floats[7];
        transform.M02 = floats[8];
        transform.M12 = floats[9];
        transform.M22 = floats[10];
        transform.M32 = floats[11];
        transform.M03 = floats[12];
        transform.M13 = floats[13];
        transform.M23 = floats[14];
        transform.M33 = floats[15];
        
        transforms.Add(transform);
      }
      return transforms;
    }

    public override bool IsValid => Value != null;

    public override string TypeName => "ElviDex Transform List";

    public override string TypeDescription => "ElviDex Transform List, holding a list of transformations";

    public void Add(Transform transform)
    {
      Value.Add(transform);
    }

    public void Add(GH_Transform transform)
    {
      Value.Add(transform.Value);
    }

    public override IGH_Goo Duplicate()
    {
      return new SdTransformListGoo(this);
    }

    public override string ToString()
    {
      // An empty list gives a generic label, a single item shows that transform's own text, and
      // longer lists show the count, such as "Transform List (3 transforms)".
      if (Value.Count == 0)
        return "Transform List";
      if (Value.Count == 1)
        return Value.First().ToString();
      return string.Format("Transform List ({0} transforms)", Value.Count);
    }

    public override bool CastFrom(object source)
    {
      // Only the exact GH_Transform or Transform types match, and either one replaces the whole
      // list with a one-item list.
      var type = source.GetType();
      if (type == typeof(GH_Transform))
      {
        var t = source as GH_Transform;
        Value = new List<Transform> {t.Value};
        return true;
      }
      if (type == typeof(Transform))
      {
        Value = new List<Transform> { (Transform)source };
        return true;
      }
      return false;
    }

    public override bool CastTo<Q>(ref Q target)
    {
      // This is true when Q is List<Transform> or a type it can be assigned to, such as
      // IEnumerable<Transform> or object; the live list is handed out, not a copy.
      if (typeof(Q).IsAssignableFrom(typeof(List<Transform>)))
      {
        target = (Q) (object) Value;
        return true;
      }

      // For any other Q, a failing direct cast is caught, so target goes back to its default and
      // false is returned.
      try
      {
        object transform = Value;
        target = (Q) transform;
        return true;
      }
      catch
      {
        target = default(Q);
        return false;
      }
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader)
    {
      // When the key is missing, Value is left unchanged and the read reports failure.
      if (!reader.ItemExists("Transform"))
        return false;

      Value = FromBytes(reader.GetByteArray("Transform"));
      return true;
    }

    public override bool Write(GH_IO.Serialization.GH_IWriter writer)
    {
      writer.SetByteArray("Transform", ValueToByteArray());
      return true;
    }
  }
}
