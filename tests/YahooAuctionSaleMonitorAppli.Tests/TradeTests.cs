/*
 * Tests the main window's trade actions against the test server: cancelling auctions, the template
 * message to a winner, an item that ends in the minute of the last refresh, the XML error log, the
 * billing statement download, the debug page dump and the trade-app search. Select marks grid rows
 * by auction ID through each row's DataClass. CopyTemplate puts the Navi template files where the
 * program reads them and returns the copies, which each test deletes in finally. SendNavi calls
 * the private message sender for one item URL. SellerMessages counts seller messages in the
 * server's state, so a test can check that one is sent only once.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace YahooAuctionSaleMonitorAppli.Tests
{
	// Cancel, trade message, billing statements, page dump and trade-app search through the window.
	[Collection("YahooServer")]
	public class TradeTests
	{
		/// <summary>
		/// Static is included so the static filePath of ExException can be read and set with these
		/// flags.
		/// </summary>
		const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
		/// <summary>
		/// The template text, the XML log and the merged CSV are read as Shift_JIS.
		/// </summary>
		static readonly Encoding Sjis = Encoding.GetEncoding("Shift_JIS");

		static void Select(AppRunner app, params string[] ids)
		{
			app.Ui(f =>
			{
				// Every row is set, so any row not listed is deselected.
				foreach (DataGridViewRow row in app.Field<DataGridView>("dataGridView1").Rows)
					row.Selected = ids.Contains(((DataClass)row.Cells["Column_Dummy"].Value).AuctionID);
			});
		}

		// The program reads Template/ beside its exe (Application.StartupPath, the test host here).
		static string[] CopyTemplate()
		{
			string dir = Directory.CreateDirectory(Path.Combine(Application.StartupPath, "Template")).FullName;
			// Only files whose names start with Navi are copied, over any older copies; the
			// returned paths are the copies.
			return Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Template"), "Navi*")
				.Select(file => { string to = Path.Combine(dir, Path.GetFileName(file)); File.Copy(file, to, true); return to; }).ToArray();
		}

		static void SendNavi(Form1 f, string aid)
		{
			// SendNavi is private, and here it gets only a title and an item URL ending in the
			// auction ID.
			typeof(Form1).GetMethod("SendNavi", Any).Invoke(f, new object[] { new DataClass { Title = "テスト商品4", URL = "https://page.auctions.yahoo.co.jp/jp/auction/" + aid } });
		}

		static int SellerMessages(AppRunner app)
		{
			return Regex.Matches(app.Admin("state"), "\"from\": \"seller\"").Count;
		}

		[Fact]
		public void CancelEndsTheAuctionWithoutBidsAndCountsTheOneWithBids()
		{
			using (AppRunner app = new AppRunner())
			{
				app.LoginAndRefresh();
				Select(app, "x100000001", "x100000005");
				app.Click("取り消しするToolStripMenuItem");
				// Of the two items, x100000001 has bids and is counted as 入札者あり, not cancelled;
				// x100000005 has none, and the server shows it cancelled.
				Assert.Contains("2 件のオークションを取り消し", app.CloseDialog(DialogResult.Yes));
				Assert.Contains("成功：1 / 失敗：0 / 入札者あり：1 / 不明：0", app.CloseDialog());
				Assert.Matches("\"id\": \"x100000005\"[^{}]*\"status\": \"cancelled\"", app.Admin("state"));
			}
		}

		[Fact]
		public void WinnerGetsTheTemplateMessageOnce()
		{
			using (AppRunner app = new AppRunner())
			{
				string[] files = CopyTemplate();
				try
				{
					// With the winning bid placed before the start, x100000004 has a winner at the
					// first refresh.
					app.Admin("bid", "{\"aid\": \"x100000004\", \"bidder\": \"buyer_d\", \"price\": 3000}");
					app.Start();
					app.Login();
					app.Ui(f => app.Field<Button>("button3").PerformClick());
					AppRunner.WaitUntil(() => SellerMessages(app) == 1, 60000);
					// The body must equal the .txt template, with each CRLF written as the escaped
					// newline of the state JSON.
					Assert.Contains("\"body\": \"" + File.ReadAllText(files.Single(x => x.EndsWith(".txt")), Sjis).Replace("\r\n", "\\n"), app.Admin("state"));
					// A second pass finds our message on the 取引ナビ page and sends nothing.
					app.Ui(f => SendNavi(f, "x100000004"));
					Assert.Equal(1, SellerMessages(app));
				}
				finally
				{
					foreach (string file in files) File.Delete(file);
				}
			}
		}

		// Jobs 10, 23 and 26: the closed lists give end times to the minute. An item bought out after a
		// refresh, in that refresh's minute, is announced, messaged and relisted once at the next refresh.
		[Fact]
		public void ItemEndedInTheMinuteOfTheLastRefreshIsAnnouncedMessagedAndRelistedOnce()
		{
			using (AppRunner app = new AppRunner())
			{
				string[] files = CopyTemplate();
				try
				{
					// The stand-in's clock, which the program takes at start, stands 3 seconds into a minute.
					DateTime now = DateTime.Now;
					// For example, at 10:15:40.5 the target is 10:16:03, an offset of 22.5
					// seconds, so the server's time stands 3 seconds past a minute.
					double offset = (now.Date.AddHours(now.Hour).AddMinutes(now.Minute + 1).AddSeconds(3) - now).TotalSeconds;
					app.Admin("clock", "{\"offset\": " + offset.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}");
					app.Start();
					// The login waits until NtpDateTime has taken the offset, to within one
					// second.
					AppRunner.WaitUntil(() => Math.Abs(Utilities.NtpDateTime.Span.TotalSeconds - offset) < 1, 10000);
					app.Login();
					app.Refresh();
					DataGridView grid = app.Field<DataGridView>("dataGridView1");
					app.Ui(f => grid.Rows.Cast<DataGridViewRow>().First(r => "x100000004".Equals(r.Cells["Column_ID"].Value)).Cells["Column_ReSubmit"].Value = "あり");
					Func<string> balloons = () => app.Ui(f => string.Join("\n", app.Field<ArrayList>("balloonTipList").Cast<ArrayList>().SelectMany(b => b.Cast<string>())));
					for (int i = 0; i < 2; i++)
					{
						app.Ui(f => app.Field<Button>("button4").PerformClick());
						// The bid is placed only in the first pass, after button4 and before that
						// pass's refresh, so the item ends in the minute of the refresh before it.
						if (i == 0) app.Admin("bid", "{\"aid\": \"x100000004\", \"bidder\": \"buyer_d\", \"price\": 3000}");
						app.Refresh();
						AppRunner.WaitUntil(() => app.Ui(f => !app.Field<System.ComponentModel.BackgroundWorker>("worker2").IsBusy));
						// The balloon shows only in the first pass, while the message count and
						// the relist count stay at one across both passes.
						Assert.Equal(i == 0, balloons().Contains("「テスト商品4」" + Environment.NewLine + " ・終了(落札者あり)"));
						Assert.Equal(1, SellerMessages(app));
						Assert.Single(Regex.Matches(app.Admin("state"), "\"relisted_from\": \"x100000004\"").Cast<Match>());
					}
				}
				finally
				{
					foreach (string file in files) File.Delete(file);
				}
			}
		}

		[Fact]
		public void NaviFailureIsAppendedToTheXmlLog()
		{
			// filePath is static, so it is read and set with a null target; its old value is put
			// back in finally because other tests use the same log.
			FieldInfo path = typeof(Utilities.ExException).GetField("filePath", Any);
			object exeXml = path.GetValue(null);
			string xml = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
			using (AppRunner app = new AppRunner())
			{
				string[] files = CopyTemplate();
				try
				{
					path.SetValue(null, xml);
					app.Start();
					// x100000099 is not on the server, so SendNavi gets a 404, which must be
					// written to the XML log.
					app.Ui(f => SendNavi(f, "x100000099"));
					Assert.Contains("(404) Not Found", File.ReadAllText(xml, Sjis));
					// An exception carrying Data is appended and the log read back; its single
					// Data value must come back with the last entry.
					Exception ex = new Exception("data");
					ex.Data["AuctionID"] = "x100000099";
					new Utilities.ExException(ex).Append();
					Utilities.ExException.Deserialize();
					Assert.Equal("x100000099", Utilities.ExException.Exceptions.Last().Data.Single().Value);
				}
				finally
				{
					path.SetValue(null, exeXml);
					// Exceptions is a static list, so it is emptied for the tests that follow.
					Utilities.ExException.Exceptions.Clear();
					foreach (string file in files.Concat(new[] { xml })) File.Delete(file);
				}
			}
		}

		[Fact]
		public void BillingMonthsAndPagesAreDownloadedAndMerged()
		{
			string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
			using (AppRunner app = new AppRunner())
			{
				try
				{
					// Eleven sales that closed 40 days ago, each with a winner, fill the billing
					// month of that date.
					for (int i = 1; i <= 11; i++)
						app.Admin("auction", "{\"id\": \"y2000000" + i.ToString("00") + "\", \"seller\": \"seller01\", \"title\": \"過去の商品" + i
							+ "\", \"start\": \"-45d\", \"end\": \"-40d\", \"status\": \"closed\", \"winners\": [{\"bidder\": \"buyer_a\", \"qty\": 1, \"price\": 1000}]}");
					app.Start();
					app.Login();
					// The export writes into the temporary folder set here.
					app.Ui(f => app.Field<FolderBrowserDialog>("folderBrowserDialog1").SelectedPath = dir);
					// Each CloseDialog answers the next message box in the order the export shows
					// them, Yes where a question is asked; one call too few or too many leaves the
					// sequence out of step.
					app.Click("落札システム利用明細を出力するToolStripMenuItem");
					app.CloseDialog();
					app.CloseDialog(DialogResult.Yes);
					Assert.Contains("失敗:0", app.CloseDialog());
					app.CloseDialog();
					app.CloseDialog(DialogResult.Yes);
					app.CloseDialog(DialogResult.Yes);
					Assert.Contains("ファイルを削除しました", app.CloseDialog());
					// Empty stop pages are deleted; the month of -40d has 11 rows on two pages.
					Assert.Equal(4, Directory.GetFiles(dir).Length);
					// The month of -40d is written as meisai_2_ with the year and month.
					Assert.True(File.Exists(Path.Combine(dir, $"meisai_2_{DateTime.Now.AddDays(-40):yyyyMM}.csv")));
					string[] lines = File.ReadAllLines(Path.Combine(dir, $"marge_{DateTime.Now:yyyyMMdd}.csv"), Sjis);
					Assert.Equal("利用日,利用内容,オークションID,商品名,金額（税込）", lines[0]);
					// The merged file has the header line, and 13 lines in all.
					Assert.Equal(13, lines.Length);
				}
				finally
				{
					Directory.Delete(dir, true);
				}
			}
		}

		[Fact]
		public void DebugButtonSavesTheSellingItemPages()
		{
			string dir = Path.Combine(Application.StartupPath, "Debug");
			using (AppRunner app = new AppRunner())
			{
				try
				{
					// debug_flag is static on Program, so it is set back in finally for the tests
					// that follow.
					Program.debug_flag = true;
					app.Start();
					app.Login();
					app.Ui(f => app.Field<Button>("button5").PerformClick());
					// One page is saved per item in the list, each named by its auction ID.
					Assert.Equal(new[] { "x100000001.html", "x100000004.html", "x100000005.html" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(x => x));
					Assert.Contains("<h1 class=\"ProductTitle__text\">テスト商品5", File.ReadAllText(Path.Combine(dir, "x100000005.html")));
				}
				finally
				{
					Program.debug_flag = false;
					if (Directory.Exists(dir)) Directory.Delete(dir, true);
				}
			}
		}

		[Fact]
		public void TradeAppSearchStartsTmaPathWithTheBidder()
		{
			// A shell script in the temp folder takes the place of the trade app: it writes its
			// arguments to a .args file, and chmod makes it executable.
			string script = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sh"), args = script + ".args";
			File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > \"" + args + "\"\n");
			Process.Start("chmod", "+x " + script).WaitForExit();
			using (AppRunner app = new AppRunner())
			{
				try
				{
					app.LoginAndRefresh();
					// tma_path is set after the login and refresh, so the search starts the
					// script.
					Properties.Settings.Default.tma_path = script;
					Select(app, "x100000001");
					Assert.True(app.Ui(f =>
					{
						// alpha_flag is set and column_index points at the bidder column before
						// the menu opens, and the search item must then be available.
						typeof(Form1).GetField("alpha_flag", Any).SetValue(f, true);
						DataGridView grid = app.Field<DataGridView>("dataGridView1");
						typeof(Form1).GetField("column_index", Any).SetValue(f, grid.Columns["Column_Bidder"].Index);
						app.Field<ContextMenuStrip>("contextMenuStrip2").Show(grid, Point.Empty);
						return app.Field<ToolStripItem>("取引管理アプリで検索するToolStripMenuItem").Available;
					}));
					app.Click("取引管理アプリで検索するToolStripMenuItem");
					// The process runs on its own, so the test waits until the args file has
					// content.
					AppRunner.WaitUntil(() => File.Exists(args) && new FileInfo(args).Length > 0, 10000);
					// The program passes Search followed by the bidder of the selected row.
					Assert.Equal("Search buyer_a", File.ReadAllText(args).Trim());
				}
				finally
				{
					File.Delete(script);
					File.Delete(args);
				}
			}
		}
	}
}
