/*
 * Lists the logged-in user's drafts in a grid and submits new listings from them in parallel until
 * each checked draft has 出品数 listings running. LoadDrafts merges the user's rows from
 * DraftSubmit.csv with the draft list scraped from the site. CountStats then fills ExhNum and
 * BidNum from stats.csv and builds a number pool for each prefix in counts. Start counts again and
 * queues MaxNum − ExhNum jobs for each checked row. Submit runs on worker threads, sharing counts
 * and stats through lockObj. When a run ends, stats.csv is written and control returns to the UI
 * thread. Closing writes the drafts back and saves the bound settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using Utilities;
using YahooAuctionSaleMonitorAppli.Properties;

namespace YahooAuctionSaleMonitorAppli
{
	/// <summary>
	/// 下書きから新規出品。下書きごとに「出品数」まで出品中の数を満たすよう、下書きから新規出品する。
	/// </summary>
	public partial class Form4 : Form
	{
		private ExWebClient exWebClient;
		private string user;
		/// <summary>
		/// closing is set when the user closes the form during a run, so the form closes once the
		/// run ends.
		/// </summary>
		private bool auto, closing;
		/// <summary>
		/// others keeps the other users' rows so that writing the file preserves them. It stays
		/// null when the file could not be read, and that stops the save.
		/// </summary>
		private List<DraftData> others, drafts;
		private List<StatsData> stats;
		/// <summary>
		/// There is one CountData per prefix, shared by every draft with that prefix.
		/// </summary>
		private Dictionary<string, CountData> counts = new Dictionary<string, CountData>();
		/// <summary>
		/// Guards number allocation and stats.Add across the Parallel.ForEach workers.
		/// </summary>
		private object lockObj = new object();
		/// <summary>
		/// A non-null value means a run is in progress; button1_Click and FormClosing both test it.
		/// </summary>
		private CancellationTokenSource cancel;
		private DataGridView dataGridView1 = new DataGridView();
		private Button button1 = new Button();
		private ProgressBar progressBar1 = new ProgressBar();
		private Label label1 = new Label();
		private TextBox textBox1 = new TextBox();
		private FlowLayoutPanel panel1 = new FlowLayoutPanel();
		private List<Control> binds = new List<Control>();

		public Form4(ExWebClient client, string user, bool auto)
		{
			this.exWebClient = client;
			this.user = user;
			this.auto = auto;
			// 予定の実行は開始した時点で済みとする（同じ予定時刻では一度だけ）。ログイン前は済みとせず、下書きを読まずに閉じる
			if (auto && !string.IsNullOrEmpty(user)) Settings.Default.draft_date = NtpDateTime.Now;
			// These are static and are set here, before Shown runs LoadDrafts and stats.csv is
			// read.
			StatsData.PreLen = (int)Settings.Default.draft_prefix;
			StatsData.NumLen = (int)Settings.Default.draft_number;

			dataGridView1.SetBounds(12, 12, 660, 240);
			dataGridView1.AllowUserToAddRows = dataGridView1.AllowUserToDeleteRows = false;
			dataGridView1.AutoGenerateColumns = dataGridView1.RowHeadersVisible = false;
			dataGridView1.Columns.Add(new DataGridViewCheckBoxColumn() { HeaderText = "出品", Width = 40 });
			foreach (string col in new[] { "DraftIndex:番号", "DraftName:下書き", "CategoryID:カテゴリID", "CategoryName:カテゴリ", "Span:期間(日)", "Hour:終了(時)", "MaxNum:出品数", "StartNumber:開始番号", "ExhNum:出品中" })
			{
				string[] s = col.Split(':');
				// The pattern marks DraftIndex, DraftName, CategoryName and ExhNum read-only.
				// CategoryID, Span, Hour, MaxNum and StartNumber stay editable.
				dataGridView1.Columns.Add(new DataGridViewTextBoxColumn() { DataPropertyName = s[0], HeaderText = s[1], Width = 54, ReadOnly = Regex.IsMatch(s[0], "Draft|CategoryName|ExhNum") });
			}
			// Column 0 is the check box column, so column 2 is 下書き and column 3 is カテゴリID.
			dataGridView1.Columns[2].Width = 150;
			dataGridView1.Columns[3].Width = 80;
			button1.SetBounds(12, 260, 80, 24);
			button1.Text = "開始";
			button1.Click += button1_Click;
			progressBar1.SetBounds(100, 261, 300, 22);
			label1.SetBounds(408, 265, 264, 20);
			textBox1.SetBounds(12, 292, 660, 120);
			textBox1.Multiline = textBox1.ReadOnly = true;
			textBox1.ScrollBars = ScrollBars.Vertical;
			// 予定と出品の設定。Form2 と同じく Name は設定名で、閉じるときに書き込む
			Func<string, Control, Control> bind = (name, c) => Form2.Bind(binds, name, c);
			panel1.SetBounds(12, 420, 660, 64);
			panel1.Controls.Add(Form2.L("予定"));
			string[] days = { "sun", "mon", "tue", "wed", "thu", "fri", "sat" };
			// The labels 日月火水木金土 follow the days array, Sunday first, which matches the DayOfWeek
			// indexing in CheckTimer.
			for (int i = 0; i < days.Length; i++) panel1.Controls.Add(bind("draft_" + days[i], Form2.Chk("日月火水木金土".Substring(i, 1))));
			panel1.Controls.AddRange(new Control[] { bind("draft_hour", Form2.Num(0, 23, 0)), Form2.L("時"), bind("draft_min", Form2.Num(0, 59, 0)), Form2.L("分"),
				bind("draft_close", Form2.Chk("終了後に閉じる")), bind("draft_blank", Form2.Chk("空き番号を使う")),
				Form2.L("同時出品数"), bind("draft_thread", Form2.Num(1, 100, 0)), Form2.L("制限時間(分)"), bind("draft_timeout", Form2.Num(1, 1440, 0)),
				Form2.L("頭文字の桁数"), bind("draft_prefix", Form2.Num(0, 10, 0)), Form2.L("番号の桁数"), bind("draft_number", Form2.Num(1, 10, 0)) });
			Controls.AddRange(new Control[] { dataGridView1, button1, progressBar1, label1, textBox1, panel1 });
			Text = "下書きから新規出品 - " + user;
			ClientSize = new Size(684, 496);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Shown += (s, e) =>
			{
				// 閉じるのは Shown の後（Mono は Shown の中の Close では閉じないことがある）
				if (this.auto && string.IsNullOrEmpty(this.user)) { BeginInvoke((Action)Close); return; }
				LoadDrafts();
				if (this.auto) Start();
			};
			FormClosing += Form4_FormClosing;
		}

		/// <summary>
		/// 予定の実行時刻か（曜日 draft_sun..draft_sat の当日 draft_hour:draft_min を過ぎ、前回の実行 draft_date がそれより前）
		/// </summary>
		public static bool CheckTimer(DateTime now)
		{
			Settings s = Settings.Default;
			bool[] days = { s.draft_sun, s.draft_mon, s.draft_tue, s.draft_wed, s.draft_thu, s.draft_fri, s.draft_sat };
			DateTime due = now.Date.AddHours((double)s.draft_hour).AddMinutes((double)s.draft_min);
			// Example: settings 9:30 with draft_mon on, and now Monday 10:00. Then due is Monday
			// 9:30, now ≥ due, and any earlier draft_date gives true. Once draft_date is set at or
			// after due, later checks that day return false.
			return days[(int)now.DayOfWeek] && now >= due && s.draft_date < due;
		}

		/// <summary>
		/// Template\DraftSubmit.csv の自分の行に、ヤフオク!の下書き一覧にあって未登録の下書きを加えて表示する
		/// </summary>
		private void LoadDrafts()
		{
			// 読めないときは他の行を持たず、閉じるときに上書きしない
			List<DraftData> all = null;
			try { all = DraftData.ReadFile(); }
			catch (Exception ex) { AddLog("DraftSubmit.csv を読めませんでした。" + ex.Message); }
			others = all?.Where(d => d.UserName != user).ToList();
			// When the file is unreadable, all is null and drafts starts empty.
			drafts = (all ?? new List<DraftData>()).Where(d => d.UserName == user).ToList();
			try
			{
				string html = exWebClient.DownloadText("https://auctions.yahoo.co.jp/sell/jp/show/topsubmit?select=old&category=0");
				// 下書きごとに「カテゴリ, サーバー」の二つ
				string[] server = Regex.Matches(html, "draftViewServer\\[\\d+\\] = \"(.*?)\";").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
				foreach (Match m in Regex.Matches(html, "onClick=\"openDraft\\((\\d+), (.+?)\\);\">(.*?)</a>"))
				{
					DraftItem item = new DraftItem(int.Parse(m.Groups[1].Value), HttpUtility.HtmlDecode(m.Groups[3].Value), m.Groups[2].Value);
					// Known rows keep their edited settings; only drafts new to the site list are
					// added.
					DraftData data = drafts.FirstOrDefault(d => d.DraftIndex == item.DraftIndex);
					if (data == null)
					{
						int category;
						// Takes the category entry of this draft's pair. Past the end of the
						// array, or on a non-number, category stays 0.
						int.TryParse(server.ElementAtOrDefault(item.Index * 2), out category);
						drafts.Add(data = new DraftData() { UserName = user, DraftIndex = item.DraftIndex, CategoryID = category });
					}
					// The name is refreshed from the site even for rows that are already known.
					data.DraftName = item.Name;
				}
			}
			catch (Exception ex)
			{
				AddLog("下書き一覧を取得できませんでした。" + ex.Message);
			}
			if (File.Exists(CategoryData.FileName))
			{
				List<CategoryData> categories = CategoryData.Deserialize(CategoryData.FileName);
				// When no category matches the ID, the stored CategoryName is kept.
				drafts.ForEach(d => d.CategoryName = categories.Where(c => c.ID == d.CategoryID).Select(c => c.ShortName).FirstOrDefault() ?? d.CategoryName);
			}
			dataGridView1.DataSource = drafts;
			CountStats();
			// The check column has no DataPropertyName, so it is filled after binding: rows with
			// MaxNum > 0 start checked.
			foreach (DataGridViewRow row in dataGridView1.Rows) row.Cells[0].Value = drafts[row.Index].MaxNum > 0;
		}

		/// <summary>
		/// stats.csv から下書きごとの出品中・落札の数（同じ頭文字・カテゴリ・期間・終了時）と、頭文字ごとの番号を数える
		/// </summary>
		private void CountStats()
		{
			DateTime now = DateTime.Now;
			// 読めないときは出品しない（出品後の保存で stats.csv を上書きしないため）
			try { stats = StatsData.ReadFile(); }
			catch (Exception ex) { stats = null; AddLog("stats.csv を読めませんでした。" + ex.Message); return; }
			counts.Clear();
			foreach (DraftData d in drafts)
			{
				List<StatsData> list = stats.Where(s => d.CompareTo(DraftData.SortNames, s) == 0).ToList();
				// A listing counts as live when it was not won and its end date is still ahead.
				d.ExhNum = list.Count(s => !s.IsWin && s.EndDate > now);
				d.BidNum = list.Count(s => s.IsWin);
				// Only the first draft of each prefix builds its pool, using that draft's
				// StartNumber.
				if (counts.ContainsKey(d.Prefix)) continue;
				List<StatsData> same = stats.Where(s => s.Prefix == d.Prefix).ToList();
				CountData count = counts[d.Prefix] = new CountData() { Prefix = d.Prefix, MaxNumber = Math.Max(d.StartNumber - 1, same.Select(s => s.Number).DefaultIfEmpty(0).Max()) };
				// 出品中でない番号は空き番号（draft_blank で再利用する）
				count.BlkList.AddRange(Enumerable.Range(d.StartNumber, Math.Max(0, count.MaxNumber - d.StartNumber + 1)).Except(same.Where(s => !s.IsWin && s.EndDate > now).Select(s => s.Number)));
			}
			// List<T> raises no change notifications, so the grid is repainted to show the new
			// counts.
			dataGridView1.Invalidate();
		}

		private void button1_Click(object sender, EventArgs e)
		{
			if (cancel != null) cancel.Cancel();
			else Start();
		}

		private void Start()
		{
			// Commits a cell that is still being edited, so MaxNum and StartNumber are current
			// before counting.
			dataGridView1.EndEdit();
			CountStats();
			if (stats == null) return;
			List<DraftData> jobs = new List<DraftData>();
			foreach (DataGridViewRow row in dataGridView1.Rows)
			{
				DraftData d = drafts[row.Index];
				// Example: MaxNum 5 and ExhNum 3 queue the draft twice. Equals also treats a null
				// cell value as unchecked.
				if (Equals(row.Cells[0].Value, true)) jobs.AddRange(Enumerable.Repeat(d, Math.Max(0, d.MaxNum - d.ExhNum)));
			}
			int done = 0, success = 0;
			// Math.Max keeps Maximum positive when there are no jobs.
			progressBar1.Maximum = Math.Max(1, jobs.Count);
			progressBar1.Value = 0;
			label1.Text = string.Format("0/{0}", jobs.Count);
			button1.Text = "中止";
			dataGridView1.Enabled = false;
			AddLog(string.Format("出品を開始します（{0}件）。", jobs.Count));
			// The same token is cancelled by the 中止 button or after draft_timeout minutes.
			cancel = new CancellationTokenSource(TimeSpan.FromMinutes((double)Settings.Default.draft_timeout));
			ParallelOptions options = new ParallelOptions() { MaxDegreeOfParallelism = Math.Max(1, (int)Settings.Default.draft_thread), CancellationToken = cancel.Token };
			// 終わりは BeginInvoke で画面のスレッドに戻す（await の戻り先に頼らない）
			Task.Run(() =>
			{
				try
				{
					Parallel.ForEach(jobs, options, d =>
					{
						bool ok = Submit(d);
						int n = Interlocked.Increment(ref done), m = ok ? Interlocked.Increment(ref success) : success;
						BeginInvoke((Action)(() => { progressBar1.Value = n; label1.Text = string.Format("{0}/{1}（成功 {2}）", n, jobs.Count, m); }));
					});
				}
				catch (OperationCanceledException)
				{
					AddLog("中止しました（中止ボタンまたは draft_timeout 分の時間切れ）。");
				}
				if (!StatsData.WriteFile(stats)) AddLog("stats.csv を保存できませんでした。");
				AddLog(string.Format("終了しました（成功 {0}件、失敗 {1}件）。", success, done - success));
				BeginInvoke((Action)(() =>
				{
					// cancel is cleared before Close, so FormClosing saves instead of cancelling
					// the close again.
					cancel = null;
					button1.Text = "開始";
					dataGridView1.Enabled = true;
					CountStats();
					if (auto || closing || Settings.Default.draft_close) Close();
				}));
			});
		}

		/// <summary>
		/// 下書き d から一件出品し、結果を stats.csv の一覧に加える（作業スレッドから呼ばれる）
		/// </summary>
		private bool Submit(DraftData d)
		{
			// The number is taken from the prefix pool before submitting. draft_blank selects
			// whether free numbers are reused.
			int num = counts[d.Prefix].GetNumber(lockObj, Settings.Default.draft_blank);
			string title = new DraftItem(0, d.DraftName, d.DraftIndex.ToString()).GetTitle(num);
			try
			{
				ExhibitClass ec = new ExhibitClass(exWebClient);
				bool ok = ec.DraftSubmit(d.DraftIndex, d.GetStatsData(title));
				// stats is a plain List shared with the other workers.
				if (ok) lock (lockObj) stats.Add(ec.StatsData);
				AddLog(ok ? string.Format("出品しました: {0} ({1})", ec.StatsData.Title, ec.StatsData.AuctionID) : "出品できませんでした: " + title);
				return ok;
			}
			catch (Exception ex)
			{
				AddLog(string.Format("出品できませんでした: {0} {1}", title, ex.Message));
				return false;
			}
		}

		private void AddLog(string text)
		{
			// Worker threads call this, so it forwards itself to the UI thread.
			if (InvokeRequired) { BeginInvoke((Action<string>)AddLog, text); return; }
			textBox1.AppendText(string.Format("{0:HH:mm:ss} {1}\r\n", DateTime.Now, text));
		}

		/// <summary>
		/// 実行中に閉じるときは中止して、終わってから閉じる
		/// </summary>
		private void Form4_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (cancel != null)
			{
				// The close is deferred; the end of the run calls Close because closing is set.
				closing = e.Cancel = true;
				cancel.Cancel();
				return;
			}
			// others is null when DraftSubmit.csv was unreadable, and drafts is null when
			// LoadDrafts never ran. In either case the file is left alone.
			if (drafts != null && others != null && !DraftData.WriteFile(others.Concat(drafts).ToList()))
				MessageBox.Show(this, "下書きの設定を " + DraftData.FileName + " に保存できませんでした。", "ヤフオク!出品監視アプリ", MessageBoxButtons.OK, MessageBoxIcon.Error);
			Form2.Save(binds);
		}
	}
}
