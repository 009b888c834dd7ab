using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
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
			string[] names = { "draft_tue", "draft_hour", "draft_min", "draft_date" };
			object[] old = names.Select(n => s[n]).ToArray();
			try
			{
				s.draft_tue = true;
				s.draft_hour = 9;
				s.draft_min = 30;
				s.draft_date = new DateTime(2026, 12, 1, 9, 29, 0);
				DateTime due = new DateTime(2026, 12, 8, 9, 30, 0); // a Tuesday
				Assert.False(Form4.CheckTimer(due.AddMinutes(-1)));
				Assert.True(Form4.CheckTimer(due));
				Assert.True(Form4.CheckTimer(due.AddHours(14)));
				Assert.False(Form4.CheckTimer(due.AddDays(1)));
				s.draft_date = due;
				Assert.False(Form4.CheckTimer(due.AddHours(1)));
				Assert.True(Form4.CheckTimer(due.AddDays(7)));
			}
			finally
			{
				for (int i = 0; i < names.Length; i++) s[names[i]] = old[i];
			}
		}

		// Job 29 through the stand-in (stubs/yahoo_standin.py started on the YahooServer address of App.config,
		// seller01 with draft idx 3 "A001 テスト下書き"): MaxNum 2 lists A001 and A002, a second run none.
		[Fact]
		public void AutoRunListsDraftsUpToMaxNum()
		{
			DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			while (!Directory.Exists(Path.Combine(dir.FullName, "stubs"))) dir = dir.Parent;
			string script = Path.Combine(dir.FullName, "stubs", "yahoo_standin.py");
			string server = ConfigurationManager.AppSettings["YahooServer"];
			if (!File.Exists(script) || server == null) return; // the stand-in and App.config are not on this branch yet
			// xunit runs a shadow copy of the exe, where Mono looks for urlmon (ExhibitClass) beside it.
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "liburlmon.so"), Path.Combine(Path.GetDirectoryName(typeof(Form4).Assembly.Location), "liburlmon.so"), true);
			// The files lie beside Application.StartupPath, which under dotnet test is the test host's folder.
			bool made = !Directory.Exists(DraftData.FileDir);
			Directory.CreateDirectory(DraftData.FileDir);
			File.WriteAllText(DraftData.FileName, "\"seller01\",\"3\",\"A001 テスト下書き\",\"2084005404\",\"\",\"1\",\"3\",\"21\",\"2\"\r\n", CsvData.Encoding);
			File.Delete(StatsData.FileName);
			Process p = Process.Start(new ProcessStartInfo("python3", "\"" + script + "\" --port " + server.Split(':')[1]) { UseShellExecute = false });
			try
			{
				WebClient admin = new WebClient() { Proxy = null, Encoding = Encoding.UTF8 };
				for (int i = 0; i < 50; i++) { try { admin.DownloadString("http://" + server + "/__admin/state"); break; } catch (WebException) { System.Threading.Thread.Sleep(100); } }
				using (ExWebClient client = new ExWebClient())
				{
					Assert.Equal("seller01", client.Login(new UserData("seller01", "pass01")));
					for (int i = 0; i < 2; i++) using (Form4 form = new Form4(client, "seller01", true)) form.ShowDialog();
				}
				var stats = StatsData.ReadFile();
				Assert.Equal(new[] { "A001 テスト下書き", "A002 テスト下書き" }, stats.Select(x => x.Title).OrderBy(x => x));
				Assert.All(stats, x => Assert.Equal(2084005404, x.CategoryID));
				string state = admin.DownloadString("http://" + server + "/__admin/state");
				Assert.All(stats, x => Assert.Contains("\"id\": \"" + x.AuctionID + "\", \"seller\": \"seller01\", \"title\": \"" + x.Title + "\"", state));
			}
			finally
			{
				if (!p.HasExited) p.Kill();
				File.Delete(StatsData.FileName);
				File.Delete(DraftData.FileName);
				if (made) Directory.Delete(DraftData.FileDir);
			}
		}
	}
}
