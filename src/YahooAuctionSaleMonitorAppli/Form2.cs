/*
 * Builds the settings dialog entirely in code. Each tab page holds a top-down flow panel, and each
 * Row call adds one horizontal strip of controls to it. Bind names a control after a Settings
 * entry, loads that entry's value into it and records it in binds. On OK, Save writes every
 * recorded control back under its Name, converted to the stored setting's type. The owner is then
 * told about a ShowImage change and given a freshly computed license level.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Utilities;
using YahooAuctionSaleMonitorAppli.Properties;

namespace YahooAuctionSaleMonitorAppli
{
	/// <summary>
	/// 設定ダイアログ。各コントロールの Name は対応する設定名で、OK で初めて Settings に書き込みます。
	/// </summary>
	public partial class Form2 : Form
	{
		internal Label label_data = new Label();
		private Form1 owner;
		/// <summary>
		/// Save walks this list in order and Find searches it by Name, so two controls bound to one
		/// name would both be written (the later wins), and Find returns the first.
		/// </summary>
		private List<Control> binds = new List<Control>();
		private TabControl tabControl1 = new TabControl();
		private Label label_license = new Label();

		public Form2(Form1 owner) : this(owner, 0) { }
		public Form2(Form1 owner, int page)
		{
			this.owner = owner;
			Text = "設定";
			ClientSize = new Size(680, 400);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;

			// 一般
			TabPage p = Page("一般");
			NumericUpDown days = Num(1, 365, 0);
			Label plots = L("");
			// The handler is attached before Bind sets the stored value, but ValueChanged does not
			// fire when that value equals the initial minimum of 1, so the label is also filled
			// explicitly after the Row call.
			EventHandler showPlots = (s, e) => plots.Text = string.Format("日分 (最大 {0:#,0} プロット)", owner.GetMaxValue(days.Value));
			days.ValueChanged += showPlots;
			label_data.AutoSize = true;
			label_data.Margin = plots.Margin;
			Row(p, L("履歴の保存期間"), Bind("SaveDays", days), plots, label_data);
			showPlots(null, null);
			Row(p, Bind("SaveFile", Chk("履歴をファイルに保存する")));
			Row(p, Bind("ShowImage", Chk("サムネイル画像を表示する")));
			Row(p, Bind("Background", Chk("画像をバックグラウンドで取得する")));

			// バルーンウィンドウ
			p = Page("バルーンウィンドウ");
			Row(p, Bind("BalloonVisible", Chk("バルーンウィンドウを表示する")));
			Row(p, L("表示時間"), Bind("BalloonTime", Num(1, 60, 0)), L("秒"));
			Row(p, Bind("BalloonWinner", Chk("終了 (落札者あり) を通知する")), L("音の優先順位"), Bind("si_winner", Num(0, 4, 0)));
			Row(p, Bind("BalloonClosed", Chk("終了 (落札者なし) を通知する")), L("音の優先順位"), Bind("si_closed", Num(0, 4, 0)));
			Row(p, Bind("BalloonReSubmit", Chk("自動再出品の結果を通知する")));
			Row(p, Bind("BalloonClear", Chk("既読にしたとき未表示のバルーンを破棄する")));

			// サウンド
			p = Page("サウンド");
			// Builds four sound slots. Each control's setting name gets the slot number appended,
			// so slot 2 binds s_index2, s_file2, s_time2 and s_stop2.
			for (int i = 1; i <= 4; i++)
			{
				ComboBox index = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 220 };
				index.Items.AddRange(SoundClass.GetItems(i));
				TextBox file = new TextBox { ReadOnly = true, Width = 140 };
				NumericUpDown time = Num(0, 60, 1);
				CheckBox stop = Chk("最後まで");
				Button play = new Button { Text = "再生", AutoSize = true };
				// 「音声ファイルの読込み」(7) を選ぶとファイルを指定します。
				index.SelectionChangeCommitted += (s, e) =>
				{
					// Only item 7 opens the dialog, and cancelling leaves the previous file path
					// unchanged.
					if (index.SelectedIndex != 7) return;
					using (OpenFileDialog dialog = new OpenFileDialog { Filter = "音声ファイル (*.wav;*.mp3)|*.wav;*.mp3|すべてのファイル (*.*)|*.*" })
					{
						if (dialog.ShowDialog(this) == DialogResult.OK) file.Text = dialog.FileName;
					}
				};
				// A checked stop box passes 0; otherwise seconds become milliseconds, so 1.5 gives
				// 1500.
				play.Click += (s, e) => SoundClass.PlaySound(index.SelectedIndex, file.Text, stop.Checked ? 0 : (int)(time.Value * 1000));
				Row(p, L(i + "."), Bind("s_index" + i, index), Bind("s_file" + i, file), Bind("s_time" + i, time), L("秒"), Bind("s_stop" + i, stop), play);
			}
			Row(p, Bind("mute", Chk("音を鳴らさない")));

			// 項目
			p = Page("項目");
			// Each row holds the checkbox setting name, the label text and the sound-priority
			// setting name, in that order.
			string[,] items =
			{
				{ "Bid", "入札", "si_bids" }, { "Watch", "ウォッチリスト", "si_watch" }, { "WatchDec", "ウォッチリストの減少", "si_watch_dec" },
				{ "Access", "アクセス", "si_access" }, { "Mail", "友だちへのメール", "si_mail" }, { "Question", "未回答の質問", "si_question" },
				{ "Negotiation", "値下げ交渉", "si_nego" },
			};
			for (int i = 0; i < items.GetLength(0); i++)
			{
				CheckBox item = Chk(items[i, 1] + "を通知する");
				item.MinimumSize = new Size(220, 0);
				Row(p, Bind(items[i, 0], item), L("音の優先順位"), Bind(items[i, 2], Num(0, 4, 0)));
			}
			Row(p, Bind("BalloonExt", Chk("バルーンに詳細を表示する")), Bind("Marker", Chk("変化した項目に印を付ける")));
			string[] series = { "価格", "入札件数", "アクセス", "ウォッチリスト", "メール" };
			List<Control> graph = new List<Control> { L("グラフ") };
			// Pairs Check1..Check5 with Color1..Color5, labelled from series[i - 1].
			for (int i = 1; i <= 5; i++)
			{
				Button color = new Button { Width = 20 };
				color.Click += (s, e) =>
				{
					using (ColorDialog dialog = new ColorDialog { Color = color.BackColor })
					{
						if (dialog.ShowDialog(this) == DialogResult.OK) color.BackColor = dialog.Color;
					}
				};
				graph.Add(Bind("Check" + i, Chk(series[i - 1])));
				graph.Add(Bind("Color" + i, color));
			}
			Row(p, graph.ToArray());

			// ライセンス認証
			p = Page("ライセンス認証");
			for (int i = 1; i <= 3; i++)
			{
				// TextChanged is attached only after Bind has set the stored key, so ShowLicense
				// does not run until all three boxes are in binds, where Find looks them up.
				Control key = Bind("LicenseKey" + i, new TextBox { Width = 480 });
				key.TextChanged += (s, e) => ShowLicense();
				Row(p, L("キー" + i), key);
			}
			label_license.AutoSize = true;
			Row(p, label_license);
			ShowLicense();

			Button ok = new Button { Name = "OK", Text = "OK", DialogResult = DialogResult.OK };
			Button cancel = new Button { Name = "Cancel", Text = "キャンセル", DialogResult = DialogResult.Cancel };
			ok.Click += ok_Click;
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			tabControl1.Dock = DockStyle.Fill;
			Controls.Add(tabControl1);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
			// Tabs are added in the order 0 general, 1 balloon, 2 sound, 3 items, 4 license.
			tabControl1.SelectedIndex = page;
		}

		/// <summary>
		/// 入力中のキーを LicenseClass で判定し、結果を表示します。
		/// </summary>
		private void ShowLicense()
		{
			// Judges the unsaved text in the boxes. -2 means no key and -1 an invalid key; any
			// other level is shown plus one, so 0 appears as Level:1.
			int level = new LicenseClass().Certificate(Find("LicenseKey1").Text, Find("LicenseKey2").Text, Find("LicenseKey3").Text)[0];
			label_license.Text = level == -2 ? "ライセンスキーが入力されていません。"
				: level == -1 ? "ライセンスキーが正しくありません。"
				: string.Format("ライセンス(Level:{0})が認証されました。", level + 1);
		}

		/// <summary>
		/// 全ての設定を書き込んで保存し、Form1 に反映します。
		/// </summary>
		private void ok_Click(object sender, EventArgs e)
		{
			// The old value is taken before Save so that the owner is called only when it actually
			// changed.
			bool showImage = Settings.Default.ShowImage;
			Save(binds);
			if (Settings.Default.ShowImage != showImage) owner.ShowImageVisibleChanged(Settings.Default.ShowImage);
			// This runs after Save, so the level is computed after the new keys are stored.
			owner.SetLicenseLevel(new LicenseClass().Certificate()[0]);
		}

		/// <summary>
		/// binds の各コントロールの値を、その Name の設定に書き込んで保存します（Form4 も使います）。
		/// </summary>
		internal static void Save(List<Control> binds)
		{
			foreach (Control c in binds)
			{
				// Picks the value by control type, and any other control falls back to Text. The
				// (object) cast gives the conditional chain a common type.
				object value = c is CheckBox ? ((CheckBox)c).Checked
					: c is NumericUpDown ? ((NumericUpDown)c).Value
					: c is ComboBox ? ((ComboBox)c).SelectedIndex
					: c is Button ? (object)c.BackColor
					: c.Text;
				// Converts to the type of the setting's current value; for example, a
				// NumericUpDown's decimal 5 becomes Int32 5 for an int setting. This needs the
				// setting to hold a non-null value.
				Settings.Default[c.Name] = Convert.ChangeType(value, Settings.Default[c.Name].GetType());
			}
			Settings.Default.Save();
		}

		/// <summary>
		/// コントロールに設定値を表示し、OK で書き込む対象に加えます。
		/// </summary>
		private Control Bind(string name, Control c) { return Bind(binds, name, c); }

		/// <summary>
		/// コントロールに設定値を表示し、Save で書き込む対象 binds に加えます（Form4 も使います）。
		/// </summary>
		internal static Control Bind(List<Control> binds, string name, Control c)
		{
			// The casts below must match each setting's stored type, and a mismatch throws
			// InvalidCastException.
			object value = Settings.Default[name];
			c.Name = name;
			if (c is CheckBox) ((CheckBox)c).Checked = (bool)value;
			else if (c is NumericUpDown) ((NumericUpDown)c).Value = Convert.ToDecimal(value);
			else if (c is ComboBox) ((ComboBox)c).SelectedIndex = (int)value;
			else if (c is Button) c.BackColor = (Color)value;
			else c.Text = (string)value;
			binds.Add(c);
			return c;
		}

		private Control Find(string name) { return binds.Find(c => c.Name == name); }

		private TabPage Page(string text)
		{
			TabPage page = new TabPage(text);
			// Row adds to Controls[0], so this panel must stay the page's first control.
			page.Controls.Add(new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true });
			tabControl1.TabPages.Add(page);
			return page;
		}

		private static void Row(TabPage page, params Control[] controls)
		{
			FlowLayoutPanel row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
			row.Controls.AddRange(controls);
			page.Controls[0].Controls.Add(row);
		}

		internal static Label L(string text) { return new Label { Text = text, AutoSize = true, Margin = new Padding(3, 6, 3, 0) }; }

		internal static CheckBox Chk(string text) { return new CheckBox { Text = text, AutoSize = true }; }

		internal static NumericUpDown Num(decimal min, decimal max, int decimals)
		{
			// Integer fields step by 1, and fields with decimals step by 0.5.
			return new NumericUpDown { Minimum = min, Maximum = max, DecimalPlaces = decimals, Increment = decimals == 0 ? 1 : 0.5m, Width = 60 };
		}
	}
}
