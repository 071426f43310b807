/*
 * Request body holding registration properties as string-to-string pairs, tagged for MessagePack.
 */
using System.Collections.Generic;
using Cymetec.Platform.MessagePack;

namespace Cymetec
{
    public class RegisterRequest
    {
        public RegisterRequest()
        {
        }

        [MessagePackMember(0)]
        public Dictionary<string, string> RegistrationProperties { get; set; }
    }
}
