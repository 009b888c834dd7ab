using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Utilities;
using Xunit;
using YahooAuctionSaleMonitorAppli.Properties;

namespace YahooAuctionSaleMonitorAppli.Tests
{
	[Collection("YahooServer")]
	public class DraftTests
	{
		[Fact]
		public void CheckTimerIsDueOnceOnACheckedDayFromTheSetTime()
		{
			Settings s = Settings.Default;
			try
			{
				s.draft_tue = true;
				s.draft_hour = 9;
				s.draft_min = 30;
				s.draft_date = new DateTime(2026, 12, 1, 9, 29, 0);
				DateTime due = new DateTime(2026, 12, 8, 9, 30, 0); // a Tuesday
				Assert.False(Form4.CheckTimer(due.AddMinutes(-1)));
				Assert.True(Form4.CheckTimer(due));
				Assert.False(Form4.CheckTimer(due.AddDays(1)));
				s.draft_date = due;
				Assert.False(Form4.CheckTimer(due.AddHours(1)));
			}
			finally
			{
				s.Reset();
			}
		}

		// Job 29: the drafts window opened from the menu sets today's schedule, due now. timer6's run before
		// login closes at once and does not spend the day's run; after login it opens Form4 in auto mode,
		// which lists draft idx 3 "A001 テスト下書き" of seller01 up to MaxNum 2 (A001, A002) and closes.
		[Fact]
		public void ScheduleSetInTheWindowListsFromTheDraftOnceLoggedIn()
		{
			// The files lie beside Application.StartupPath, which under dotnet test is the test host's folder.
			bool made = !Directory.Exists(DraftData.FileDir);
			Directory.CreateDirectory(DraftData.FileDir);
			File.WriteAllText(DraftData.FileName, "\"seller01\",\"3\",\"A001 テスト下書き\",\"2084005404\",\"\",\"1\",\"3\",\"21\",\"2\"\r\n", CsvData.Encoding);
			File.Delete(StatsData.FileName);
			CategoryData.Serialize(CategoryData.FileName, new List<CategoryData> { new CategoryData { ID = 2084005404, FullName = "本、雑誌>雑誌" } });
			try
			{
				using (AppRunner app = new AppRunner())
				{
					app.Start();
					app.Ui(f =>
					{
						typeof(Form1).GetField("license_level", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, 2);
						app.Field<Timer>("timer6").Interval = 200;
					});
					// Opens the window from the menu and waits until it shows.
					Form4 form = null;
					Action open = () =>
					{
						app.Click("下書きから新規出品ToolStripMenuItem");
						AppRunner.WaitUntil(() => (form = app.Ui(f => Application.OpenForms.OfType<Form4>().FirstOrDefault(d => d.Visible))) != null);
					};
					open();
					DateTime now = NtpDateTime.Now;
					app.Ui(f =>
					{
						((CheckBox)form.Controls.Find("draft_" + now.DayOfWeek.ToString().Substring(0, 3).ToLower(), true)[0]).Checked = true;
						((NumericUpDown)form.Controls.Find("draft_hour", true)[0]).Value = now.Hour;
						((NumericUpDown)form.Controls.Find("draft_min", true)[0]).Value = now.Minute;
						form.Close();
					});
					System.Threading.Thread.Sleep(1000);
					Assert.Equal(new DateTime(2000, 1, 1), Settings.Default.draft_date);
					// The login button is pressed while no run's window holds the main window disabled.
					app.Ui(f => app.Field<Timer>("timer6").Stop());
					AppRunner.WaitUntil(() => !app.Ui(f => Application.OpenForms.OfType<Form4>().Any()));
					app.Login();
					app.Ui(f => app.Field<Timer>("timer6").Start());
					AppRunner.WaitUntil(() => File.Exists(StatsData.FileName) && !app.Ui(f => Application.OpenForms.OfType<Form4>().Any()));
					System.Threading.Thread.Sleep(1000);
					Assert.Equal(2, Regex.Matches(app.Admin("log"), "/show/topsubmit").Count);
					var stats = StatsData.ReadFile();
					Assert.Equal(new[] { "A001 テスト下書き", "A002 テスト下書き" }, stats.Select(x => x.Title).OrderBy(x => x));
					string state = app.Admin("state");
					Assert.All(stats, x => Assert.Contains("\"id\": \"" + x.AuctionID + "\", \"seller\": \"seller01\", \"title\": \"" + x.Title + "\"", state));
					Assert.Equal(">本、雑誌>雑誌", DraftData.ReadFile().Single(d => d.DraftIndex == 3).CategoryName);

					// The files held open by another program (a spreadsheet): stats.csv unreadable lists nothing;
					// stats.csv and DraftSubmit.csv read-only to others, their failed saves are told.
					Func<string> log = () => app.Ui(f => form.Controls.OfType<TextBox>().Single().Text);
					Button start = null;
					using (new FileStream(StatsData.FileName, FileMode.Open, FileAccess.Read, FileShare.None))
					{
						open();
						start = app.Ui(f => form.Controls.OfType<Button>().Single());
						AppRunner.WaitUntil(() => log().Contains("stats.csv を読めませんでした"));
						app.Ui(f => start.PerformClick());
						Assert.DoesNotContain("出品を開始します", log());
					}
					using (new FileStream(StatsData.FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						app.Ui(f => start.PerformClick());
						AppRunner.WaitUntil(() => log().Contains("終了しました") && app.Ui(f => start.Text) == "開始");
						Assert.Contains("出品を開始します（0件）。", log());
						Assert.Contains("stats.csv を保存できませんでした。", log());
					}
					using (new FileStream(DraftData.FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						form.BeginInvoke((Action)form.Close);
						Form box = null;
						AppRunner.WaitUntil(() => (box = app.Ui(f => Application.OpenForms.Cast<Form>().FirstOrDefault(d => d.GetType().Name == "MessageBoxForm"))) != null);
						Assert.Contains("保存できませんでした", app.Ui(f => (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box)));
						app.Ui(f => box.Close());
					}
					// DraftSubmit.csv unreadable when the window opens: it is told, and closing leaves the file as it was.
					string saved = File.ReadAllText(DraftData.FileName, CsvData.Encoding);
					AppRunner.WaitUntil(() => app.Ui(f => form.IsDisposed));
					using (new FileStream(DraftData.FileName, FileMode.Open, FileAccess.Read, FileShare.None))
					{
						open();
						AppRunner.WaitUntil(() => log().Contains("DraftSubmit.csv を読めませんでした"));
					}
					app.Ui(f => form.Close());
					Assert.Equal(saved, File.ReadAllText(DraftData.FileName, CsvData.Encoding));
				}
			}
			finally
			{
				File.Delete(StatsData.FileName);
				File.Delete(DraftData.FileName);
				File.Delete(CategoryData.FileName);
				if (made) Directory.Delete(DraftData.FileDir);
			}
		}
	}
}
