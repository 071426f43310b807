/*
 * Abstract MonoBehaviour base shared by the early and late lifecycle listeners.
 */
using UnityEngine;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Utilities.LifecycleTracker
{
    public abstract class UnityLifecycleListenerBase : MonoBehaviour
    {
    }
}
