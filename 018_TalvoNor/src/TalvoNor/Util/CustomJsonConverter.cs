using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.SDK.Util
{
	/// <summary>
	/// A JSON converter that delegates to an <see cref="ICustomJsonObjectConverter{Tvalue}"/>.
	/// </summary>
	public class CustomJsonConverter<TConverter, Tvalue> : JsonConverter where TConverter : ICustomJsonObjectConverter<Tvalue>, new()
	{
		private readonly TConverter converter = new TConverter();

		public override bool CanConvert(Type objectType) => converter.CanConvert(objectType);

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return null;
			return converter.Read(JToken.Load(reader));
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value == null)
				writer.WriteNull();
			else
				converter.Write((Tvalue)value).WriteTo(writer);
		}
	}

	/// <summary>
	/// A value that is sent either as one string or as an array of strings.
	/// </summary>
	public class StringOrStringArray
	{
		public StringOrStringArray(string value)
		{
			Value = value;
		}

		public StringOrStringArray(IEnumerable<string> values)
		{
			Values = values.ToArray();
		}

		/// <summary>
		/// The single string, or null when this holds an array.
		/// </summary>
		public string Value { get; }

		/// <summary>
		/// The strings of the array, or null when this holds a single string.
		/// </summary>
		public string[] Values { get; }
	}

	public class StringOrStringArrayConverter : ICustomJsonObjectConverter<StringOrStringArray>
	{
		public bool CanConvert(Type objectType) => objectType == typeof(StringOrStringArray);

		public StringOrStringArray Read(JToken token)
		{
			if (token.Type == JTokenType.Array)
				return new StringOrStringArray(token.Values<string>());
			return new StringOrStringArray(token.Value<string>());
		}

		public JToken Write(StringOrStringArray value)
		{
			if (value.Values != null)
				return new JArray(value.Values);
			return new JValue(value.Value);
		}
	}
}
