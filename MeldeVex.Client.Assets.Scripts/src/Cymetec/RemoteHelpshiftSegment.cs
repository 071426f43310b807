using System.Collections.Generic;
using Cymetec_SimpleJSON;

namespace Cymetec
{
    /// <summary>
    /// The player's "helpshift" user segment from the remote segment JSON (the same document
    /// PlayerInfoManager reads its "cymetec" segment from), as name/value text pairs.
    /// </summary>
    public class RemoteHelpshiftSegment
    {
        public Dictionary<string, string> UserSegment { get; private set; } = new Dictionary<string, string>();

        /// <summary>
        /// Replaces the segment with the one in the JSON; JSON that cannot be read, or holds no
        /// such segment, leaves it empty.
        /// </summary>
        public void UpdateUserSegment(string json)
        {
            var segment = new Dictionary<string, string>();
            try
            {
                JSONNode root = JSON.Parse(json);
                foreach (JSONNode node in root.Childs)
                {
                    JSONNode segments = node["segments"];
                    JSONClass helpshift = segments == null ? null : segments["helpshift"] as JSONClass;
                    if (helpshift == null)
                    {
                        continue;
                    }

                    foreach (string key in helpshift.Keys)
                    {
                        segment[key] = helpshift[key].Value;
                    }
                }
            }
            catch
            {
                segment.Clear();
            }

            UserSegment = segment;
        }
    }
}
