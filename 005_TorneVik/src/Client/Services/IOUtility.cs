using System.IO;
using UnityEngine;

namespace TorneVik.Client.Services
{
    /// <summary>
    /// File-system helpers for the client's storage.
    /// </summary>
    public static class IOUtility
    {
        /// <summary>
        /// The folder the app may keep files in across runs.
        /// </summary>
        public static string PersistentDataPath => Application.persistentDataPath;

        /// <summary>
        /// Deletes the folder with everything in it; a missing folder is left alone.
        /// </summary>
        public static void DeleteDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        public static bool FileExistsAtPath(string path)
        {
            return File.Exists(path);
        }
    }
}
