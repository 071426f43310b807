using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using Constants = MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
    /// <summary>
    /// Profile button pressed args.
    /// </summary>
    public class ProfileButtonPressedArgs : EventArgs
    {
        /// <summary>
        /// Initializes with the profile index
        /// </summary>
        public ProfileButtonPressedArgs(int profileIndex)
        {
            ProfileIndex = profileIndex;
        }

        /// <summary>
        /// The profile index associated with this request.
        /// </summary>
        public int ProfileIndex { get; private set; }
    }

    /// <summary>
    /// Social row view: where we sit our face and new game buttons.
    /// </summary>
    public class SocialRowView : View
    {
    	/// <summary>
    	/// Profile root list
    	/// </summary>
    	[SerializeField]
        List<GameObject> _profileRoots;

        /// <summary>
        /// The game list button.
        /// </summary>
        [SerializeField]
        UIButton _gameListButton;

        /// <summary>
        /// The new game button.
        /// </summary>
        [SerializeField]
        UIButton _newGameButton;

        /// <summary>
        /// The list of face buttons could be different lengths on
        /// different devices, so we should use a list.
        /// </summary>
        [SerializeField]
        List<UIButton> _profileButtons;

        [SerializeField]
        UILabel _backupText;

        /// <summary>
        /// Event fired when the new game button is pressed.
        /// </summary>
        internal event EventHandler NewGameButtonPressed;
		/// <summary>
		/// Event fired when the game list button is pressed.
		/// </summary>
		internal event EventHandler GameListButtonPressed;
        /// <summary>
        /// Event fired when a profile button is pressed.
        /// </summary>
        internal event EventHandler<ProfileButtonPressedArgs> ProfileButtonPressed;

        /// <summary>
        /// Gets the supported players.
        /// </summary>
        /// <value>The supported players.</value>
        internal int SupportedPlayers
        {
            // The supported count comes from the profile roots, not the buttons, so both lists
            // must stay the same length.
            get { return _profileRoots.Count; }
        }

        /// <summary>
        /// Gets the profile parent objects
        /// </summary>
        /// <value>The profile buttons.</value>
        internal List<GameObject> ProfileRoots
        {
            get
            {
                return _profileRoots;
            }
        }

        /// <summary>
        /// Sets the active players.
        /// This shows/hides the profile buttons.
        /// </summary>
        /// <value>The active players.</value>
        internal int ActivePlayers
        {
            set
            {
                // The backup text and game list button show only when there are no active players.
                _backupText.SafeSetActive(value == 0);
                _gameListButton.SafeSetActive(value == 0);

                // This loops over the root count but indexes the button list, so it needs at least
                // as many buttons as roots.
                for (var i = 0; i < _profileRoots.Count; ++i)
                {
                    _profileButtons[i].SafeSetActive(i < value);
                }
            }
        }

    	/// <summary>
    	/// Sets the scroll parent. Needs to be propogated since we
        /// don't want to cover any buttons.
    	/// </summary>
    	/// <value>The scroll parent.</value>
    	internal UIScrollView ScrollParent
    	{
    		set
    		{
                // Make sure the buttons don't block scrolling
                _gameListButton.GetComponent<UIDragScrollView>().scrollView = value;
			    _newGameButton.GetComponent<UIDragScrollView>().scrollView = value;
                foreach (var button in _profileButtons)
                {
                    button.GetComponent<UIDragScrollView>().scrollView = value;
                }
            }
    	}

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

    	/// <summary>
        /// Called from Unity to start up. We'll wire up our callback here
    	/// </summary>
        protected override void OnAwake()
        {
			_gameListButton.RegisterOnClickDelegate(OnGameListButtonPressed);
			_newGameButton.RegisterOnClickDelegate(OnNewGameButtonPressed);

            // Register callbacks for player buttons
            for (var i = 0; i < _profileButtons.Count; ++i)
            {
                // Copy the loop variable so each lambda captures its own index instead of a shared
                // one.
                var index = i;
                _profileButtons[i].RegisterOnClickDelegate(() => OnProfileButtonPressed(index));
            }
            foreach (var root in _profileRoots)
            {
                // Every root starts hidden; SetPlayer shows each one by index.
                root.SafeDeactivate();
            }
        }

        /// <summary>
        /// Sets the player by index.
        /// </summary>
        internal void SetPlayer(int index)
        {
            // The index must be below SupportedPlayers, or this throws.
            _profileRoots[index].SafeActivate();
        }

        /// <summary>
        /// Notify our delegate that the game list button was pressed
        /// </summary>
		private void OnGameListButtonPressed()
		{
			GameListButtonPressed.InvokeIfNotNull(this);
		}

        /// <summary>
        /// Notify our delegate that the new game button was pressed
        /// </summary>
        private void OnNewGameButtonPressed()
        {
			NewGameButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Notify our delegate that we've been tapped.
        /// </summary>
        private void OnProfileButtonPressed(int index)
        {
            ProfileButtonPressed.InvokeIfNotNull(this, new ProfileButtonPressedArgs(index));
        }
    }
}
