/*
 * Drives the main window against a local test server through AppRunner to check login errors, a
 * refresh and its cancel, the saved account after a restart, clearing the settings, an expired
 * session, the auto refresh on the NTP clock and the rereading of items near their end. Dialog
 * runs a step that blocks on a modal message box and answers that box. Refresh waits for a whole
 * refresh pass. Rows and Posts read the grid and the server's request log for the assertions. The
 * YahooServer collection makes these tests run one at a time against one server.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Utilities;
using Xunit;

namespace YahooAuctionSaleMonitorAppli.Tests
{
	[Collection("YahooServer")]
	public class SessionTests
	{
		// Runs a step that opens a message box, closes the box and returns its texts.
		static string Dialog(AppRunner app, Action step, DialogResult result = DialogResult.OK)
		{
			// The step blocks while its box is open, so it runs on a pool thread while CloseDialog
			// finds the box and closes it with result; Wait then brings any failure in the step
			// back to the test.
			Task task = Task.Run(step);
			string text = app.CloseDialog(result);
			task.Wait();
			return text;
		}

		// Clicks 更新 and waits until the button reads 更新 again.
		static void Refresh(AppRunner app)
		{
			Button button = app.Field<Button>("button3");
			app.Ui(f => button.PerformClick());
			// The button's text changes while a refresh runs, so reading 更新 again marks the end of
			// the pass; up to 60 seconds are allowed.
			AppRunner.WaitUntil(() => app.Ui(f => button.Text) == "更新", 60000);
		}

		// ID, price, bids, bidder and remaining time of each grid row.
		static string[] Rows(AppRunner app)
		{
			// In the column order StartTests checks, cells 1, 3, 4, 5 and 14 are ID, price, bids,
			// bidder and remaining time; FormattedValue gives the shown text, so a price reads
			// 3,000 and an empty bidder leaves two spaces.
			return app.Ui(f => app.Field<DataGridView>("dataGridView1").Rows.Cast<DataGridViewRow>()
				.Select(r => string.Join(" ", new[] { 1, 3, 4, 5, 14 }.Select(i => r.Cells[i].FormattedValue))).ToArray());
		}

		static int Posts(AppRunner app)
		{
			// Splitting on the POST marker gives one piece more than there are matches: a log with
			// two POSTs splits into three, hence the minus one.
			return app.Admin("log").Split(new[] { "\"method\": \"POST\"" }, StringSplitOptions.None).Length - 1;
		}

		[Fact]
		public void LoginFaultsEachGiveTheirMessage()
		{
			using (AppRunner app = new AppRunner())
			{
				app.Start();
				// The faults are tried in turn in one session: a wrong password, an empty ID, an
				// empty password, and then a captcha flag that the admin call sets on the user.
				Assert.Contains("IDまたはパスワードが違います", Dialog(app, () => app.Login("seller01", "wrong")));
				Assert.Contains("ID が入力されていません", Dialog(app, () => app.Login("", "pass01")));
				Assert.Contains("パスワード が入力されていません", Dialog(app, () => app.Login("seller01", "")));
				app.Admin("user", "{\"id\": \"seller01\", \"captcha\": true}");
				Assert.Contains("文字認証を求められています", Dialog(app, () => app.Login()));
				// None of the failed attempts leaves a logged-in user behind.
				Assert.Equal("", app.Field<string>("loginUser"));
			}
		}

		[Fact]
		public void RefreshShowsSellingAndRecentlyEndedAuctionsAndCanBeCancelled()
		{
			using (AppRunner app = new AppRunner())
			{
				app.Admin("bid", "{\"aid\": \"x100000004\", \"bidder\": \"buyer_d\", \"price\": 3000}");
				app.Admin("end", "{\"aid\": \"x100000005\"}");
				app.Start();
				app.Login();
				Assert.Contains("[seller01]", app.Ui(f => f.Text));
				Button button = app.Field<Button>("button3");
				// The first click starts a refresh; once one row shows, the second click on the
				// same button cancels it.
				app.Ui(f => button.PerformClick());
				AppRunner.WaitUntil(() => Rows(app).Length == 1);
				app.Ui(f => button.PerformClick());
				AppRunner.WaitUntil(() => app.Ui(f => button.Text) == "更新");
				Assert.Single(Rows(app));
				// After the cancel the grid keeps its single row and tmpTime is still
				// DateTime.MinValue.
				Assert.Equal(DateTime.MinValue, app.Field<DateTime>("tmpTime"));
				Refresh(app);
				// The ended items come before the running one; x100000005 ended without bids, so
				// its bidder cell is empty.
				Assert.Equal(new[] { "x100000004 3,000 1 buyer_d 終了", "x100000005 1,000 0  終了", "x100000001 1,000 3 buyer_a 1 日" }, Rows(app));

				// The winner's bid is cancelled: the item, read again while unread, has no bidders now.
				app.Admin("auction", "{\"id\": \"x100000004\", \"seller\": \"seller01\", \"title\": \"テスト商品4\", \"category\": \"2084005404\", \"start_price\": 3000, \"buynow_price\": 3000, \"start\": \"-2d\", \"end\": \"-1m\", \"status\": \"closed\", \"winners\": []}");
				Refresh(app);
				Assert.Equal("", app.Field<string>("error_text"));
				Assert.Contains("x100000004 3,000 0  終了", Rows(app));
			}
		}

		[Fact]
		public void AccountAndCookiesComeBackAfterARestart()
		{
			using (AppRunner app = new AppRunner())
			{
				app.Start();
				app.Login();
				app.Ui(f => typeof(Form1).GetMethod("アプリケーションの終了ToolStripMenuItem_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { f, EventArgs.Empty }));
				AppRunner.WaitUntil(() => app.Form.IsDisposed);
				// Reload reads back what the exit saved, so the edit below changes what the next
				// start loads.
				Properties.Settings.Default.Reload();
				// a field this version lacks (as another version may have saved) is passed over
				Properties.Settings.Default.Users[0] = Properties.Settings.Default.Users[0].Replace("{\"ID\"", "{\"Mail\":\"\",\"ID\"");
				app.Start();
				Assert.Equal("pass01", app.Ui(f => app.Field<TextBox>("textBox2").Text));
				app.Ui(f => app.Field<Button>("button1").PerformClick());
				Assert.Contains("[seller01]", app.Ui(f => f.Text));
				// A single POST across both runs checks that the login after the restart does not
				// post the login form again.
				Assert.Equal(1, Posts(app));
			}
		}

		[Fact]
		public void ClearingTheSettingsLogsOut()
		{
			using (AppRunner app = new AppRunner())
			{
				app.Start();
				app.Login();
				// Ctrl+Alt+C on the main window asks to clear the settings, and Dialog answers the
				// question Yes.
				Dialog(app, () => app.Ui(f => typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(f, new object[] { new KeyEventArgs(Keys.Control | Keys.Alt | Keys.C) })), DialogResult.Yes);
				Assert.DoesNotContain("[seller01]", app.Ui(f => f.Text));
				Assert.Equal("", app.Field<string>("loginUser"));
				Assert.Contains("\"sessions\": {}", app.Admin("state"));
			}
		}

		[Fact]
		public void ExpiredSessionLogsInAgainAndRefreshes()
		{
			using (AppRunner app = new AppRunner())
			{
				app.Start();
				app.Login();
				// The admin call expires the session on the server; the refresh must then log in
				// again, which the second POST shows, and still fill all three rows.
				app.Admin("expire", "{}");
				Refresh(app);
				Assert.Equal(2, Posts(app));
				Assert.Equal(3, Rows(app).Length);
			}
		}

		[Fact]
		public void AutoRefreshRunsOnTheNtpStandInsClock()
		{
			using (AppRunner app = new AppRunner())
			{
				// The server's clock runs 600 seconds ahead; the wait below lets NtpDateTime take
				// that offset, to within 5 seconds, before the login.
				app.Admin("clock", "{\"offset\": 600}");
				app.Start();
				AppRunner.WaitUntil(() => Math.Abs(NtpDateTime.Span.TotalSeconds - 600) < 5, 10000);
				app.Login();
				AppRunner.WaitUntil(() => app.Field<DateTime>("tickTime") != default(DateTime));
				// Once tickTime shows the timer has ticked, nextPoll is moved one second into the
				// past on the NTP clock, so the poll is already due.
				app.Set("nextPoll", NtpDateTime.Now.AddSeconds(-1));
				AppRunner.WaitUntil(() => Rows(app).Length == 3, 30000);
			}
		}

		[Fact]
		public void AutoAccessRereadsAuctionsAboutToEnd()
		{
			using (AppRunner app = new AppRunner())
			{
				// x100000006 ends in 20 minutes, inside the window the auto access rereads.
				app.Admin("auction", "{\"id\": \"x100000006\", \"seller\": \"seller01\", \"title\": \"テスト商品6\", \"start_price\": 700, \"end\": \"+20m\"}");
				app.Start();
				app.Login();
				Refresh(app);
				// The end time is read from the item page's detail block.
				Assert.Equal(DateTime.Parse(Regex.Match(app.Admin("state"), "\"id\": \"x100000006\", [^{}]*?\"end\": \"([^\"]+)\"").Groups[1].Value),
					app.Field<ArrayList>("tmpList").Cast<DataClass>().Single(d => d.AuctionID == "x100000006").EndDate);
				app.Admin("bid", "{\"aid\": \"x100000006\", \"bidder\": \"buyer_e\", \"price\": 900}");
				// A 100 ms interval makes timer5 fire at once; the wait ends when the new bid
				// shows and backgroundWorker2 is idle.
				app.Ui(f => app.Field<Timer>("timer5").Interval = 100);
				AppRunner.WaitUntil(() => Rows(app).Any(r => r.StartsWith("x100000006 900 1 buyer_e")) && !app.Field<BackgroundWorker>("backgroundWorker2").IsBusy);
				// Four items, the three seeded plus x100000006, show the reread updated the item
				// in place instead of adding it again.
				Assert.Equal(4, app.Field<ArrayList>("tmpList").Count);
			}
		}
	}
}
