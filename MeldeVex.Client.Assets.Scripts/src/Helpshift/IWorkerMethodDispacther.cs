/*
 * Declares one call that takes a method identifier, an API name and an argument array.
 */
namespace Helpshift
{
	public interface IWorkerMethodDispacther
	{
		void resolveAndCallApi(string methodIdentifier, string api, object[] args);
	}
}
