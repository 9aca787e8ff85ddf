/*
 * Wraps a bitmap as an sdTF buffer view. When writing, PrepareBuffer encodes the bitmap into a new
 * buffer. When reading, the Bitmap property decodes the image from the view's bytes on first
 * access. Either way the bitmap is cached and returned as the view's only object.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Public.SdDtf
{
  internal class BitmapSdDtfBufferView : SdDtfBufferView, IBitmapSdDtfBufferView
  {
    public BitmapSdDtfBufferView() : base() { }
    public BitmapSdDtfBufferView(JObject content, ISdDtfDeserializationContext context) : base(content, context) { }

    public BitmapSdDtfBufferView(Bitmap bitmap) : base()
    {
      _Bitmap = bitmap;
    }
    private Bitmap _Bitmap { get; set; }

    private string ImageFormatToContentType(ImageFormat format)
    {
      if (format == ImageFormat.Jpeg)
        return "image/jpeg";
      else if (format == ImageFormat.Png)
        return "image/png";
      else if (format == ImageFormat.Tiff)
        return "image/tif";
      else if (format == ImageFormat.Gif)
        return "image/gif";
      else if (format == ImageFormat.Bmp)
        return "image/bmp";
      else throw new ArgumentException($"Image format not supported: {format}");
    }
    
    /// <summary>
    /// Format falls back to PNG and quality to 100 when unset. The content type is mapped after
    /// encoding, so an unsupported format throws only once the image is written.
    /// </summary>
    public override bool PrepareBuffer(ISdDtfSerializationContext serializationContext)
    {
      Stream stream = new MemoryStream();
      var options = serializationContext.Options;
      var format = options.ImageFormat != null ? options.ImageFormat : ImageFormat.Png;
      var quality = options.ImageQuality == null ? 100 : options.ImageQuality.Value;
      serializationContext.AssetUtilities.BitmapToStreamVariableQuality(stream, Bitmap, format, quality);
      ContentType = ImageFormatToContentType(format);
      Buffer = serializationContext.ComponentFactory.CreateBuffer(stream);
      ByteLength = Buffer.ByteLength;
      // The view spans the whole new buffer, so it starts at byte 0.
      ByteOffset = 0;
      return true;
    }
    
    public Bitmap Bitmap
    {
      get
      {
        // A view loaded from JSON decodes its image here on first read and keeps it in _Bitmap.
        if (_Bitmap == null)
          _Bitmap = new Bitmap(GetBufferViewSubStream());
        return _Bitmap;
      }
    }
    /// <summary>
    /// The id is ignored because the view holds one object.
    /// </summary>
    public override object GetObjectInBufferView(string id)
    {
      return Bitmap;
    }
  }
}
