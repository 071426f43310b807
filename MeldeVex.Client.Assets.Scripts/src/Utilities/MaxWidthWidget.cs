/*
 * NGUI widget that, after each anchor pass, clamps its width to at most _maxWidth.
 */
using System;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    public class MaxWidthWidget : UIWidget
    {
        public int _maxWidth = 650;

        protected override void OnAnchor()
        {
            base.OnAnchor();
            width = Math.Min(width, _maxWidth);
        }
    }
}
