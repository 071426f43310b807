/*
 * Looks up a writer by file extension or by request headers, and also exposes a default writer.
 */
namespace JsonFx.Json
{
	public interface IDataWriterProvider
	{
		IDataWriter DefaultDataWriter { get; }

		IDataWriter Find(string extension);
		
		IDataWriter Find(string acceptHeader, string contentTypeHeader);
	}
}
