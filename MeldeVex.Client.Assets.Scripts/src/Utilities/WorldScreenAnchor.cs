/*
 * Keeps the Target transform pinned to a point at an edge or at the centre of a camera's view, and
 * places it again every frame in both play and edit mode. When Cam and Target are both set, Update
 * calls SnapToAnchor. That method picks a viewport point for ScreenAnchor, pulls it Border pixels
 * toward the centre, sets its depth to Distance, converts it to world space through Cam and then
 * adds WorldOffset.
 */
#region Includes

using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Enums;

#endregion

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    [ExecuteInEditMode]
    public class WorldScreenAnchor : MonoBehaviour
    {
        #region Inspector Variables

        public Transform Target;
        public Camera Cam;

        public AnchorType ScreenAnchor;
        /// <summary>
        /// Pixels by which the anchor is pulled in from the screen edge; GetAnchorUV(AnchorType,
        /// float) divides this by the camera's pixel size to turn it into viewport units.
        /// </summary>
        public float Border = 30;
        /// <summary>
        /// Becomes the viewport z passed to ViewportToWorldPoint, which reads it as world units in
        /// front of Cam.
        /// </summary>
        public float Distance = 10;
        public Vector3 WorldOffset = Vector3.zero;

        #endregion

        #region Monobehaviour Functions

        private void Update()
        {
            if (Cam != null && Target != null)
                SnapToAnchor();
        }

        #endregion

        #region PublicFunctions

        public void SnapToAnchor()
        {
            var distance = Distance;
            var position = GetAnchorPosition(ScreenAnchor, distance, Border);

            Target.position = position + WorldOffset;
        }

        #endregion

        #region Private Functions

        private Vector3 GetAnchorPosition(AnchorType anchor, float depth, float relativeOffset)
        {
            var viewport = GetAnchorUV(anchor, relativeOffset);
            viewport.z = depth;

            return Cam.ViewportToWorldPoint(viewport);
        }

        private Vector3 GetAnchorUV(AnchorType anchorType, float borderOffset)
        {
            var uv = GetAnchorUV(anchorType);
            // Moves the anchor toward the screen centre by borderOffset pixels along the
            // normalized centre-to-anchor direction in the screen plane, converted to viewport
            // units. Centre falls back to (0.5,0.5), where
            // the direction is zero and no offset is applied.
            var dir = ((uv - new Vector3(0.5f, 0.5f, 0)) * 2).normalized * -borderOffset;
            // Example: for a Left anchor at (0, 0.5) with Border 30, the direction is (-1, 0)
            // times -30, which gives (30, 0). On a camera 1080 pixels wide, x becomes 30/1080 ≈
            // 0.028.
            uv += new Vector3(dir.x / Cam.pixelWidth, dir.y / Cam.pixelHeight, 0);

            return uv;
        }

        private static Vector3 GetAnchorUV(AnchorType anchorType)
        {
            switch (anchorType)
            {
                case AnchorType.Bottom:
                    return new Vector3(0.5f, 0, 0);
                case AnchorType.Top:
                    return new Vector3(0.5f, 1f, 0);
                case AnchorType.Left:
                    return new Vector3(0, 0.5f, 0);
                case AnchorType.Right:
                    return new Vector3(1f, 0.5f, 0);
            }

            // Any AnchorType not listed above falls back to the viewport centre.
            return new Vector3(0.5f, 0.5f, 0);
        }

        #endregion
    }
}
