using System;
using System.Collections;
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
	// Jobs 9, 10, 11, 14 and 15 of jobs.md: what the refreshes leave in the grid, balloons, sound,
	// histories and plotdata.csv, with the stand-in's state changed between refreshes.
	[Collection("YahooServer")]
	public class WatchTests
	{
		const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public;

		// Starts the window and waits until Mono knows its thread: before that, AppRunner.Ui runs the
		// call on the test thread (Control.InvokeRequired is false while creator_thread is unset).
		static void Start(AppRunner app, string plot = null)
		{
			app.Start(plot == null ? (Action<Form1>)null : f => typeof(Form1).GetField("filePath", Any).SetValue(f, plot));
			AppRunner.WaitUntil(() => app.Form.InvokeRequired, 20000);
		}

		static object Call(Form1 f, string method, params object[] args)
		{
			return typeof(Form1).GetMethod(method, Any, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(f, args);
		}

		static void Add(AppRunner app, string aid, string counts)
		{
			app.Admin("add", "{\"aid\":\"" + aid + "\"," + counts + "}");
		}

		static void NewAuction(AppRunner app, string aid)
		{
			app.Admin("auction", "{\"id\":\"" + aid + "\",\"seller\":\"seller01\",\"title\":\"新着" + aid + "\",\"category\":\"2084005403\",\"start_price\":700,\"start\":\"-1h\",\"end\":\"+5h\"}");
		}

		static Color Pale(string name)
		{
			return (Color)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		}

		static string[] Ids(DataGridView grid)
		{
			return grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value.ToString()).ToArray();
		}

		static string TempDir()
		{
			return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "watch-" + Guid.NewGuid().ToString("N"))).FullName;
		}

		[Fact]
		public void GridColoursEndedNewAndChangedRowsShowsThumbnailsAndSortsByRemainingTime()
		{
			using (AppRunner app = new AppRunner())
			{
				Settings.Default.ShowImage = true;
				Start(app);
				app.Login();
				app.Admin("end", "{\"aid\":\"x100000001\"}");
				app.Admin("end", "{\"aid\":\"x100000004\"}");
				Add(app, "x100000005", "\"watch\":2");
				app.Refresh();
				DataGridView grid = app.Field<DataGridView>("dataGridView1");
				Assert.Equal(new[] { "x100000001", "x100000004", "x100000005" }, app.Ui(f => Ids(grid)));
				Assert.Equal(Pale("paleRed"), app.Ui(f => grid.Rows[0].Cells[3].Style.BackColor));
				Assert.Equal(Pale("paleBlue"), app.Ui(f => grid.Rows[1].Cells[3].Style.BackColor));
				Assert.IsAssignableFrom<Image>(app.Ui(f => grid.Rows[2].Cells[0].Value));
				Assert.Equal(45, app.Ui(f => grid.Rows[2].Height));

				// The remaining-time order: ended with winner, ended without, running (Mono's Sort never
				// raises SortCompare, so the rule is asked directly).
				Func<int, int, int> compare = (a, b) => app.Ui(f =>
				{
					DataGridViewSortCompareEventArgs e = new DataGridViewSortCompareEventArgs(grid.Columns[14], null, null, a, b);
					Call(f, "dataGridView1_SortCompare", grid, e);
					return e.SortResult;
				});
				Assert.True(compare(0, 1) < 0 && compare(1, 2) < 0 && compare(2, 0) > 0);

				// After 既読 the next refresh counts from this one: new rows are yellow, changes bold blue or red.
				app.Ui(f => app.Field<Button>("button4").PerformClick());
				NewAuction(app, "x100000006");
				Add(app, "x100000005", "\"access\":4,\"watch\":-1");
				app.Refresh();
				Assert.Equal(new[] { "x100000006", "x100000005" }, app.Ui(f => Ids(grid)));
				Assert.Equal(Pale("paleYellow"), app.Ui(f => grid.Rows[0].Cells[3].Style.BackColor));
				foreach (var cell in new[] { new { Col = 7, Value = 4, Color = Color.Blue }, new { Col = 9, Value = -1, Color = Color.Red } })
				{
					DataGridViewCellStyle style = new DataGridViewCellStyle();
					app.Ui(f => Call(f, "dataGridView1_CellFormatting", grid, new DataGridViewCellFormattingEventArgs(cell.Col, 1, grid.Rows[1].Cells[cell.Col].Value, typeof(string), style)));
					Assert.Equal(cell.Value, app.Ui(f => grid.Rows[1].Cells[cell.Col].Value));
					Assert.Equal(cell.Color, style.ForeColor);
					Assert.True(style.Font.Bold);
				}
			}
		}

		[Fact]
		public void BalloonsTellTheChosenChangesPageAndStopOnceReadButReplayAfterTheScreenSaver()
		{
			using (AppRunner app = new AppRunner())
			{
				Settings.Default.BalloonTime = 1;
				Start(app);
				app.Login();
				NewAuction(app, "x100000006");
				app.Refresh();
				Assert.Empty(app.Field<ArrayList>("balloonTipList"));
				foreach (string aid in new[] { "x100000001", "x100000004", "x100000005", "x100000006" }) Add(app, aid, "\"watch\":1");
				Add(app, "x100000001", "\"access\":9");
				app.Refresh();
				NotifyIcon icon = app.Field<NotifyIcon>("notifyIcon1");
				Assert.Equal(2, app.Field<ArrayList>("balloonTipList").Count);
				Assert.True(app.Field<bool>("unRead"));
				Assert.Contains("…1/2", app.Ui(f => icon.BalloonTipTitle));
				Assert.Contains("ウォッチ 8件 (+1)", app.Ui(f => icon.BalloonTipText));
				Assert.DoesNotContain("アクセス", app.Ui(f => icon.BalloonTipText));
				AppRunner.WaitUntil(() => app.Ui(f => icon.BalloonTipTitle).Contains("…2/2"), 10000);

				// A click on the last balloon marks the changes read; the next refresh counts from there.
				app.Ui(f => Call(f, "notifyIcon1_BalloonTipClicked", icon, EventArgs.Empty));
				Assert.False(app.Field<bool>("unRead"));
				Add(app, "x100000005", "\"watch\":1");
				app.Refresh();
				Assert.Contains("ウォッチ 2件 (+1)", app.Ui(f => icon.BalloonTipText));

				// The screen saver's end replays unread balloons, but not after 既読 (which also clears them).
				MonitorStatus status = app.Field<MonitorStatus>("monitorStatus");
				Action wakeUp = () => app.Ui(f => ((EventHandler)typeof(MonitorStatus).GetField("WakeUpEvent", Any).GetValue(status))(status, EventArgs.Empty));
				app.Ui(f => icon.BalloonTipText = string.Empty);
				wakeUp();
				Assert.Contains("ウォッチ 2件 (+1)", app.Ui(f => icon.BalloonTipText));
				app.Ui(f => app.Field<Button>("button4").PerformClick());
				app.Ui(f => icon.BalloonTipText = string.Empty);
				wakeUp();
				Assert.Equal(string.Empty, app.Ui(f => icon.BalloonTipText));
				Assert.Empty(app.Field<ArrayList>("balloonTipList"));
			}
		}

		[DllImport("libc")] static extern int dup(int fd);
		[DllImport("libc")] static extern int dup2(int fd, int fd2);

		[Fact]
		public void TheHighestPriorityChangesSoundIsAskedOfWinmm()
		{
			using (AppRunner app = new AppRunner())
			{
				Settings.Default.si_bids = 1;
				Settings.Default.s_index1 = 10;   // SystemExit
				Settings.Default.si_watch = 2;
				Settings.Default.s_index2 = 11;   // WindowsLogoff
				Start(app);
				app.Login();
				app.Refresh();
				app.Admin("bid", "{\"aid\":\"x100000005\",\"bidder\":\"buyer_d\",\"price\":1200}");
				Add(app, "x100000001", "\"watch\":1");
				// libwinmm.so reports on stderr, which is led into a file meanwhile.
				string file = Path.GetTempFileName();
				using (FileStream fs = new FileStream(file, FileMode.Create))
				{
					int saved = dup(2);
					dup2((int)fs.SafeFileHandle.DangerousGetHandle(), 2);
					try { app.Refresh(); } finally { dup2(saved, 2); }
				}
				string text = File.ReadAllText(file);
				File.Delete(file);
				Assert.Contains("winmm: PlaySound(\"SystemExit\"", text);
				Assert.DoesNotContain("WindowsLogoff", text);
			}
		}

		[Fact]
		public void HistoriesAreKeptFromLevel1AndSavedOnceAtTheEndFromLevel2()
		{
			string dir = TempDir(), gva = Path.Combine(dir, "GVA(seller01)");
			using (AppRunner app = new AppRunner())
			{
				Settings.Default.SaveFile = true;
				Settings.Default.BalloonClosed = true;   // keeps the changes unread, so later ends count too
				Start(app);
				app.Login();
				app.Admin("end", "{\"aid\":\"x100000004\"}");
				app.Refresh();
				Assert.Empty(app.Field<ArrayList>("queueList"));   // no key: the gate is closed

				// Behind the gate, as after a valid certificate: level 1 keeps points, the end point once.
				app.Set("license_level", 1);
				app.Set("savePath", gva);
				app.Refresh();
				app.Admin("bid", "{\"aid\":\"x100000001\",\"bidder\":\"buyer_d\",\"price\":1500}");
				app.Refresh();
				Func<string, int> points = id => app.Field<ArrayList>("queueList").Cast<QueueClass>().Single(q => q.Data.AuctionID == id).Count;
				Assert.Equal(new[] { 1, 2, 2 }, new[] { "x100000004", "x100000001", "x100000005" }.Select(points).ToArray());
				Assert.False(Directory.Exists(gva));

				// Level 2 writes the file at the end. A failed save leaves the history waiting (SaveDate
				// MaxValue); it is still found by ID, so no second history starts, and a later refresh saves it.
				app.Set("license_level", 2);
				string blocker = Directory.CreateDirectory(Path.Combine(gva, "x100000001(1).csz")).FullName;
				app.Admin("end", "{\"aid\":\"x100000001\"}");
				app.Refresh();
				app.Refresh();
				Assert.Equal(3, app.Field<ArrayList>("queueList").Count);
				Directory.Delete(blocker);
				app.Refresh();
				app.Refresh();
				Assert.Equal(new[] { "x100000001(1).csz" }, Directory.GetFiles(gva).Select(Path.GetFileName).ToArray());
				string[] lines = File.ReadAllLines(Path.Combine(gva, "x100000001(1).csz"), Encoding.GetEncoding("Shift-JIS"));
				Assert.StartsWith("x100000001\t", lines[0]);
				Assert.Equal(new[] { "1000,3", "1500,4", "1500,4", null }, lines.Skip(1).Select(l => l.Length == 0 ? null : string.Join(",", l.Split(',').Skip(1).Take(2))).ToArray());
			}
			Directory.Delete(dir, true);
		}

		// Job 9: the history of an item sold before the last read time is found by the winner list's ID
		// cell and gets its end point.
		[Fact]
		public void HistoryOfAnItemSoldBeforeTheLastReadGetsItsEndPoint()
		{
			using (AppRunner app = new AppRunner())
			{
				Start(app);
				app.Login();
				app.Set("license_level", 1);
				QueueClass history = new QueueClass();
				history.Enqueue(DateTime.Now.AddDays(-2), new DataClass { AuctionID = "x100000002", RemainTime = "1 日" });
				app.Ui(f => app.Field<ArrayList>("queueList").Add(history));
				app.Refresh();
				Assert.Equal(2, history.Count);
				Assert.Equal("終了", history.Data.RemainTime);
			}
		}

		[Fact]
		public void PlotdataIsBackedUpOnTimer3SavedOnExitAndReadAtTheNextStart()
		{
			string dir = TempDir();
			string plot = Path.Combine(dir, "plotdata.csv");
			using (AppRunner app = new AppRunner())
			{
				Settings.Default.SaveFile = true;
				Start(app, plot);
				app.Login();
				app.Set("license_level", 2);
				app.Refresh();
				app.Ui(f => Call(f, "timer3_Tick", f, EventArgs.Empty));
				Assert.Contains("バックアップに成功しました", app.Ui(f => app.Field<NotifyIcon>("notifyIcon1").BalloonTipText));
				string[] lines = File.ReadAllLines(plot, Encoding.GetEncoding("Shift-JIS"));
				Assert.StartsWith("このファイルは、「ヤフオク!出品監視アプリ」で使用します。", lines[0]);
				Assert.Matches(@"^LastUpdate; .* \(seller01\)$", lines[1]);
				Assert.Equal(3, lines.Count(l => l.StartsWith("x10000000")));

				Add(app, "x100000005", "\"access\":4");
				app.Refresh();
				app.Ui(f => app.Field<ToolStripMenuItem>("アプリケーションの終了ToolStripMenuItem").PerformClick());
				string history = File.ReadAllText(plot, Encoding.GetEncoding("Shift-JIS")).Split(new[] { "\n\n" }, StringSplitOptions.None).Single(h => h.StartsWith("x100000005\t"));
				Assert.Equal(new[] { "5", "9" }, history.Split('\n').Skip(1).Select(l => l.Split(',')[3]).ToArray());
				Assert.Empty(Directory.GetFiles(dir, "plotdata_B*"));   // the old file went to the recycle bin

				// The next start reads it back: histories, and the baseline of the first refresh.
				Add(app, "x100000005", "\"access\":3");
				Start(app, plot);
				Assert.Equal(3, app.Field<ArrayList>("queueList").Count);
				app.Login();
				app.Refresh();
				DataGridView grid = app.Field<DataGridView>("dataGridView1");
				Assert.Equal(3, app.Ui(f => grid.Rows.Cast<DataGridViewRow>().Single(r => "x100000005".Equals(r.Cells[1].Value)).Cells[7].Value));
			}
			Directory.Delete(dir, true);
		}
	}
}
