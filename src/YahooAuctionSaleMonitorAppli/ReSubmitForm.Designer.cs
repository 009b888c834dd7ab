using System.Drawing;
using System.Windows.Forms;
using Utilities;

namespace YahooAuctionSaleMonitorAppli
{
	partial class ReSubmitForm
	{
		static T Put<T>(Control parent, T c, int x, int y, int w, int h, string text = null) where T : Control
		{
			c.SetBounds(x, y, w, h);
			if(text != null) c.Text = text;
			parent.Controls.Add(c);
			return c;
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolTip1 = new ToolTip(this.components);
			this.toolTip2 = new ToolTip(this.components);
			this.toolTip3 = new ToolTip(this.components);
			this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
			this.contextMenuStrip1 = new ContextMenuStrip(this.components);
			this.contextMenuStrip2 = new ContextMenuStrip(this.components);
			this.SuspendLayout();

			this.backgroundWorker1.WorkerReportsProgress = true;
			this.backgroundWorker1.WorkerSupportsCancellation = true;

			// 右クリックメニュー (exComboBox7/8/11 と webBrowser1/2)
			this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
				this.追加ToolStripMenuItem = new ToolStripMenuItem("追加"),
				this.修正ToolStripMenuItem = new ToolStripMenuItem("修正"),
				this.削除ToolStripMenuItem = new ToolStripMenuItem("削除"),
				this.toolStripSeparator1 = new ToolStripSeparator(),
				this.上へToolStripMenuItem = new ToolStripMenuItem("上へ"),
				this.下へToolStripMenuItem = new ToolStripMenuItem("下へ"),
				this.toolStripSeparator2 = new ToolStripSeparator(),
				this.切り取りToolStripMenuItem = new ToolStripMenuItem("切り取り"),
				this.コピーToolStripMenuItem = new ToolStripMenuItem("コピー"),
				this.貼り付けToolStripMenuItem = new ToolStripMenuItem("貼り付け") });
			this.contextMenuStrip2.Items.AddRange(new ToolStripItem[] {
				this.コピーToolStripMenuItem2 = new ToolStripMenuItem("コピー"),
				this.すべて選択ToolStripMenuItem = new ToolStripMenuItem("すべて選択"),
				this.toolStripSeparator3 = new ToolStripSeparator(),
				this.便利メモToolStripMenuItem = new ToolStripMenuItem("便利メモ") });

			// タブ (Tag はタブの識別番号)
			this.tabControl1 = Put(this, new TabControl(), 0, 0, 604, 356);
			this.tabControl1.Dock = DockStyle.Fill;
			this.tabControl1.TabPages.AddRange(new TabPage[] {
				this.tabPage1 = new TabPage("出品情報") { Tag = 0 },
				this.tabPage6 = new TabPage("配送・支払い") { Tag = 1 },
				this.tabPage3 = new TabPage("商品説明") { Tag = 2 },
				this.tabPage4 = new TabPage("プレビュー") { Tag = 3 },
				this.tabPage2 = new TabPage("オプション") { Tag = 4 },
				this.tabPage5 = new TabPage("オークション情報") { Tag = 5 } });

			// 出品情報
			this.groupBox1 = Put(this.tabPage1, new GroupBox(), 6, 4, 584, 46, "タイトル");
			this.textBox1 = Put(this.groupBox1, new TextBox(), 8, 17, 480, 19);
			this.button3 = Put(this.groupBox1, new Button(), 494, 15, 82, 23, "差し替え");

