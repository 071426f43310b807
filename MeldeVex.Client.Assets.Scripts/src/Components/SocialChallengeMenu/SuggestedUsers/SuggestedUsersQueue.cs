/*
 * Keeps a queue of suggested users in two lists: a current list with a read position, and a
 * pending next list that replaces it once the current one runs out. Current and Next both go
 * through GetSuggestedUser, which reads past the end of the current list into the next list.
 * PushNewSuggestedList fills an empty current slot first and otherwise stages the new list as
 * next, ignoring lists whose user IDs match what is already held. All state lives in Model, which
 * must be assigned first, since IncrementCurrent and PushNewSuggestedList read it without a null
 * check.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Common.Models.SuggestedUsers;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.SuggestedUsers
{
	public class SuggestedUsersQueue
	{
        public SuggestedUsersQueueModel Model { get; set; }

        /// <summary>
        /// Null when there is no model or current list, or when the position is past both lists.
        /// </summary>
        public SuggestedUser Current
        {
            get { return GetSuggestedUser(Model.CurrentListPosition); }
        }

        /// <summary>
        /// Reads one slot ahead, so at the last entry of the current list this returns the first
        /// entry of NextList.
        /// </summary>
        public SuggestedUser Next
        {
            get { return GetSuggestedUser(Model.CurrentListPosition + 1); }
        }

        public DateTime? NextRefresh
        {
            get { return Model.NextRefresh; }
        }

        public int LeftInMainList
        {
            get
            {
                if(Model == null || Model.CurrentList == null)
                    return 0;
                // For example, with 5 users and position 3 this gives 2 remaining.
                return Model.CurrentList.Count - Model.CurrentListPosition;
            }
        }

        public bool HasNextList
        {
            get { return Model != null && Model.NextList != null;}
        }

        public bool IncrementCurrent()
        {
            Model.CurrentListPosition++;
            // The swap happens when the position reaches Count. If no next list is staged,
            // CurrentList becomes null, so Current then returns null and LeftInMainList returns 0
            // until a new list is pushed.
            if (LeftInMainList < 1)
            {
                Model.CurrentListPosition = 0;
                Model.CurrentList = Model.NextList;
                Model.NextList = null;
                // True tells the caller that the lists rotated.
                return true;
            }
            return false;
        }

	    public bool PushNewSuggestedList(SuggestedUsersResponse newList)
        {
            // The refresh time is stored before any early return, so a null or duplicate response
            // still updates it.
            Model.NextRefresh = newList.NextRefresh;
            if (newList.SuggestedUsers == null) { return false; }
            // A response identical to the list being read is dropped without resetting the
            // position.
            if (AreTheSame(Model.CurrentList, newList.SuggestedUsers)) { return false; }

            if (Model.CurrentList == null)
            {
                Model.CurrentList = newList.SuggestedUsers;
                Model.CurrentListPosition = 0;
                return true;
            }

            // If the new list is equal to the NextList
            if (AreTheSame(Model.NextList, newList.SuggestedUsers))
            {
				 return false;
            }

            Model.NextList = newList.SuggestedUsers;
            return true;
        }

        /// <summary>
        /// Equality here means the same length and the same UserId at each index, in order. Two
        /// nulls count as equal, and exactly one null counts as unequal.
        /// </summary>
        private bool AreTheSame(List<SuggestedUser> a, List<SuggestedUser> b)
        {
            if (a == null && b == null)
                return true;
            
            if ((a == null) != (b == null))
                return false;
            
            if (a.Count != b.Count)
                return false;

            for (int i = 0; i < a.Count; i++)
            {
                if (a[i].UserId != b[i].UserId)
                    return false;
            }
            return true;
        }
        
		private SuggestedUser GetSuggestedUser(int index)
		{
            if (Model == null || Model.CurrentList == null)
				return null;

			if (index < Model.CurrentList.Count)
			{
				return Model.CurrentList[index];
			}
			// For example, with 3 current users, index 4 maps to index 1 of NextList.
			index -= Model.CurrentList.Count; //Reduce index in to the current list by it's size
            if (Model.NextList == null || index >= Model.NextList.Count)
            {
				return null;
            }
            return Model.NextList[index];
        }
    }
}
