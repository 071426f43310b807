/*
 * Holds the client's key definitions, an empty array that can be reassigned.
 */
namespace MeldeVex.Common.Constants.Client
{
    public static class GameConfiguration
    {
		public static TorneVik.Common.GameConfiguration.CreateKeyDefinition[] KeyDefinitions = { };
    }
}
