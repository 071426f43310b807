/*
 * Base model that wraps a WheelCommodityDto. It rejects a null DTO and passes the key, category,
 * name, icon and sort fields through. Subclasses read further DTO fields and check the category or
 * key in their own constructors, which run after this null check.
 */
using System;
using MeldeVex.Common.Models.Inventory;

namespace MeldeVex.Client.Assets.Scripts.Models.Commodities
{
    public class WheelCommodity: ICloneable
    {
        protected readonly WheelCommodityDto _commodityDto;

        public WheelCommodity(WheelCommodityDto commodityDto)
        {
            if(commodityDto == null)
            {
                throw new ArgumentException("CommodityDto can't be null");
            }
            
            _commodityDto = commodityDto;
        }

        public string Key
        {
            get { return _commodityDto.Key; }
        }

        public string CategoryKey
        {
            get { return _commodityDto.CategoryKey; }
        }

        public string Name
        {
            get { return _commodityDto.Name; }
        }

        public virtual string IconName
        {
            get { return _commodityDto.IconName; }
        }

        public string CapIncreaseCommodityKey
        {
            get { return _commodityDto.CapIncreaseCommodityKey; }
        }

        public int? SortOrder
        {
            get { return _commodityDto.SortOrder; }
        }

        #region ICloneable implementation
        /// <summary>
        /// MemberwiseClone makes a shallow copy: the _commodityDto field is copied as it stands,
        /// and the DTO itself is not cloned.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
        #endregion
    }
}
