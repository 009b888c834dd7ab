using System;
using System.Drawing;
using Xunit;
using YahooAuctionSaleMonitorAppli.Properties;

namespace YahooAuctionSaleMonitorAppli.Tests
{
	public class GraphTests
	{
		[Fact]
		public void GraphShowsCheckedSeriesAndTipsThePointUnderTheMouse()
		{
			QueueClass queue = new QueueClass(new DataClass());
			for (int i = 0; i < 3; i++)
			{
				queue.Enqueue(new DateTime(2026, 12, 1).AddHours(i), new DataClass { NowPrice = 1000 * (i + 1), Bids = (ushort)(5 - i) });
			}
			bool check2 = Settings.Default.Check2;
			Settings.Default.Check1 = true;
			Settings.Default.Check2 = false;
			try
			{
				using (Form3 form = new Form3(queue))
				{
					PlotClass plot = form.plots[1];
					Assert.StartsWith("現在の価格", form.GetToolTipText(new Point(plot.X, plot.Y[(int)PlotType.Price])));
					Assert.Equal(string.Empty, form.GetToolTipText(new Point(plot.X, plot.Y[(int)PlotType.Bid])));
				}
			}
			finally
			{
				Settings.Default.Check2 = check2;
			}
		}
	}
}
