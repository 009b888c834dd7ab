using System;

namespace YahooAuctionSaleMonitorAppli
{
	public class MonitorStatus : IDisposable
	{
		public event EventHandler WakeUpEvent;
		public bool CheckStatus() { return true; }
		public void Dispose() { }
	}
}
