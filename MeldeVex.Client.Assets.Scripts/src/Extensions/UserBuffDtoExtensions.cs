using System;
using TorneVik.Common;
using TorneVik.Common.Modules.Buffs;

namespace MeldeVex.Client.Assets.Scripts.Extensions
{
	using JetBrains.Annotations;
    // Utilites for GUI UserBuffDto objects that should not live in Common since they are not needed by the server.
	public static class UserBuffDtoExtensions
	{

        #region public methods

		/// <description>
		/// This method was created after it was discovered that
		/// the List.ForEach() method preserves object references
		/// instead of value-cloning them.
		/// ie:
		/// <code>
		/// uint count = 0;
		/// var list = new List&lt;UserBuffDto&gt; {new UserBuffDto {Count = count}};
		/// var clonedList = new List&lt;UserBuffDto&gt;;
		/// list.ForEach(clonedList.Add);
		/// clonedList.First().Count++;
		/// Debug.Log(list.First().Count);
		/// // Writes 1, certainly not expected!
		/// </code>    
		/// </description>	
		[CanBeNull]
		public static UserBuffDto SafeClone (this UserBuffDto originalItem)
        {
            if (originalItem != null)
            {
                var clonedItem = new UserBuffDto();
                // A new instance is filled field by field, so changes to the clone's own fields do
                // not reach the original.
                originalItem.MemberwiseCloneTo(clonedItem);
                return clonedItem;
            }

            return null;
        }
 
		[System.Diagnostics.Contracts.Pure]
        public static bool HasExpired(this UserBuffDto userBuffDto)
        {
            // A null buff counts as expired; a buff without an Expiry never expires unless null.
            return userBuffDto == null || (!userBuffDto.IsPermanent && userBuffDto.Expiry.HasValue && userBuffDto.Expiry.Value <= DateTime.UtcNow);
        }

        #endregion
    }
}
