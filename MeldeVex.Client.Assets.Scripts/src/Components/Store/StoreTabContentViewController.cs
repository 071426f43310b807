/*
 * Base class for store tab page controllers. Each one reports its tab category, can react to being
 * shown or hidden, and exposes the view controller's visibility through ITabContents.
 */
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using StoreTabCategory = MeldeVex.Client.Assets.Scripts.Constants.StoreSettings.StoreTabCategory;

namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
	public abstract class StoreTabContentViewController : ViewController, ITabContents
	{
		public abstract StoreTabCategory TabCategory { get; }

		public virtual void TabContentsWillShow() {}
		public virtual void TabContentsDidHide() {}

		bool ITabContents.IsViewVisible
		{
			get { return IsViewVisible; }
		}
	}
}
