// Stand-in for MATSDK's MATBinding and MATDelegate (the MobileAppTracking attribution SDK; the repo holds its enums).
// Nothing is tracked: values the game sets are logged and dropped.
using UnityEngine;

namespace MATSDK
{
	public class MATBinding : MonoBehaviour
	{
		public static void SetUserId(string userId)
		{
			Debug.Log("MAT (stand-in, dropped): user id " + userId);
		}
	}

	/// <summary>Receives the tracker's callbacks; the stand-in sends none.</summary>
	public class MATDelegate : MonoBehaviour
	{
	}
}
