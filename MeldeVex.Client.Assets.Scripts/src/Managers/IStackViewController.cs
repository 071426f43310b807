/*
 * Declares a view controller contract whose only member is an event that carries
 * PopViewControllerEventArgs to subscribers.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models;

namespace MeldeVex.Client.Assets.Scripts.Managers {
	public interface IStackViewController {
		event EventHandler<PopViewControllerEventArgs> PopViewController;
	}
}
