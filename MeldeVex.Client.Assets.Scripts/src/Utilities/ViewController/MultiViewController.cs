using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Utilities.ViewController
{
	/// <summary>
	/// Utility client for switching between multiple view controllers.
	/// </summary>
	/// <typeparam name="T">The type of view controller that will be used in the tab contents (must implement ITabContents)</typeparam>
	public class MultiViewController<T> : IMultiViewController where T : ITabContents
	{
		private List<T> ViewControllers { get; set; }

		public int ActiveIndex { get; private set; }

		/// <summary>
		/// Gets the active viewcontroller.
		/// </summary>
		/// <value>The active vc.</value>
		public T ActiveVC
		{
			get
			{
				// Throws if the list is empty.
				return ViewControllers[ActiveIndex];
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MultiViewController{T}"/> class.
		/// </summary>
		/// <param name="viewControllers">List of viewcontrollers to be used.</param>
		/// <param name="startingVCIndex">The index of the viewcontroller to start with</param>
		/// <param name="animate">If set to <c>true</c> animates on initialization.</param>
		public MultiViewController(List<T> viewControllers, int startingVCIndex, bool animate = true)
		{
			ViewControllers = viewControllers;
			
			// The list is kept by reference, so later changes to it affect this controller.
			ActivateInternal(startingVCIndex, animate);
		}

		/// <summary>
		/// Activate the specified tab by index.
		/// </summary>
		/// <param name="index">Inded.</param>
		/// <param name="animate">If set to <c>true</c> animate.</param>
		public void Activate(int index, bool animate = true)
		{
			// Only the upper bound is checked; a negative index fails at the indexer.
			WoFDebug.Assert(index < ViewControllers.Count, "Requested view index out of range!");

			var requestedViewController = ViewControllers[index];
			
			WoFDebug.Assert(!requestedViewController.IsViewVisible, "ViewController " + requestedViewController.GetType().Name + " is already active!");

			ActivateInternal(index, animate);
		}
		
		public void ActivateNext(bool animate = true)
		{
			WoFDebug.Assert(ViewControllers.Count > 0, "No views!");
			
			// Wraps around; example: with three views, index 2 moves to 0.
			int newActiveIndex = (ActiveIndex +1 ) % ViewControllers.Count;

			Activate( newActiveIndex, animate );
		}

		/// <summary>
		/// Show the current active viewcontroller.
		/// </summary>
		public void Show()
		{
			// Asserts if the active view is already visible.
			Activate(ActiveIndex);
		}

		/// <summary>
		/// Hide the current active viewcontroller.
		/// </summary>
		public void Hide()
		{
			for ( int i = 0; i < ViewControllers.Count; i++ )
			{
				var currentVC = ViewControllers[i];
				// This hide is never animated, whatever was passed before.
				currentVC.SetViewIsVisible(false, false, () => (currentVC as ITabContents)?.TabContentsDidHide());
			}
		}
		
		#region Privates
		/// <summary>
		/// Activates the viewController at <paramref name="index"/>
		/// </summary>
		private void ActivateInternal(int index, bool animate = true)
		{
			ActiveIndex = index;
			var activeVC = ViewControllers[index];
			
			// hide all other tabs
			for(int i = 0; i < ViewControllers.Count; i++)
			{
				if (i == index) continue;
				
				var currentVC = ViewControllers[i];

				// Each lambda captures its own currentVC, so every callback hides the right
				// controller.
				currentVC.SetViewIsVisible(false, animate, () => (currentVC as ITabContents)?.TabContentsDidHide());
			}
			
			// show selected tab
			activeVC.SetViewIsVisible(true, animate);
			(activeVC as ITabContents)?.TabContentsWillShow();
		}
		#endregion
	}
}
