using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions
{
	public static class EnvelopContentExtensions
	{
		// Shorthand for a callback then delayed by one frame.
		public static void ExecuteAtEndOfFrame(this EnvelopContent envelopContent)
		{
		    // A coroutine cannot start on an inactive object, so the CoEx instance runs it
		    // instead.
		    var mono = envelopContent.gameObject.activeInHierarchy ? (UnityEngine.MonoBehaviour) envelopContent : CoEx.Instance;
			CoEx.CallbackAtEndOfFrame(mono, envelopContent.Execute);
		}
	}
}
