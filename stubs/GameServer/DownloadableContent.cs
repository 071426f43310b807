// Stand-in for the game's server: the downloadable content, as plain data: the bundle collections its content manifest
// lists (content/{formFactor}/{fidelity}), each downloaded from packages/NAME.zip as a zip built here of the
// collection's files, as the client unpacks and checks them: its bundles (NAME.unity3d, each listing the assets it
// holds), the host's voice lines' variants (assetvariants.mf: bundle:identifier:variants) and the collection's
// manifest (manifest.mf: each file with its size, signed with the MD5 of what it lists).
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using TorneVik.Common;

namespace GameServer
{
    internal static class DownloadableContent
    {
        public const string Prefix = "packages/";

        /// <summary>A bundle collection: its bundles, each with the assets it holds, and its voice lines' variants.</summary>
        private sealed class Collection
        {
            public string Name;
            public Dictionary<string, string[]> Bundles;
            public Dictionary<string, string[]> Voice;
        }

        /// <summary>The host's voice lines (the identifiers the game plays), each with two variants.</summary>
        private static readonly string[] VoiceLines =
        {
            "ads/interstitial", "iap/tickets", "iap/general",
            "worldtour/levelup", "worldtour/souvenir", "worldtour/collectioncomplete", "worldtour/newlocation",
            "tournaments/summary",
            "show/bonus/start", "show/bonus/enter", "show/bonus/win", "show/bonus/lose", "show/bonus/prizes",
            "show/guess/correct", "show/guess/incorrect", "show/guess/hint",
            "show/solve/correct", "show/solve/incorrect", "show/solve/hint",
            "show/round/start", "show/round/win", "show/round/lose", "show/round/nomorevowels", "show/round/nomoreconsonants",
            "show/summary/win", "show/matchmaking",
            "show/wedge/bankrupt", "show/wedge/bigmoney", "show/wedge/prize", "show/wedge/nearmissbad", "show/wedge/nearmissgood",
            "show/wedge/special/new", "show/wedge/special/firsttime", "show/wedge/special/freeplay", "show/wedge/special/surprise",
            "show/wedge/special/mystery", "show/wedge/special/express", "show/wedge/special/multiplier", "show/wedge/special/jackpot",
            "show/wedge/special/solve", "show/wedge/special/hint", "show/wedge/special/equalizer",
            "show/wedge/special/doubleornothing", "show/wedge/special/theft", "show/wedge/special/joker"
        };

        /// <summary>A voice line's variants: its last part, numbered.</summary>
        private static string[] Variants(string line) =>
            new[] { 1, 2 }.Select(n => line.Substring(line.LastIndexOf('/') + 1) + "-" + n).ToArray();

        /// <summary>The host's collection: images and voice.</summary>
        private static readonly Collection[] Collections =
        {
            new Collection
            {
                Name = "pat",
                Bundles = new Dictionary<string, string[]>
                {
                    ["images"] = new[] { "pat_neutral", "pat_shrug", "pat_thumbsUp", "vanna_celebrate", "vanna_presenting", "vanna_shrug" },
                    ["voice"] = VoiceLines.SelectMany(line => Variants(line).Select(v => line + "/" + v)).ToArray()
                },
                Voice = VoiceLines.ToDictionary(line => line, Variants)
            }
        };

        /// <summary>The content manifest's items: each collection and where its zip is.</summary>
        public static List<ContentItem> Items(string baseUrl) =>
            Collections.Select(c => new ContentItem { Item = c.Name, Url = $"{baseUrl}/{Prefix}{c.Name}.zip" }).ToList();

        /// <summary>The zip of the collection at this address (NAME.zip), or null.</summary>
        public static byte[] Zip(string file)
        {
            var collection = Collections.FirstOrDefault(c => c.Name + ".zip" == file);
            if (collection == null) return null;
            var files = collection.Bundles.ToDictionary(b => b.Key + ".unity3d", b => Encoding.UTF8.GetBytes(string.Join("\n", b.Value) + "\n"));
            files["assetvariants.mf"] = Encoding.UTF8.GetBytes(string.Concat(collection.Voice.Select(v => "voice:" + v.Key + ":" + string.Join(",", v.Value) + "\n")));
            var listed = $"BCMAN:2:{collection.Name}:{Md5(string.Join("\n", files.Keys))}\n" + string.Join("\n", files.Select(f => f.Key + ";" + f.Value.Length));
            files["manifest.mf"] = Encoding.UTF8.GetBytes(listed + "\n" + Md5(listed));
            using (var output = new MemoryStream())
            {
                using (var zip = new ZipArchive(output, ZipArchiveMode.Create))
                    foreach (var f in files)
                        using (var entry = zip.CreateEntry(f.Key).Open())
                            entry.Write(f.Value, 0, f.Value.Length);
                return output.ToArray();
            }
        }

        /// <summary>Lower-case hex of the MD5 of the text's UTF-8 bytes, as the client checks the manifest's signature.</summary>
        private static string Md5(string text)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }
    }
}
