/*
 * Bit-flag login permissions that combine with OR, e.g. ReadEmail | ReadFriends is 0x03, and
 * Invalid (0) means no flag is set.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Services.Social {
  [Flags]
  public enum LoginPermissions {
    Invalid = 0x0,
    ReadEmail = 0x01,
    ReadFriends = 0x02,
    ReadPhotos = 0x04,
    PublishActions = 0x08
  }
}
