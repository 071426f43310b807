/*
 * Public profile of a user as sent over protobuf: identity, names, picture, progression, vanity
 * items, behaviors and presence. PopulateFromUser copies the core identity fields from a UserDto,
 * and the obsolete picture URL getters read through UserPicture.
 */
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common.Presence;

namespace TorneVik.Common
{
    [ProtoContract]
    public class UserInfo
    {
        /// <summary>
        /// Behaviors starts as an empty list; other reference members stay null until set.
        /// </summary>
        public UserInfo()
        {
            Behaviors = new List<UserBehaviorDto>();
        }

        /// <summary>
        /// Copies only Id, Name, UserPicture and PlayerType; DisplayName, levels, stars, vanity
        /// items, behaviors and presence keep their current values. userDto is dereferenced
        /// directly, so it must not be null.
        /// </summary>
        public void PopulateFromUser(UserDto userDto)
        {
            UserId = userDto.Id;
            Name = userDto.Name;
            UserPicture = userDto.UserPicture;
            PlayerType = userDto.PlayerType;
        }

        [ProtoMember(1)]
        public int UserId { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public string DisplayName { get; set; }

        [ProtoMember(4)]
        public UserPicture UserPicture { get; set; }

        /// <summary>
        /// Obsolete with error set to true, so any use fails to compile; these getters return null
        /// when UserPicture is null.
        /// </summary>
        [System.Obsolete("remove after dice unity is out", true)]
        public string PictureUrlSmall => UserPicture?.Small;
        [System.Obsolete("remove after dice unity is out", true)]
        public string PictureUrlMedium => UserPicture?.Medium;
        [System.Obsolete("remove after dice unity is out", true)]
        public string PictureUrlLarge => UserPicture?.Large;

        [ProtoMember(5)]
        public int TotalStarsEarned { get; set; }

        [ProtoMember(6)]
        public int Level { get; set; }

        [ProtoMember(7)]
        public PlayerType PlayerType { get; set; }

        [ProtoMember(8)]
        public int StarLevel { get; set; }

        [ProtoMember(9)]
        public EquippedVanityItems EquippedVanityItems { get; set; }

        [ProtoMember(10)]
        public List<UserBehaviorDto> Behaviors { get; set; }

        [ProtoMember(11)]
        public PresenceDto Presence { get; set; }
    }
}
