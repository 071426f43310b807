// Stand-in for JsonFx.Json's JsonReader and JsonWriter (the JsonFx JSON library; the repo holds its interfaces).
// The text is read and written by MiniJSON.Json. Objects come back as Dictionary<string, object> and arrays as
// arrays: Dictionary<string, object>[] when every element is an object (the game reads lists of Graph entries so),
// else object[].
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
			if (dict != null) return dict.ToDictionary(p => p.Key, p => Convert(p.Value));
			var list = value as List<object>;
			if (list == null) return value;
			var items = list.Select(Convert).ToArray();
			if (items.Length > 0 && items.All(i => i is Dictionary<string, object>)) return items.Cast<Dictionary<string, object>>().ToArray();
			return items;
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
