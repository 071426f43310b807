using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = System.Object;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
	using JetBrains.Annotations;

	/// <summary>
	/// Extends functionality of unity's <see cref="Transform"/> class.
	/// </summary>
	public static class TransformExtensions
	{
		/// <summary>
		/// Appends path from passed transform upwards towards stopAt, or Root.
		/// </summary>
		public static string PrintPathToRoot(this Transform trans, Transform stopAt = null)
		{
			// A null transform or reaching stopAt ends the recursion; stopAt itself is never
			// printed, so the path is relative to it.
			if (trans == null || trans == stopAt)
			{
				// With no stopAt the walk runs past the scene root, so a child of a root named "A"
				// gives "/A/Child".
				return string.Empty;
			}

			// append parents

			// append us
			return PrintPathToRoot(trans.parent, stopAt) + "/" + trans.name;
		}

		/// <summary>
		/// Prints the localHiearchy of this transform.
		/// Using root is faster because it doesn't have to go up the tree first.  Bottom up isn't usable unless
		/// you want each children's name printed out (including the root).
		/// </summary>
		/// <param name="trans">Trans.</param>
		public static string PrintHierarchyUpward(this Transform trans)
		{
			// Level is passed by ref so each frame, after its parent returns, indents one step
			// deeper than that parent.
			int level = 0;
			return PrintHierarchyUpwardHelper(trans, ref level);
		}

		/// <summary>
		/// Prints the localHiearchy of this transform.
		/// Using root is faster because it doesn't have to go up the tree first.  Bottom up isn't usable unless
		/// you want each children's name printed out (including the root).
		/// </summary>
		/// <param name="trans">Trans.</param>
		static string PrintHierarchyUpwardHelper(Transform trans, ref int level)
		{
			// Recursion runs to the root before anything is printed, so output reads root first
			// and ends with this transform.
			var builder = string.Empty;

			// go up first
			if (trans.parent != null)
			{
				// The parent returns with level set to its own depth; the increment below makes
				// this node one deeper.
				builder += PrintHierarchyUpwardHelper(trans.parent, ref level);

				// done after since we go up first
				++level;
			}

			// print current
			return builder + GetIndentedName(trans, level);
		}

		/// <summary>
		/// Prints the localHiearchy of this transform.
		/// Since we go downward, we don't want to include the root here though since we don't print the passed in root otherwise we would get too many root printed.
		/// </summary>
		/// <param name="trans">Trans.</param>
		public static string PrintHierarchyDownward(this Transform trans)
		{
			return PrintHierarchyDownwardHelper(trans, 0);
		}

		/// <summary>
		/// Prints the localHiearchy of this transform.
		/// Recursively calls itself on all children with adding appended spaces.
		/// </summary>
		/// <param name="trans">Trans.</param>
		static string PrintHierarchyDownwardHelper(Transform trans, int level)
		{
			// The passed transform is printed at level 0 and each generation of children adds one
			// dash.
			var builder = GetIndentedName(trans, level);

			// Iterating a Transform yields its direct children, including inactive ones.
			foreach (Transform child in trans)
			{
				builder += PrintHierarchyDownwardHelper(child, level + 1);
			}

			return builder;
		}

		static string GetIndentString(int indentLevel)
		{
			return "-".Repeat(indentLevel);
		}

		/// <summary>
		/// Inactive objects are tagged by activeSelf, so a child of an inactive parent still shows
		/// as active.
		/// </summary>
		static string GetIndentedName([NotNull] Transform trans, int indentLevel)
		{
			return string.Format("{0}{1}{2}\n", GetIndentString(indentLevel), trans.name, trans.gameObject.activeSelf ? string.Empty : " (inactive)");
		}

		/// <summary>
		/// Returns list of all parent indices in a specific type of search.
		/// </summary>
		[NotNull]
		public static List<int> GetParentIndexHierarchy(this Transform trans, bool topDown = true)
		{
			// Stops before the root, so a root transform gives an empty list and the root's own
			// sibling index is never recorded.
			var hierarchy = new List<int>();

			// build hierarchy
			while (trans != null && trans.parent != null)
			{
				hierarchy.Add(trans.GetSiblingIndex());
				trans = trans.parent;
			}

			// Gathered leaf upward; reversing puts the root's child index first, the order
			// FindMatchingChild walks.
			if (topDown)
			{
				hierarchy.Reverse();
			}

			return hierarchy;
		}

		/// <summary>
		/// Returns the path for this transform
		/// </summary>
		[NotNull]
		public static string PathInScene(this Transform root)
		{
			var nameHierarchy = new List<string>();
			// Unlike PrintPathToRoot this includes the scene root, so a root "A" with child "B"
			// gives "/A/B".
			for (Transform trans = root; trans != null; trans = trans.parent)
			{
				nameHierarchy.Add(trans.name);
			}
			// Build the path in reverse so we get the top-down path
			var pathString = new StringBuilder();
			// Names were gathered leaf first, so reading backward yields the top-down path.
			for (int i = nameHierarchy.Count - 1; i >= 0; i--)
			{
				pathString.Append("/");
				pathString.Append(nameHierarchy[i]);
			}
			return pathString.ToString();
		}

		/// <returns>Finds a target that matches the hierachy starting with this transform and moving downwards.</returns>
		public static Transform FindMatchingChild(this Transform targetRoot, List<int> indexHierarchy)
		{
			// An empty index list returns targetRoot itself.
			Transform trans = targetRoot;

			foreach (var index in indexHierarchy)
			{
				// check if the current trans even has the given child index
				if (index >= trans.childCount || index < 0)
				{
					// Returns null instead of throwing so a hierarchy that no longer matches can
					// be handled by the caller.
					WoFDebug.LogWarning(string.Format("child index out of bounds {0} {1}", index, trans), trans);
					return null;
				}

				// go down the parent / index stack
				trans = trans.GetChild(index);
			}

			return trans;
		}

		/// <summary>
		/// Resets the transform to the identity.
		/// </summary>
		/// <param name="transform">Transform.</param>
		public static void ResetLocalTransform(this Transform transform, bool scale = true, bool position = true, bool rotation = true)
		{
			if (scale)
			{
				transform.localScale = Vector3.one;
			}

			if (position)
			{
				transform.localPosition = Vector3.zero;
			}

			if (rotation)
			{
				transform.localRotation = Quaternion.identity;
			}
		}

		/// <summary>
		/// Finds the camera nearest the object
		/// </summary>
		/// <param name="transform"></param>
		/// <returns></returns>
		public static Camera GetCameraParent(this Transform transform)
		{
			// Starts at the parent, so a camera on this transform itself is never returned; null
			// if no ancestor has one.
			Transform cTransform = transform.parent;
			while (cTransform != null)
			{
				Camera cam = cTransform.GetComponent<Camera>();
				if (cam != null)
				{
					return cam;
				}

				cTransform = cTransform.parent;
			}
			return null;
		}

		#region GameObject Utilities

		/// <summary>
		/// Activates or deactivates the <see cref="gameObject"/> a <see cref="Component"/> is attached to. Has some additional safety features.
		/// Wanting to activate and false or wanting to deactivate and it is false will early exit before checking out the gameobject(this helps with performance).
		/// 
		/// Passing in a null <see cref="Transform"/> is valid and will not throw a MissingComponent exception.
		/// </summary>
		public static void SafeSetActive(this Transform transform, bool active)
		{
			if (transform != null)
			{
				transform.gameObject.SafeSetActive(active);
			}
		}

		/// <summary>
		/// Checks if <see cref="GameObject"/> is Activated before calling <see cref="GameObject"/> SetActive with true
		/// 
		/// Passing in a null <see cref="Transform"/> is valid and will not throw a MissingComponent exception.
		/// </summary>
		public static void SafeActivate(this Transform transform)
		{
			if (transform != null)
			{
				transform.gameObject.SafeActivate();
			}
		}

		/// <summary>
		/// Checks if <see cref="GameObject"/> is Activated before calling <see cref="GameObject"/> SetActive with false
		/// 
		/// Passing in a null <see cref="Transform"/> is valid and will not throw a MissingComponent exception.
		/// </summary>
		public static void SafeDeactivate(this Transform transform)
		{
			if (transform != null)
			{
				transform.gameObject.SafeDeactivate();
			}
		}

		#endregion

		#region Position

		// Extensions for setting the local position.

		public static void SetLocalX(this Transform transform, float x)
		{
			transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
		}

		public static void SetLocalY(this Transform transform, float y)
		{
			transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
		}

		public static void SetLocalZ(this Transform transform, float z)
		{
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
		}

		#endregion

		#region Depth

		/// <summary>
		/// Includes inactive children and this transform itself; depth may become negative if a
		/// negative amount is passed.
		/// </summary>
		public static void AddWidgetDepth(this Transform transform, int depth)
		{
			if (transform != null)
			{
				// Widgets
				var components = transform.GetComponentsInChildren<UIWidget>(true);
				foreach (var component in components)
				{
					component.depth += depth;
				}
			}
		}

		/// <summary>
		/// Shifts this panel and every nested panel by the same amount, keeping their relative
		/// order.
		/// </summary>
		public static void AddPanelDepth(this Transform transform, int depth)
		{
			if (transform != null)
			{
				// Panels
				var components = transform.GetComponentsInChildren<UIPanel>(true);
				foreach (var component in components)
				{
					component.depth += depth;
				}
			}
		}

		#endregion

		#region Child Nodes

		/// <summary>
		/// Returns a list of the direct child objects
		/// </summary>
		/// <returns>The child list.</returns>
		/// <param name="includeInactive">If set to <c>true</c> include inactive.</param>
		public static List<Transform> GetChildList(this Transform transform, bool includeInactive = true)
		{
			var childList = new List<Transform>();
			for (int i = 0; i < transform.childCount; i++)
			{
				var childTransform = transform.GetChild(i);

				if (childTransform != null)
				{
					// activeInHierarchy also excludes children whose own flag is on but whose
					// ancestor is inactive.
					if (includeInactive || childTransform.gameObject.activeInHierarchy)
					{
						childList.Add(childTransform);
					}
				}
			}
			return childList;
		}
		#endregion
	}
}