			this.groupBox2 = Put(this.tabPage1, new GroupBox(), 6, 54, 290, 160, "出品形式・価格");
			Put(this.groupBox2, this.radioButton1 = new RadioButton(), 8, 16, 90, 18, "オークション").Tag = "auction";
			Put(this.groupBox2, this.radioButton2 = new RadioButton(), 100, 16, 56, 18, "定額").Tag = "buynow";
			Put(this.groupBox2, this.radioButton3 = new RadioButton(), 158, 16, 128, 18, "定額(値下げ交渉)").Tag = "buynow";
			this.radioButton1.Checked = true;
			this.labelNum1 = Put(this.groupBox2, new Label(), 8, 44, 86, 16, "開始価格");
			this.numericUpDown1 = Put(this.groupBox2, new NumericUpDown(), 96, 40, 120, 19);
			this.labelYen1 = Put(this.groupBox2, new Label(), 220, 44, 20, 16, "円");
			this.labelNum2 = Put(this.groupBox2, new Label(), 8, 70, 86, 16, "即決価格");
			this.numericUpDown2 = Put(this.groupBox2, new NumericUpDown(), 96, 66, 120, 19);
			this.labelYen2 = Put(this.groupBox2, new Label(), 220, 70, 20, 16, "円");
			this.labelNum4 = Put(this.groupBox2, new Label(), 8, 96, 86, 16, "最低落札価格");
			this.numericUpDown4 = Put(this.groupBox2, new NumericUpDown(), 96, 92, 120, 19);
			this.labelYen4 = Put(this.groupBox2, new Label(), 220, 96, 20, 16, "円");
			this.labelNum3 = Put(this.groupBox2, new Label(), 8, 122, 86, 16, "数量");
			this.numericUpDown3 = Put(this.groupBox2, new NumericUpDown(), 96, 118, 60, 19);
			this.label4 = Put(this.groupBox2, new Label(), 160, 122, 20, 16, "個");
			this.numericUpDown1.Maximum = this.numericUpDown2.Maximum = this.numericUpDown4.Maximum = 999999999;
			this.numericUpDown3.Maximum = 9999;

			this.groupBox3 = Put(this.tabPage1, new GroupBox(), 302, 54, 288, 160, "終了日時");
			this.label1 = Put(this.groupBox3, new Label(), 8, 20, 60, 16, "出品日");
			this.labelSDate = Put(this.groupBox3, new Label(), 70, 20, 120, 16);
			this.label2 = Put(this.groupBox3, new Label(), 8, 46, 60, 16, "終了日");
			this.exComboBox1 = Put(this.groupBox3, new ExComboBox(), 70, 42, 120, 20);
			this.labelDuration = Put(this.groupBox3, new Label(), 196, 46, 84, 16);
			this.label3 = Put(this.groupBox3, new Label(), 8, 72, 60, 16, "終了時刻");
			this.exComboBox2 = Put(this.groupBox3, new ExComboBox(), 70, 68, 200, 20);
			this.label5 = Put(this.groupBox3, new Label(), 8, 100, 272, 30, "※ 終了日時は出品日の 7日12時間後まで選択できます。");

			this.groupBox10 = Put(this.tabPage1, new GroupBox(), 6, 218, 584, 46, "商品の状態");
			Put(this.groupBox10, this.radioButton13 = new RadioButton(), 8, 18, 60, 18, "新品").Tag = "new";
			Put(this.groupBox10, this.radioButton14 = new RadioButton(), 70, 18, 60, 18, "中古").Tag = "used";
			Put(this.groupBox10, this.radioButton15 = new RadioButton(), 132, 18, 70, 18, "その他").Tag = "other";
			this.label8 = Put(this.groupBox10, new Label(), 210, 20, 58, 16, "コメント");
			this.textBox3 = Put(this.groupBox10, new TextBox(), 270, 17, 300, 19);

			this.labelID1 = Put(this.tabPage1, new Label(), 8, 272, 96, 16, "オークションID：");
			this.labelID2 = Put(this.tabPage1, new Label(), 106, 272, 150, 16);
			this.label9 = Put(this.tabPage1, new Label(), 8, 292, 400, 16, "※ 価格のラベルをダブルクリックすると、値をクリアします。");
			this.button1 = Put(this.tabPage1, new Button(), 500, 272, 90, 26, "再出品");

			// 配送・支払い
			this.groupBox11 = Put(this.tabPage6, new GroupBox(), 6, 2, 262, 44, "商品発送元の地域");
			this.exComboBox6 = Put(this.groupBox11, new ExComboBox(), 8, 16, 90, 20);
			this.label6 = Put(this.groupBox11, new Label(), 104, 19, 56, 16, "市区町村");
			this.textBox4 = Put(this.groupBox11, new TextBox(), 160, 16, 94, 19);

			this.groupBox4 = Put(this.tabPage6, new GroupBox(), 272, 2, 150, 44, "送料負担");
			Put(this.groupBox4, this.radioButton9 = new RadioButton(), 8, 17, 66, 18, "落札者").Tag = "buyer";
			Put(this.groupBox4, this.radioButton10 = new RadioButton(), 76, 17, 66, 18, "出品者").Tag = "seller";
			this.radioButton9.Checked = true;

