using System;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using UnityEngine;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Common.Models.Locations;

namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
    /// <summary>
    /// Event tile.
    /// </summary>
    public class EventTileView : View
    {
        /// <summary>
        /// The tile button.
        /// </summary>
        [SerializeField]
        UIButton _tileButton;
        /// <summary>
        /// The description label.
        /// </summary>
        [SerializeField]
        UILabel _description;
        /// <summary>
        /// The background / photo for the tournament.
        /// </summary>
        [SerializeField]
        UITexture _background;

        /// <summary>
        /// The location icon.
        /// </summary>
        [SerializeField]
        UITexture _locationIcon;

    	/// <summary>
    	/// The counter (number of players) label.
    	/// </summary>
    	[SerializeField]
        UILabel _counter;
        /// <summary>
        /// Counter Parent.
        /// </summary>
        [SerializeField]
        Transform _counterParent;
        /// <summary>
        /// Ranking Parent.
        /// </summary>
        [SerializeField]
        Transform _rankingParent;
        /// <summary>
        /// Ranking Icon.
        /// </summary>
        [SerializeField]
        UISprite _rankingIcon;
        /// <summary>
        /// Ranking Text.
        /// </summary>
        [SerializeField]
        UILabel _ranking;

        /// <summary>
        /// Event fired when the button is pressed.
        /// </summary>
        internal event EventHandler<EventTileEventArgs> TileButtonPressed;

    	/// <summary>
        /// Event fired when an update is requested.
        /// </summary>
        internal event EventHandler<EventTileEventArgs> UpdateTile;

        /// <summary>
        /// The last page loading completed event.
        /// </summary>
        internal event EventHandler<EventTileEventArgs> LoadingCompleted;

        /// <summary>
        /// Both indices are copied from the spec in Configure and sent back in every event this
        /// tile raises, so listeners can tell which tile and which event it refers to.
        /// </summary>
        private int EventIndex { get; set; }
        private int IndexOnRow { get; set; }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

    	/// <summary>
        /// Register for button callback.
        /// </summary>
        protected override void OnAwake()
        {
            _tileButton.RegisterOnClickDelegate(OnTileButtonPressed);         
        }

    	/// <summary>
        /// Requests an update every frame.
        /// </summary>
        private void Update()
        {
            // Notify our delegate...
            UpdateTile.InvokeIfNotNull(this, new EventTileEventArgs(IndexOnRow, EventIndex));
        }

    	/// <summary>
    	/// Configures this instance with the given spec.
    	/// </summary>
        internal void Configure(EventTileSpec spec)
        {
            // Set the indices before starting any load, because the load callbacks read them when
            // they fire.
            IndexOnRow = spec.IndexOnRow;
            EventIndex = spec.EventIndex;

            _description.text = spec.Description;

            // Determine whether to use ranking or flat count
            bool isRanking = false;
            bool hasCount = false;
            // A league icon takes priority: when one is given, the counter text is shown as a
            // ranking and the plain counter stays hidden even if it is set.
            if (!string.IsNullOrEmpty(spec.LeagueIconURI))
            {
                // ranking
                _ranking.text = spec.Counter;
                _rankingIcon.spriteName = spec.LeagueIconURI;

                isRanking = true;
            }
            else if (!string.IsNullOrEmpty(spec.Counter))
            {
                // counter
                _counter.text = spec.Counter;
                hasCount = true;
            }
            // Only toggle when the state differs, so an unchanged tile does no activation work.
            // With neither an icon nor a counter, both parents end up hidden.
            if (isRanking != _rankingParent.gameObject.activeInHierarchy)
            {
                _rankingParent.SafeSetActive(isRanking);
            }
            
            if (hasCount != _counterParent.gameObject.activeInHierarchy)
            {
                _counterParent.SafeSetActive(hasCount);
            }

            // A location key wins over an image URL; the background image is not requested in that
            // case.
            if (spec.LocationKey != null)
            {
                LocationAssetHelper.Instance.GetLocationIcon(
                spec.LocationKey, (Texture texture, LocationKey location) =>
                {
                    // This callback can run after the tile is gone, which is why the texture goes
                    // through the Safe setter.
                    _locationIcon.SafeSetTexture(texture);

                    LoadingCompleted.InvokeIfNotNull (this, new EventTileEventArgs (IndexOnRow, EventIndex));
                });
                // Return so only one load is started and LoadingCompleted fires once for this
                // path.
                return;
            }

            // With no location and no image URL, LoadingCompleted is never raised for this tile.
            if (string.IsNullOrEmpty(spec.ImageURL))
            {
                return;
            }

            CoEx.Instance.StartCoroutine(ImageService.GetImageFromUrl(spec.ImageURL, (tex) =>
            {
                // The download can finish after the tile is destroyed, so the background is
                // checked before use.
                if (_background != null)
                {
                    _background.mainTexture = tex;
                }

                LoadingCompleted.InvokeIfNotNull (this, new EventTileEventArgs (IndexOnRow, EventIndex));
            }));
        }

    	/// <summary>
        /// Notify the delegate that the button was pressed
        /// </summary>
        private void OnTileButtonPressed()
        {
            TileButtonPressed.InvokeIfNotNull(this, new EventTileEventArgs(IndexOnRow, EventIndex));
        }
    }
}
