/*
 * Holds sphere and cylinder geometry as plain values and packs a list of spheres into a shared
 * binary buffer. SdgtfSphereList.CreateAccessors writes each sphere as four floats (centre x, y,
 * z, then radius) into one block and records a single VEC4 accessor for it. ToJObject maps that
 * accessor's name to its id, so it must run after CreateAccessors, which is the only place
 * Accessors is set.
 */
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Newtonsoft.Json;
using ElviDex.Public.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Sdgtf
{
  internal class SdgtfSphere : ISdgtfSphere
  {
    public SdgtfSphere(float[] center, float radius)
    {
      Center = center;
      Radius = radius;
    }

    public float[] Center { get; private set; }

    public float Radius { get; private set; }

  }
  
  internal class SdgtfSphereList : ISdgtfSphereList
  {
    public SdgtfSphereList(IEnumerable<ISdgtfSphere> spheres)
    {
      Spheres = spheres;
    }

    public IEnumerable<ISdgtfSphere> Spheres { get; private set; }

    public IEnumerable<ISdgtfAccessor> Accessors { get; private set; }

    /// <summary>
    /// True for a null or zero-length list; Count() enumerates Spheres again each time this is
    /// read.
    /// </summary>
    public bool IsEmpty
    {
      get
      {
        return (Spheres == null || Spheres.Count() == 0);
      }
    }

    public void CreateAccessors(ISdgtfBuffer buffer)
    {
      var accessors = new List<ISdgtfAccessor>();

      if (!IsEmpty)
      {
        // Sixteen bytes per sphere: three centre floats and the radius, four bytes each, so two
        // spheres give 32 bytes.
        var data = new byte[4 * 4 * Spheres.Count()];
        uint index = 0;
        foreach (var sphere in Spheres)
        {
          // Only the first three Center elements are read, so each Center needs at least three;
          // BitConverter writes them in the machine's byte order.
          for (uint i = 0; i < 3; i++)
            Array.Copy(BitConverter.GetBytes(sphere.Center[i]), 0, data, index + i * 4, 4);
          index += 4 * 3;
          Array.Copy(BitConverter.GetBytes(sphere.Radius), 0, data, index, 4);
          index += 4;
        }

        var dataArray = new ByteArray(data);
        // Pads the buffer to a four-byte boundary before appending, so the float block starts
        // aligned.
        buffer.FillToMultipleBytes(4);
        var hOffset = buffer.Append(dataArray);
        accessors.Add(new SdgtfAccessor(hOffset, dataArray.Length, SdgtfAccessorComponentType.FLOAT, (uint)Spheres.Count(), SdgtfAccessorType.VEC4, SdgtfAccessorName.SPHERES));
      }

      Accessors = accessors;
    }

    public JObject ToJObject()
    {
      return JObject.FromObject(
          o: new
          {
            accessors = Accessors.Select(a => a).ToDictionary(a => Enum.GetName(typeof(SdgtfAccessorName), a.Name), a => a.Id.Value)
          },
          jsonSerializer: new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore }
          );
    }
  }

  internal class SdgtfCylinder : ISdgtfCylinder
  {
    public SdgtfCylinder(float[] bottom, float[] top, float radius)
    {
      Bottom = bottom;
      Top = top;
      Radius = radius;
    }

    public float[] Bottom { get; private set; }

    public float[] Top { get; private set; }

    public float Radius { get; private set; }

  }
}
