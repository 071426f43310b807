/*
 * Declares one parameterless callback for listeners of dex loading.
 */
namespace Helpshift
{
	public interface IDexLoaderListener
	{
		void onDexLoaded();
	}
}
