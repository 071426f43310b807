/*
 * Marks a property with an integer id for MessagePack member mapping. A property can carry it only
 * once, overrides inherit it, and NilImplication starts as MemberDefault but can be set.
 */
using System;

namespace Cymetec.Platform.MessagePack
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class MessagePackMemberAttribute : Attribute
    {
        readonly int id;
        public MessagePackMemberAttribute(int id)
        {
            this.id = id;
            NilImplication = NilImplication.MemberDefault;
        }
        public int Id { get { return id; } }
        public NilImplication NilImplication { get; set; }
    }
}
