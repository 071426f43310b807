using System.Collections.Generic;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    public static class ScreenUtils
    {
        /// <summary>
        /// Returns a Unity Rect object that represents the pixel rectangle a camera is rendering to.
        /// </summary>
        /// <param name="cam"></param>
        /// <returns>An easy to use data structure for the x, y, width, height properties. The coordinates, x and y, are in the bottom left corner of the rectangle</returns>
        public static Rect SafePixelRect(Camera cam)
        {
            return cam.pixelRect;
        }

        public static class UI
        {
            public static void SetWidgetListColors(Color color, IEnumerable<UIWidget> widgets)
            {
                if (widgets == null) return;

                foreach (var widget in widgets)
                {
                    if (widget != null) widget.color = color;
                }
            }

            public static void SetWidgetListColors(IEnumerable<Color> color, IEnumerable<UIWidget> widgets)
            {
                if (widgets == null || color == null) return;

                // Colors pair with widgets by position; the loop stops at whichever sequence ends
                // first, and a null widget here is not skipped.
                var colorList = color.GetEnumerator();

                foreach (var widget in widgets)
                {
                    if (!colorList.MoveNext())
                        break;

                    widget.color = colorList.Current;
                }
            }

            /// <summary>
            /// This is our scale factor for any camera that has a "fixed size" mode set to have it's orthographic size equal to the Screen.height/20. 
            /// This was set to take the iphone 4 size of Screen.width = 960.0f and Screen.height = 640.0f and convert it into a landscape aspect ratio that is the same as the max size of our level backgrounds, 1136.0f x 640.0f, cutting off the sides of the level background. 
            /// To get back to the correct scaled size that is related to the perspective of the game we multiply against this scale factor.
            /// </summary>
            public static float FixedSizeScaleFactor
            {
                // Example: a 640-pixel-high screen gives 1136 / 640 = 1.775.
                get { return Constants.ScreenSizeSettings.UI.ManualHeight / Screen.height; }
            }

            /// <summary>
            /// Use this to get the width of the UI if it was using a camera that is set to "fixed size" mode as a scaling mode. 
            /// This helps us calculate this so nothing looks distorted.
            /// Screen.width being at an aspect ratio of something like 2:3 instead of 1:1 can screw up how the text looks on screen if we don't adjust width and height 
            /// to take that into account.
            /// </summary>
            public static float AdjustedScreenWidth
            {
                // 960 * 1.775 = 1704 on a 960 x 640 screen.
                get { return Screen.width * FixedSizeScaleFactor; }
            }

            /// <summary>
            /// Use this to get the height of the UI if it was using a camera that is set to "fixed size" mode as a scaling mode. 
            /// This helps us calculate this so nothing looks distorted.
            /// </summary>
            public static float AdjustedScreenHeight
            {
                // Always comes out to 1136, whatever the screen height.
                get { return Screen.height * FixedSizeScaleFactor; }
            }
        } // class UI


        public static class World
        {
            /// <summary>
            /// Returns the frustum width for world space cameras (e.g. UICamera).
            /// Thanks http://wiki.unity3d.com/index.php/FrustrumPlaneCaster for the info.
            /// </summary>
            /// <param name="camera">The target camera.</param>
            /// <param name="distance">The distance the frustum width is calculated for.</param>
            /// <returns>The horizontal field of view of the camera.</returns>
            public static float GetFrustumWidth(Camera camera, float distance)
            {
                return HeightToWidth(camera, GetFrustumHeight(camera, distance));
            }

            /// <summary>
            /// Full height of the view at the given distance: 2 * d * tan(fov / 2), where
            /// fieldOfView is the vertical angle in degrees.
            /// </summary>
            public static float GetFrustumHeight(Camera camera, float distance)
            {
                return 2.0f * distance * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            }

            public static float GetFrustumDistanceForWidth(Camera camera, float frustumWidth)
            {
                return GetFrustumDistanceForHeight(camera, WidthToHeight(camera, frustumWidth));
            }

            public static float GetFrustumDistanceForHeight(Camera camera, float frustumHeight)
            {
                // Inverse of GetFrustumHeight, so feeding one's output to the other returns the
                // input.
                return frustumHeight * 0.5f / Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            }

            public static float CalcFOVForWidth(Camera camera, float frustumWidth, float distance)
            {
                return CalcFOVForHeight(WidthToHeight(camera, frustumWidth), distance);
            }

            public static float CalcFOVForHeight(float frustumHeight, float distance)
            {
                // Gives the vertical field of view in degrees; a distance of zero divides by zero.
                return 2.0f * Mathf.Atan(frustumHeight * 0.5f / distance) * Mathf.Rad2Deg;
            }

            public static float WidthToHeight(Camera camera, float width)
            {
                // Aspect is width over height, so this divides to turn a horizontal size into a
                // vertical one.
                return width / camera.aspect;
            }

            public static float HeightToWidth(Camera camera, float height)
            {
                return height * camera.aspect;
            }
        }// class World


        public static class ScreenSize
        {
            /// <summary>
            /// Width of the screen in inches. If the device's DPI is unknown, falls back to 100 DPI.
            /// </summary>
            public static float WidthInches
            {
                get { return Screen.width/GetDpi(); }
            }

            /// <summary>
            /// Height of the screen in inches. If the device's DPI is unknown, falls back to 100 DPI.
            /// </summary>
            public static float HeightInches
            {
                get { return Screen.height/GetDpi(); }
            }

            /// <summary>
            /// Width of the screen in centimeters. If the device's DPI is unknown, falls back to 100 DPI.
            /// </summary>
            public static float WidthCentimeters
            {
                get { return Constants.ScreenSizeSettings.InchesToCentimeters*WidthInches; }
            }

            /// <summary>
            /// Height of the screen is centimeters. If the device's DPI is unknown, falls back to 100 DPI.
            /// </summary>
            public static float HeightCentimeters
            {
                get { return Constants.ScreenSizeSettings.InchesToCentimeters*HeightInches; }
            }


            public static bool IsDpiKnown()
            {
                // Screen.dpi reports zero when the platform can't tell, so zero is read as
                // unknown.
                return !Mathf.Approximately(Screen.dpi, 0);
            }

            private static float GetDpi()
            {
                return IsDpiKnown() ? Screen.dpi : Constants.ScreenSizeSettings.DefaultDpi;
            }

            public static ScreenWidthType GetScreenWidthType()
            {
                var widthInches = WidthInches;
                // Example: 1080 pixels at 400 dpi is 2.7 inches and counts as Small; at the 100
                // dpi fallback the same width is 10.8 inches and counts as Large.
                return widthInches < Constants.ScreenSizeSettings.MinInchWidthMedium ? ScreenWidthType.Small :
                    widthInches < Constants.ScreenSizeSettings.MinInchWidthLarge ? ScreenWidthType.Medium :
                    ScreenWidthType.Large;
            }

            public enum ScreenWidthType
            {
                Small = 0,
                Medium = 1,
                Large = 2
            }

            public static bool IsSmallWidth()
            {
                return GetScreenWidthType() == ScreenWidthType.Small;
            }

            public static bool IsMediumWidth()
            {
                return GetScreenWidthType() == ScreenWidthType.Medium;
            }

            public static bool IsLargeWidth()
            {
                return GetScreenWidthType() == ScreenWidthType.Large;
            }
        } // class ScreenSize
    } // class ScreenUtils
}