			this.groupBox9 = Put(this.tabPage6, new GroupBox(), 426, 2, 164, 44, "代金の支払い");
			Put(this.groupBox9, this.radioButton11 = new RadioButton(), 8, 17, 70, 18, "先払い").Tag = "payment";
			Put(this.groupBox9, this.radioButton12 = new RadioButton(), 80, 17, 70, 18, "後払い").Tag = "delivery";

			this.groupBox13 = Put(this.tabPage6, new GroupBox(), 6, 48, 584, 132, "配送方法と送料");
			Put(this.groupBox13, this.radioButton18 = new RadioButton(), 8, 16, 140, 18, "出品時に送料を入力").Tag = "now";
			Put(this.groupBox13, this.radioButton19 = new RadioButton(), 150, 16, 140, 18, "落札後に送料を連絡").Tag = "later";
			Put(this.groupBox13, this.radioButton20 = new RadioButton(), 292, 16, 70, 18, "着払い").Tag = "arrival";
			this.radioButton18.Checked = true;
			this.label15 = Put(this.groupBox13, new Label(), 8, 41, 56, 16, "配送方法");
			this.exComboBox11 = Put(this.groupBox13, new ExComboBox(), 64, 38, 180, 20);
			this.panel2 = Put(this.groupBox13, new Panel(), 250, 36, 180, 24);
			this.exComboBox12 = Put(this.panel2, new ExComboBox(), 0, 2, 176, 20);
			this.splitContainer1 = Put(this.groupBox13, new SplitContainer(), 8, 62, 568, 46);
			this.splitContainer1.SplitterDistance = 420;
			this.splitContainer1.IsSplitterFixed = true;
			this.labelNum6 = Put(this.splitContainer1.Panel1, new Label(), 0, 4, 36, 16, "送料");
			this.numericUpDown6 = Put(this.splitContainer1.Panel1, new NumericUpDown(), 36, 1, 70, 19);
			this.labelYen6 = Put(this.splitContainer1.Panel1, new Label(), 108, 4, 18, 16, "円");
			this.label16 = Put(this.splitContainer1.Panel1, new Label(), 128, 4, 64, 16, "料金表URL");
			this.textBox5 = Put(this.splitContainer1.Panel1, new TextBox(), 192, 1, 180, 19);
			this.checkBox18 = Put(this.splitContainer1.Panel1, new CheckBox(), 0, 25, 70, 18, "別料金");
			this.panel1 = Put(this.splitContainer1.Panel1, new Panel(), 70, 22, 340, 24);
			this.labelNum7 = Put(this.panel1, new Label(), 0, 4, 40, 16, "北海道");
			this.numericUpDown7 = Put(this.panel1, new NumericUpDown(), 40, 1, 60, 19);
			this.labelYen7 = Put(this.panel1, new Label(), 102, 4, 16, 16, "円");
			this.labelNum8 = Put(this.panel1, new Label(), 120, 4, 30, 16, "沖縄");
			this.numericUpDown8 = Put(this.panel1, new NumericUpDown(), 150, 1, 60, 19);
			this.labelYen8 = Put(this.panel1, new Label(), 212, 4, 16, 16, "円");
			this.labelNum9 = Put(this.panel1, new Label(), 230, 4, 30, 16, "離島");
			this.numericUpDown9 = Put(this.panel1, new NumericUpDown(), 260, 1, 60, 19);
			this.labelYen9 = Put(this.panel1, new Label(), 322, 4, 16, 16, "円");
			this.label14 = Put(this.splitContainer1.Panel2, new Label(), 0, 2, 70, 16, "発送元店舗");
			this.exComboBox13 = Put(this.splitContainer1.Panel2, new ExComboBox(), 0, 22, 140, 20);
			this.label7 = Put(this.groupBox13, new Label(), 8, 109, 50, 16, "3辺合計");
			this.exComboBox9 = Put(this.groupBox13, new ExComboBox(), 60, 106, 90, 20);
			this.label12 = Put(this.groupBox13, new Label(), 158, 109, 34, 16, "重量");
			this.exComboBox10 = Put(this.groupBox13, new ExComboBox(), 194, 106, 80, 20);
			Put(this.groupBox13, this.checkBox16 = new CheckBox(), 290, 107, 130, 18, "Yahoo!ゆうパック").Tag = "1";
			Put(this.groupBox13, this.checkBox17 = new CheckBox(), 430, 107, 130, 18, "海外発送に対応").Tag = "1";
			this.panel1.Visible = this.panel1.Enabled = this.panel2.Visible = this.panel2.Enabled = false;
			this.numericUpDown7.Enabled = this.labelNum7.Enabled = this.labelYen7.Enabled = this.numericUpDown8.Enabled = this.labelNum8.Enabled =
			this.labelYen8.Enabled = this.numericUpDown9.Enabled = this.labelNum9.Enabled = this.labelYen9.Enabled = false;
			this.numericUpDown6.Minimum = this.numericUpDown7.Minimum = this.numericUpDown8.Minimum = this.numericUpDown9.Minimum = -1;
			this.numericUpDown6.Maximum = this.numericUpDown7.Maximum = this.numericUpDown8.Maximum = this.numericUpDown9.Maximum = 999999;
			this.numericUpDown6.Value = this.numericUpDown7.Value = this.numericUpDown8.Value = this.numericUpDown9.Value = -1;

