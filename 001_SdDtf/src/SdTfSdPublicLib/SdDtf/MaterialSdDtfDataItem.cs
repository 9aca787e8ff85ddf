/*
 * Wraps a material as an SdDtf data item and converts it to and from a JSON object with color,
 * metalness, transparency, roughness and flatShading fields. Writing copies the material's
 * properties into a MaterialSdtfJson and hands that object to the base class. Reading lets the
 * base class load the item, parses its value text back into that shape, and rebuilds the material
 * through the injected factory. A nested converter writes colors as four 0–1 fractions in R, G, B,
 * A order.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.Material;
using ElviDex.Public.SdDtf.Writer;
using System;
using System.Drawing;
using System.Linq;

namespace ElviDex.Public.SdDtf
{
  public class MaterialSdDtfDataItem : SdDtfDataItem, IMaterialSdDtfDataItem
  {
    internal static readonly string MATERIAL_TYPEHINT = "elvidex.material";

    private ElviDex.Public.Material.IMaterial _material;
    private ElviDex.Public.Material.IMaterialFactory _materialFactory;

    public MaterialSdDtfDataItem(ElviDex.Public.Material.IMaterial material, ISdDtfTypeHint typehint, ISdDtfAttributes attributes, ElviDex.Public.Material.IMaterialFactory materialFactory)
      : base (material, typehint, attributes)
    {
      _material = material;
      _materialFactory = materialFactory;
    }

    /// <summary>
    /// The factory is set before loading because LoadFromJObject builds the material through it; a
    /// token that is not a JObject reaches the loader as null.
    /// </summary>
    public MaterialSdDtfDataItem(JToken jObject, ISdDtfDeserializationContext deserializationContext, ElviDex.Public.Material.IMaterialFactory materialFactory)
    {
      _materialFactory = materialFactory;

      LoadFromJObject(jObject as JObject, deserializationContext);
    }

    public override JToken GetJson(ISdDtfSerializationContext context)
    {
      JObject json = JObject.FromObject(CreateMaterialSdtfStorage(_material));
      return base.GetJson(context, json);
    }

    public override ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext context)
    {
      var data = base.LoadFromJObject(content, context) as SdDtfDataItem;
      // The base class leaves the material fields as a JSON value, which is turned back into text
      // and parsed into the typed shape.
      MaterialSdtfJson json = JsonConvert.DeserializeObject<MaterialSdtfJson>(data.Value.ToString());

      _material = CreateMaterialFromSdtfJson(json);
      // Replaces the raw JSON value so the base class holds the rebuilt material.
      Value = _material;

      return this;
    }

    class ColorConverter : JsonConverter
    {
      public override bool CanConvert(Type objectType)
      {
        return objectType == typeof(Color);
      }

      public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
      {
        var c = (Color)value;
        // Each 0–255 channel becomes a fraction, so 255 becomes 1.0 and 51 becomes 0.2.
        var array = new double[] { c.R / 255.0, c.G / 255.0, c.B / 255.0, c.A / 255.0 };

        serializer.Serialize(writer, array);
      }

      public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
      {
        double[] array;
        if (reader.TokenType == JsonToken.String)
        {
          // Text colors are comma-separated integers; four values are read as A,R,G,B and
          // reordered, so "255,51,102,153" gives [0.2, 0.4, 0.6, 1.0]. Three values get full
          // alpha, and any other count becomes opaque black.
          array = reader.Value.ToString().Split(',').Select(x => int.Parse(x) / 255.0).ToArray();

          if (array.Length == 4)
          {
            array = new double[] { array[1], array[2], array[3], array[0] };
          }
          else if (array.Length == 3)
          {
            Array.Resize(ref array, 4);
            array[3] = 1.0;
          }
          else
          {
            array = new double[] { 0, 0, 0, 1 };
          }
        }
        else
        {
          // Array input is taken as R,G,B,A fractions already; any other length is rejected below.
          array = serializer.Deserialize<double[]>(reader);
        }

        if (array.Length == 4)
        {
          // The casts truncate rather than round when scaling fractions back to 0–255.
          return Color.FromArgb((int)(array[3] * 255.0),
                                (int)(array[0] * 255.0),
                                (int)(array[1] * 255.0),
                                (int)(array[2] * 255.0));
        }
        else
        {
          throw new JsonSerializationException("Invalid color array format.");
        }
      }
    }

    class MaterialSdtfJson
    {
      [JsonProperty("color")]
      [JsonConverter(typeof(ColorConverter))]
      public Color Color { get; set; }

      [JsonProperty("metalness")]
      public double Metalness { get; set; }

      [JsonProperty("transparency")]
      public double Transparency { get; set; }

      [JsonProperty("roughness")]
      public double Roughness { get; set; }

      [JsonProperty("flatShading")]
      public bool FlatShading { get; set; }
    }

    private ElviDex.Public.Material.IMaterial CreateMaterialFromSdtfJson(MaterialSdtfJson material)
    {
      // Passes null for the two factory arguments that this JSON shape does not carry.
      return _materialFactory.Create(material.Color, material.Metalness, material.Roughness, material.Transparency, null, null, material.FlatShading);
    }
    private MaterialSdtfJson CreateMaterialSdtfStorage(ElviDex.Public.Material.IMaterial material)
    {
      return new MaterialSdtfJson()
      {
        Color = material.Color,
        Metalness = material.Metalness,
        Roughness = material.Roughness,
        Transparency = material.Transparency,
        FlatShading = material.FlatShading,
      };
    }

  }
}
