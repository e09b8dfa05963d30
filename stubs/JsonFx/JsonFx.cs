// Stands in for the JsonFx.Json plug-in (JsonReader / JsonWriter); replacement: hands the work on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
	public class JsonReader
	{
		static readonly JsonSerializerSettings settings_ = new JsonSerializerSettings {
			DateParseHandling = DateParseHandling.None,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			NullValueHandling = NullValueHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			Converters = { new PlainObjectConverter() }
		};

		// A malformed text throws (JsonReaderException); untyped values come out as
		// Dictionary<string,object>, arrays (typed when all items share one type), int/long/double, string, bool.
		public static T Deserialize<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value, settings_);
		}

		class PlainObjectConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType) { return objectType == typeof(object); }
			public override bool CanWrite { get { return false; } }

			public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				return ToPlain(JToken.Load(reader));
			}

			public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
			{
				throw new NotSupportedException();
			}
		}

		static object ToPlain(JToken token)
		{
			switch (token.Type) {
			case JTokenType.Object:
				var dict = new Dictionary<string, object>();
				foreach (var p in (JObject)token)
					dict[p.Key] = ToPlain(p.Value);
				return dict;
			case JTokenType.Array:
				var items = new List<object>();
				foreach (var t in (JArray)token)
					items.Add(ToPlain(t));
				Type common = null;
				bool mixed = items.Count == 0;
				for (int i = 0; i < items.Count && !mixed; i++) {
					Type t = items[i] == null ? null : items[i].GetType();
					if (t == null || (common != null && t != common)) mixed = true;
					else common = t;
				}
				if (mixed)
					return items.ToArray();
				var typed = Array.CreateInstance(common, items.Count);
				for (int i = 0; i < items.Count; i++) typed.SetValue(items[i], i);
				return typed;
			case JTokenType.Integer:
				object v = ((JValue)token).Value;
				if (v is System.Numerics.BigInteger) return (double)(System.Numerics.BigInteger)v;
				long l = Convert.ToInt64(v);
				if (l >= int.MinValue && l <= int.MaxValue) return (int)l;
				return l;
			case JTokenType.Float:
				return Convert.ToDouble(((JValue)token).Value);
			case JTokenType.Null:
			case JTokenType.Undefined:
				return null;
			default:
				return ((JValue)token).Value;
			}
		}
	}

	public class JsonWriter
	{
		static readonly JsonSerializerSettings settings_ = new JsonSerializerSettings {
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			Converters = { new StringEnumConverter() }
		};

		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, settings_);
		}
	}
}
