/*
 * Supplies player avatar textures and per-player vanity sprite names. A profile picture comes from
 * bytes already stored on the player, or from a built-in fake avatar when there is no URL, or
 * otherwise from GetImageFromUrl. That method reads a file under persistentDataPath when one
 * exists for the URL and writes the loaded bytes there. Fake avatars load from Resources, and
 * their PNG encodings are kept in a static dictionary. Vanity data is a static map from user id to
 * a frame and name-background sprite pair, filled by InitVanity and read by GetVanity, so
 * InitVanity has to run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Image
{
    public static class ImageService
    {
        /// <summary>
        /// Resources path for each supported fake avatar type; a type missing from this map fails
        /// the assertions in the getters below.
        /// </summary>
        private static Dictionary<FakeAvatarType, string> FakeAvatarPaths = new Dictionary<FakeAvatarType, string> {
            { FakeAvatarType.Default, "textures/avatar/default_avatar_1" },
            { FakeAvatarType.Tutorial1, "textures/avatar/tutorial_avatar_1" },
            { FakeAvatarType.Tutorial2, "textures/avatar/tutorial_avatar_2" },
            { FakeAvatarType.Pat, "textures/avatar/pat_avatar" },
            { FakeAvatarType.SocialTutorialPlayer, "textures/avatar/social_tutorial_avatar" }
        };

        #region Vanity

        /// <summary>
        /// Maps a user id to (frame sprite name, name background sprite name); the VanityDictionary
        /// getter creates it on first access.
        /// </summary>
        private static Dictionary<int, TorneVik.Common.Tuple<string, string>> _vanityDictionary;

        private static Dictionary<int, TorneVik.Common.Tuple<string, string>> VanityDictionary {
            get { return _vanityDictionary ?? (_vanityDictionary = new Dictionary<int, TorneVik.Common.Tuple<string, string>>()); }
        }

        #endregion

        // ReSharper disable once InconsistentNaming
        private static Dictionary<FakeAvatarType, byte[]> _fakeAvatarCachedPngPics;

        /// <summary>
        /// PNG bytes for each fake avatar type, created lazily like the vanity map.
        /// </summary>
        private static Dictionary<FakeAvatarType, byte[]> FakeAvatarCachedPngPics
        {
            get { return _fakeAvatarCachedPngPics ?? (_fakeAvatarCachedPngPics = new Dictionary<FakeAvatarType, byte[]>()); }
        }

        private static string ImageCacheDirectory()
        {
            return $"{Application.persistentDataPath}/{"ProfileImages"}/"; 
        }

        private static string ImageCachePathForUrl(string imageUrl)
        {
            // The cache file name is the CalculateMd5Hash of the full URL plus ".jpg", so the same
            // URL always maps to the same file whatever the image format.
            return ImageCacheDirectory() + imageUrl.CalculateMd5Hash() + ".jpg"; 
        }

        public static bool IsImageCached(string imageUrl)
        {
            var path = ImageCachePathForUrl(imageUrl);
            return File.Exists(path);
        }

        public static Texture2D GetFakeProfilePic(FakeAvatarType picType)
        {
            WoFDebug.Assert(FakeAvatarPaths.ContainsKey(picType), "Unsupported fake avatar type");
            return Resources.Load<Texture2D>(FakeAvatarPaths[picType]);
        }

        public static byte[] GetFakeProfilePngPic(FakeAvatarType picType)
        {
            WoFDebug.Assert(FakeAvatarPaths.ContainsKey(picType), "Unsupported fake avatar type");
            if (FakeAvatarCachedPngPics.ContainsKey(picType))
            {
                return FakeAvatarCachedPngPics[picType];
            }
            var resource = Resources.Load<Texture2D>(FakeAvatarPaths[picType]);
            // Encoding happens once per type; later calls return the same stored array.
            FakeAvatarCachedPngPics[picType] = resource.EncodeToPNG();
            return FakeAvatarCachedPngPics[picType];
        }

        public static Texture2D LoadTexture2DFromBytes(byte[] bytes, TextureFormat textureFormat = TextureFormat.RGB24)
        {
            // The 2x2 size is only a starting point, because Texture2D.LoadImage resizes the
            // texture to the decoded image.
            var texture = new Texture2D(2, 2, textureFormat, false);
            texture.LoadImage(bytes);
            return texture;
        }

        /// <summary>
        /// Checks cached bytes first, then uses a fake avatar when the profile service gives no
        /// URL, and otherwise downloads. Only the download branch yields; the other two call
        /// onComplete right away.
        /// </summary>
        public static IEnumerator GetProfilePicture(BasePlayer player, Action<Texture2D> onComplete)
        {
            string avatarUrl = PlayerProfileService.Instance.GetPlayerPictureUrl(player);

            if (player.CachedProfilePicture != null)
            {
                var bytesTexture = LoadTexture2DFromBytes(player.CachedProfilePicture);
                onComplete.SafeCall(bytesTexture);
            }
            else if (string.IsNullOrEmpty(avatarUrl))
            {
                if (onComplete != null)
                {
                    // Bots with a UserId below 3 get tutorial avatars: UserId 1 gets Tutorial1,
                    // and any other, such as 2 or 0, gets Tutorial2. Every other player with no
                    // URL gets Default.
                    if (player.PlayerType == PlayerType.Bot && (player.UserId < 3))
                    {
                        onComplete(GetFakeProfilePic(player.UserId == 1 ? FakeAvatarType.Tutorial1 : FakeAvatarType.Tutorial2));
                    }
                    else
                    {
                        onComplete(GetFakeProfilePic(FakeAvatarType.Default));
                    }
                }
            }
            else
            {
                yield return CoEx.Instance.StartCoroutine(GetImageFromUrl(avatarUrl, onComplete));
            }
        }

        /// <summary>
        /// Follows the same order as GetProfilePicture but reads the URL stored on the player
        /// instead of asking PlayerProfileService, and always falls back to the default avatar.
        /// </summary>
        public static IEnumerator GetPlayerSavedPictureUrl(BasePlayer player, Action<Texture2D> onComplete)
        {
            string avatarUrl = player.PictureUrl;
            if (player.CachedProfilePicture != null)
            {
                var bytesTexture = LoadTexture2DFromBytes(player.CachedProfilePicture);
                onComplete.SafeCall(bytesTexture);
            }
            else if (string.IsNullOrEmpty(avatarUrl))
            {
                onComplete.SafeCall(GetFakeProfilePic(FakeAvatarType.Default));
            }
            else
            {
                yield return CoEx.Instance.StartCoroutine(GetImageFromUrl(avatarUrl, onComplete));
            }
        }

        /// <summary>
        /// Loads through GetImageFromUrl, so the cache is used, and returns JPG-encoded bytes, or
        /// null when no texture was produced.
        /// </summary>
        public static IEnumerator GetRawImageFromUrl(string imageUrl, Action<byte[]> onComplete)
        {
            yield return CoEx.Instance.StartCoroutine(GetImageFromUrl(imageUrl, texture =>
            {
                if (texture == null)
                {
                    WoFDebug.LogError("Could not download texture from: " + imageUrl);
                    onComplete?.Invoke(null);
                    return;
                }
                
                var texture2D = texture as Texture2D;
                if (texture2D == null)
                {
                    WoFDebug.LogError("Could not convert Texture to Texture2D: " + imageUrl);
                    onComplete?.Invoke(null);
                    return;
                }

                var data = texture2D.EncodeToJPG();
                onComplete?.Invoke(data);
            }));
        }

        public static IEnumerator GetImageFromUrl(string imageUrl, Action<Texture2D> onComplete)
        {
            // Stays null, and is passed to onComplete as null, when imageUrl is null or the load
            // reports an error.
            Texture2D texture = null;

            if (imageUrl != null)
            {
                var cacheKey = ImageCachePathForUrl(imageUrl);
                var path = IsImageCached(imageUrl) ? "file:///" + cacheKey : imageUrl;

                var www = new WWW(path);
                yield return www;

                texture = www.texture;
                if (!string.IsNullOrEmpty(www.error))
                {
                    WoFDebug.LogError(www.error);
                    texture = null;
                }
                // If not a local image
                else if (cacheKey != path)
                {
                    // The loaded bytes are saved under the cache path, and FileMode.Create
                    // replaces any existing file. A failure here is logged and swallowed, and the
                    // texture is still delivered.
                    try
                    {
                        // Create the directory it doesn't exist
                        var cacheDirPath = ImageCacheDirectory();
                        if (!Directory.Exists(cacheDirPath))
                        {
                            Directory.CreateDirectory(cacheDirPath);
                        }

                        // Save the image to a place where we can locally find it when it is requested again
                        using (var stream = File.Open(cacheKey, FileMode.Create))
                        {
                            var data = www.bytes;
                            stream.Write(data, 0, data.Length);
                        }
                    }
                    catch (Exception e)
                    {
                        WoFDebug.LogException(e);
                    }
                }
            }

            onComplete?.Invoke(texture);
        }


        /// <summary>
        /// Rebuilds the map from scratch, and each player's position in the list picks the sprite
        /// names. For example, players [A, B] give A entry 0 and B entry 1 of both UISettings
        /// collections. A null list leaves the map empty.
        /// </summary>
        public static void InitVanity(List<Player> players)
        {
            if (VanityDictionary.Count > 0)
            {
                VanityDictionary.Clear();
            }

            if (players == null)
            {
                return;
            }

            for (var i = 0; i < players.Count; i++)
            {
                InitVanity(players[i], i);
            }
        }

        /// <summary>
        /// A user id that is already present keeps its first pair; index must be within the bounds
        /// of both UISettings collections, or the lookup throws.
        /// </summary>
        public static void InitVanity(Player player, int index)
        {
            if (!VanityDictionary.ContainsKey(player.UserId))
            {
                VanityDictionary.Add(player.UserId, new TorneVik.Common.Tuple<string, string>(UISettings.FrameName[index], UISettings.PlayerNameBackgroundSpriteNames[index]));
            }
        }

        /// <summary>
        /// Passes only the frame name; GetVanityTuple handles the unknown-user case.
        /// </summary>
        public static void GetVanity(Player player, Action<string> onComplete)
        {
            var tuple = GetVanityTuple(player);
            onComplete?.Invoke(tuple.Item1);
        }


        public static void GetVanity(Player player, Action<string, string> onComplete)
        {
            var tuple = GetVanityTuple(player);
            onComplete?.Invoke(tuple.Item1, tuple.Item2);
        }

        /// <summary>
        /// An unknown user logs an error and gets a pair of empty strings instead of null, so
        /// callers always receive a tuple.
        /// </summary>
        private static TorneVik.Common.Tuple<string, string> GetVanityTuple(Player player)
        {
            VanityDictionary.TryGetValue(player.UserId, out var ret);
            if (ret == null)
            {
                WoFDebug.LogError($"No vanity for this user {player.Name}, Please Call 'InitVanity' before this function.");
                return new TorneVik.Common.Tuple<string, string>(string.Empty, string.Empty);
            }

            return ret;
        }
    }
}
