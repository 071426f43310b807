using System.Collections.Generic;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Controls.Menu.Cullculator
{
    public interface ICullable
    {
        /// <summary>
        /// Turns off drawing or updates for content that is off screen.
        /// </summary>
        void SetCulled(bool culled);

        /// <summary>
        /// Returns bounds cube center and half extents. Format: all of these fit in array of exactly 6 values, where first 3 are center (of type Vector3) and
        /// following 3 are half extent (of type Vector3).
        /// </summary>
        bool GetGlobalTopAndBottom(float[] topAndBottom);
    }

    public interface ICullableProvider
    {
        /// <summary>
        /// Content the culler checks on every pass.
        /// </summary>
        IEnumerable<ICullable> CullableContent { get; }
    }
}
