// Stand-in for Helpshift's HelpshiftSdk and Helpshift.Campaigns.HelpshiftCampaigns (the Helpshift support SDK; the
// repo holds two of its interfaces). No support desk is reached: help screens open nothing, no message is unread,
// and the user details and metadata the game sends are dropped.
using System.Collections.Generic;
using UnityEngine;

namespace Helpshift
{
	public class HelpshiftSdk
	{
		private static readonly HelpshiftSdk instance = new HelpshiftSdk();

		public static HelpshiftSdk getInstance()
		{
			return instance;
		}

		public void install(string apiKey, string domainName, string appId, Dictionary<string, object> config)
		{
		}

		public void registerDelegates()
		{
		}

		public void registerForPush(string senderId)
		{
		}

		public void setUserIdentifier(string identifier)
		{
		}

		public void setNameAndEmail(string userName, string email)
		{
		}

		public void updateMetaData(Dictionary<string, object> metaData)
		{
		}

		/// <summary>No conversation exists, so no message is unread.</summary>
		public int getNotificationCount(bool isAsync)
		{
			return 0;
		}

		public void showFAQs(Dictionary<string, object> configMap)
		{
			Debug.Log("Helpshift (stand-in): no help screen to open");
		}

		public void showSingleFAQ(string questionPublishId, Dictionary<string, object> configMap)
		{
			Debug.Log("Helpshift (stand-in): no help screen to open for FAQ " + questionPublishId);
		}

		public void showFAQSection(string sectionPublishId)
		{
			Debug.Log("Helpshift (stand-in): no help screen to open for section " + sectionPublishId);
		}
	}
}

namespace Helpshift.Campaigns
{
	public class HelpshiftCampaigns
	{
		private static readonly HelpshiftCampaigns instance = new HelpshiftCampaigns();

		public static HelpshiftCampaigns getInstance()
		{
			return instance;
		}

		public void AddProperty(string key, string value)
		{
		}

		public void AddProperty(string key, bool value)
		{
		}
	}
}
