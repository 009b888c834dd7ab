using System;
using System.Runtime.InteropServices;

namespace YahooAuctionSaleMonitorAppli
{
	/// <summary>
	/// Tells whether balloons can be seen now, and raises WakeUpEvent when the screen saver ends.
	/// Polled by the callers; off Windows the screen always counts as visible.
	/// </summary>
	public class MonitorStatus : IDisposable
	{
		private const int SPI_GETSCREENSAVERRUNNING = 0x0072;
		[DllImport("user32.dll")] private static extern bool SystemParametersInfo(int uiAction, int uiParam, ref bool pvParam, int fWinIni);

		private bool saverRunning;

		public event EventHandler WakeUpEvent;

		public bool CheckStatus()
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT) return true;
			bool running = false;
			SystemParametersInfo(SPI_GETSCREENSAVERRUNNING, 0, ref running, 0);
			bool wakeUp = saverRunning && !running;
			saverRunning = running;
			if (wakeUp && WakeUpEvent != null) WakeUpEvent(this, EventArgs.Empty);
			return !running;
		}

		public void Dispose()
		{
			WakeUpEvent = null;
		}
	}
}
