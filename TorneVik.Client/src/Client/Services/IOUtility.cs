using System.IO;
using TorneVik.Common;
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
        /// The folder for files the system may clear between runs.
        /// </summary>
        public static string TemporaryCachePath => Application.temporaryCachePath;

        public static bool DirectoryExistsAtPath(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// One folder name per URL, the same on every run and free of characters a path cannot
        /// hold: the SHA-1 of the URL in hex.
        /// </summary>
        public static string GetDirectoryNameForUrl(string url)
        {
            return url.Sha1();
        }

        /// <summary>
        /// The storage root (temporary or persistent), then "/subDirectory" when one is given,
        /// then "/" and the URL's folder name; an empty URL gives the path without that last part.
        /// </summary>
        public static string DirectoryPathForUrl(string url, bool useTemporaryStorage = false, string subDirectory = null)
        {
            var path = useTemporaryStorage ? TemporaryCachePath : PersistentDataPath;
            if (!string.IsNullOrWhiteSpace(subDirectory))
            {
                path += "/" + subDirectory;
            }
            if (!string.IsNullOrEmpty(url))
            {
                path += "/" + GetDirectoryNameForUrl(url);
            }
            return path;
        }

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
