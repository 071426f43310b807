/*
 * Wraps a BuffDto as a read-only buff. The constructor rejects a null DTO. When a subclass
 * overrides ValidCategory, it also rejects a DTO of any other category. The properties then pass
 * DTO fields through, and subclass constructors pull typed values out of the DTO's string metadata
 * with the GetMetadataItem helpers.
 */
using System;
using System.Linq;
using MeldeVex.Common.Extensions;
using TorneVik.Common.Modules.Buffs;

namespace MeldeVex.Client.Assets.Scripts.Models.Buffs
{
    public class BuffCommodity
    {
        protected readonly BuffDto BuffDto;

        public BuffCommodity(BuffDto buffDto)
        {
            if(buffDto == null)
            {
                throw new ArgumentException("BuffDto can't be null");
            }

            // ValidCategory is virtual and is read here, before the subclass constructor body
            // runs. This still works because each override returns a literal and touches no
            // subclass field.
            ValidateBuffDtoCategory(buffDto);

            BuffDto = buffDto;
        }

        public string Key
        {
            get { return BuffDto.CommodityKey; }
        }

        public string Category
        {
            get { return BuffDto.Category; }
        }

        public string Description
        {
            get { return BuffDto.Description; }
        }

        public TimeSpan Duration
        {
            // A DTO without a duration is reported as TimeSpan.MaxValue, not zero.
            get { return BuffDto.Duration ?? TimeSpan.MaxValue; }
        }

        public string IconName
        {
            get { return BuffDto.IconName; }
        }

        public bool IsPermanent
        {
            get { return BuffDto.IsPermanent; }
        }

        public string Name
        {
            get { return BuffDto.Name; }
        }

        public string Type
        {
            get { return BuffDto.Type; }
        }

        protected string GetMetadataItem(string key)
        {
            return BuffDto.MetaData != null && BuffDto.MetaData.ContainsKey(key) ? BuffDto.MetaData[key] : null;

        }

        protected int GetMetadataItemInt(string key)
        {
            var strValue = GetMetadataItem(key);
            // TryParse leaves intValue at 0 when it fails, so a missing key, null metadata or text
            // like "abc" all read as 0, while "12" reads as 12.
            int.TryParse(strValue, out var intValue);
            return intValue;
        }

        protected T GetMetadataItemEnum<T>(string key, T defaultValue)
        {
            var type = typeof(T);
            if (!type.IsEnum)
            {
                return defaultValue;
            }
            var strValue = GetMetadataItem(key);
            if (strValue.NullOrEmpty())
            {
                return defaultValue;
            }

            // Names are matched exactly, including case: for an enum with a member Money, "Money"
            // parses, but "money" or the numeric "0" returns defaultValue.
            if (Enum.GetNames(type).ToList().Contains(strValue))
            {
                return (T)Enum.Parse(type, strValue);
            }

            return defaultValue;
        }

        protected virtual string ValidCategory
        {
            get { return null; }
        }

        private void ValidateBuffDtoCategory(BuffDto buffDto)
        {
            if (!string.IsNullOrEmpty(ValidCategory) && buffDto.Category != ValidCategory)
            {
                throw new ArgumentException(
                    $"BuffDto category \"{buffDto.Category}\" is not valid, should be \"{ValidCategory}\"");
            }
        }
    }
}
