/*
 * Reply to a registration request, tagged for MessagePack: a success flag, an error message, a
 * device token and its id source, with an invariant-culture ToString giving a text form of all
 * four.
 */
using System;
using System.Globalization;
using Cymetec.Platform.MessagePack;

namespace Cymetec
{
    public class RegisterResponse
    {
        public RegisterResponse()
        {
        }

        [MessagePackMember(0)]
        public bool Success { get; set; }

        [MessagePackMember(1)]
        public string ErrorMessage { get; set; }

        [MessagePackMember(2)]
        public string DeviceToken { get; set; }

        [MessagePackMember(3)]
        public string IdSource { get; set; }

        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "[RegisterResponse: Success={0}, ErrorMessage={1}, DeviceToken={2}, IdSource={3}]", Success, ErrorMessage, DeviceToken, IdSource);
        }
    }
}
