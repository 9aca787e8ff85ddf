/*
 * Converts colors between JSON and System.Drawing.Color. FromJson accepts either a JSON string,
 * which it hands to the JSON library's own Color conversion, or an array of four fractions in red,
 * green, blue, alpha order. ToJson writes that same four-fraction array back.
 */
using System.Collections.Generic;
using System.Drawing;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.SdDtf.PrimitiveConverter
{
  public class SdTfColorPrimitiveConverter: PrimitiveConverter<Color>
  {
    public override IEnumerable<string> SupportedTypeHintNames => new List<string>{ "color" };

    private bool Validate(JToken token)
    {
      if(token.Type != JTokenType.Array)
      {
        return false;
      }

      var arr = (JArray) token;
      if(!ValidatePoint(arr, 4))
      {
        return false;
      }
      // Each of the four components must lie between 0 and 1 inclusive, so a value such as 1.2 or
      // -0.1 makes the whole token invalid.
      for (int i = 0, count = 4; i < count; i++)
      {
        double num = arr[i].Value<double>();
        if (num < 0 || num > 1)
        {
          return false;
        }
      }
      return true;
    }

    public override object FromJson(JToken data_token)
    {
      Color? retVal = null;

      if(data_token.Type == JTokenType.String)
      {
        try
        {
          // Any exception from the string conversion is swallowed, and the method returns null
          // instead.
          retVal = data_token.ToObject<Color>();
        }
        catch
        {
          retVal = null;
        }
      } else
      {
        if(!Validate(data_token))
        {
          return null;
        }

        List<double> dataList = data_token.ToObject<List<double>>();
        // Fractions are scaled to 0..255 and truncated; for example, [1, 0.5, 0, 1] gives alpha
        // 255, red 255, green 127 and blue 0.
        retVal = Color.FromArgb((int)(255 * dataList[3]), (int)(255 * dataList[0]), (int)(255 * dataList[1]), (int)(255 * dataList[2]));
      }

      return retVal;
    }

    public override JToken ToJson(object obj)
    {
      Color color = (Color)obj;
      // Mirrors the FromJson array order (R, G, B, A), with each byte divided by 255.
      return new JArray(color.R / 255.0, color.G / 255.0, color.B / 255.0, color.A / 255.0);
    }
  }
}
