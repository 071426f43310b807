// Stand-in for JsonFx.Json's JsonReader and JsonWriter (the JsonFx JSON library; the repo holds its interfaces).
// The text is read by MiniJSON.Json; as JsonFx does, objects come back as Dictionary<string, object>, arrays as
// arrays of their elements' common type (object[] when mixed), and whole numbers as int, or long when too large.
using System;
using System.Collections.Generic;
using System.Linq;

namespace JsonFx.Json
{
	public class JsonReader
	{
		private readonly string input;

		public JsonReader(string input)
		{
			this.input = input;
		}

		public object Deserialize()
		{
			return Convert(MiniJSON.Json.Deserialize(input));
		}

		private static object Convert(object value)
		{
			var dict = value as Dictionary<string, object>;
			if (dict != null)
			{
				return dict.ToDictionary(p => p.Key, p => Convert(p.Value));
			}
			var list = value as List<object>;
			if (list != null)
			{
				var items = list.Select(Convert).ToList();
				var types = items.Select(i => i == null ? null : i.GetType()).Distinct().ToList();
				var elementType = types.Count == 1 && types[0] != null ? types[0] : typeof(object);
				var array = Array.CreateInstance(elementType, items.Count);
				for (int i = 0; i < items.Count; i++)
				{
					array.SetValue(items[i], i);
				}
				return array;
			}
			if (value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue)
			{
				return (int)(long)value;
			}
			return value;
		}
	}

	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			return MiniJSON.Json.Serialize(value);
		}
	}
}
