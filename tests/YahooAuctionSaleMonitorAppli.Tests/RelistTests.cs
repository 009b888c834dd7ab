using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace YahooAuctionSaleMonitorAppli.Tests
{
	[Collection("YahooServer")]
	public class RelistTests
	{
		const BindingFlags Flags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

		static T Get<T>(object o, string name) { return (T)o.GetType().GetField(name, Flags).GetValue(o); }

		static object Call(object o, string name, params object[] args) { return o.GetType().GetMethod(name, Flags).Invoke(o, args); }

		// Runs a handler on the window's thread without waiting, for handlers that open a modal window.
		static void Post(AppRunner app, Action action) { app.Form.BeginInvoke(action); }

		static void Click(AppRunner app, string handler) { Post(app, () => Call(app.Form, handler, null, EventArgs.Empty)); }

		// Description images on the stand-in: one too large for the info tab, and three without a size, whose length is asked.
		const string Image = "<img src=\"http://127.0.0.1:28380/images.auctions.yahoo.co.jp/image/x100000003-{0}.jpg\"{1}>";
		static readonly string Large = string.Format(Image, 1, " width=\"640\" height=\"480\""), Small = string.Format(Image, 2, "") + string.Format(Image, 3, "") + string.Format(Image, 4, "");

		// Logs in and refreshes; x100000003 ends now, after the last read time the program keeps, so it shows in the grid.
		static DataGridView Grid(AppRunner app)
		{
			app.Admin("auction", "{\"id\":\"x100000003\",\"seller\":\"seller01\",\"title\":\"テスト商品3\",\"category\":\"2084005404\",\"description\":\""
				+ ("<div>テスト用の商品説明です。</div>" + Large + Small).Replace("\"", "\\\"") + "\",\"start_price\":500,\"start\":\"-3d\",\"end\":\"+1d\"}");
			app.Admin("end", "{\"aid\": \"x100000003\"}");
			app.Start();
			app.Login();
			app.Ui(f => app.Field<Button>("button3").PerformClick());
			DataGridView grid = app.Field<DataGridView>("dataGridView1");
			AppRunner.WaitUntil(() => app.Ui(f => grid.Rows.Count) >= 4, 60000);
			return grid;
		}

		// Closes the next message box over the window.
		static void Dismiss(AppRunner app, Form window)
		{
			Form box = null;
			AppRunner.WaitUntil(() => (box = app.Ui(f => Application.OpenForms.Cast<Form>().FirstOrDefault(d => d != f && d != window && d.Visible))) != null);
			app.Ui(f => box.Close());
		}

		// Runs with the shipped Template/RegexList.csv where the program reads it: beside
		// Application.StartupPath, the test host's folder here.
		static void WithTemplate(Action run)
		{
			string dir = Directory.CreateDirectory(Path.Combine(Application.StartupPath, "Template")).FullName;
			string[] files = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Template"), "Regex*")
				.Select(file => { string to = Path.Combine(dir, Path.GetFileName(file)); File.Copy(file, to, true); return to; }).ToArray();
			try { run(); }
			finally { foreach (string file in files) File.Delete(file); }
		}

		static DataGridViewRow Row(DataGridView grid, string id)
		{
			return grid.Rows.Cast<DataGridViewRow>().First(r => id.Equals(r.Cells["Column_ID"].Value));
		}

		// Job 22: 再出品する on the ended item loads its sell form into the window (R1); the edits
		// (R2, R3, R5, R6) go to the new auction through preview and submit (R4), and the item is
		// then recorded as relisted.
		[Fact]
		public void ManualRelistSendsTheEditedValuesAndRecordsTheItem()
		{
			using (AppRunner app = new AppRunner()) WithTemplate(() =>
			{
				DataGridView grid = Grid(app);
				// A running item has no sell form: the page's error block shows in the progress window.
				app.Ui(f => { grid.ClearSelection(); Row(grid, "x100000001").Selected = true; });
				Click(app, "再出品するToolStripMenuItem_Click");
				Utilities.ExForm progress = null;
				AppRunner.WaitUntil(() => (progress = app.Field<Utilities.ExForm>("exForm")) != null && app.Ui(f => progress.button.Text == "閉じる"));
				Assert.Equal("【Error】 指定されたオークションは再出品できません。", app.Ui(f => progress.label.Text));
				// A failure's own message, as the worker passes it, keeps the spaces between its words.
				app.Ui(f => progress.SetError(new System.Net.WebException("The remote server returned an error: (404) Not Found.")));
				Assert.Equal("【Error】 The remote server returned an error: (404) Not Found.", app.Ui(f => progress.label.Text));
				app.Ui(f => progress.button.PerformClick());
				app.Ui(f => { grid.ClearSelection(); Row(grid, "x100000003").Selected = true; });
				Click(app, "再出品するToolStripMenuItem_Click");
				ReSubmitForm rf = null;
				AppRunner.WaitUntil(() => (rf = app.Ui(f => Application.OpenForms.OfType<ReSubmitForm>().FirstOrDefault())) != null
					&& app.Ui(f => Get<bool>(rf, "loadFlag")));
				app.Ui(f =>
				{
					Assert.Equal(new object[] { "テスト商品3", 500m, "x100000003" },
						new object[] { rf.Title, Get<NumericUpDown>(rf, "numericUpDown1").Value, Get<Label>(rf, "labelID2").Text });
					rf.StartPrice = 800;
					rf.Span = 5;
					rf.Hour = 20;
					Get<ComboBox>(rf, "exComboBox3").SelectedIndex = 2;
					Get<CheckBox>(rf, "checkBox1").Checked = true;
					Get<ComboBox>(rf, "exComboBox4").SelectedIndex = 1;
					Assert.Equal("1 回目：720円　2 回目：648円　", Get<Label>(rf, "labelPriceDown").Text);
					Assert.Equal("全角5.5文字 (11バイト)", Get<ToolTip>(rf, "toolTip1").GetToolTip(Get<TextBox>(rf, "textBox1")));
					// R3: a new shipping method is added from the list menu and moved to the top.
					ComboBox ship = Get<ComboBox>(rf, "exComboBox11");
					ContextMenuStrip menu = Get<ContextMenuStrip>(rf, "contextMenuStrip1");
					ship.Text = "クリックポスト";
					foreach (string item in new[] { "追加ToolStripMenuItem", "上へToolStripMenuItem" })
					{
						// As a right click does: Mono's Show(control, point) leaves SourceControl unset.
						typeof(ContextMenuStrip).GetMethod("SetSourceControl", Flags).Invoke(menu, new object[] { ship });
						menu.Show(ship, 0, 0);
						Get<ToolStripMenuItem>(rf, item).PerformClick();
						menu.Close();
					}
					Assert.Equal("クリックポスト,定形外郵便", string.Join(",", ship.Items.Cast<object>()));
				});
				// R6: the title and description from Template/RegexList.csv, then R5: an image tag from the clipboard.
				Post(app, () => Get<Button>(rf, "button3").PerformClick());
				Dismiss(app, rf);
				app.Ui(f =>
				{
					TextBox text = Get<TextBox>(rf, "textBox2");
					Assert.StartsWith("ご覧いただき、ありがとうございます。\r\n", text.Text);
					Clipboard.SetText("<p><img src=\"https://auctions.c.yimg.jp/i/x.jpg\"></p>");
					text.Select(text.TextLength, 0);
					Get<TabControl>(rf, "tabControl1").SelectedIndex = 2;
					Get<Button>(rf, "button2").PerformClick();
					Assert.EndsWith("\r\n<img src=\"https://auctions.c.yimg.jp/i/x.jpg\"><br />\r\n", text.Text);
					// R7: the preview tab's page.
					Get<TabControl>(rf, "tabControl1").SelectedIndex = 3;
					Assert.Equal("<html><body><b>テスト商品3</b><hr>" + text.Text + "</body></html>", Call(rf, "GetExplainHtml"));
				});
				// R8: the auction info tab reads the item page into its table.
				Post(app, () => Get<TabControl>(rf, "tabControl1").SelectedIndex = 5);
				AppRunner.WaitUntil(() => app.Ui(f => Get<AuctionInfo>(rf, "info").Table.Contains("x100000003") && !Get<System.ComponentModel.BackgroundWorker>(rf, "backgroundWorker1").IsBusy));
				Assert.Contains("Yahoo!かんたん決済</SMALL>", app.Ui(f => Get<AuctionInfo>(rf, "info").Table));
				Assert.Contains("<td>定形外郵便</td><td>全国一律120円</td>", app.Ui(f => Get<AuctionInfo>(rf, "info").Table));
				Assert.Contains("<div>テスト用の商品説明です。</div>" + Small + "</body>", app.Ui(f => Get<AuctionInfo>(rf, "info").Explain));
				app.Ui(f => Get<TabControl>(rf, "tabControl1").SelectedIndex = 0);
				Post(app, () => Get<Button>(rf, "button1").PerformClick());
				// On Mono the window is still open then, showing 閉じる.
				AppRunner.WaitUntil(() => app.Ui(f => rf.IsDisposed || rf.Enabled && Get<Button>(rf, "button1").Text == "閉じる"));
				if (app.Ui(f => !rf.IsDisposed)) app.Ui(f => Get<Button>(rf, "button1").PerformClick());
				AppRunner.WaitUntil(() => app.Ui(f => app.Field<ArrayList>("resubmitList").Count == 1));
				string state = app.Admin("state");
				Assert.Contains("\"start_price\": 800, \"buynow_price\": 0, \"reserve_price\": 0, \"quantity\": 1, \"start\": \"" + DateTime.Today.ToString("yyyy-MM-dd"), state);
				Assert.Contains("\"end\": \"" + DateTime.Today.AddDays(5).AddHours(20).ToString("yyyy-MM-dd HH:mm:ss") + "\"", state);
				Assert.Contains("ご覧いただき、ありがとうございます。\\r\\n", state);
				Assert.Contains("\"numResubmit\": \"2\", \"markdown_ratio\": \"10\"", state);
				Assert.Contains("\"shipname1\": \"クリックポスト\"", state);
				// The window is usable again and its client reads the new auction.
				app.Ui(f => app.Field<Button>("button3").PerformClick());
				AppRunner.WaitUntil(() => app.Ui(f => grid.Rows.Cast<DataGridViewRow>().Any(r => "x100000006".Equals(r.Cells["Column_ID"].Value))), 60000);
			});
		}

		// すべてに設定する: the value picked in ComboForm goes to every row, or to the selected rows.
		static void SetAll(AppRunner app, string value)
		{
			Click(app, "すべてに設定するToolStripMenuItem_Click");
			ComboForm combo = null;
			AppRunner.WaitUntil(() => (combo = app.Ui(f => Application.OpenForms.OfType<ComboForm>().FirstOrDefault(c => c.Visible))) != null);
			app.Ui(f => { Get<ComboBox>(combo, "comboBox1").SelectedItem = value; combo.DialogResult = DialogResult.OK; });
			AppRunner.WaitUntil(() => app.Ui(f => !combo.Visible));
		}

		// Jobs 24 and 23: the relist mode of all rows, of the selected rows and of one cell; when the
		// items end, only an unsold one marked なし is relisted (through ExhibitClass), with the balloon;
		// one item is then relisted through the relist form's form-based overload.
		[Fact]
		public void EndedItemsAreRelistedByTheirMode()
		{
			using (AppRunner app = new AppRunner()) WithTemplate(() =>
			{
				DataGridView grid = Grid(app);
				app.Ui(f => { grid.ClearSelection(); Row(grid, "x100000001").Selected = true; });
				SetAll(app, "無効");
				app.Ui(f => { grid.ClearSelection(); Row(grid, "x100000005").Selected = Row(grid, "x100000004").Selected = true; });
				SetAll(app, "両方");
				app.Ui(f =>
				{
					Row(grid, "x100000004").Cells["Column_ReSubmit"].Value = "無効";
					Row(grid, "x100000001").Cells["Column_ReSubmit"].Value = "なし";
					Assert.Equal("両方,無効,なし,無効", string.Join(",", new[] { "x100000005", "x100000004", "x100000001", "x100000003" }
						.Select(id => ((DataClass)Row(grid, id).Cells["Column_Dummy"].Value).ReSubmit)));
					Assert.Equal("落札者なしの場合のみ", Row(grid, "x100000001").Cells["Column_ReSubmit"].ToolTipText);
				});
				foreach (string id in new[] { "x100000001", "x100000004", "x100000005" }) app.Admin("end", "{\"aid\": \"" + id + "\"}");
				app.Ui(f => app.Field<Button>("button3").PerformClick());
				string balloon = null;
				AppRunner.WaitUntil(() => (balloon = app.Ui(f => app.Field<NotifyIcon>("notifyIcon1").BalloonTipText)).Contains("自動再出品"), 90000);
				Assert.Equal("「テスト商品5（入札なし）」の自動再出品に成功しました。", balloon);
				AppRunner.WaitUntil(() => app.Ui(f => !app.Field<System.ComponentModel.BackgroundWorker>("worker2").IsBusy && app.Field<Stack>("reSubmitPending").Count == 0));
				string state = app.Admin("state");
				Assert.Equal(new[] { "x100000005" }, Regex.Matches(state, "\"relisted_from\": \"(x\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value));
				Assert.Matches("\"title\": \"テスト商品5（入札なし）\", \"description\": \"ご覧いただき、", state);
				// The form-based overload relists one item, the ended x100000003 marked 無効, on the window's thread.
				ReSubmitForm form = app.Ui(f => new ReSubmitForm(app.Field<Utilities.ExWebClient>("exWebClient"), true));
				Assert.True(form.ReSubmit(app.Form, new ItemData(0) { ID = "x100000003", Title = "テスト商品3" }));
				Assert.Contains("\"relisted_from\": \"x100000003\"", app.Admin("state"));
			});
		}

		// Job 30: 無料アカウントの再出品 relists every item that ended without a winner, for 3 days at its end hour.
		[Fact]
		public void FreeAccountRelistsEveryUnsoldItem()
		{
			using (AppRunner app = new AppRunner())
			{
				app.Admin("end", "{\"aid\": \"x100000005\"}");
				app.Start();
				app.Login();
				Click(app, "無料アカウントの再出品ToolStripMenuItem_Click");
				app.CloseDialog(DialogResult.Yes);
				AppRunner.WaitUntil(() => Regex.Matches(app.Admin("state"), "\"relisted_from\": \"x10000000[35]\"").Count == 2, 60000);
				string state = app.Admin("state");
				foreach (string id in new[] { "x100000003", "x100000005" })
				{
					DateTime old = DateTime.Parse(Regex.Match(state, "\"id\": \"" + id + "\", [^{}]*?\"end\": \"([^\"]+)\"").Groups[1].Value);
					DateTime end = DateTime.Parse(Regex.Match(state, "\"end\": \"([^\"]+)\", \"bids\": \\[\\], \"winners\": null, [^{}]*?\"relisted_from\": \"" + id + "\"").Groups[1].Value);
					Assert.Equal(DateTime.Today.AddDays(3).AddHours(old.Hour), end);
				}
			}
		}
	}
}
