/*
 * Starts the application as a single instance and installs last-chance error handlers. A named
 * mutex marks the running copy. A second launch looks for a window whose title contains the app
 * name and sends it WM_USER, or shows a warning when no such window is found. The main form is
 * kept in a static field, so MainForm is null until Main has created it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using Utilities;

namespace YahooAuctionSaleMonitorAppli
{
	static class Program
	{
		[DllImport("User32.dll")]
		public static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);
		
		public const int WM_USER = 0x400;

		public static Form ActiveForm
		{
			get
			{
				// Returns the form ExForm.Instance refers to while it is set, otherwise the main
				// form.
				return (ExForm.Instance == null) ? form : ExForm.Instance;
			}
		}
		
		public static Form1 MainForm
		{
			get
			{
				return (Form1)form;
			}
		}
		
		public static string Title
		{
			get
			{
				return Process.GetCurrentProcess().ProcessName;
			}
		}
		
		[DllImport("user32.dll", EntryPoint="GetWindow")]
		private static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);
		
		[DllImport("user32.dll", EntryPoint="GetForegroundWindow")]
		private static extern IntPtr GetForegroundWindow();
		
		[DllImport("user32.dll", EntryPoint="IsWindowVisible")]
		private static extern bool IsWindowVisible(IntPtr hWnd);
		
		[DllImport("user32.dll", EntryPoint="GetWindowText")]
		private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpStr, int nMaxCount);
		
		private static IntPtr FindWindow(string title)
		{
			StringBuilder s = new StringBuilder(100);
			IntPtr hWnd = GetForegroundWindow();

			// 0x00 (GW_HWNDFIRST) jumps to the top of the z-order and 0x02 (GW_HWNDNEXT) walks
			// down it, so every top-level window is checked; titles are read into a 100-character
			// buffer and matched as substrings.
			hWnd = GetWindow(hWnd, 0x00);
			while (hWnd != IntPtr.Zero)
			{
				GetWindowText(hWnd, s, s.Capacity);
				if (s.ToString().IndexOf(title) != -1)
				{
					return hWnd;
				}
				hWnd = GetWindow(hWnd, 0x02);
			}
			return IntPtr.Zero;
		}
		
		[STAThread]
		private static void Main()
		{
			try
			{
				Mutex autoMutex = new Mutex(false, "YahooAuctionSaleMonitorAppli");
				if (debug_flag)
				{
					string exename = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
					// With debug_flag set, the mutex name comes from the executable name plus
					// _Debug, so that copy neither blocks nor is blocked by one using the regular
					// name.
					autoMutex = new Mutex(false, exename + "_Debug");
				}
				// A timeout of 0 makes this an immediate test; false means another process already
				// owns the mutex.
				if (!autoMutex.WaitOne(0, false))
				{
					IntPtr ptr = FindWindow("ヤフオク!出品監視アプリ");
					if (ptr != IntPtr.Zero)
					{
						SendMessage((int)ptr, WM_USER, 0, 0);
					}
					else
					{
						MessageBox.Show("アプリの二重起動はできません。      ", Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
					return;
				}
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
				Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
				AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
				Form1 f = new Form1();
				form = f;
				Application.Run(f);
				autoMutex.ReleaseMutex();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		
		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			try
			{
				// The caption is the process name padded with spaces to MsgPad characters: 60 on
				// OS major version 6 or later, 40 before that.
				string padding = Title.PadRight(MsgPad);
				MessageBox.Show(((Exception)e.ExceptionObject).Message, padding, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			finally
			{
				// Exits with code 1 even if showing the message throws.
				Environment.Exit(1);
			}
		}
		
		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			try
			{
				string padding = Title.PadRight(MsgPad);
				MessageBox.Show(e.Exception.Message, padding, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			finally
			{
				Application.Exit();
			}
		}

		private static Form form = null;
		public static string DebugText = string.Empty;
		public static int MsgPad = Environment.OSVersion.Version.Major >= 6 ? 60 : 40;
		public static bool debug_flag = false;
	}
}
