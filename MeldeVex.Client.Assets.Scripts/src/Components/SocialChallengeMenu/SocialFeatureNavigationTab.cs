namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    /// <summary>
    /// Tabs of the social challenge menu. The value is the tab's index in the menu's tab list.
    /// </summary>
    public enum SocialFeatureNavigationTab
    {
        Active = 0,
        History = 1
    }
}