			this.groupBox12 = Put(this.tabPage6, new GroupBox(), 6, 182, 584, 68, "支払い方法");
			this.checkBox11 = Put(this.groupBox12, new CheckBox(), 8, 16, 100, 18, "ゆうちょ銀行");
			Put(this.groupBox12, this.checkBox12 = new CheckBox(), 110, 16, 80, 18, "銀行振込").Tag = "yes";
			this.exComboBox7 = Put(this.groupBox12, new ExComboBox(), 190, 14, 160, 20);
			this.checkBox15 = Put(this.groupBox12, new CheckBox(), 360, 16, 60, 18, "その他");
			this.exComboBox8 = Put(this.groupBox12, new ExComboBox(), 420, 14, 156, 20);
			Put(this.groupBox12, this.checkBox13 = new CheckBox(), 8, 42, 140, 18, "コンビニ支払い不可").Tag = "yes";
			Put(this.groupBox12, this.checkBox14 = new CheckBox(), 150, 42, 150, 18, "ネットバンキング不可").Tag = "yes";
			this.exComboBox7.Enabled = this.exComboBox8.Enabled = false;

			this.groupBox14 = Put(this.tabPage6, new GroupBox(), 6, 252, 584, 62, "返品の可否");
			Put(this.groupBox14, this.radioButton16 = new RadioButton(), 8, 17, 76, 18, "返品不可").Tag = "0";
			Put(this.groupBox14, this.radioButton17 = new RadioButton(), 86, 17, 66, 18, "返品可").Tag = "1";
			this.textBox6 = Put(this.groupBox14, new TextBox(), 156, 16, 130, 19);
			this.groupBox15 = Put(this.tabPage6, new GroupBox(), 300, 252, 290, 62, "発送までの日数");
			Put(this.groupBox15, this.radioButton24 = new RadioButton(), 8, 16, 84, 18, "未設定");
			Put(this.groupBox15, this.radioButton21 = new RadioButton(), 96, 16, 84, 18, "1～2日").Tag = "1";
			Put(this.groupBox15, this.radioButton22 = new RadioButton(), 184, 16, 84, 18, "2～3日").Tag = "2";
			Put(this.groupBox15, this.radioButton23 = new RadioButton(), 96, 38, 84, 18, "3～7日").Tag = "3";
			Put(this.groupBox15, this.radioButton25 = new RadioButton(), 184, 38, 84, 18, "8日以上").Tag = "4";
			this.groupBox15.Visible = this.groupBox15.Enabled = false;

			// 商品説明
			Put(this.tabPage3, this.radioButton4 = new RadioButton(), 6, 6, 100, 18, "テキスト入力").Tag = "rte";
			Put(this.tabPage3, this.radioButton5 = new RadioButton(), 110, 6, 110, 18, "HTMLタグ入力").Tag = "html";
			this.radioButton4.Checked = true;
			this.button2 = Put(this.tabPage3, new Button(), 226, 3, 80, 23, "画像挿入");
			this.button2.Enabled = false;
			this.label10 = Put(this.tabPage3, new Label(), 312, 8, 280, 16, "※ クリップボードの <img> タグを挿入します。");
			this.textBox2 = Put(this.tabPage3, new TextBox(), 6, 30, 584, 294);
			this.textBox2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.textBox2.Multiline = true;
			this.textBox2.ScrollBars = ScrollBars.Vertical;
			this.textBox2.MaxLength = 51000;

