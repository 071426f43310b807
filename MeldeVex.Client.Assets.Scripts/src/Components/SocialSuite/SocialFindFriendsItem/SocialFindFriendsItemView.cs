/*
 * A reusable single-button row for the find-friends panel, holding a description label and a
 * button whose press is re-raised as ItemClicked to the controller that called Init. The hardware
 * back button is ignored.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialFindFriendsItem
{
    public class SocialFindFriendsItemView : View
    {
        [SerializeField] private UILabel _descLabel;
        [SerializeField] private UIButton _button;



        internal event EventHandler ItemClicked;



        internal string Description
        {
            set { _descLabel.text = value; }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }



        /// <summary>
        /// Controllers call this from ViewDidAppear, and this is where the button's click delegate
        /// is registered.
        /// </summary>
        internal void Init(string buttonDescription)
        {
            Description = buttonDescription;
            _button.RegisterOnClickDelegate(OnItemClicked);
        }



        private void OnItemClicked()
        {
            ItemClicked.InvokeIfNotNull(this);
        }
    }
}
