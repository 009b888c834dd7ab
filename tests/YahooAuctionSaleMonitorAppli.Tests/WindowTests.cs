/*
 * Drives the main window through AppRunner after login and a refresh, checking the listing export,
 * copied URLs, the browser choice, view options, minimising and closing, exit during a refresh,
 * key commands and error logging. Controls and handlers are reached by reflection on private names
 * and run on the window's thread through app.Ui. Key presses are posted with BeginInvoke, so a
 * message box they open can be closed by CloseDialog from the test thread. Minimise sets an X11
 * property directly, and Recorder writes a shell script that logs the URLs a browser would be
 * given.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Xunit;
using YahooAuctionSaleMonitorAppli.Properties;

namespace YahooAuctionSaleMonitorAppli.Tests
{
	// Jobs 12, 13, 16, 17, 27, 34, 35 and 38 through the main window, after login and a refresh.
	[Collection("YahooServer")]
	public class WindowTests
	{
		/// <summary>
		/// Has no Public flag: every member looked up with it is protected or private, such as
		/// OnKeyDown, OnDoubleClick, unRead and SendNavi.
		/// </summary>
		const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance;

		static string[] Ids(AppRunner app)
		{
			// Gives the row order by the AuctionID of the DataClass each row holds in
			// Column_Dummy.
			return app.Ui(f => app.Field<DataGridView>("dataGridView1").Rows.Cast<DataGridViewRow>()
				.Select(r => ((DataClass)r.Cells["Column_Dummy"].Value).AuctionID).ToArray());
		}

		// Opens the tray/window menu (its Opening shows the settings), clicks the items, closes it.
		static void ViewMenu(AppRunner app, params string[] items)
		{
			app.Ui(f =>
			{
				// Showing the menu first lets its Opening set the items from the settings before
				// they are clicked.
				f.ContextMenuStrip.Show(f, Point.Empty);
				foreach (string item in items) app.Field<ToolStripMenuItem>(item).PerformClick();
				f.ContextMenuStrip.Close();
			});
		}

		// A key press on the window (KeyPreview), later, so that a message box it opens does not block.
		static void KeyDown(AppRunner app, Keys keys)
		{
			// Calls the form's protected OnKeyDown on the window thread; BeginInvoke returns at
			// once, so the test thread is free to close the box.
			app.Form.BeginInvoke((Action)(() => typeof(Control).GetMethod("OnKeyDown", Any).Invoke(app.Form, new object[] { new KeyEventArgs(keys) })));
		}

		[DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
		[DllImport("libX11.so.6")] static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
		[DllImport("libX11.so.6")] static extern int XChangeProperty(IntPtr display, IntPtr window, IntPtr property, IntPtr type, int format, int mode, ref IntPtr data, int count);
		[DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);

		// Minimises as a window manager does (Xvfb has none): marks the window _NET_WM_STATE_HIDDEN,
		// which Mono reads as FormWindowState.Minimized and answers with Resize.
		static void Minimise(AppRunner app)
		{
			Type hwnd = typeof(Control).Assembly.GetType("System.Windows.Forms.Hwnd");
			// Mono's internal Hwnd maps the form's Handle to its X window, WholeWindow, whose
			// property is changed below.
			IntPtr window = (IntPtr)hwnd.GetProperty("WholeWindow").GetValue(hwnd.GetMethod("ObjectFromHandle").Invoke(null, new object[] { app.Ui(f => f.Handle) }));
			IntPtr display = XOpenDisplay(IntPtr.Zero), hidden = XInternAtom(display, "_NET_WM_STATE_HIDDEN", false);
			// Type 4 is the X ATOM type, format 32 gives 32-bit items, and mode 0 replaces
			// _NET_WM_STATE with the single hidden atom.
			XChangeProperty(display, window, XInternAtom(display, "_NET_WM_STATE", false), (IntPtr)4, 32, 0, ref hidden, 1);
			XCloseDisplay(display);
		}

		// A stand-in browser: an executable script that writes its arguments to a file.
		static string Recorder(string log)
		{
			string script = Path.Combine(Path.GetTempPath(), "watch2-browser.sh");
			// Each launch appends one line holding all its arguments, so two launches give two
			// lines.
			File.WriteAllText(script, "#!/bin/sh\necho \"$@\" >> \"" + log + "\"\n");
			Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
			// Removing the old log makes the line count start at zero.
			File.Delete(log);
			return script;
		}

		[Fact]
		public void ListingGoesToTheClipboardAndAShiftJisFile()
		{
			using (AppRunner app = new AppRunner())
			{
				app.LoginAndRefresh();
				string file = Path.Combine(app.Ui(f => Application.StartupPath), "ヤフオク!出品監視アプリ出品リスト.csv");
				File.Delete(file);
				app.Click("オークション出品リストを出力するToolStripMenuItem");
				Form dialog = null;
				// The export waits on a dialog, taken as the first other visible open form;
				// pressing its accept button lets the file be written.
				AppRunner.WaitUntil(() => (dialog = app.Ui(f => Application.OpenForms.Cast<Form>().FirstOrDefault(d => d != f && d.Visible))) != null);
				app.Ui(f => dialog.AcceptButton.PerformClick());
				AppRunner.WaitUntil(() => File.Exists(file));
				string text = File.ReadAllText(file, Encoding.GetEncoding("Shift-JIS"));
				File.Delete(file);
				string[] lines = text.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
				Assert.Equal(DataClass.GetHeaderText(), lines[0]);
				Assert.Equal(4, lines.Length);
				Assert.Contains(lines, l => l.StartsWith("\"x100000001\",\"テスト商品1 & 付属品\",") && l.EndsWith(",\"https://page.auctions.yahoo.co.jp/jp/auction/x100000001\""));
				// The clipboard must hold exactly the text written to the file.
				Assert.Equal(text, app.Ui(f => Clipboard.GetText()));
			}
		}

		[Fact]
		public void CopyUrlCopiesTheBiddersPageFromTheBidderColumn()
		{
			using (AppRunner app = new AppRunner())
			{
				app.LoginAndRefresh();
				app.Press("x100000001", "Column_Bidder");
				app.Ui(f => app.Field<ToolStripMenuItem>("uRLをコピーToolStripMenuItem").PerformClick());
				// From the bidder cell the copied URL is the bidder's rating page, not the item
				// page.
				Assert.Equal("https://auctions.yahoo.co.jp/jp/show/rating?userID=buyer_a", app.Ui(f => Clipboard.GetText()));
			}
		}

		[Fact]
		public void ChosenBrowserOpensTheBiddersPageOnDoubleClickAndTheItemFromTheMenu()
		{
			string log = Path.Combine(Path.GetTempPath(), "watch2-browser.log");
			using (AppRunner app = new AppRunner())
			{
				app.LoginAndRefresh();
				// Slot 1 is the browser that the chrome item chooses, as BrowserIndex 1 confirms.
				app.Field<string[]>("browserPaths")[1] = Recorder(log);
				ViewMenu(app, "chromeToolStripMenuItem");
				Assert.Equal(1, Settings.Default.BrowserIndex);

				DataGridViewCellEventArgs cell = app.Press("x100000001", "Column_Bidder");
				app.Ui(f => typeof(DataGridView).GetMethod("OnCellContentDoubleClick", Any).Invoke(app.Field<DataGridView>("dataGridView1"), new object[] { cell }));
				app.Press("x100000004", "Column_Title");
				app.Ui(f => app.Field<ToolStripMenuItem>("chromeで開くToolStripMenuItem").PerformClick());
				// The double-click on the bidder cell and the menu on the title cell each start
				// the script; the processes run on their own, hence the wait for both lines.
				AppRunner.WaitUntil(() => File.Exists(log) && File.ReadAllLines(log).Length == 2, 10000);
				Assert.Equal(new[] { "https://auctions.yahoo.co.jp/jp/show/rating?userID=buyer_a", "https://page.auctions.yahoo.co.jp/jp/auction/x100000004" },
					File.ReadAllLines(log));
			}
		}

		[Fact]
		public void ViewOptionsLeaveOutEndedItemsWithAWinnerAndShowThumbnails()
		{
			using (AppRunner app = new AppRunner())
			{
				app.Start();
				app.Login();
				app.Admin("end", "{\"aid\":\"x100000001\"}");
				app.Admin("end", "{\"aid\":\"x100000005\"}");
				// unRead is set so that the reset item's clearing of it can be seen.
				app.Ui(f => typeof(Form1).GetField("unRead", Any).SetValue(f, true));
				ViewMenu(app, "落札者ありToolStripMenuItem", "サムネイル画像を表示するToolStripMenuItem",
					"スクリーンセーバー復帰時に未読を再表示するToolStripMenuItem", "バルーンウィンドウの既読増減のリセットToolStripMenuItem");
				// Ended items on but those with a winner off leaves the parent item half checked.
				Assert.Equal(CheckState.Indeterminate, app.Field<ToolStripMenuItem>("出品終了分を取得するToolStripMenuItem").CheckState);
				Assert.False(Settings.Default.ViewWinner || Settings.Default.ScreenSaver || app.Field<bool>("unRead"));
				Assert.True(Settings.Default.ViewClosed && Settings.Default.ShowImage);

				app.Refresh();
				// x100000001 ended with buyer_a as winner and is therefore left out.
				Assert.Equal(new[] { "x100000005", "x100000004" }, Ids(app));
				Assert.True(app.Ui(f => app.Field<DataGridViewImageColumn>("Column_Image").Visible));
				Assert.Equal(45, app.Ui(f => app.Field<DataGridView>("dataGridView1").Rows[0].Height));
			}
		}

		[Fact]
		public void MinimisedWindowLeavesTheTaskbarCloseHidesItAndTheTrayDoubleClickBringsItBack()
		{
			using (AppRunner app = new AppRunner())
			{
				app.LoginAndRefresh();
				ViewMenu(app, "最小化したときにタスクバーに表示しないToolStripMenuItem");
				// Clicking the item turns the setting to true; after Minimise the form's own
				// ShowInTaskbar is expected to become false.
				Assert.True(Settings.Default.ShowInTaskbar);
				Minimise(app);
				// Resize recreates the window for ShowInTaskbar; Invoke fails until the new one is there.
				AppRunner.WaitUntil(() => { try { return !app.Ui(f => f.ShowInTaskbar); } catch (InvalidOperationException) { return false; } }, 10000);
				app.Ui(f => f.Close());
				// Close only hides the window: afterwards it is neither visible nor disposed.
				Assert.False(app.Ui(f => f.Visible || f.IsDisposed));
				app.Ui(f => typeof(NotifyIcon).GetMethod("OnDoubleClick", Any).Invoke(app.Field<NotifyIcon>("notifyIcon1"), new object[] { EventArgs.Empty }));
				Assert.True(app.Ui(f => f.Visible && f.WindowState == FormWindowState.Normal));
			}
		}

		[Fact]
		public void ExitDuringARefreshWarnsThenAsksAndLaterSavesTheAccountsAndTheTrial()
		{
			using (AppRunner app = new AppRunner())
			{
				string[] ids = { "x100000001", "x100000004", "x100000005", "x200000001", "x200000002", "x200000003", "x200000004", "x200000005", "x200000006" };
				// Six more auctions, each with a bid from buyer_a, so all nine end with a winner
				// and each adds its pause to the refresh.
				foreach (string id in ids.Skip(3)) app.Admin("auction", "{\"id\":\"" + id + "\",\"seller\":\"seller01\",\"title\":\"" + id + "\",\"bids\":[{\"bidder\":\"buyer_a\",\"price\":500}]}");
				app.LoginAndRefresh();
				// Ended items with a winner are fetched with a pause of 0.5 to 2.5 s each, which keeps the refresh running.
				foreach (string id in ids) app.Admin("end", "{\"aid\":\"" + id + "\"}");
				app.Ui(f => app.Field<Button>("button3").PerformClick());
				// exitFlag 1 is awaited before the first exit request, which gives the warning;
				// the second request asks whether to force quit.
				AppRunner.WaitUntil(() => app.Field<int>("exitFlag") == 1);
				app.Click("アプリケーションの終了ToolStripMenuItem");
				Assert.Contains("データ更新処理を中止してから終了してください。", app.CloseDialog());
				// The next request is made once the box has returned (Mono's closing modal loop still runs posted calls).
				AppRunner.WaitUntil(() => app.Field<int>("exitFlag") == 2);
				app.Click("アプリケーションの終了ToolStripMenuItem");
				Assert.Contains("強制終了しますか？", app.CloseDialog(DialogResult.No));
				// No lets the refresh finish; lockFlag falling marks its end, and Trial stays
				// false while the form stays open.
				AppRunner.WaitUntil(() => !app.Field<bool>("lockFlag"), 60000);
				Assert.False(Settings.Default.Trial || app.Form.IsDisposed);

				// With no refresh running, the exit closes the form and saves Trial and a single
				// account entry as JSON.
				app.Ui(f => app.Field<ToolStripMenuItem>("アプリケーションの終了ToolStripMenuItem").PerformClick());
				Assert.True(app.Form.IsDisposed && Settings.Default.Trial);
				Assert.StartsWith("{\"ID\":\"seller01\"", Settings.Default.Users.Cast<string>().Single());
			}
		}

		[Fact]
		public void CtrlAltLShowsTheAboutTextAndCtrlAltCClearsTheSettingsButKeepsTheTrialUsed()
		{
			using (AppRunner app = new AppRunner())
			{
				app.LoginAndRefresh();
				KeyDown(app, Keys.Control | Keys.Alt | Keys.L);
				Assert.Contains("このアプリを使用したことによって生じたすべての障害", app.CloseDialog());
				// ShowImage is switched on first so that the clear can be seen to reset it.
				ViewMenu(app, "サムネイル画像を表示するToolStripMenuItem");
				KeyDown(app, Keys.Control | Keys.Alt | Keys.C);
				Assert.Contains("保存されている設定をクリアし", app.CloseDialog(DialogResult.Yes));
				AppRunner.WaitUntil(() => app.Ui(f => Settings.Default.Trial));   // read on the window's thread, which resets them
				Assert.False(Settings.Default.ShowImage);
				Assert.Equal(0, app.Ui(f => app.Field<Utilities.ExComboBox>("exComboBox1").Items.Count + app.Field<DataGridView>("dataGridView1").Rows.Count));
				Assert.DoesNotContain("[seller01]", app.Ui(f => f.Text));
				// Clearing the settings also sends a logout to the server.
				Assert.Contains("logout=1", app.Admin("log"));
			}
		}

		[Fact]
		public void FailuresGoToTheErrorTextAndNaviFailuresToTheXmlBesideTheExe()
		{
			string template = Path.Combine(Application.StartupPath, "Template"), xml = Path.ChangeExtension(Application.ExecutablePath, "xml");
			using (AppRunner app = new AppRunner())
			{
				app.LoginAndRefresh();
				// A temp file exists there but is not executable, so the start fails and its
				// message is the box's last line.
				app.Field<string[]>("browserPaths")[3] = Path.GetTempFileName();   // there, but cannot be started
				app.Press("x100000004", "Column_Title");
				app.Click("firefoxで開くToolStripMenuItem");
				string box = app.CloseDialog().Trim().Split('\n').Last();
				// The text is added once the box has returned (Mono's closing modal loop still runs posted calls).
				AppRunner.WaitUntil(() => app.Field<string>("error_text").Length > 0);
				Assert.Matches("^-------OpenBrowser2------\n.*------------------\nMessage:" + System.Text.RegularExpressions.Regex.Escape(box) + "\n", app.Field<string>("error_text"));

				Directory.CreateDirectory(template);
				// The pattern .* makes every title match Navi.txt.
				File.WriteAllText(Path.Combine(template, "NaviList.csv"), ".*,Navi.txt");
				File.WriteAllText(Path.Combine(template, "Navi.txt"), "ありがとうございました。");
				File.Delete(xml);
				try
				{
					// Item x999 draws a 404 from the server, which is written into the Shift-JIS
					// xml beside the executable.
					app.Ui(f => typeof(Form1).GetMethod("SendNavi", Any).Invoke(f, new object[] { new DataClass { Title = "t", URL = "https://page.auctions.yahoo.co.jp/jp/auction/x999" } }));
					string log = File.ReadAllText(xml, Encoding.GetEncoding("Shift-JIS"));
					Assert.True(log.Contains("<Message>The remote server returned an error: (404) Not Found.</Message>"), log);
				}
				finally { Directory.Delete(template, true); File.Delete(xml); }
			}
		}
	}
}
