using System;
using System.Windows.Forms;
using Xunit;

namespace YahooAuctionSaleMonitorAppli.Tests
{
	[Collection("YahooServer")]
	public class SessionTests
	{
		[Fact]
		public void LoginShowsTheSellersAuctionsInTheGrid()
		{
			using (AppRunner app = new AppRunner())
			{
				app.Start();
				app.Login();
				Assert.Contains("[seller01]", app.Ui(f => f.Text));
				app.Ui(f => app.Field<Button>("button3").PerformClick());
				AppRunner.WaitUntil(() => app.Field<DataGridView>("dataGridView1").Rows.Count >= 3, 60000);
			}
		}
	}
}
