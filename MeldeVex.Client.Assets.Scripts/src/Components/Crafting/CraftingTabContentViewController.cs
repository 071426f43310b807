/*
 * Base for the content shown under a crafting screen tab. It records the tab category it belongs
 * to and meets ITabContents with empty show and hide hooks that subclasses can override. The
 * interface's visibility check is implemented explicitly and forwards to the view controller's own
 * IsViewVisible.
 */
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.EnumerableExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Crafting;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Crafting;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class CraftingTabContentViewController : ViewController, ITabContents
    {
        internal CraftingConstants.CraftingTabCategory TabCategory { get; set; }

        /// <summary>
        /// Empty here; subclasses override these hooks to react when their tab is shown or hidden.
        /// </summary>
        public virtual void TabContentsWillShow()
        {
        }

        public virtual void TabContentsDidHide()
        {
        }

        bool ITabContents.IsViewVisible => IsViewVisible;
    }
}
