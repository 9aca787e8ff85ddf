using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Newtonsoft.Json.Serialization;
using Rhino.Geometry;
using DalraDor.Utilities;
using ElviDex.Common.Utilities;
using ElviDex.Public.Grasshopper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using DalraDor.Components.AppBuilder;
namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Abstracts away from <see cref="AppBuilderContainerProps"/> to allow for serializing and deserializing any additional keys
  /// </summary>
  internal class AppBuilderObjectGenericConverter : JsonConverter
  {
    /// <summary>
    /// Reports true only for a concrete, non-generic class whose direct base is
    /// AppBuilderObjectGeneric&lt;&gt;. Deeper subclasses and the open generic itself do not match.
    /// </summary>
    public override bool CanConvert(Type objectType)
    {
      return !objectType.IsGenericType &&
             objectType.BaseType != null &&
             objectType.BaseType.IsGenericType &&
             objectType.BaseType.GetGenericTypeDefinition() == typeof(AppBuilderObjectGeneric<>);
    }

    /// <summary>
    /// Declared properties are read from the JSON first, and every remaining key is kept in the
    /// dictionary, so unknown keys survive a round trip.
    /// </summary>
    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
      var jObj = JObject.Load(reader);
      // Only an object contract lists declared properties. With any other contract, contract is
      // null and every key goes to the dictionary.
      var contract = (serializer.ContractResolver.ResolveContract(objectType) as JsonObjectContract)!;
      // An existing instance is filled in place; otherwise the type needs a public parameterless
      // constructor.
      var obj = existingValue ?? Activator.CreateInstance(objectType);

      // Throws InvalidCastException if the type is not a string-to-JToken dictionary.
      var dict = (IDictionary<string, JToken?>)obj;

      // This set ignores case, but TryGetValue below matches case exactly. So a key like "ID" next
      // to declared "id" is neither assigned nor kept as an extra.
      var handledKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

      if (contract != null)
      {
        foreach (var property in contract.Properties)
        {
          // Ignored and read-only properties are not marked handled, so JSON keys with their names
          // land in the dictionary.
          if (property.Ignored || !property.Writable) continue;

          // A property is marked even when the JSON lacks its key. It then keeps its current
          // value, and Required is not checked here.
          handledKeys.Add(property.PropertyName!);

          if (jObj.TryGetValue(property.PropertyName!, out var token))
          {
            object? value;
            if (property.Converter != null && property.Converter.CanRead)
            {
              // ReadJson expects the reader to sit on the value's first token, so the fresh reader
              // is advanced once before the call.
              using var r = token.CreateReader();
              r.Read();
              value = property.Converter.ReadJson(r, property.PropertyType!, null, serializer);
            }
            else
            {
              // Uses the outer serializer so its converters and settings apply to nested values.
              value = token.ToObject(property.PropertyType!, serializer);
            }
            property.ValueProvider!.SetValue(obj, value);
          }
        }
      }

      // Extras are stored as deep clones, detached from the parsed object. A JSON null arrives as
      // a null token, not a C# null.
      foreach (var prop in jObj.Properties())
      {
        if (!handledKeys.Contains(prop.Name))
          dict[prop.Name] = prop.Value?.DeepClone();
      }

      return obj;
    }

    /// <summary>
    /// Writes declared properties first, then the dictionary entries whose names were not written,
    /// so a written property wins over an extra of the same name.
    /// </summary>
    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
      var type = value!.GetType();
      var contract = (serializer.ContractResolver.ResolveContract(type) as JsonObjectContract)!;
      var dict = (IDictionary<string, JToken?>)value;

      writer.WriteStartObject();

      // Case-insensitive, so an extra "ID" is dropped when "id" was written.
      var writtenKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

      if (contract != null)
      {
        foreach (var property in contract.Properties)
        {
          if (property.Ignored || !property.Readable) continue;

          var propValue = property.ValueProvider!.GetValue(value);

          // The property's own setting overrides the serializer's. DefaultValue comes from
          // [DefaultValue], so e.g. Justification Unknown or Disabled false is omitted.
          if (property.DefaultValueHandling.GetValueOrDefault(serializer.DefaultValueHandling) == DefaultValueHandling.Ignore &&
              Equals(propValue, property.DefaultValue))
            continue;

          // The property's own null handling takes precedence. Under the shared settings, null
          // properties are omitted.
          if (propValue == null &&
              property.NullValueHandling.GetValueOrDefault(serializer.NullValueHandling) == NullValueHandling.Ignore)
            continue;

          writer.WritePropertyName(property.PropertyName!);

          if (property.Converter != null && property.Converter.CanWrite)
            property.Converter.WriteJson(writer, propValue, serializer);
          else
            serializer.Serialize(writer, propValue);

          // Only written names are recorded, so a property skipped as default or null can still be
          // emitted from a same-named extra.
          writtenKeys.Add(property.PropertyName!);
        }
      }

      foreach (var kvp in dict)
      {
        if (!writtenKeys.Contains(kvp.Key))
        {
          // Only C# nulls are skipped; a stored null token is still written as null.
          if (kvp.Value == null && serializer.NullValueHandling == NullValueHandling.Ignore)
            continue;

          writer.WritePropertyName(kvp.Key);
          serializer.Serialize(writer, kvp.Value);
        }
      }

      writer.WriteEndObject();
    }
  }

  /// <summary>
  /// DefaultContractResolver would give a Dictionary subclass a dictionary contract, hiding its
  /// declared properties from the converter. Matching types get an object contract instead.
  /// </summary>
  internal class AppBuilderObjectGenericContractResolver : DefaultContractResolver
  {
    protected override JsonContract CreateContract(Type objectType)
    {
      // Matches only the direct base, like CanConvert.
      if (objectType.BaseType != null &&
          objectType.BaseType.IsGenericType &&
          objectType.BaseType.GetGenericTypeDefinition() == typeof(AppBuilderObjectGeneric<>))
      {
        return CreateObjectContract(objectType);
      }

      return base.CreateContract(objectType);
    }
  }

  /// <summary>
  /// This base class abstracts away from <see cref="AppBuilderObject<T>"/> to allow for serializing and deserializing any additional keys.
  /// This class should be used whenever the serialized json must retain any additional keys.
  /// Note that instantiating this class will fail as it is abstract.
  /// </summary>
  [JsonConverter(typeof(AppBuilderObjectGenericConverter))]
  public abstract class AppBuilderObjectGeneric<T> : Dictionary<string, JToken?>, IAppBuilderObject<T>
  {
    /// <summary>
    /// Shared by all closed types of this generic. NullValueHandling.Ignore drops null declared
    /// properties and C#-null extras from the output.
    /// </summary>
    private static readonly JsonSerializerSettings JsonSerializerSettings = new JsonSerializerSettings()
    {
      NullValueHandling = NullValueHandling.Ignore,
      ContractResolver = new AppBuilderObjectGenericContractResolver()
    };

    /// <summary>
    /// The name of the AppBuilder type
    /// </summary>
    public abstract string AppBuilderTypeName { get; }

    /// <summary>
    /// The nickname of the AppBuilder type
    /// </summary>
    public abstract string AppBuilderTypeNickName { get; }

    /// <summary>
    /// The description of the AppBuilder type
    /// </summary>
    public abstract string AppBuilderTypeDescription { get; }

    /// <summary>
    /// Derived classes must copy properties (one by one) from other to this instance (but not keep the reference).
    /// Otherwise, using the widget in multiple configurations will lead to unwanted behavior.
    /// </summary>
    public abstract void OverrideFrom(T other);

    /// <summary>
    /// Returns a <see cref="JObject"/> containing all properties of this object.
    /// Specifically, the output of <see cref="ToJsonString"/> will be <see cref="JObject.Parse"/>d into a <see cref="JObject"/>.
    /// With the exception that <see cref="SdNewtonsoftJsonUtils.RemoveOrReplaceUndefined(JToken, bool)"/> will called on the <see cref="JObject"/> before returning it from this method.
    /// This might lead to changes compared to the JSON string equivalent.
    /// </summary>
    /// <returns></returns>
    public JObject ToJObject()
    {
      // Round-trips through text, so the object holds exactly what ToJsonString emits before
      // RemoveOrReplaceUndefined edits it.
      var ret = JObject.Parse(JsonConvert.SerializeObject(this, JsonSerializerSettings));
      SdNewtonsoftJsonUtils.RemoveOrReplaceUndefined(ret, false);
      return ret;
    }
    /// <summary>
    /// Returns the JSON representation of this object via
    /// <see cref="JsonConvert.SerializeObject(object, Formatting, JsonSerializerSettings)"/>
    /// </summary>
    /// <returns></returns>
    public string ToJsonString() => JsonConvert.SerializeObject(this, Formatting.None, JsonSerializerSettings);
    /// <summary>
    /// Returns the JSON representation of this object via
    /// <see cref="JsonConvert.SerializeObject(object, Formatting, JsonSerializerSettings)"/> with <see cref="Formatting.Indented"/>.
    /// </summary>
    /// <returns></returns>
    public string ToFormattedJsonString() => JsonConvert.SerializeObject(this, Formatting.Indented, JsonSerializerSettings);
    /// <summary>
    /// Returns the custom properties as a <see cref="JObject"/>.
    /// </summary>
    /// <returns></returns>
    public JObject GetCustomPropertiesJson()
    {
      // Returns null, not an empty object, when there are no extras.
      if (Count == 0)
        return null;
      var o = new JObject();
      // Values are deep-cloned, so editing the result does not change this object.
      foreach (var kvp in this)
        o[kvp.Key] = kvp.Value?.DeepClone();
      return o;
    }
    /// <summary>
    /// Sets all properties of the given JSON object to this, overwriting existing properties.
    /// </summary>
    /// <param name="jObj"></param>
    public void SetCustomPropertiesFromJObject(JObject jObj)
    {
      if (jObj == null)
        return;
      // Existing keys are overwritten. A key naming a declared property is stored as an extra and
      // is written only if that property is omitted.
      foreach (var property in jObj.Properties())
        this[property.Name] = property.Value?.DeepClone();
    }
    /// <summary>
    /// Reads the JSON and sets all existing properties and attempts to read all custom properties.
    /// This method will not raise an exception, but will pass the exception message to the message out variable.
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    public virtual T Create(string json, out string message)
    {
      message = null;
      try
      {
        // Errors are not thrown. On failure, message holds the exception text and the result is
        // default, which is null for reference types.
        return JsonConvert.DeserializeObject<T>(json, JsonSerializerSettings);
      }
      catch (Exception ex)
      {
        message = ex.Message;
        return default;
      }
    }

    /// <summary>
    /// Returns a copy of this object.
    /// </summary>
    /// <returns>A copy of this object</returns>
    public virtual T Clone() => Create(ToJsonString(), out _);
  }

  /// <summary>
  /// Base class for all classes that can be serialized to the format that AppBuilder exports.
  /// Inheriting from this class guarantees that all serialization will remove any default values from generated JSON.
  /// Each derived class must implement <see cref="AppBuilderObject{T}.Create(string, out string)"/> and <see cref="AppBuilderObject{T}.Clone"/> to support cloning.
  /// Also, each derived class must implement <see cref="AppBuilderObject{T}.OverrideFrom(T)"/>.
  /// If other.PropertyA is not null, set this.PropertyA = new ValueTypeA(other.PropertyA).
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public abstract class AppBuilderParamSettings<T> : AppBuilderObject<T> where T : AppBuilderParamSettings<T>, new()
  {
    /// <summary>
    /// Allows for setting additional parameter settings that are not defined
    /// </summary>
    [JsonExtensionData]
    public Dictionary<string, JToken?> Settings { get; set; }

    /// <summary>
    /// Reads the JSON and sets all existing properties and attempts to read all custom properties.
    /// This method will not raise an exception, but will pass the exception message to the message out variable.
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    public T Create(string json, out string message)
    {
      message = null;
      try
      {
        // No settings are passed, so JsonConvert's defaults apply instead of a shared settings
        // object. Unknown keys go to Settings through [JsonExtensionData].
        return JsonConvert.DeserializeObject<T>(json);
      }
      catch (Exception ex)
      {
        message = ex.Message;
        return default;
      }
    }

    /// <summary>
    /// Returns a copy of this object.
    /// </summary>
    /// <returns>A copy of this object</returns>
    public virtual T Clone() => Create(ToJsonString(), out _);
  }

  #region Slider
  [JsonObject(MemberSerialization.OptIn)]
  public class AppBuilderParamSettingsSliderMark : AppBuilderObject<AppBuilderParamSettingsSliderMark>
  {
    public override string AppBuilderTypeName => "AppBuilder Slider Mark";
    public override string AppBuilderTypeNickName => "SM";
    public override string AppBuilderTypeDescription => "A mark to be displayed under a slider parameter";

    /// <summary>
    /// Parameter value (same unit as the parameter value). The value is converted to string based on the parameter's line style.
    /// </summary>
    [JsonProperty("value")]
    public double Value { get; set; }

    /// <summary>
    /// Label text (optional, if omitted the value is used).
    /// </summary>
    [JsonProperty("label")]
    public string Label { get; set; }
  }

  [JsonObject(MemberSerialization.OptIn)]
  public class AppBuilderParamSettingsSliderSettings : AppBuilderParamSettings<AppBuilderParamSettingsSliderSettings>, IAppBuilderObject<AppBuilderParamSettingsSliderSettings>
  {
    public override string AppBuilderTypeName => "AppBuilder Slider Settings";
    public override string AppBuilderTypeNickName => "S";
    public override string AppBuilderTypeDescription => "Settings for slider parameters.";

    [JsonProperty("min")]
    public double? Min { get; set; }

    [JsonProperty("max")]
    public double? Max { get; set; }

    [JsonProperty("step")]
    public double? Step { get; set; }

    [JsonProperty("marks")]
    public List<AppBuilderParamSettingsSliderMark> Marks { get; set; }

    [JsonProperty("restrictToMarks")]
    public bool? RestrictToMarks { get; set; }
  }
  #endregion

  [JsonObject(MemberSerialization.OptIn)]
  public class AppBuilderContainerProps : AppBuilderObjectGeneric<AppBuilderContainerProps>
  {
    public override string AppBuilderTypeName => "AppBuilder Container Properties";
    public override string AppBuilderTypeNickName => "P";
    public override string AppBuilderTypeDescription => "Properties of a container.";

    /// <summary>
    /// Merges another instance into this one. All extras are copied, but declared properties only
    /// where the other side has a value, so unset ones leave these unchanged.
    /// </summary>
    public override void OverrideFrom(AppBuilderContainerProps overrideProps)
    {
      if (overrideProps == null)
        return;
      // Extras are deep-cloned so the two instances share no tokens.
      foreach (var kvp in overrideProps)
        this[kvp.Key] = kvp.Value?.DeepClone();
      // Id is copied whenever it is not null, which includes its initial value.
      if (overrideProps.Id != null)
        Id = overrideProps.Id;
      // Unknown stands for "not set" and never overwrites.
      if (overrideProps.Justification != AppBuilderContainerJustification.Unknown)
        Justification = overrideProps.Justification;
      if (overrideProps.PreviewIcon != null)
        PreviewIcon = overrideProps.PreviewIcon;
      if (overrideProps.Width != null)
        Width = overrideProps.Width;
      if (overrideProps.Height != null)
        Height = overrideProps.Height;
      if (overrideProps.MaxWidth != null)
        MaxWidth = overrideProps.MaxWidth;
      if (overrideProps.MaxHeight != null)
        MaxHeight = overrideProps.MaxHeight;
      if (overrideProps.UseContainer.HasValue)
        UseContainer = overrideProps.UseContainer;
      if (overrideProps.UseCloseButton.HasValue)
        UseCloseButton = overrideProps.UseCloseButton;
      // Cloned rather than shared, so editing one configuration's fallback does not change
      // another's.
      if (overrideProps.MobileFallback != null)
        MobileFallback = overrideProps.MobileFallback.Clone();
    }

    /// <summary>
    /// Unique identifier of this container (ID must be unique!).
    /// </summary>
    [JsonProperty("id", Required = Required.Always)]
    public string Id { get; set; } = "";

    /// <summary>
    /// Positions this container in relation to the UI container (i.e. determining the direction in which its layout will grow).
    /// </summary>
    [DefaultValue(AppBuilderContainerJustification.Unknown)]
    [JsonProperty("justification", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public AppBuilderContainerJustification Justification { get; set; }

    /// <summary>
    /// Icon displayed on the top left of the container.
    /// </summary>
    [JsonProperty("previewIcon")]
    public string PreviewIcon { get; set; }

    /// <summary>
    /// This parameter can be used to set the width of a container, subject to the following conditions:
    /// - For a container using anchor <see cref="AppBuilderContainerJustification.topcenter"/>, <see cref="AppBuilderContainerJustification.center"/>,  or <see cref="AppBuilderContainerJustification.bottomcenter"/>: must be a CSS unit value in percent or absolute. 
    /// - For a container using anchor <see cref="AppBuilderContainerJustification.topleft"/>, <see cref="AppBuilderContainerJustification.bottomleft"/>, <see cref="AppBuilderContainerJustification.topright"/>, or <see cref="AppBuilderContainerJustification.bottomright"/> this parameter is optional.  If specified it must be a CSS unit value in percent or absolute.
    /// - For a container using anchor <see cref="AppBuilderContainerJustification.left"/> and <see cref="AppBuilderContainerJustification.right"/> this parameter will be ignored.
    /// This parameter sets the <c>width</c> CSS property and will only have an effect for <see cref="AppBuilderContainerTypeEnum.Popup"/> and <see cref="AppBuilderContainerTypeEnum.Bubble"/> containers.
    /// </summary>
    [JsonProperty("width")]
    public string Width { get; set; }

    /// <summary>
    /// This parameter can be used to set the height of a container, subject to the following conditions:
    /// - For a container using anchor <see cref="AppBuilderContainerJustification.left"/>, <see cref="AppBuilderContainerJustification.center"/>,  or <see cref="AppBuilderContainerJustification.right"/>: must be a CSS unit value in percent or absolute. 
    /// - For a container using anchor <see cref="AppBuilderContainerJustification.topleft"/>, <see cref="AppBuilderContainerJustification.bottomleft"/>, <see cref="AppBuilderContainerJustification.topright"/>, or <see cref="AppBuilderContainerJustification.bottomright"/> this parameter is optional.  If specified it must be a CSS unit value in percent or absolute.
    /// - For a container using anchor <see cref="AppBuilderContainerJustification.topcenter"/> and <see cref="AppBuilderContainerJustification.bottomcenter"/> this parameter will be ignored.
    /// This parameter sets the <c>height</c> CSS property and will only have an effect for <see cref="AppBuilderContainerTypeEnum.Popup"/> and <see cref="AppBuilderContainerTypeEnum.Bubble"/> containers.
    /// </summary>
    [JsonProperty("height")]
    public string Height { get; set; }

    /// <summary>
    /// Allows setting a maximum width via a valid CSS value. Must be set in percent or absolute pixel values.
    /// This parameter sets the <c>max-width</c> CSS property and will only have an effect for <see cref="AppBuilderContainerTypeEnum.Popup"/> and <see cref="AppBuilderContainerTypeEnum.Bubble"/> containers.
    /// </summary>
    [JsonProperty("maxWidth")]
    public string MaxWidth { get; set; }

    /// <summary>
    /// Allows setting a maximum height via a valid CSS value. Must be set in percent or absolute pixel values.
    /// This parameter sets the <c>max-height</c> CSS property and will only have an effect for <see cref="AppBuilderContainerTypeEnum.Popup"/> and <see cref="AppBuilderContainerTypeEnum.Bubble"/> containers. 
    /// </summary>
    [JsonProperty("maxHeight")]
    public string MaxHeight { get; set; }

    /// <summary>
    /// If true, the container will be wrapped in a generic panel with label.
    /// </summary>
    [JsonProperty("useContainer", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public bool? UseContainer { get; set; }

    /// <summary>
    /// If true, a close button will be added to the container.
    /// This parameter will only have an effect for <see cref="AppBuilderContainerTypeEnum.Popup"/> containers. 
    /// </summary>
    [JsonProperty("useCloseButton", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public bool? UseCloseButton { get; set; }

    [JsonProperty("mobileFallback")]
    public AppBuilderContainerMobileFallback MobileFallback { get; set; }
  }

  [JsonObject(MemberSerialization.OptIn)]
  public class AppBuilderContainerMobileFallback : AppBuilderObject<AppBuilderContainerMobileFallback>
  {
    public override string AppBuilderTypeName => "AppBuilder Container Mobile Fallback";
    public override string AppBuilderTypeNickName => "MF";
    public override string AppBuilderTypeDescription => "Behaviour of a container in a mobile device";

    /// <summary>
    /// Mobile devices uses another rendering engines to present containers.
    /// If this setting is enabled, the container will not be visible at all on any mobile device.
    /// </summary>
    [DefaultValue(false)]
    [JsonProperty("disabled", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public bool Disabled { get; set; }

    /// <summary>
    /// Overwrites the preview icon displayed on the top left of the container. If not defined, the preview icon of the parent container will be used.
    /// </summary>
    [JsonProperty("previewIcon")]
    public string PreviewIcon { get; set; }

    /// <summary>
    /// Overwrites the container type for mobile devices.
    /// If not defined, the container type of the parent container will be used.
    /// No effect for type <see cref="AppBuilderContainerTypeEnum.Unknown"/>.
    /// </summary>
    [DefaultValue(AppBuilderContainerTypeEnum.Unknown)]
    [JsonProperty("container", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public AppBuilderContainerTypeEnum Container { get; set; }
  }

  /// <summary>
  /// These properties are only for 3D containers, i.e. containers that belong to geometry.
  /// </summary>
  public class AppBuilderAnchor3dContainerProps : AppBuilderContainerProps
  {
    public override string AppBuilderTypeName => "AppBuilder 3D Container Properties";
    public override string AppBuilderTypeDescription => "Properties of a 3D container.";

    /// <summary>
    /// [X,Y,Z] location and anchor point of this container in the 3D model.
    /// </summary>
    [JsonProperty("location", Required = Required.Always)]
    [JsonConverter(typeof(Point3dConverter))]
    public Point3d Location { get; set; }

    /// <summary>
    /// Allows marking the container as "hideable" by the customer via the Product UI.
    /// </summary>
    [DefaultValue(false)]
    [JsonProperty("hideable", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public bool Hideable { get; set; }
  }

  /// <summary>
  /// These properties are only for 2D containers, i.e. containers that are attached to the viewport.
  /// </summary>
  public class AppBuilderAnchor2dContainerProps : AppBuilderContainerProps
  {
    public override string AppBuilderTypeName => "AppBuilder 2D Container Properties";
    public override string AppBuilderTypeDescription => "Properties of a 2D container.";

    /// <summary>
    /// Determines if the customer can drag this container around.
    /// </summary>
    [DefaultValue(true)]
    [JsonProperty("draggable", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public bool Draggable { get; set; } = true;

    /// <summary>
    /// [<c>X</c>,<c>Y</c>] location and anchor point of this container in in screen coordinates, where [0,0] points to the top left of the screen.
    /// This parameter can be set via full valid CSS values, e.g. a % is valid but also calc(30% + 24px), or 24vw is valid.
    /// </summary>
    [JsonProperty("location", Required = Required.Always)]
    public AppBuilderScreenPoint Location { get; set; }
  }

  /// <summary>
  /// Converts a <see cref="Point3d"/> to and from a JSON array of its coordinates.
  /// Missing or <c>NaN</c> coordinates are read as 0.
  /// </summary>
  public class Point3dConverter : JsonConverter<Point3d>
  {
    /// <summary>
    /// Always writes three numbers, [X, Y, Z].
    /// </summary>
    public override void WriteJson(JsonWriter writer, Point3d value, JsonSerializer serializer)
    {
      serializer.Serialize(writer, new double[] { value.X, value.Y, value.Z });
    }

    public override Point3d ReadJson(JsonReader reader, Type objectType, Point3d existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
      var arr = serializer.Deserialize<double[]>(reader);
      // A null or empty array gives the origin.
      if (arr == null || arr.Length == 0)
        return default;
      // A missing or NaN coordinate becomes 0, e.g. [1, NaN] reads as (1, 0, 0). Entries beyond
      // the third are ignored.
      return new Point3d(double.IsNaN(arr[0]) ? 0 : arr[0], arr.Length > 1 && !double.IsNaN(arr[1]) ? arr[1] : 0, arr.Length > 2 && !double.IsNaN(arr[2]) ? arr[2] : 0);
    }
  }

  /// <summary>
  /// The sd API allows for all values to be numbers
  /// In which case the number is treated as a pixel value.
  /// Hence, all values of this object are stored as a string
  /// and are passed to JSON as is.
  /// </summary>
  [JsonConverter(typeof(AppBuilderScreenPointConverter))]
  public class AppBuilderScreenPoint : AppBuilderObject<AppBuilderScreenPoint>
  {
    public override string AppBuilderTypeName => "AppBuilder Screen Point";
    public override string AppBuilderTypeNickName => "SP";
    public override string AppBuilderTypeDescription => "Point in the 2D space of a screen.";

    public AppBuilderScreenPoint()
    { 
    }
    /// <summary>
    /// A null source leaves both coordinates unset.
    /// </summary>
    public AppBuilderScreenPoint(AppBuilderScreenPoint other)
    {
      if (other == null)
        return;
      X = other.X;
      Y = other.Y;
    }
    /// <summary>
    /// Starts from the base point, then takes each coordinate the override sets. E.g. base (10px,
    /// 20%) with override (null, 5vw) gives (10px, 5vw).
    /// </summary>
    public AppBuilderScreenPoint(AppBuilderScreenPoint basePoint, AppBuilderScreenPoint overridePoint)
      : this(basePoint)
    {
      if (overridePoint == null)
        return;
      if (overridePoint.X != null)
        X = overridePoint.X;      
      if (overridePoint.Y != null)
        Y = overridePoint.Y;
    }

    private string _x;

    /// <summary>
    /// X coordinate on screen (always referring to the left).
    /// </summary>
    public string X
    {
      get => _x;
      set
      {
        // Every assignment is validated, including those made by the copy constructors. An invalid
        // value throws ArgumentException and the old value stays.
        if (!CssUnitValidator.Validate(value, "X", out string message))
          throw new ArgumentException(message);
        this._x = value;
      }
    }

    private string _y;

    /// <summary>
    /// Y coordinate on screen (always referring to the top).
    /// </summary>
    public string Y
    {
      get => _y;
      set
      {
        if (!CssUnitValidator.Validate(value, "Y", out string message))
          throw new ArgumentException(message);
        this._y = value;
      }
    }
  }
}
