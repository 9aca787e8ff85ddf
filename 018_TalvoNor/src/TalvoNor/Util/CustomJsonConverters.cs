/*
 * Declares a converter contract that checks a target type and converts values to and from JSON
 * tokens.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using System;

namespace ElviDex.SDK.Util
{
	public interface ICustomJsonObjectConverter<Tvalue>
	{
		public bool CanConvert(Type objectType);
		public Tvalue Read(JToken token);
		public JToken Write(Tvalue value);
	}
}
