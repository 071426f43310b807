using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Utilities.ViewController
{
	/// <summary>
	/// Utility client for switching between views using tabs.
	/// </summary>
	/// <typeparam name="T">The type of viewController that will be used in the tab contents (must implement ITabContents)</typeparam>
	public class TabController<T> where T : ITabContents
	{
		private List<T> ViewControllers { get; set; }
		private List<UIButton> TabButtons { get; set; }

		private int ActiveIndex { get; set; }

		/// <summary>
		/// Gets the active viewcontroller.
		/// </summary>
		/// <value>The active vc.</value>
		public T ActiveVC
		{
			get
			{
				return ViewControllers[ActiveIndex];
			}
		}

		/// <summary>
		/// Gets the active tab button.
		/// </summary>
		/// <value>The active tab.</value>
		public UIButton ActiveTab
		{
			get
			{
				return TabButtons[ActiveIndex];
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TabController{T}"/> class.
		/// </summary>
		/// <param name="viewControllers">List of viewControllers to be used. Must be same size as buttons.</param>
		/// <param name="tabButtons">List of buttons to be used for tabs</param>
		/// <param name="startingVCIndex">The index of the viewcontroller to start with</param>
		/// <param name="animate">If set to <c>true</c> animates on initialization.</param>
		public TabController(List<T> viewControllers, List<UIButton> tabButtons, int startingVCIndex, bool animate = true)
		{
			ViewControllers = viewControllers;
			TabButtons = tabButtons;

			// Button and controller lists must pair up by index; ActivateInternal indexes both.
			WoFDebug.Assert(ViewControllers.Count == TabButtons.Count, "There aren't enough View Controllers for your tab set");

			ActivateInternal(startingVCIndex, animate);
		}

		/// <summary>
		/// Updates the tabs disabled/enabled states.
		/// </summary>
		public void UpdateTabButtons()
		{
			if(TabButtons == null)
			{
				return;
			}

			for(int i = 0; i < TabButtons.Count; i++)
			{
				// The active tab is disabled and every other tab is enabled.
				TabButtons[i].isEnabled = !(i == ActiveIndex);
			}
		}

		/// <summary>
		/// Activate the specified tab by index.
		/// </summary>
		/// <param name="index">Inded.</param>
		/// <param name="animate">If set to <c>true</c> animate.</param>
		public void Activate(int index, bool animate = true)
		{
			WoFDebug.Assert(index < ViewControllers.Count, "Requested tab index out of range!");

			var requestedViewController = ViewControllers[index];
			var requestedTab = TabButtons[index];

			WoFDebug.Assert(!requestedViewController.IsViewVisible, "ViewController " + requestedViewController.GetType().Name + " is already active!");
			// A disabled tab button means that tab is already active, so a second activation is
			// reported.
			WoFDebug.Assert(requestedTab.isEnabled, "ViewController " + requestedViewController.GetType().Name + "'s tab is already disabled!");

			ActivateInternal(index, animate);
		}

		#region Privates
		/// <summary>
		/// Activates the viewController at <paramref name="index"/>
		/// </summary>
		private void ActivateInternal(int index, bool animate = true)
		{
			ActiveIndex = index;
			var activeVC = ViewControllers[index];
			var activeTab = TabButtons[index];

			// hide all other tabs
			for(int i = 0; i < ViewControllers.Count; i++)
			{
				if (i == index) continue;
				
				var currentVC = ViewControllers[i];
				var currentTab = TabButtons[i];

				currentVC.SetViewIsVisible(false, animate, () => (currentVC as ITabContents)?.TabContentsDidHide());
				// Buttons of hidden tabs are enabled again here, so UpdateTabButtons does not need
				// to be called.
				currentTab.isEnabled = true;
			}

			// show selected tab
			activeVC.SetViewIsVisible(true, animate);
			
			activeTab.isEnabled = false;
			
			(activeVC as ITabContents)?.TabContentsWillShow();
		}
		#endregion
	}
}
