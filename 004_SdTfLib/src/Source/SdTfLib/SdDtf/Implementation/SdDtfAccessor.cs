/*
 * Points at one object inside a buffer view, optionally named by an id, and fetches it from the
 * view on each read of Value. The JSON form stores the view as its serial or list index, plus the
 * id. Loading looks the view up by that position in the context's buffer-view list.
 */
using System;
using System.Linq;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Public.SdDtf
{
  internal class SdDtfAccessor : ISdDtfAccessor
  {
    public SdDtfAccessor() : this((ISdDtfBufferView)null){ }
    public SdDtfAccessor(JObject content, ISdDtfDeserializationContext context)
    {
      LoadFromJObject(content, context);
      InitializePropertyId();
    }
    public SdDtfAccessor(ISdDtfBufferView bufferView) : this(bufferView, null) { }
    public SdDtfAccessor(ISdDtfBufferView bufferView, string id)
    {
      this.BufferView = bufferView;
      this.Id = id;
      InitializePropertyId();
    }
    private void InitializePropertyId()
    {
      PropertyId = new SdDtfPropertyId("accessor");
    }

    public ISdDtfPropertyId PropertyId { get; private set; }

    public ISdDtfBufferView BufferView { get; protected set; }
    public string Id { get; protected set; }
    public object Value { get { return BufferView.GetObjectInBufferView(this.Id); } }
    public override int GetHashCode()
    {
      int hash = unchecked(13 * 7);
      hash = hash + (this.Id)?.GetHashCode() ?? 0;
      hash *= 7;
      hash = hash + (this.BufferView)?.GetHashCode() ?? 0;
      return hash;
    }
    public override bool Equals (object other)
    {
      return other is ISdDtfAccessor _other && Equals(_other);
    }
    /// <summary>
    /// Views are compared first. After that, a null Id on this side matches any id on the other.
    /// </summary>
    public bool Equals(ISdDtfAccessor other)
    {
      if (!BufferView.Equals(other.BufferView))
        return false;
      if (Id != null && !Id.Equals(other.Id))
        return false;
      return true;
    }
    public JToken GetJson(ISdDtfSerializationContext context)
    {
      // The view's serial is used when it has been assigned (zero or more); otherwise its index in
      // the asset's buffer-view list is written. A null id is left out of the JSON.
      return JObject.FromObject(
        new
        {
          bufferView = (this.BufferView.PropertyId != null && BufferView.PropertyId.Serial>=0) ? BufferView.PropertyId.Serial : context.Asset.BufferViews.IndexOf(this.BufferView),
          id = this.Id
        },
        new JsonSerializer()
        {
          NullValueHandling = NullValueHandling.Ignore
        }
      );
    }
    public ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext context)
    {
      // The number is read as a position in the context's buffer-view list.
      this.BufferView = context.BufferViews.ElementAt(content.Value<int>("bufferView"));
      this.Id = content.Value<string>("id");
      return this;
    }
  }
}