			// プレビュー / オークション情報
			this.webBrowser1 = Put(this.tabPage4, new WebBrowser(), 0, 0, 596, 330);
			this.webBrowser2 = Put(this.tabPage5, new WebBrowser(), 0, 0, 596, 330);
			foreach(var wb in new[] { this.webBrowser1, this.webBrowser2 }) {
				wb.Dock = DockStyle.Fill;
				wb.IsWebBrowserContextMenuEnabled = wb.WebBrowserShortcutsEnabled = false;
				wb.ContextMenuStrip = this.contextMenuStrip2;
			}
			this.dummyBrowser = Put(this, new WebBrowser(), 0, 0, 20, 20);
			this.dummyBrowser.Visible = false;

			// オプション
			this.groupBox5 = Put(this.tabPage2, new GroupBox(), 6, 2, 584, 70, "自動再出品");
			this.label11 = Put(this.groupBox5, new Label(), 8, 19, 44, 16, "再出品");
			this.exComboBox3 = Put(this.groupBox5, new ExComboBox(), 54, 16, 60, 20);
			this.labelReSubmit = Put(this.groupBox5, new Label(), 120, 19, 456, 16);
			Put(this.groupBox5, this.checkBox1 = new CheckBox(), 8, 44, 60, 18, "値下げ").Tag = "yes";
			this.exComboBox4 = Put(this.groupBox5, new ExComboBox(), 70, 42, 50, 20);
			this.labelPriceDown = Put(this.groupBox5, new Label(), 124, 45, 452, 16);
			this.checkBox1.Enabled = this.exComboBox4.Enabled = this.labelPriceDown.Enabled = false;

			this.groupBox6 = Put(this.tabPage2, new GroupBox(), 6, 76, 290, 250, "注目・目立ち");
			this.labelNum5_1 = Put(this.groupBox6, new Label(), 8, 20, 60, 16, "特選");
			this.numericUpDown5 = Put(this.groupBox6, new NumericUpDown(), 70, 16, 80, 19);
			this.labelNum5_2 = Put(this.groupBox6, new Label(), 154, 20, 130, 16, "円 (20円以上)");
			this.numericUpDown5.Maximum = 999999;
			Put(this.groupBox6, this.checkBox2 = new CheckBox(), 8, 42, 130, 18, "太字にする").Tag = "yes";
			this.label17 = Put(this.groupBox6, new Label(), 140, 44, 144, 16, "商品名を太字で表示");
			Put(this.groupBox6, this.checkBox3 = new CheckBox(), 8, 66, 130, 18, "ハイライト").Tag = "yes";
			this.label18 = Put(this.groupBox6, new Label(), 140, 68, 144, 16, "商品名の背景に色を付ける");
			Put(this.groupBox6, this.checkBox4 = new CheckBox(), 8, 90, 130, 18, "注目のオークション").Tag = "yes";
			this.label19 = Put(this.groupBox6, new Label(), 140, 92, 144, 16, "一覧の上位に表示");
			Put(this.groupBox6, this.checkBox5 = new CheckBox(), 8, 114, 130, 18, "アフィリエイト").Tag = "yes";
			this.label21 = Put(this.groupBox6, new Label(), 140, 116, 144, 16, "アフィリエイトに商品を登録");
			this.label20 = Put(this.groupBox6, new Label(), 8, 141, 70, 16, "ギフト対応");
			this.exComboBox5 = Put(this.groupBox6, new ExComboBox(), 80, 138, 120, 20);
			Put(this.groupBox6, this.checkBox19 = new CheckBox(), 8, 162, 80, 18, "契約条件").Tag = "yes";
			this.label13 = Put(this.groupBox6, new Label(), 90, 164, 120, 16, "(かんたん取引)");
			this.label24 = Put(this.groupBox6, new Label(), 8, 186, 276, 30, "落札者との契約条件を出品時に設定します。");
			this.checkBox19.Enabled = this.label13.Enabled = this.label24.Enabled = false;

