// Stand-in for the outside licence library's LicenseKey class, which can't be had here.
// It always refuses: every key is invalid, so the licence check in LicenseClass stays in force.
namespace YahooAuctionSaleMonitorAppli
{
	public static class LicenseKey
	{
		public static int Certificate(string phrase, string key)
		{
			return -1;
		}
	}
}
