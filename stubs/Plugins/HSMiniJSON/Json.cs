// Stand-in for HSMiniJSON.Json (the MiniJSON copy shipped in the Helpshift SDK): hands on to MiniJSON.Json.
// Deserialize gives dictionaries, lists, strings, longs, doubles, bools and nulls; Serialize writes them back.
namespace HSMiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			return MiniJSON.Json.Deserialize(json);
		}

		public static string Serialize(object obj)
		{
			return MiniJSON.Json.Serialize(obj);
		}
	}
}
