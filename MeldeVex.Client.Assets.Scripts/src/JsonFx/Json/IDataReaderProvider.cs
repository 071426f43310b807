/*
 * Declares a lookup that returns an IDataReader for a content-type header.
 */
namespace JsonFx.Json
{
	public interface IDataReaderProvider
	{
		IDataReader Find(string contentTypeHeader);
	}
}
