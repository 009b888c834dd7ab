using System.Windows.Forms;

namespace YahooAuctionSaleMonitorAppli
{
	public partial class Form3 : Form
	{
		public Form3(QueueClass queue) { }
	}
}
