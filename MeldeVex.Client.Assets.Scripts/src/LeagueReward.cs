/// <summary>
/// A mutable record for one league's reward row. The wedge payout sets the sort order, and the
/// commodity key and quantity become the row's Prize.
/// </summary>
public class LeagueReward
{
	public LeagueReward(string leagueName, string leagueIcon, int leagueWedgePayout, string commodityKey, int quantity)
	{
		LeagueName = leagueName;
		LeagueIcon = leagueIcon;
		LeagueWedgePayout = leagueWedgePayout;
		CommodityKey = commodityKey;
		Quantity = quantity;
	}

	public string LeagueName
	{
		get;
		set;
	}

	public string LeagueIcon
	{
		get;
		set;
	}

	public int LeagueWedgePayout
	{
		get;
		set;
	}

	public string CommodityKey
	{
		get;
		set;
	}

	public int Quantity
	{
		get;
		set;
	}
}
