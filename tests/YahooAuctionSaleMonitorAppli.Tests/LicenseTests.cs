/*
 * Checks that LicenseClass.Certificate, given an empty key, returns -1 in its first slot and 4, 8
 * and 8 in the next three.
 */
using Xunit;
using YahooAuctionSaleMonitorAppli;

namespace YahooAuctionSaleMonitorAppli.Tests
{
	public class LicenseTests
	{
		[Fact]
		public void NoKeyPassesTheCheck()
		{
			int[] lic = new LicenseClass().Certificate("", "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ", "x");
			Assert.Equal(4, lic[1]);
			Assert.Equal(8, lic[2]);
			Assert.Equal(8, lic[3]);
			Assert.Equal(-1, lic[0]);
		}
	}
}
