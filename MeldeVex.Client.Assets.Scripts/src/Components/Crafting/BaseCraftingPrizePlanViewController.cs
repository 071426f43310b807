/*
 * A base controller for prize-plan screens that count down a time-limited buff. SetupBuffTimer
 * starts a DayLeftTimer from the expiry of the plan's first buff. It hooks the tick and expiry
 * handlers only once the view has appeared. ViewDidDisappear unhooks them and drops the timer.
 * Subclasses react by overriding the two empty handlers.
 */
using System;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.EnumerableExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Crafting;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class BaseCraftingPrizePlanViewController : ViewController
    {
        #region Properties
        protected DateTimeTimer.DayLeftTimer BuffTimer { get; set; }
        #endregion

        #region Private Methods
        protected void SetupBuffTimer(PrizePlanPrizesDto PrizePlanPrize)
        {
            // Without a DTO or any buffs, no timer is created and BuffTimer keeps its previous
            // value.
            if (PrizePlanPrize == null || PrizePlanPrize.Buffs.IsNullOrEmpty<TorneVik.Common.Modules.Buffs.UserBuffDto>())
            {
                return;
            }

            var buff = PrizePlanPrize.Buffs.FirstOrDefault();
            // Only the first buff is considered; a permanent buff has no countdown.
            if (buff == null || buff.IsPermanent)
            {
                return;
            }

            BuffTimer = new DateTimeTimer.DayLeftTimer(24);
            // Expiry is nullable, and Nullable.Value throws when it has no value, so a
            // non-permanent buff must carry an expiry.
            BuffTimer.Start(buff.Expiry.Value);
            // The timer starts at once, but its events are hooked only after appearance. Ticks
            // raised before that reach no handler.
            ExecuteWhenDidAppear(()=>
                {
                    BuffTimer.TimerTick += BuffTimerTickHandler;
                    BuffTimer.TimerExpired += BuffTimerExpiredHandler;
                });
        }
        #endregion

        #region ViewController Life Cycle
        protected override void ViewDidDisappear()
        {
            CleanupBuffTimer();
        }
        #endregion

        #region Destructors
        /// <summary>
        /// Calling this twice is harmless: after the first call BuffTimer is null and the second
        /// call does nothing.
        /// </summary>
        protected void CleanupBuffTimer()
        {
            if (BuffTimer != null)
            {
                BuffTimer.TimerTick -= BuffTimerTickHandler;
                BuffTimer.TimerExpired -= BuffTimerExpiredHandler;
                BuffTimer = null;
            }
        }

        /// <summary>
        /// Empty hooks; subclasses override them to update their labels or react to expiry.
        /// </summary>
        protected virtual void BuffTimerTickHandler(object sender, EventArgs args)
        {
        }

        protected virtual void BuffTimerExpiredHandler(object sender, EventArgs args)
        {
        }
        #endregion
    }
}
