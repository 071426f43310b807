/*
 * Public view of a user whose identity is its integer Id. Equality, hashing, == and != all compare
 * only Id, so two instances with the same Id but different names are equal. GetDisplayName prefers
 * DisplayName and falls back to Name, and ToString uses it.
 */
using System;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class UserDto
    {
        [ProtoMember(1)] public int Id { get; set; }

        [ProtoMember(2)] public string Name { get; set; }

        [ProtoMember(3)] public string DisplayName { get; set; }

        [ProtoMember(4)] public UserPicture UserPicture { get; set; }

        [ProtoMember(5)] public PlayerType PlayerType { get; set; }

        /// <summary>
        /// Obsolete with error set to true, so any code that reads these properties fails to
        /// compile. Each returns the matching UserPicture URL, or null when UserPicture is null.
        /// </summary>
        [Obsolete("remove after diece unity is out", true)]
        public string PictureUrlSmall
        {
            get { return UserPicture != null ? UserPicture.Small : null; }
        }

        [Obsolete("remove after diece unity is out", true)]
        public string PictureUrlMedium
        {
            get { return UserPicture != null ? UserPicture.Medium : null; }
        }

        [Obsolete("remove after diece unity is out", true)]
        public string PictureUrlLarge
        {
            get { return UserPicture != null ? UserPicture.Large : null; }
        }

        [Obsolete("remove after diece unity is out", true)]
        public string PictureXLarge
        {
            get { return UserPicture != null ? UserPicture.XLarge : null; }
        }

        [Obsolete("remove after diece unity is out", true)]
        public string PictureXXLarge
        {
            get { return UserPicture != null ? UserPicture.XXLarge : null; }
        }

        public string GetDisplayName()
        {
            return DisplayName ?? Name;
        }

        public override bool Equals(object obj)
        {
            if (null == obj)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // The type must be exactly UserDto, so an instance of a derived type is never equal
            // through this overload.
            if (obj.GetType() != typeof (UserDto))
                return false;

            return Equals((UserDto) obj);
        }

        public bool Equals(UserDto other)
        {
            if (null == other)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return other.Id == Id;
        }

        public override int GetHashCode()
        {
            // Hashing only Id keeps the hash consistent with Equals, so equal users land in the
            // same dictionary bucket.
            return Id.GetHashCode();
        }

        public static bool operator ==(UserDto left, UserDto right)
        {
            // Static object.Equals returns true for two nulls and false for one null, and
            // otherwise calls the overridden Equals(object).
            return Equals(left, right);
        }

        public static bool operator !=(UserDto left, UserDto right)
        {
            return !Equals(left, right);
        }

        public override string ToString()
        {
            // With Id 7, DisplayName null and Name p1, this gives id=7, name=p1.
            return string.Format("id={0}, name={1}", Id, GetDisplayName());
        }
    }
}
