using System.Windows.Forms;

namespace YahooAuctionSaleMonitorAppli
{
	public partial class Form2 : Form
	{
		internal Label label_data = new Label();
		public Form2(Form1 owner) : this(owner, 0) { }
		public Form2(Form1 owner, int page) { }
	}
}
