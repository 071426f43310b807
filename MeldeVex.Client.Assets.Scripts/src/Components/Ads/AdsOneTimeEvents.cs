/*
 * Turns the platform ads manager's callbacks into one-shot events for interstitials, incentivized
 * videos and the offer wall. The constructor hooks every manager callback to a private handler.
 * Each handler invokes this class's matching event only if it has subscribers, then sets it to
 * null, so a subscriber hears at most one occurrence and must subscribe again for the next. The
 * Reset methods drop all pending subscribers of one group without invoking them.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Components.Ads
{
    using TorneVik.Common;

    public class AdsOneTimeEvents : Singleton<AdsOneTimeEvents>
    {
        /// <summary>
        /// Marking the constructor obsolete as an error makes any direct new in source a compile
        /// error, leaving access through the singleton instance.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public AdsOneTimeEvents()
        {
            // The manager subscriptions are made once here and never removed in this class, so the
            // handlers stay attached for the instance's lifetime.
            Cymetec.CymetecPlatform.Instance.AdsManager.OnInterstitialShown += this.OnInterstitialShownHandler;
            Cymetec.CymetecPlatform.Instance.AdsManager.OnInterstitialShowFailed += this.OnInterstitialShowFailedHandler;
            Cymetec.CymetecPlatform.Instance.AdsManager.OnInterstitialFinished += this.OnInterstitialFinishedHandler;
            Cymetec.CymetecPlatform.Instance.AdsManager.OnRemoveAdsTapped += this.OnRemoveAdsTappedHandler;
            Cymetec.CymetecPlatform.Instance.AdsManager.OnIncentivizedShown += this.OnIncentivizedShownHandler;
            Cymetec.CymetecPlatform.Instance.AdsManager.OnIncentivizedShowFailed += this.OnIncentivizedShowFailedHandler;
            Cymetec.CymetecPlatform.Instance.AdsManager.OnIncentivizedFinished += this.OnIncentivizedFinishedHandler;
            Cymetec.CymetecPlatform.Instance.AdsManager.OnOfferWallInitSuccess += this.OnOfferWallInitSuccessHandler;
            Cymetec.CymetecPlatform.Instance.AdsManager.OnOfferWallInitFailure += this.OnOfferWallInitFailureHandler;
            Cymetec.CymetecPlatform.Instance.AdsManager.OnOfferWallShown += this.OnOfferWallShownHandler;
            Cymetec.CymetecPlatform.Instance.AdsManager.OnOfferWallFinished += this.OnOfferWallFinishedHandler;
            Cymetec.CymetecPlatform.Instance.AdsManager.OnOfferWallShowFailed += this.OnOfferWallShowFailedHandler;
        }

        #region Interstitial
        public event Action OnInterstitialShown;

        public event Action OnInterstitialShowFailed;

        public event Action OnInterstitialFinished;

        public event Action OnRemoveAdsTapped;

        /// <summary>
        /// Clearing after the call means a subscriber that re-subscribes from inside its callback
        /// is removed again by the null assignment; it has to subscribe after the callback returns.
        /// </summary>
        private void OnInterstitialShownHandler()
        {
            if (OnInterstitialShown != null)
            {
                OnInterstitialShown();
                OnInterstitialShown = null;
            }
        }

        /// <summary>
        /// The manager's failure message is dropped here, so interstitial failure subscribers get
        /// no details.
        /// </summary>
        private void OnInterstitialShowFailedHandler(string msg)
        {
            if (OnInterstitialShowFailed != null)
            {
                OnInterstitialShowFailed();
                OnInterstitialShowFailed = null;
            }
        }

        private void OnInterstitialFinishedHandler()
        {
            if (OnInterstitialFinished != null)
            {
                // If a subscriber throws, the null assignment is skipped and all subscribers stay
                // attached for the next occurrence.
                OnInterstitialFinished();
                OnInterstitialFinished = null;
            }
        }

        /// <summary>
        /// The same one-shot rule applies to the remove-ads tap, which is grouped and reset with
        /// the interstitial events.
        /// </summary>
        private void OnRemoveAdsTappedHandler()
        {
            if (OnRemoveAdsTapped != null)
            {
                OnRemoveAdsTapped();
                OnRemoveAdsTapped = null;
            }
        }

        /// <summary>
        /// Clears all four interstitial-group events, the remove-ads tap included, without invoking
        /// them.
        /// </summary>
        public void ResetInterstitialEvents()
        {
            OnInterstitialShown = null;
            OnInterstitialShowFailed = null;
            OnInterstitialFinished = null;
            OnRemoveAdsTapped = null;
        }
        #endregion

        #region Incentivized
        public event Action OnIncentivizedShown;

        public event Action<string> OnIncentivizedShowFailed;

        public event Action OnIncentivizedFinished;

        private void OnIncentivizedShownHandler()
        {
            if (OnIncentivizedShown != null)
            {
                OnIncentivizedShown();
                OnIncentivizedShown = null;
            }
        }

        /// <summary>
        /// Unlike the interstitial and offer wall failures, the incentivized failure passes the
        /// manager's message on to subscribers.
        /// </summary>
        private void OnIncentivizedShowFailedHandler(string msg)
        {
            if (OnIncentivizedShowFailed != null)
            {
                OnIncentivizedShowFailed(msg);
                OnIncentivizedShowFailed = null;
            }
        }

        private void OnIncentivizedFinishedHandler()
        {
            if (OnIncentivizedFinished != null)
            {
                OnIncentivizedFinished();
                OnIncentivizedFinished = null;
            }
        }

        /// <summary>
        /// Clears the three incentivized events without invoking them.
        /// </summary>
        public void ResetIncentivizedEvents()
        {
            OnIncentivizedShown = null;
            OnIncentivizedShowFailed = null;
            OnIncentivizedFinished = null;
        }
        #endregion

        #region OfferWall
        public event Action OnOfferWallShown;

        public event Action OnOfferWallShowFailed;

        public event Action OnOfferWallFinished;

        public event Action OnOfferWallInitSuccess;

        public event Action OnOfferWallInitFailure;

        private void OnOfferWallShownHandler()
        {
            if (OnOfferWallShown != null)
            {
                OnOfferWallShown();
                OnOfferWallShown = null;
            }
        }

        /// <summary>
        /// The failure message is dropped, as for interstitials.
        /// </summary>
        private void OnOfferWallShowFailedHandler(string msg)
        {
            if (OnOfferWallShowFailed != null)
            {
                OnOfferWallShowFailed();
                OnOfferWallShowFailed = null;
            }
        }

        private void OnOfferWallFinishedHandler()
        {
            if (OnOfferWallFinished != null)
            {
                OnOfferWallFinished();
                OnOfferWallFinished = null;
            }
        }

        /// <summary>
        /// Init success and failure are one-shot too, so a subscriber added after initialization
        /// has completed hears nothing until the manager reports again.
        /// </summary>
        private void OnOfferWallInitSuccessHandler()
        {
            if (OnOfferWallInitSuccess != null)
            {
                OnOfferWallInitSuccess();
                OnOfferWallInitSuccess = null;
            }
        }

        private void OnOfferWallInitFailureHandler()
        {
            if (OnOfferWallInitFailure != null)
            {
                OnOfferWallInitFailure();
                OnOfferWallInitFailure = null;
            }
        }

        /// <summary>
        /// Clears all five offer wall events, the init results included, without invoking them.
        /// </summary>
        public void ResetOfferWallEvents()
        {
            OnOfferWallShown = null;
            OnOfferWallShowFailed = null;
            OnOfferWallFinished = null;
            OnOfferWallInitSuccess = null;
            OnOfferWallInitFailure = null;
        }
        #endregion
    }
}
