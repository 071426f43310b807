/*
 * Lifecycle listener component that, like the early one, adds no members.
 */
using UnityEngine;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Utilities.LifecycleTracker
{
    public class UnityLifecycleListenerLate : UnityLifecycleListenerBase
    {
    }
}
