using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace YahooAuctionSaleMonitorAppli.Tests
{
	// Form2 (jobs 32, 33), Form3 (job 19) and EvaForm (job 20) as the running program opens them.
	[Collection("YahooServer")]
	public class FormsTests
	{
		const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

		static object Get(object o, string name) { return o.GetType().GetField(name, Any).GetValue(o); }

		static void Click(object item) { item.GetType().GetMethod("PerformClick").Invoke(item, null); }

		// Opens a dialog of the main window as the user does (the dialogs are modal) and returns it once shown.
		static T Open<T>(AppRunner app, Action<Form1> open) where T : Form
		{
			app.Form.BeginInvoke(open, app.Form);
			T form = null;
			AppRunner.WaitUntil(() => (form = app.Ui(f => Application.OpenForms.OfType<T>().FirstOrDefault(d => d.Visible))) != null);
			return form;
		}

		// Opens Form2 from a button or menu item of the main window, checks the page and closes it with the button after act.
		static void OpenSettings(AppRunner app, string item, int page, string button = "Cancel", Action<Form2> act = null)
		{
			Form2 form = Open<Form2>(app, f => Click(Get(f, item)));
			app.Ui(f =>
			{
				Assert.Equal(page, ((TabControl)Get(form, "tabControl1")).SelectedIndex);
				act?.Invoke(form);
				((Button)form.Controls.Find(button, true)[0]).PerformClick();
			});
			AppRunner.WaitUntil(() => !app.Ui(f => form.Visible));
		}

		[Fact]
		public void SettingsPagesOpenFromTheirMenusAndOkReachesTheProgram()
		{
			using (AppRunner app = new AppRunner())
			{
				app.Start();
				Action<Form2> showImage = form => ((CheckBox)form.Controls.Find("ShowImage", true)[0]).Checked = true;
				Func<bool> imageShown = () => app.Ui(f => ((DataGridView)Get(f, "dataGridView1")).Columns["Column_Image"].Visible);
				OpenSettings(app, "一般ToolStripMenuItem", 0, "Cancel", showImage);
				OpenSettings(app, "設定ToolStripMenuItem", 0);
				OpenSettings(app, "バルーンウィンドウToolStripMenuItem", 1);
				OpenSettings(app, "サウンドToolStripMenuItem", 2);
				OpenSettings(app, "登録ToolStripMenuItem", 2);
				OpenSettings(app, "項目ToolStripMenuItem", 3);
				Assert.False(imageShown());
				Assert.Equal(1, app.Field<int>("trial_flag"));
				OpenSettings(app, "button2", 0, "OK", showImage);
				Assert.True(imageShown());
				Assert.Equal(2, app.Field<int>("trial_flag"));
				OpenSettings(app, "ライセンス認証ToolStripMenuItem", 4, "OK", form =>
				{
					form.Controls.Find("LicenseKey1", true)[0].Text = new string('A', 380);
					Assert.Equal("ライセンスキーが正しくありません。", ((Label)Get(form, "label_license")).Text);
				});
				Assert.Equal(-1, app.Field<int>("license_level"));
			}
		}

		[Fact]
		public void GraphShowsTheHistoryOfEveryRefreshFromTheMenuAndADoubleClick()
		{
			using (AppRunner app = new AppRunner())
			{
				app.Start();
				app.Login();
				// Behind the gate: history is kept from license_level 1.
				app.Ui(f => typeof(Form1).GetField("license_level", Any).SetValue(f, 1));
				for (int i = 0; i < 3; i++)
				{
					app.Admin("bid", "{\"aid\":\"x100000001\",\"bidder\":\"buyer_b\",\"price\":" + (1500 + 500 * i) + "}");
					app.Admin("add", "{\"aid\":\"x100000001\",\"access\":" + 10 * i + ",\"watch\":" + i + "}");
					app.Refresh();
				}
				Form3 graph = Open<Form3>(app, f =>
				{
					app.Press("x100000001", "Column_Price");
					((ContextMenuStrip)Get(f, "contextMenuStrip2")).Show(f, 0, 0);
					Click(Get(f, "グラフを表示するToolStripMenuItem"));
				});
				Assert.Equal(new[] { 1500, 2000, 2500 }, graph.plots.Select(p => p.Values[(int)PlotType.Price]));
				System.Drawing.Point point = new System.Drawing.Point(graph.plots[0].X, graph.plots[0].Y[(int)PlotType.Price]);
				Assert.StartsWith("現在の価格", app.Ui(f => graph.GetToolTipText(point)));
				// Its check box hides the series.
				Assert.Equal("", app.Ui(f => { ((CheckBox[])Get(graph, "checkBoxs"))[0].Checked = false; return graph.GetToolTipText(point); }));
				app.CloseDialog();
				// Mono's grid never raises CellContentDoubleClick, so the test raises it as Windows does on a value.
				graph = Open<Form3>(app, f => typeof(DataGridView).GetMethod("OnCellContentDoubleClick", Any)
					.Invoke(Get(f, "dataGridView1"), new object[] { app.Press("x100000001", "Column_Access") }));
				Assert.Equal(3, graph.plots.Count);
				app.CloseDialog();
			}
		}

		[Fact]
		public void RatingSearchForTheBidderTalliesTheStandInsRatings()
		{
			// buyer_b's three seed ratings and 51 more as seller (seller02 twice): two pages of 50 and one without entries.
			string seed = Path.GetTempFileName();
			File.WriteAllText(seed, File.ReadAllText(Path.Combine(AppRunner.Root, "stubs", "yahoo_seed.json")).Replace("\"ratings\": [",
				"\"ratings\": [" + string.Concat(Enumerable.Range(0, 51).Select(i => "{\"user\": \"buyer_b\", \"rater\": \"" + (i == 50 ? "seller02" : "r" + i) + "\", \"kind\": \"good\", \"seller\": true},"))));
			using (AppRunner app = new AppRunner(seed))
			{
				app.Start();
				app.Login();
				app.Admin("bid", "{\"aid\":\"x100000001\",\"bidder\":\"buyer_b\",\"price\":1500}");
				app.Refresh();
				// The search runs on opening (eva_c2).
				app.Ui(f =>
				{
					app.Press("x100000001", "Column_Bidder");
					((ContextMenuStrip)Get(f, "contextMenuStrip2")).Show(f, 0, 0);
					Click(Get(f, "評価を検索するToolStripMenuItem"));
				});
				EvaSearch.EvaForm eva = app.Field<EvaSearch.EvaForm>("evaForm");
				string html = null;
				AppRunner.WaitUntil(() => (html = app.Ui(f => eva.Html)) != null);
				// Each rater counted once: as seller 51 good, as bidder one very good and one bad.
				foreach (string cell in new[] { "<td>51</td><td>98.1 %", "<td>51</td><td>100.0 %", "<td>0</td><td>50.0 %", "<td>52</td><td>0</td><td>1</td>" })
				{
					Assert.Contains(cell, html);
				}
				Assert.Contains("userID=buyer_b&apg=3", app.Admin("log"));
				Assert.DoesNotContain("userID=buyer_b&apg=4", app.Admin("log"));
				// The "(すべて)" link shows the totals of the stand-in's summary, every rating counted.
				app.Ui(f => typeof(WebBrowser).GetMethod("OnNavigating", Any).Invoke(Get(eva, "webBrowser1"), new object[] { new WebBrowserNavigatingEventArgs(new Uri("about:all"), "") }));
				string all = null;
				AppRunner.WaitUntil(() => (all = app.Ui(f => eva.Html)) != html);
				Assert.Contains("<td>52</td><td>98.1 %", all);
			}
			File.Delete(seed);
		}
	}
}
