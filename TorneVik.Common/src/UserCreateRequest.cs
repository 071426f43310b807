/*
 * Sign-up request that extends the login credentials with a name, a display name and an
 * auto-generate flag.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class UserCreateRequest : UserLoginRequest
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public string DisplayName { get; set; }

        [ProtoMember(3)]
        public bool AutoGenerateName { get; set; }

        /// <summary>
        /// A guest has no email and no SSO or Game Center identity: with Email empty, SsoType null
        /// and GameCenterAuthRequest null this is true, and setting SsoType to Facebook makes it
        /// false.
        /// </summary>
        public bool IsGuest { get { return ((string.IsNullOrEmpty(Email)) && !IsFacebook && !IsGoogle && !IsAmazon && !IsGameCenter && !IsGooglePlayGame); } }

        public override string ToString()
        {
            // Password and SsoToken print as *** when set; the Game Center part uses its own
            // ToString, which masks the signature.
            return string.Format("[UserCreateRequest Name={0} DisplayName={1} AutoGenerateName={2} Email={3} Password={4} SsoToken={5} SsoType={6} GameCenterAuthRequest={7}]", Name, DisplayName, AutoGenerateName, Email, string.IsNullOrEmpty(Password) ? "" : "***", string.IsNullOrEmpty(SsoToken) ? "" : "***", SsoType, GameCenterAuthRequest);
        }
    }
}
