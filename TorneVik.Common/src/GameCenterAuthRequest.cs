/*
 * Carries the identity fields a Game Center sign-in supplies: key URL, player id and name, bundle
 * id, signature, salt and timestamp. The public constructor fills all of them. IsValid only checks
 * that the required ones are present, GameCenterEmail derives a synthetic email from the player
 * id, and ToString masks the signature for logging.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class GameCenterAuthRequest
    {
        [ProtoMember(1)]
        public string PublicKeyUrl { get; set; }

        [ProtoMember(2)]
        public string PlayerId { get; set; }

        [ProtoMember(3)]
        public string BundleIdentifier { get; set; }

        [ProtoMember(4)]
        public string Signature { get; set; }

        [ProtoMember(5)]
        public string Salt { get; set; }

        [ProtoMember(6)]
        public long Timestamp { get; set; }

        [ProtoMember(7)]
        public string PlayerName { get; set; }

        /// <summary>
        /// Marked obsolete with error set to true, so any compiled call to it fails; only
        /// reflection-based construction by the serializer reaches it.
        /// </summary>
        [System.Obsolete("For serializer use only", true)]
        public GameCenterAuthRequest() { /* For serializer use only */ }

        /// <summary>
        /// Note the parameter order: playerName comes third, before bundleIdentifier, which differs
        /// from the property and tag order.
        /// </summary>
        public GameCenterAuthRequest(string publicKeyUrl, string playerId, string playerName, string bundleIdentifier, string signature, string salt, long timestamp)
        {
            PublicKeyUrl = publicKeyUrl;
            PlayerId = playerId;
            PlayerName = playerName;
            BundleIdentifier = bundleIdentifier;
            Signature = signature;
            Salt = salt;
            Timestamp = timestamp;
        }

        /// <summary>
        /// PlayerName is not required, and Timestamp must be above zero, so a request with every
        /// string set but Timestamp 0 returns false.
        /// </summary>
        public bool IsValid()
        {
            //Actual signature cannot be validated on the header itself due to
            // the nature of the payload. The signature is HASH(pid + bundleId + ts + salt)
            // We simply check to see if the signature is provided
            var valid = !string.IsNullOrEmpty(PublicKeyUrl) && !string.IsNullOrEmpty(PlayerId) && !string.IsNullOrEmpty(BundleIdentifier) &&
                         !string.IsNullOrEmpty(Signature) && !string.IsNullOrEmpty(Salt) && Timestamp > 0;
            return valid;
        }

        public string GameCenterEmail()
        {
            // Depends only on PlayerId: the PlayerId.Sha1() result followed by a fixed domain
            // suffix, so the same player id always gives the same value.
            return PlayerId.Sha1() + "@gc.com";
        }

        public override string ToString()
        {
            // Salt, key URL and player id print in full; only Signature is replaced by *** when
            // present, and PlayerName is not printed.
            return $"pluginKeyUrl: {PublicKeyUrl}\nplayerId: {PlayerId}\nbundleIdentifier: {BundleIdentifier}\nsignature: {(string.IsNullOrEmpty(Signature) ? "" : "***")}\nsalt: {Salt}\ntimestamp: {Timestamp}";
        }
    }
}
