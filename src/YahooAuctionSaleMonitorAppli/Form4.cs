using System;
using System.Windows.Forms;
using Utilities;

namespace YahooAuctionSaleMonitorAppli
{
	public partial class Form4 : Form
	{
		public Form4(ExWebClient client, string user, bool auto) { }
		public static bool CheckTimer(DateTime now) { return false; }
	}
}
