using JetBrains.Annotations;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Extensions
{
	public static class Vector3Extensions
	{
		/// <summary>
		/// Extension method on floats in order to compare with some sane tolerance.
		/// </summary>
		/// <param name="self">This float value.</param>
		/// <param name="other">The comparison float.</param>
		/// <returns>True if the passed in comparison is within the threshold value, and false if it is not.</returns>
		private static float VectorApproximateThreshold = 0.0005f;
		public static bool Approximately(this float self, float other)
		{
			// Strictly less than 0.0005, so values exactly 0.0005 apart are not equal.
			return Mathf.Abs(self - other) < VectorApproximateThreshold;
		}

		/// <summary>
		/// Compares two vector3s with one another with an approxmiation.
		/// </summary>
		/// <param name="self">Our base vector3.</param>
		/// <param name="other">The vector3 we are comparing.</param>
		/// <returns>True if self is close enough to other, false if it isn't.</returns>
		public static bool Approximately(this Vector3 self, Vector3 other)
		{
			// Each axis is checked on its own, so the allowed distance is a box, not a sphere.
			return Approximately(self.x, other.x) && Approximately(self.y, other.y) && Approximately(self.z, other.z);
		}

		/// <summary>
		/// Takes a worldside world objects transform vector3 position and converts it such that
		/// we get a uiside value that will give us the appropriate screen position
		/// </summary>
		/// <param name="worldPosition">The 3d object's transform vector3.</param>
		/// <param name="worldCamera">The 3d object's camera.</param>
		/// <param name="uiCamera">The UI camera.</param>
		/// <param name="uiRoot">The Ui root.</param>
		/// <returns></returns>
		public static Vector3 Convert3DWorldPositionToUiPosition([NotNull]this Vector3 worldPosition, [NotNull] Camera worldCamera, [NotNull] Camera uiCamera, [NotNull] UIRoot uiRoot)
		{
			//Better start
			// convert 3d point to screen point
			// using very "translated" calculation

			Vector3 screenPosition = worldCamera.WorldToScreenPoint(worldPosition);
			// Shifts the screen origin from the bottom-left corner to the center, where the UI
			// places zero.
			float targetX = screenPosition.x - uiCamera.pixelWidth * 0.5f;
			float targetY = screenPosition.y - uiCamera.pixelHeight * 0.5f;
			float manualHeight = uiRoot.manualHeight;
			// Maps pixels to UI units; e.g. manualHeight 1080, pixelHeight 540, orthographicSize 1
			// gives scale 2.
			float scale = manualHeight / uiCamera.pixelHeight * uiCamera.orthographicSize;
			float newX = targetX * scale;
			float newY = targetY * scale;
			// Depth is dropped, so points behind the world camera still map to a position.
			return new Vector3(newX, newY, 0);
		}
	}
}
