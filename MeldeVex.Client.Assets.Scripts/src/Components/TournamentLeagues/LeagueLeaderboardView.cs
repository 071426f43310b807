/*
 * Surface of the league leaderboard screen. It exposes the transform that holds the scroll view
 * and toggles for the find-me and scroll-to-top buttons. It forwards back, find-me and
 * scroll-to-top presses to subscribers as events.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeagues
{
    public class LeagueLeaderboardView : View
    {
        [SerializeField]
        Transform _scrollViewTransform;

        [SerializeField]
        UIButton _findMeButton;

        [SerializeField]
        UIButton _scrollToTopButton;

        internal event EventHandler BackButtonPressedHandler = null;
        internal event EventHandler FindMeButtonPressedHandler = null;
        internal event EventHandler ScrollToTopButtonPressedHandler = null;


        internal Transform ScrollViewTransform { get { return _scrollViewTransform; } }
        internal bool EnableFindMeButton { set { _findMeButton.isEnabled = value; } }
        internal bool EnableScrollToTopButton { set { _scrollToTopButton.isEnabled = value; } }

        /// <summary>
        /// Respond routes the hardware back button to OnBackButtonPressed below.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Respond; } }

        /// <summary>
        /// Each handler fires only when something is subscribed, with this view as sender and null
        /// event args, so subscribers must not read the args.
        /// </summary>
        public override void OnBackButtonPressed()
        {
            if (BackButtonPressedHandler != null)
            {
                BackButtonPressedHandler(this, null);
            }
        }

        /// <summary>
        /// Button presses carry no data; subscribers decide what finding the player means.
        /// </summary>
        public void OnFindMeButtonPressed()
        {
            if (FindMeButtonPressedHandler != null)
            {
                FindMeButtonPressedHandler(this, null);
            }
        }

        public void OnScrollToTopButtonPressed()
        {
            if (ScrollToTopButtonPressedHandler != null)
            {
                ScrollToTopButtonPressedHandler(this, null);
            }
        }
    }
}
