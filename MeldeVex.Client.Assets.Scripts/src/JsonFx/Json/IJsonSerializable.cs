/*
 * Lets a type read and write itself through JsonReader and JsonWriter.
 */
namespace JsonFx.Json
{
	public interface IJsonSerializable
	{
		void ReadJson(JsonReader reader);

		void WriteJson(JsonWriter writer);
	}
}