			this.groupBox7 = Put(this.tabPage2, new GroupBox(), 302, 76, 288, 70, "チャリティー");
			this.radioButton6 = Put(this.groupBox7, new RadioButton(), 8, 16, 84, 18, "寄付しない");
			Put(this.groupBox7, this.radioButton7 = new RadioButton(), 94, 16, 90, 18, "一部を寄付").Tag = "10";
			Put(this.groupBox7, this.radioButton8 = new RadioButton(), 186, 16, 90, 18, "全額を寄付").Tag = "100";
			this.label22 = Put(this.groupBox7, new Label(), 8, 42, 272, 16, "※ 寄付する場合、ハイライトは使えません。");

			this.groupBox8 = Put(this.tabPage2, new GroupBox(), 302, 150, 288, 176, "入札者の制限・終了");
			Put(this.groupBox8, this.checkBox6 = new CheckBox(), 8, 18, 270, 18, "入札者評価制限").Tag = "0";
			Put(this.groupBox8, this.checkBox7 = new CheckBox(), 8, 40, 270, 18, "悪い評価の割合制限").Tag = "yes";
			Put(this.groupBox8, this.checkBox8 = new CheckBox(), 8, 62, 270, 18, "入札の取り消し").Tag = "yes";
			Put(this.groupBox8, this.checkBox9 = new CheckBox(), 8, 84, 270, 18, "自動延長").Tag = "yes";
			Put(this.groupBox8, this.checkBox10 = new CheckBox(), 8, 106, 270, 18, "早期終了").Tag = "yes";
			this.label23 = Put(this.groupBox8, new Label(), 8, 130, 272, 30, "※ 入札者評価制限は、評価の合計が 0 以上の方に限ります。");

			// コンボボックスの項目
			var prefs = new object[] { "北海道", "青森県", "岩手県", "宮城県", "秋田県", "山形県", "福島県", "茨城県", "栃木県", "群馬県",
				"埼玉県", "千葉県", "東京都", "神奈川県", "新潟県", "富山県", "石川県", "福井県", "山梨県", "長野県", "岐阜県", "静岡県",
				"愛知県", "三重県", "滋賀県", "京都府", "大阪府", "兵庫県", "奈良県", "和歌山県", "鳥取県", "島根県", "岡山県", "広島県",
				"山口県", "徳島県", "香川県", "愛媛県", "高知県", "福岡県", "佐賀県", "長崎県", "熊本県", "大分県", "宮崎県", "鹿児島県", "沖縄県" };
			this.exComboBox3.Items.AddRange(new object[] { "なし", "1回", "2回", "3回" });
			this.exComboBox4.Items.AddRange(new object[] { "5%", "10%", "15%", "20%" });
			this.exComboBox5.Items.AddRange(new object[] { "なし", "ギフト対応" });
			this.exComboBox6.Items.Add("選択して下さい");
			this.exComboBox6.Items.AddRange(prefs);
			this.exComboBox6.Items.Add("海外");
			// 旧フォームの値の順 (かんたん取引では SetBeta が一部を外す)
			this.exComboBox9.Items.AddRange(new object[] { "指定なし", "～60cm", "～70cm", "～80cm", "～100cm", "～120cm", "～130cm", "～140cm", "～160cm", "～170cm", "170cm～" });
			this.exComboBox10.Items.AddRange(new object[] { "指定なし", "～2kg", "～4kg", "～5kg", "～6kg", "～8kg", "～10kg", "～11kg", "～12kg",
				"～14kg", "～15kg", "～16kg", "～18kg", "～20kg", "～21kg", "～25kg", "～30kg", "30kg～" });
			// 着払いで登録できるのは 10～13, 16 番目
			this.exComboBox12.Items.AddRange(new object[] { "配送方法を追加", "ヤフネコ!パック (ネコポス)", "ヤフネコ!パック (宅急便ｺﾝﾊﾟｸﾄ)", "ヤフネコ!パック (宅急便)",
				"ゆうパケット (お手軽版)", "ゆうパック (お手軽版)", "はこBOON", "はこBOON mini", "定形郵便", "定形外郵便",
				"ゆうパック", "宅急便", "宅急便コンパクト", "佐川急便", "ゆうメール", "ゆうパケット", "西濃運輸",
				"クリックポスト", "レターパックライト", "レターパックプラス" });
			this.exComboBox13.Items.Add("選択して下さい");
			this.exComboBox13.Items.AddRange(prefs);
			foreach(var cb in new[] { this.exComboBox1, this.exComboBox2, this.exComboBox3, this.exComboBox4, this.exComboBox5, this.exComboBox6,
				this.exComboBox9, this.exComboBox10, this.exComboBox12, this.exComboBox13 }) {
				cb.DropDownStyle = ComboBoxStyle.DropDownList;
			}

