namespace MeldeVex.Client.Assets.Scripts.Constants
{
    /// <summary>
    /// This class contains all loading paths in dedicated nested categories.
    /// </summary>
    public static class LoadingPath
    {
        /// <summary>
        /// All loading path related to art assets in dedicated nested categories.
        /// </summary>
        public static class Art
        {
            /// <summary>
            /// Folder prefixes that end in a slash, so a file name can be added straight on.
            /// </summary>
            public const string Currency = "textures/currency/";
        }

        /// <summary>
        /// All loading path related to resources in dedicated nested categories.
        /// </summary>
        public static class Resource
        {
            public const string ContextPath = "Contexts/";
        }

        /// <summary>
        /// All loading path related to scene in dedicated nested categories.
        /// </summary>
        public static class Scene
        {
            /// <summary>
            /// Name of the scene loaded at startup.
            /// </summary>
            public const string LoadingSceneName = "Start";
        }
    }
}
