/*
 * Delegate that handles a request given as a string-keyed dictionary, with a silent-handling flag,
 * and returns a bool.
 */
using System.Collections.Generic;

namespace MeldeVex.Client.Assets.Scripts.Services.Social {
  public delegate bool ProcessFacebookRequestDelegate(Dictionary<string, object> requestObject, bool silently);
}