			// 編集できるリスト (右クリックメニューで確定)
			foreach(var cb in new[] { this.exComboBox7, this.exComboBox8, this.exComboBox11 }) {
				cb.DrawMode = DrawMode.OwnerDrawFixed;
				cb.ContextMenuStrip = this.contextMenuStrip1;
				cb.KeyDown += new KeyEventHandler(this.comboBox_KeyDown);
				cb.DrawItem += new DrawItemEventHandler(this.exComboBox_DrawItem);
			}
			this.exComboBox7.TextChanged += new System.EventHandler(this.exComboBox_TextChanged);
			this.exComboBox8.TextChanged += new System.EventHandler(this.exComboBox_TextChanged);
			this.exComboBox7.SelectedIndexChanged += new System.EventHandler(this.exComboBoxA_SelectedIndexChanged);
			this.exComboBox8.SelectedIndexChanged += new System.EventHandler(this.exComboBoxA_SelectedIndexChanged);
			this.exComboBox11.TextChanged += new System.EventHandler(this.exComboBox11_TextChanged);
			this.exComboBox11.SelectedIndexChanged += new System.EventHandler(this.exComboBox11_SelectedIndexChanged);
			this.exComboBox9.SelectedIndexChanged += new System.EventHandler(this.exComboBoxB_SelectedIndexChanged);
			this.exComboBox10.SelectedIndexChanged += new System.EventHandler(this.exComboBoxB_SelectedIndexChanged);
			this.exComboBox1.SelectedIndexChanged += new System.EventHandler(this.exComboBox1_SelectedIndexChanged);
			this.exComboBox2.SelectedIndexChanged += new System.EventHandler(this.exComboBox2_SelectedIndexChanged);
			this.exComboBox3.SelectedIndexChanged += new System.EventHandler(this.exComboBox3_SelectedIndexChanged);
			this.exComboBox4.SelectedIndexChanged += new System.EventHandler(this.exComboBox4_SelectedIndexChanged);
			this.exComboBox12.SelectedIndexChanged += new System.EventHandler(this.exComboBox12_SelectedIndexChanged);
			this.exComboBox13.SelectedIndexChanged += new System.EventHandler(this.exComboBox13_SelectedIndexChanged);

