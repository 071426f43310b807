/*
 * Login payload supporting email and password, an SSO token with its type, or a Game Center
 * identity. The Is properties classify the request from those fields, and IsValid adds format and
 * presence errors on top of the base Request validation.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class UserLoginRequest : Request
    {
        [ProtoMember(1)]
        public string Email { get; set; }

        [ProtoMember(2)]
        public string Password { get; set; }

        [ProtoMember(3)]
        public string SsoToken { get; set; }

        [ProtoMember(4)]
        public SsoType? SsoType { get; set; }

        [ProtoMember(5)]
        public GameCenterAuthRequest GameCenterAuthRequest { get; set; }

        public bool IsFacebook { get { return SsoType == TorneVik.Common.SsoType.Facebook; } }
        /// <summary>
        /// Depends only on GameCenterAuthRequest being set, not on SsoType, so it can be true
        /// together with one of the SSO flags.
        /// </summary>
        public bool IsGameCenter { get { return GameCenterAuthRequest != null; } }
        /// <summary>
        /// Two SsoType values, Google and GoogleNew, both count as Google.
        /// </summary>
        public bool IsGoogle { get { return SsoType == TorneVik.Common.SsoType.Google || SsoType == TorneVik.Common.SsoType.GoogleNew; } }
        public bool IsAmazon { get { return SsoType == TorneVik.Common.SsoType.Amazon; } }
        public bool IsEmail { get { return !string.IsNullOrEmpty(Email); } }
        public bool IsGooglePlayGame { get { return this.SsoType == TorneVik.Common.SsoType.GooglePlayGame; } }

        /// <summary>
        /// Each check runs on its own, so one request can collect several errors; an empty Email
        /// skips the address format check.
        /// </summary>
        public override ValidationResult IsValid()
        {
            var result = base.IsValid();
            if(!string.IsNullOrEmpty(Email) && !Email.IsValidEmailAddress()) { 
                result.AddError(Errors.Users.InvalidEmailAddress);
            }
            // A set SsoType with no token fails even when email credentials are also present.
            if (SsoType != null && string.IsNullOrEmpty(SsoToken))
            {
                result.AddError(Errors.Sessions.SsoTokenInvalid);
            }
            if(GameCenterAuthRequest != null && !GameCenterAuthRequest.IsValid()) {
                result.AddError(Errors.Users.InvalidGameCenterIdentity);
            }
            return result;
        }
    }
}
