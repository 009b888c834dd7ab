/*
 * A window that looks up a user's rating pages and shows the result as HTML in an embedded
 * browser. The ID typed or passed to Show is stored in user, and Search then downloads on a worker
 * task through a new client that carries the shared client's cookies. Search either reads rows
 * from pages 1 to eva_p1 through Tally, or reads page 1 alone for the "all" view. The resulting
 * HTML is set back on the UI thread, and the busy flag allows only one search at a time. Links
 * clicked inside that HTML are caught in Navigating: those ending in page or all start another
 * search, and other http links open externally.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Utilities;
using YahooAuctionSaleMonitorAppli.Properties;

namespace EvaSearch
{
	/// <summary>
	/// 評価検索ウィンドウ。評価ページ(apg=1..eva_p1)の評価者を EvaStat で集計し、
	/// "./all" のリンクでは評価ページの総合評価を表示する。
	/// </summary>
	public partial class EvaForm : Form
	{
		const string URL = "https://auctions.yahoo.co.jp/jp/show/rating?userID={0}";

		public string ID { get; private set; }
		ExWebClient client;
		string user = string.Empty;
		bool busy;
		TextBox textBox1 = new TextBox { Width = 160 };
		Label label1 = new Label { Dock = DockStyle.Bottom, Height = 20 };
		ExWebBrowser webBrowser1 = new ExWebBrowser { Dock = DockStyle.Fill };

		/// <summary>Last HTML put into the browser.</summary>
		internal string Html { get; private set; }

		public EvaForm(ExWebClient client, string id)
		{
			ID = id;
			this.client = client;
			Text = "評価検索";
			Size = new System.Drawing.Size(720, 560);
			var button1 = new Button { Text = "検索", AutoSize = true };
			var button2 = new Button { Text = "ブラウザで開く", AutoSize = true };
			var checkBox1 = new CheckBox { Text = "ログイン時に表示する", AutoSize = true };
			var checkBox2 = new CheckBox { Text = "開いたらすぐ検索する", AutoSize = true };
			checkBox1.DataBindings.Add("Checked", Settings.Default, "eva_c1", false, DataSourceUpdateMode.OnPropertyChanged);
			checkBox2.DataBindings.Add("Checked", Settings.Default, "eva_c2", false, DataSourceUpdateMode.OnPropertyChanged);
			// Search reads user, not the textbox, so a search started later from a page or all
			// link reuses the last ID searched here.
			button1.Click += (s, e) => { user = textBox1.Text.Trim(); Search(false); };
			button2.Click += (s, e) => OpenBrowser(string.Format(URL, Uri.EscapeDataString(textBox1.Text.Trim())));
			AcceptButton = button1;
			var panel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
			panel.Controls.AddRange(new Control[] { new Label { Text = "ID", AutoSize = true, Anchor = AnchorStyles.Left }, textBox1, button1, button2, checkBox1, checkBox2 });
			webBrowser1.Navigating += webBrowser1_Navigating;
			Controls.AddRange(new Control[] { webBrowser1, panel, label1 });
		}

		/// <summary>
		/// flag はログイン時の呼び出し(eva_c1 のときだけ開く)。name が空なら前回のID(eva_id)、それも空なら自分のID。
		/// </summary>
		public void Show(bool flag, string name)
		{
			// A login-time call does nothing unless eva_c1 is set, so the window then stays
			// hidden.
			if (flag && !Settings.Default.eva_c1) return;
			// An example: name is empty and eva_id is "abc", so the box shows "abc". If both are
			// empty, it falls back to ID.
			textBox1.Text = !string.IsNullOrEmpty(name) ? name : !string.IsNullOrEmpty(Settings.Default.eva_id) ? Settings.Default.eva_id : ID;
			Show();
			Activate();
			if (Settings.Default.eva_c2) { user = textBox1.Text; Search(false); }
		}

		public void FormClose() { Close(); }

		/// <summary>
		/// all なら1ページ目の総合評価、でなければ eva_p1 ページまでの評価者を eva_p2 ミリ秒おきに読んで集計する。
		/// </summary>
		void Search(bool all)
		{
			// busy is cleared only in the UI callback at the end of the task, and the catch block
			// makes sure that callback still runs after a failure.
			if (busy || user.Length == 0) return;
			busy = true;
			// Saving the ID here lets the next Show with no name refill it.
			Settings.Default.eva_id = user;
			// The values are copied into locals so the worker never reads user or Settings while
			// the UI changes them. For user "a b", url ends in "userID=a%20b&apg=", and a page
			// number is appended per request.
			string id = user, url = string.Format(URL, Uri.EscapeDataString(user)) + "&apg=";
			int pages = Settings.Default.eva_p1, wait = Settings.Default.eva_p2;
			label1.Text = id + " の評価を検索しています...";
			Task.Run(() =>
			{
				string html;
				try
				{
					using (var wc = new ExWebClient(client))
					{
						if (all)
						{
							var text = wc.DownloadText(url + 1);
							// Page 1 goes to EvaStat only when it contains the marker comment;
							// otherwise GetHtml2 builds the page from pages alone.
							html = text.Contains("<!--\nTITLE\n-->") ? new EvaStat(text).GetHtml1(pages) : EvaStat.GetHtml2(pages);
						}
						else
						{
							// The pause comes before every page after the first, so pages 3 with
							// wait 1000 gives two 1-second pauses and none before page 1.
							html = Tally(p => { if (p > 1) ExWebClient.Sleep(wait); return wc.DownloadText(url + p); }, pages).GetHtml1(pages);
						}
					}
				}
				catch (Exception ex)
				{
					// Any download or parse error becomes an HTML page here, so the callback below
					// still shows something and clears busy.
					html = EvaStat.GetHtml3(ex.Message);
				}
				// This runs on the UI thread, and busy is reset last so a new search cannot start
				// before this result is shown.
				BeginInvoke((Action)(() => { SetHtml(html); label1.Text = id + (all ? " の評価 (すべて)" : string.Format(" の評価 ({0} ページまで)", pages)); busy = false; }));
			});
		}

		/// <summary>
		/// download(1..pages) の評価ページから評価者を読み、評価のないページで止めて集計する。
		/// </summary>
		internal static EvaStat Tally(Func<int, string> download, int pages)
		{
			// The loop stops at the first page with no matching row. An example: pages 5 with rows
			// only on pages 1 and 2 downloads pages 1 to 3 and no more.
			var list = new ArrayList();
			for (int page = 1; page <= pages; page++)
			{
				// Group 1 is the data-flag digits and group 2 is the text of the first link after
				// them. Without Singleline, "." skips line breaks, so the row tag and its link
				// must be on one line.
				var m = Regex.Matches(download(page), "<tr class=\"rating\" data-flag=\"([0-9]+)\">.*?<a [^>]*>([^<]+)</a>");
				if (m.Count == 0) break;
				foreach (Match x in m) list.Add(new EvaData { ID = x.Groups[2].Value, Flag = int.Parse(x.Groups[1].Value) });
			}
			return new EvaStat(list);
		}

		void SetHtml(string html)
		{
			Html = html;
			webBrowser1.DocumentText = html;
		}

		// "./page" と "./all" は集計の切り替え、ほかのリンクは eva_path のブラウザで開く。
		void webBrowser1_Navigating(object sender, WebBrowserNavigatingEventArgs e)
		{
			var url = e.Url.ToString();
			// Only URLs ending in ":page", "/page", ":all" or "/all" match, and group 1 chooses
			// the tally or the page-1 view.
			var m = Regex.Match(url, "[:/](page|all)$");
			if (m.Success) Search(m.Groups[1].Value == "all");
			else if (url.StartsWith("http")) OpenBrowser(url);
			else return;
			// Only links handled above are cancelled; any other URL returned earlier and navigates
			// normally.
			e.Cancel = true;
		}

		void OpenBrowser(string url)
		{
			try
			{
				// Quotes are turned into %22 so the URL stays a single quoted argument. When
				// eva_path is not an existing file, the URL is handed to the shell instead.
				if (File.Exists(Settings.Default.eva_path)) Process.Start(Settings.Default.eva_path, "\"" + url.Replace("\"", "%22") + "\"");
				else Process.Start(url);
			}
			catch (Exception ex)
			{
				// Launch errors show in the status label and are not thrown.
				label1.Text = ex.Message;
			}
		}
	}
}