			// イベント
			this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButtonA_CheckedChanged);
			this.radioButton4.CheckedChanged += new System.EventHandler(this.radioButtonB_CheckedChanged);
			this.radioButton6.CheckedChanged += new System.EventHandler(this.radioButtonC_CheckedChanged);
			this.radioButton9.CheckedChanged += new System.EventHandler(this.radioButtonD_CheckedChanged);
			this.radioButton10.CheckedChanged += new System.EventHandler(this.radioButtonD_CheckedChanged);
			this.radioButton18.CheckedChanged += new System.EventHandler(this.radioButtonE_CheckedChanged);
			this.radioButton19.CheckedChanged += new System.EventHandler(this.radioButtonE_CheckedChanged);
			this.radioButton20.CheckedChanged += new System.EventHandler(this.radioButtonE_CheckedChanged);
			this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			this.checkBox12.CheckedChanged += new System.EventHandler(this.checkBox12_CheckedChanged);
			this.checkBox15.CheckedChanged += new System.EventHandler(this.checkBox15_CheckedChanged);
			this.checkBox18.CheckedChanged += new System.EventHandler(this.checkBox18_CheckedChanged);

			foreach(var tb in new[] { this.textBox1, this.textBox2, this.textBox3, this.textBox4, this.textBox5, this.textBox6 }) {
				tb.KeyDown += new KeyEventHandler(this.textBox_KeyDown);
				if(tb != this.textBox5) tb.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			}
			this.textBox5.TextChanged += new System.EventHandler(this.textBox5_TextChanged);
			this.textBox1.KeyPress += new KeyPressEventHandler(this.textBox1_KeyPress);
			this.textBox2.KeyPress += new KeyPressEventHandler(this.textBox2_KeyPress);

			foreach(var nud in new[] { this.numericUpDown1, this.numericUpDown2, this.numericUpDown3, this.numericUpDown4, this.numericUpDown5,
				this.numericUpDown6, this.numericUpDown7, this.numericUpDown8, this.numericUpDown9 }) {
				nud.KeyDown += new KeyEventHandler(this.numericUpDown_KeyDown);
				nud.Paint += new PaintEventHandler(this.numericUpDown_Paint);
			}
			foreach(var nud in new[] { this.numericUpDown1, this.numericUpDown2, this.numericUpDown4, this.numericUpDown5 }) {
				nud.ValueChanged += new System.EventHandler(this.numericUpDownA_ValueChanged);
			}
			foreach(var nud in new[] { this.numericUpDown6, this.numericUpDown7, this.numericUpDown8, this.numericUpDown9 }) {
				nud.ValueChanged += new System.EventHandler(this.numericUpDownB_ValueChanged);
			}
			foreach(var lb in new[] { this.labelNum1, this.labelNum2, this.labelNum3, this.labelNum4, this.labelNum5_1, this.labelNum5_2,
				this.labelNum6, this.labelNum7, this.labelNum8, this.labelNum9 }) {
				lb.DoubleClick += new System.EventHandler(this.labelNum_DoubleClick);
			}

			this.button1.Click += new System.EventHandler(this.button1_Click);
			this.button2.Click += new System.EventHandler(this.button2_Click);
			this.button3.Click += new System.EventHandler(this.button3_Click);
			this.tabControl1.Selecting += new TabControlCancelEventHandler(this.tabControl1_Selecting);
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			foreach(var wb in new[] { this.webBrowser1, this.webBrowser2 }) {
				wb.NewWindow += new System.ComponentModel.CancelEventHandler(this.webBrowser_NewWindow);
				wb.PreviewKeyDown += new PreviewKeyDownEventHandler(this.webBrowser_PreviewKeyDown);
				wb.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted);
			}
			this.dummyBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.dummyBrowser_DocumentCompleted);
			this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
			this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
			this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
			this.toolTip1.Popup += new PopupEventHandler(this.toolTip1_Popup);
			this.toolTip2.Popup += new PopupEventHandler(this.toolTip2_Popup);

			this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
			this.追加ToolStripMenuItem.Click += new System.EventHandler(this.追加ToolStripMenuItem_Click);
			this.修正ToolStripMenuItem.Click += new System.EventHandler(this.修正ToolStripMenuItem_Click);
			this.削除ToolStripMenuItem.Click += new System.EventHandler(this.削除ToolStripMenuItem_Click);
			this.上へToolStripMenuItem.Click += new System.EventHandler(this.上へToolStripMenuItem_Click);
			this.下へToolStripMenuItem.Click += new System.EventHandler(this.下へToolStripMenuItem_Click);
			this.切り取りToolStripMenuItem.Click += new System.EventHandler(this.切り取りToolStripMenuItem_Click);
			this.コピーToolStripMenuItem.Click += new System.EventHandler(this.コピーToolStripMenuItem1_Click);
			this.貼り付けToolStripMenuItem.Click += new System.EventHandler(this.貼り付けToolStripMenuItem_Click);
			this.contextMenuStrip2.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip2_Opening);
			this.コピーToolStripMenuItem2.Click += new System.EventHandler(this.コピーToolStripMenuItem2_Click);
			this.すべて選択ToolStripMenuItem.Click += new System.EventHandler(this.すべて選択ToolStripMenuItem_Click);
			this.便利メモToolStripMenuItem.Click += new System.EventHandler(this.便利メモToolStripMenuItem_Click);

			// ReSubmitForm
			this.ClientSize = new Size(604, 356);
			this.MaximizeBox = false;
			this.Text = "再出品";
			this.Load += new System.EventHandler(this.ReSubmitForm_Load);
			this.Shown += new System.EventHandler(this.ReSubmitForm_Shown);
			this.FormClosing += new FormClosingEventHandler(this.ReSubmitForm_FormClosing);
			this.SizeChanged += new System.EventHandler(this.ReSubmitForm_SizeChanged);
			this.ResumeLayout(false);
		}
	}
}
