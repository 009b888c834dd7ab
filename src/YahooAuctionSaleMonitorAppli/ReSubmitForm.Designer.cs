namespace YahooAuctionSaleMonitorAppli
{
	partial class ReSubmitForm
	{
		private void InitializeComponent()
		{
		}
	}
}
