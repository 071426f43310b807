using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.Services.Snapshots;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;

namespace MeldeVex.Client.Assets.Scripts.Services {
  /// <summary>
  /// An interface to represent a client-side service which takes
  /// care of a specific piece of functionality.
  /// </summary>
  public interface IService {
    /// <summary>
    /// Returns the service to its starting state so it can be used again without being rebuilt.
    /// </summary>
    void Reset();
  }
}
