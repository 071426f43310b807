/*
 * Comparison function that orders messages newest first by SentDate.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Messaging
{
	public static class RecentMessageComparer
	{
        public static int Compare(Message x, Message y)
		{
			// The arguments are compared in reverse. If x was sent later than y, the result is
			// negative, so x sorts before y.
			return y.SentDate.CompareTo(x.SentDate);
		}
	}
}
