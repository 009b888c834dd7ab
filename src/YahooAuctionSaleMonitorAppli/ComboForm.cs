using System.Windows.Forms;

namespace YahooAuctionSaleMonitorAppli
{
	public partial class ComboForm : Form
	{
		public string Value { get; set; }
	}
}
