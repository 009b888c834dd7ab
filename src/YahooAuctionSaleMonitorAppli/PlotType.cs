/*
 * Enumerates five kinds of value: price, bids, access, watch list and mail.
 */
namespace YahooAuctionSaleMonitorAppli
{
	public enum PlotType
	{
		Price,
		Bid,
		Access,
		Watchlist,
		Mail
	}
}
