/*
 * Generic reply tagged for MessagePack, holding a success flag and error message, with an
 * invariant-culture text form.
 */
using System;
using System.Globalization;
using Cymetec.Platform.MessagePack;

namespace Cymetec
{
    public class Response
    {
        public Response()
        {
        }

        [MessagePackMember(0)]
        public bool Success { get; set; }

        [MessagePackMember(1)]
        public string ErrorMessage { get; set; }

        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "[Response: Success={0}, ErrorMessage={1}]", Success, ErrorMessage);
        }
    }
}
