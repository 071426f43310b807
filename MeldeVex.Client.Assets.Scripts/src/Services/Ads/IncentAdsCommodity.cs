namespace MeldeVex.Client.Assets.Scripts.Services.Ads
{
    /// <summary>
    /// Kind of reward an incentive ad pays out.
    /// </summary>
    public enum IncentAdsCommodity
    {
        Unkown, 
        Diamond,  // reward in Diamond
        Hint, // reward in Hint
        Ticket, // reward in Ticket
        GiftBox, // reward in GiftBox
    }
}
