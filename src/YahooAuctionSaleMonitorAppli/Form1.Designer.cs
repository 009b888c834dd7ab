using System;
using System.Drawing;
using System.Windows.Forms;
using YahooAuctionSaleMonitorAppli.Properties;

namespace YahooAuctionSaleMonitorAppli
{
	partial class Form1
	{
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.dataGridView1 = new DataGridView();
			this.Column_Image = NewColumn<DataGridViewImageColumn>("Column_Image", "画像", 60);
			this.Column_ID = NewColumn<DataGridViewTextBoxColumn>("Column_ID", "オークションID", 80);
			this.Column_Title = NewColumn<DataGridViewLinkColumn>("Column_Title", "タイトル", 150);
			this.Column_Price = NewColumn<DataGridViewTextBoxColumn>("Column_Price", "現在価格", 70);
			this.Column_Bids = NewColumn<DataGridViewTextBoxColumn>("Column_Bids", "入札", 40);
			this.Column_Bidder = NewColumn<DataGridViewLinkColumn>("Column_Bidder", "最高額入札者", 100);
			this.Column_Access = NewColumn<DataGridViewTextBoxColumn>("Column_Access", "アクセス", 55);
			this.Column_AccessDiff = NewColumn<DataGridViewTextBoxColumn>("Column_AccessDiff", "増減", 40);
			this.Column_Watch = NewColumn<DataGridViewTextBoxColumn>("Column_Watch", "ウォッチ", 55);
			this.Column_WatchDiff = NewColumn<DataGridViewTextBoxColumn>("Column_WatchDiff", "増減", 40);
			this.Column_Mail = NewColumn<DataGridViewTextBoxColumn>("Column_Mail", "メール", 50);
			this.Column_MailDiff = NewColumn<DataGridViewTextBoxColumn>("Column_MailDiff", "増減", 40);
			this.Column_Question = NewColumn<DataGridViewTextBoxColumn>("Column_Question", "質問", 40);
			this.Column_Negotiation = NewColumn<DataGridViewTextBoxColumn>("Column_Negotiation", "値下げ交渉", 65);
			this.Column_Remain = NewColumn<DataGridViewTextBoxColumn>("Column_Remain", "残り時間", 75);
			this.Column_ReSubmit = NewColumn<DataGridViewComboBoxColumn>("Column_ReSubmit", "再出品", 60);
			this.Column_Dummy = NewColumn<DataGridViewTextBoxColumn>("Column_Dummy", "Dummy", 20);
			this.notifyIcon1 = new NotifyIcon(this.components);
			this.toolTip1 = new ToolTip(this.components);
			this.timer1 = new Timer(this.components);
			this.timer3 = new Timer(this.components);
			this.timer4 = new Timer(this.components);
			this.timer5 = new Timer(this.components);
			this.timer6 = new Timer(this.components);
			this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
			this.backgroundWorker2 = new System.ComponentModel.BackgroundWorker();
			this.worker1 = new System.ComponentModel.BackgroundWorker();
			this.worker2 = new System.ComponentModel.BackgroundWorker();
			this.label1 = new Label();
			this.exComboBox1 = new Utilities.ExComboBox();
			this.label2 = new Label();
			this.textBox2 = new TextBox();
			this.button1 = new Button();
			this.comboBox1 = new ComboBox();
			this.checkBox1 = new CheckBox();
			this.checkBox2 = new CheckBox();
			this.button3 = new Button();
			this.button4 = new Button();
			this.button2 = new Button();
			this.button5 = new Button();
			this.openFileDialog1 = new OpenFileDialog();
			this.saveFileDialog1 = new SaveFileDialog();
			this.folderBrowserDialog1 = new FolderBrowserDialog();
			this.contextMenuStrip2 = new ContextMenuStrip(this.components);
			this.contextMenuStrip3 = new ContextMenuStrip(this.components);
			this.toolStripSeparator3 = new ToolStripSeparator();
			this.toolStripSeparator5 = new ToolStripSeparator();
			this.toolStripSeparator6 = new ToolStripSeparator();
			this.規定のブラウザで開くToolStripMenuItem = NewItem("規定のブラウザで開く", this.規定のブラウザで開くToolStripMenuItem_Click);
			this.internetExplorerで開くToolStripMenuItem = NewItem("Internet Explorer で開く", this.internetExplorerで開くToolStripMenuItem_Click);
			this.chromeで開くToolStripMenuItem = NewItem("Google Chrome で開く", this.chromeで開くToolStripMenuItem_Click);
			this.sleipnirで開くToolStripMenuItem = NewItem("Sleipnir で開く", this.sleipnirで開くToolStripMenuItem_Click);
			this.firefoxで開くToolStripMenuItem = NewItem("Firefox で開く", this.firefoxで開くToolStripMenuItem_Click);
			this.operaで開くToolStripMenuItem = NewItem("Opera で開く", this.operaで開くToolStripMenuItem_Click);
			this.safariで開くToolStripMenuItem = NewItem("Safari で開く", this.safariで開くToolStripMenuItem_Click);
			this.lunascapeで開くToolStripMenuItem = NewItem("Lunascape で開く", this.lunascapeで開くToolStripMenuItem_Click);
			this.uRLをコピーToolStripMenuItem = NewItem("URLをコピー", this.uRLをコピーToolStripMenuItem_Click);
			this.評価を検索するToolStripMenuItem = NewItem("評価を検索する", this.評価を検索するToolStripMenuItem_Click);
			this.実行ファイルを選択ToolStripMenuItem = NewItem("実行ファイルを選択...", this.実行ファイルを選択ToolStripMenuItem_Click);
			this.取引管理アプリで検索するToolStripMenuItem = NewItem("取引管理アプリで検索する", this.取引管理アプリで検索するToolStripMenuItem_Click, this.実行ファイルを選択ToolStripMenuItem);
			this.グラフを表示するToolStripMenuItem = NewItem("グラフを表示する", this.グラフを表示するToolStripMenuItem_Click);
			this.再出品するToolStripMenuItem = NewItem("再出品する", this.再出品するToolStripMenuItem_Click);
			this.すべてに設定するToolStripMenuItem = NewItem("すべてに設定する", this.すべてに設定するToolStripMenuItem_Click);
			this.取り消しするToolStripMenuItem = NewItem("取り消しする", this.取り消しするToolStripMenuItem_Click);
			this.表示ToolStripMenuItem = NewItem("表示", this.表示ToolStripMenuItem_Click);
			this.更新ToolStripMenuItem = NewItem("更新", this.更新ToolStripMenuItem_Click);
			this.落札者ありToolStripMenuItem = NewItem("落札者あり", this.落札者ありToolStripMenuItem_Click);
			this.落札者なしToolStripMenuItem = NewItem("落札者なし", this.落札者なしToolStripMenuItem_Click);
			this.出品終了分を取得するToolStripMenuItem = NewItem("出品終了分を取得する", this.出品終了分を取得するToolStripMenuItem_Click, this.落札者ありToolStripMenuItem, this.落札者なしToolStripMenuItem);
			this.サムネイル画像を表示するToolStripMenuItem = NewItem("サムネイル画像を表示する", this.サムネイル画像を表示するToolStripMenuItem_Click);
			this.スクリーンセーバー復帰時に未読を再表示するToolStripMenuItem = NewItem("スクリーンセーバー復帰時に未読を再表示する", this.スクリーンセーバー復帰時に未読を再表示するToolStripMenuItem_Click);
			this.最小化したときにタスクバーに表示しないToolStripMenuItem = NewItem("最小化したときにタスクバーに表示しない", this.最小化したときにタスクバーに表示しないToolStripMenuItem_Click);
			this.internetExplorerToolStripMenuItem = NewItem("Internet Explorer", this.ブラウザToolStripMenuItem_Click);
			this.chromeToolStripMenuItem = NewItem("Google Chrome", this.ブラウザToolStripMenuItem_Click);
			this.sleipnirToolStripMenuItem = NewItem("Sleipnir", this.ブラウザToolStripMenuItem_Click);
			this.firefoxToolStripMenuItem = NewItem("Firefox", this.ブラウザToolStripMenuItem_Click);
			this.operaToolStripMenuItem = NewItem("Opera", this.ブラウザToolStripMenuItem_Click);
			this.safariToolStripMenuItem = NewItem("Safari", this.ブラウザToolStripMenuItem_Click);
			this.lunascapeToolStripMenuItem = NewItem("Lunascape", this.ブラウザToolStripMenuItem_Click);
			this.使用するブラウザToolStripMenuItem = NewItem("使用するブラウザ", null, this.internetExplorerToolStripMenuItem, this.chromeToolStripMenuItem, this.sleipnirToolStripMenuItem, this.firefoxToolStripMenuItem, this.operaToolStripMenuItem, this.safariToolStripMenuItem, this.lunascapeToolStripMenuItem);
			this.バルーンウィンドウの既読増減のリセットToolStripMenuItem = NewItem("バルーンウィンドウの既読増減のリセット", this.バルーンウィンドウの既読増減のリセットToolStripMenuItem_Click);
			this.下書きから新規出品ToolStripMenuItem = NewItem("下書きから新規出品", this.下書きから新規出品ToolStripMenuItem_Click);
			this.無料アカウントの再出品ToolStripMenuItem = NewItem("無料アカウントの再出品", this.無料アカウントの再出品ToolStripMenuItem_Click);
			this.落札システム利用明細を出力するToolStripMenuItem = NewItem("落札システム利用明細を出力する", this.落札システム利用明細を出力するToolStripMenuItem_Click);
			this.オークション出品リストを出力するToolStripMenuItem = NewItem("オークション出品リストを出力する", this.オークション出品リストを出力するToolStripMenuItem_Click);
			this.一般ToolStripMenuItem = NewItem("一般", this.一般ToolStripMenuItem_Click);
			this.バルーンウィンドウToolStripMenuItem = NewItem("バルーンウィンドウ", this.バルーンウィンドウToolStripMenuItem_Click);
			this.サウンドToolStripMenuItem = NewItem("サウンド", this.サウンドToolStripMenuItem_Click);
			this.項目ToolStripMenuItem = NewItem("項目", this.項目ToolStripMenuItem_Click);
			this.登録ToolStripMenuItem = NewItem("登録", this.登録ToolStripMenuItem_Click);
			this.ライセンス認証ToolStripMenuItem = NewItem("ライセンス認証", this.ライセンス認証ToolStripMenuItem_Click);
			this.設定ToolStripMenuItem = NewItem("設定", this.設定ToolStripMenuItem_Click, this.一般ToolStripMenuItem, this.バルーンウィンドウToolStripMenuItem, this.サウンドToolStripMenuItem, this.項目ToolStripMenuItem, this.登録ToolStripMenuItem, this.ライセンス認証ToolStripMenuItem);
			this.アプリケーションの終了ToolStripMenuItem = NewItem("アプリケーションの終了", this.アプリケーションの終了ToolStripMenuItem_Click);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			this.contextMenuStrip2.SuspendLayout();
			this.contextMenuStrip3.SuspendLayout();
			this.SuspendLayout();

			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.AllowUserToResizeRows = false;
			this.dataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.dataGridView1.BackgroundColor = SystemColors.Window;
			this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
				this.Column_Image, this.Column_ID, this.Column_Title, this.Column_Price, this.Column_Bids, this.Column_Bidder,
				this.Column_Access, this.Column_AccessDiff, this.Column_Watch, this.Column_WatchDiff, this.Column_Mail, this.Column_MailDiff,
				this.Column_Question, this.Column_Negotiation, this.Column_Remain, this.Column_ReSubmit, this.Column_Dummy});
			this.dataGridView1.ContextMenuStrip = this.contextMenuStrip2;
			this.dataGridView1.Location = new Point(0, 40);
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.RowHeadersWidth = 50;
			this.dataGridView1.RowTemplate.Height = 21;
			this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView1.Size = new Size(1040, 520);
			this.dataGridView1.TabIndex = 12;
			this.dataGridView1.CellContentClick += new DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
			this.dataGridView1.CellContentDoubleClick += new DataGridViewCellEventHandler(this.dataGridView1_CellContentDoubleClick);
			this.dataGridView1.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dataGridView1_CellFormatting);
			this.dataGridView1.CellMouseDoubleClick += new DataGridViewCellMouseEventHandler(this.dataGridView1_CellMouseDoubleClick);
			this.dataGridView1.CellMouseDown += new DataGridViewCellMouseEventHandler(this.dataGridView1_CellMouseDown);
			this.dataGridView1.CellPainting += new DataGridViewCellPaintingEventHandler(this.dataGridView1_CellPainting);
			this.dataGridView1.CellValueChanged += new DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
			this.dataGridView1.ColumnWidthChanged += new DataGridViewColumnEventHandler(this.dataGridView1_ColumnWidthChanged);
			this.dataGridView1.SelectionChanged += new EventHandler(this.dataGridView1_SelectionChanged);
			this.dataGridView1.SizeChanged += new EventHandler(this.dataGridView1_SizeChanged);
			this.dataGridView1.SortCompare += new DataGridViewSortCompareEventHandler(this.dataGridView1_SortCompare);
			this.Column_Image.ImageLayout = DataGridViewImageCellLayout.Zoom;
			this.Column_Image.Visible = false;
			this.Column_Title.LinkColor = Color.Black;
			this.Column_Title.VisitedLinkColor = Color.DarkOrchid;
			this.Column_Title.SortMode = DataGridViewColumnSortMode.Automatic;
			this.Column_Price.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
			this.Column_Price.DefaultCellStyle.Format = "#,0";
			this.Column_Bidder.LinkColor = Color.Blue;
			this.Column_Bidder.VisitedLinkColor = Color.DarkOrchid;
			this.Column_Bidder.SortMode = DataGridViewColumnSortMode.Automatic;
			this.Column_ReSubmit.Items.AddRange(new object[] { "両方", "あり", "なし", "無効" });
			this.Column_ReSubmit.ReadOnly = false;
			this.Column_ReSubmit.SortMode = DataGridViewColumnSortMode.Automatic;
			this.Column_Dummy.Visible = false;

			this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip3;
			this.notifyIcon1.Icon = Resources.icon_default;
			this.notifyIcon1.Text = "ヤフオク!出品監視アプリ";
			this.notifyIcon1.Visible = true;
			this.notifyIcon1.BalloonTipClicked += new EventHandler(this.notifyIcon1_BalloonTipClicked);
			this.notifyIcon1.BalloonTipClosed += new EventHandler(this.notifyIcon1_BalloonTipClosed);
			this.notifyIcon1.BalloonTipShown += new EventHandler(this.notifyIcon1_BalloonTipShown);
			this.notifyIcon1.DoubleClick += new EventHandler(this.notifyIcon1_DoubleClick);
			this.timer1.Interval = 1000;
			this.timer1.Tick += new EventHandler(this.timer1_Tick);
			this.timer3.Enabled = true;
			this.timer3.Interval = 3600000;
			this.timer3.Tick += new EventHandler(this.timer3_Tick);
			this.timer4.Tick += new EventHandler(this.timer4_Tick);
			this.timer5.Interval = 60000;
			this.timer5.Tick += new EventHandler(this.timer5_Tick);
			this.timer6.Enabled = true;
			this.timer6.Interval = 60000;
			this.timer6.Tick += new EventHandler(this.timer6_Tick);
			this.backgroundWorker1.WorkerReportsProgress = true;
			this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
			this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
			this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
			this.backgroundWorker2.WorkerReportsProgress = true;
			this.backgroundWorker2.WorkerSupportsCancellation = true;
			this.backgroundWorker2.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker2_DoWork);
			this.backgroundWorker2.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker2_ProgressChanged);
			this.backgroundWorker2.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker2_RunWorkerCompleted);
			this.worker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.worker1_DoWork);
			this.worker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.worker1_RunWorkerCompleted);
			this.worker2.DoWork += new System.ComponentModel.DoWorkEventHandler(this.worker2_DoWork);
			this.worker2.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.worker2_RunWorkerCompleted);

			this.label1.AutoSize = true;
			this.label1.Location = new Point(8, 12);
			this.label1.Text = "Yahoo! JAPAN ID";
			this.exComboBox1.Location = new Point(105, 8);
			this.exComboBox1.Size = new Size(120, 20);
			this.exComboBox1.TabIndex = 0;
			this.exComboBox1.KeyDown += new KeyEventHandler(this.exComboBox1_KeyDown);
			this.exComboBox1.SelectedIndexChanged += new EventHandler(this.exComboBox1_SelectedIndexChanged);
			this.exComboBox1.TextChanged += new EventHandler(this.exComboBox1_TextChanged);
			this.label2.AutoSize = true;
			this.label2.Location = new Point(235, 12);
			this.label2.Text = "パスワード";
			this.textBox2.Location = new Point(300, 8);
			this.textBox2.Size = new Size(100, 20);
			this.textBox2.TabIndex = 1;
			this.textBox2.UseSystemPasswordChar = true;
			this.textBox2.KeyDown += new KeyEventHandler(this.textBox_KeyDown);
			this.textBox2.KeyPress += new KeyPressEventHandler(this.textBox_KeyPress);
			SetButton(this.button1, "ログイン", 410, 2, this.button1_Click);
			this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBox1.Items.AddRange(new object[] { "2.5分", "5分", "10分", "15分", "30分", "1時間", "2時間", "3時間", "6時間" });
			this.comboBox1.Location = new Point(485, 8);
			this.comboBox1.Size = new Size(70, 20);
			this.comboBox1.TabIndex = 3;
			this.comboBox1.DataBindings.Add(new Binding("Text", Settings.Default, "Interval", true, DataSourceUpdateMode.OnPropertyChanged));
			this.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new Point(565, 10);
			this.checkBox1.TabIndex = 4;
			this.checkBox1.Text = "自動更新";
			this.checkBox1.DataBindings.Add(new Binding("Checked", Settings.Default, "AutoUpdate", true, DataSourceUpdateMode.OnPropertyChanged));
			this.checkBox1.CheckedChanged += new EventHandler(this.checkBox1_CheckedChanged);
			this.checkBox1.EnabledChanged += new EventHandler(this.button_EnabledChanged);
			this.checkBox2.AutoSize = true;
			this.checkBox2.Location = new Point(645, 10);
			this.checkBox2.TabIndex = 5;
			this.checkBox2.Text = "自動アクセス";
			this.checkBox2.DataBindings.Add(new Binding("Checked", Settings.Default, "AutoUpdate2", true, DataSourceUpdateMode.OnPropertyChanged));
			this.checkBox2.CheckedChanged += new EventHandler(this.checkBox2_CheckedChanged);
			SetButton(this.button3, "更新", 765, 6, this.button3_Click);
			SetButton(this.button4, "既読", 835, 7, this.button4_Click);
			SetButton(this.button2, "設定", 905, 8, this.button2_Click);
			SetButton(this.button5, "保存", 975, 9, this.button5_Click);
			this.toolTip1.SetToolTip(this.button1, "「Yahoo! JAPAN へのログイン」");
			this.toolTip1.SetToolTip(this.button2, "「設定」");
			this.toolTip1.SetToolTip(this.button4, "「バルーンウィンドウの既読」");

			this.contextMenuStrip2.Items.AddRange(new ToolStripItem[] {
				this.規定のブラウザで開くToolStripMenuItem, this.internetExplorerで開くToolStripMenuItem, this.chromeで開くToolStripMenuItem,
				this.sleipnirで開くToolStripMenuItem, this.firefoxで開くToolStripMenuItem, this.operaで開くToolStripMenuItem,
				this.safariで開くToolStripMenuItem, this.lunascapeで開くToolStripMenuItem, this.uRLをコピーToolStripMenuItem,
				this.toolStripSeparator3, this.評価を検索するToolStripMenuItem, this.取引管理アプリで検索するToolStripMenuItem,
				this.toolStripSeparator5, this.グラフを表示するToolStripMenuItem, this.toolStripSeparator6,
				this.再出品するToolStripMenuItem, this.すべてに設定するToolStripMenuItem, this.取り消しするToolStripMenuItem});
			this.contextMenuStrip2.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip2_Opening);
			this.contextMenuStrip3.Items.AddRange(new ToolStripItem[] {
				this.表示ToolStripMenuItem, this.更新ToolStripMenuItem, new ToolStripSeparator(),
				this.出品終了分を取得するToolStripMenuItem, this.サムネイル画像を表示するToolStripMenuItem,
				this.スクリーンセーバー復帰時に未読を再表示するToolStripMenuItem, this.最小化したときにタスクバーに表示しないToolStripMenuItem,
				this.使用するブラウザToolStripMenuItem, this.バルーンウィンドウの既読増減のリセットToolStripMenuItem, new ToolStripSeparator(),
				this.下書きから新規出品ToolStripMenuItem, this.無料アカウントの再出品ToolStripMenuItem,
				this.落札システム利用明細を出力するToolStripMenuItem, this.オークション出品リストを出力するToolStripMenuItem, new ToolStripSeparator(),
				this.設定ToolStripMenuItem, new ToolStripSeparator(), this.アプリケーションの終了ToolStripMenuItem});
			this.contextMenuStrip3.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip3_Opening);
			foreach (ToolStripMenuItem item in this.使用するブラウザToolStripMenuItem.DropDownItems)
			{
				item.CheckedChanged += new EventHandler(this.ブラウザToolStripMenuItem_CheckedChanged);
			}
			this.設定ToolStripMenuItem.DoubleClickEnabled = true;
			this.設定ToolStripMenuItem.DoubleClick += new EventHandler(this.設定ToolStripMenuItem_DoubleClick);

			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(1040, 560);
			this.ContextMenuStrip = this.contextMenuStrip3;
			this.Controls.AddRange(new Control[] {
				this.label1, this.exComboBox1, this.label2, this.textBox2, this.button1, this.comboBox1, this.checkBox1,
				this.checkBox2, this.button3, this.button4, this.button2, this.button5, this.dataGridView1});
			this.Icon = Resources.icon_default;
			this.KeyPreview = true;
			this.Name = "Form1";
			this.Text = "ヤフオク!出品監視アプリ";
			this.FormClosing += new FormClosingEventHandler(this.Form1_FormClosing);
			this.FormClosed += new FormClosedEventHandler(this.Form1_FormClosed);
			this.Load += new EventHandler(this.Form1_Load);
			this.KeyDown += new KeyEventHandler(this.Form1_KeyDown);
			this.Resize += new EventHandler(this.Form1_Resize);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			this.contextMenuStrip2.ResumeLayout(false);
			this.contextMenuStrip3.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private static T NewColumn<T>(string name, string header, int width) where T : DataGridViewColumn, new()
		{
			return new T { Name = name, HeaderText = header, Width = width, ReadOnly = true };
		}

		private static ToolStripMenuItem NewItem(string text, EventHandler click, params ToolStripItem[] items)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(text, null, items);
			if (click != null) item.Click += click;
			return item;
		}

		private void SetButton(Button button, string text, int x, int tabIndex, EventHandler click)
		{
			button.Location = new Point(x, 6);
			button.Size = new Size(65, 23);
			button.TabIndex = tabIndex;
			button.Text = text;
			button.UseVisualStyleBackColor = true;
			button.Click += click;
			button.EnabledChanged += new EventHandler(this.button_EnabledChanged);
		}

		private DataGridView dataGridView1;
		private DataGridViewImageColumn Column_Image;
		private DataGridViewTextBoxColumn Column_ID;
		private DataGridViewLinkColumn Column_Title;
		private DataGridViewTextBoxColumn Column_Price;
		private DataGridViewTextBoxColumn Column_Bids;
		private DataGridViewLinkColumn Column_Bidder;
		private DataGridViewTextBoxColumn Column_Access;
		private DataGridViewTextBoxColumn Column_AccessDiff;
		private DataGridViewTextBoxColumn Column_Watch;
		private DataGridViewTextBoxColumn Column_WatchDiff;
		private DataGridViewTextBoxColumn Column_Mail;
		private DataGridViewTextBoxColumn Column_MailDiff;
		private DataGridViewTextBoxColumn Column_Question;
		private DataGridViewTextBoxColumn Column_Negotiation;
		private DataGridViewTextBoxColumn Column_Remain;
		private DataGridViewComboBoxColumn Column_ReSubmit;
		private DataGridViewTextBoxColumn Column_Dummy;
		private NotifyIcon notifyIcon1;
		private ToolTip toolTip1;
		private Timer timer1;
		private Timer timer3;
		private Timer timer4;
		private Timer timer5;
		private Timer timer6;
		private System.ComponentModel.BackgroundWorker backgroundWorker1;
		private System.ComponentModel.BackgroundWorker backgroundWorker2;
		private System.ComponentModel.BackgroundWorker worker1;
		private System.ComponentModel.BackgroundWorker worker2;
		private Button button1;
		private Button button2;
		private Button button3;
		private Button button4;
		private Button button5;
		private ComboBox comboBox1;
		private CheckBox checkBox1;
		private CheckBox checkBox2;
		private Utilities.ExComboBox exComboBox1;
		private TextBox textBox2;
		private Label label1;
		private Label label2;
		private OpenFileDialog openFileDialog1;
		private SaveFileDialog saveFileDialog1;
		private FolderBrowserDialog folderBrowserDialog1;
		private ContextMenuStrip contextMenuStrip2;
		private ContextMenuStrip contextMenuStrip3;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripSeparator toolStripSeparator5;
		private ToolStripSeparator toolStripSeparator6;
		private ToolStripMenuItem 更新ToolStripMenuItem;
		private ToolStripMenuItem 規定のブラウザで開くToolStripMenuItem;
		private ToolStripMenuItem uRLをコピーToolStripMenuItem;
		private ToolStripMenuItem 評価を検索するToolStripMenuItem;
		private ToolStripMenuItem 取引管理アプリで検索するToolStripMenuItem;
		private ToolStripMenuItem 実行ファイルを選択ToolStripMenuItem;
		private ToolStripMenuItem internetExplorerで開くToolStripMenuItem;
		private ToolStripMenuItem chromeで開くToolStripMenuItem;
		private ToolStripMenuItem sleipnirで開くToolStripMenuItem;
		private ToolStripMenuItem firefoxで開くToolStripMenuItem;
		private ToolStripMenuItem operaで開くToolStripMenuItem;
		private ToolStripMenuItem safariで開くToolStripMenuItem;
		private ToolStripMenuItem lunascapeで開くToolStripMenuItem;
		private ToolStripMenuItem グラフを表示するToolStripMenuItem;
		private ToolStripMenuItem 再出品するToolStripMenuItem;
		private ToolStripMenuItem すべてに設定するToolStripMenuItem;
		private ToolStripMenuItem 取り消しするToolStripMenuItem;
		private ToolStripMenuItem 表示ToolStripMenuItem;
		private ToolStripMenuItem バルーンウィンドウの既読増減のリセットToolStripMenuItem;
		private ToolStripMenuItem 出品終了分を取得するToolStripMenuItem;
		private ToolStripMenuItem 落札者ありToolStripMenuItem;
		private ToolStripMenuItem 落札者なしToolStripMenuItem;
		private ToolStripMenuItem サムネイル画像を表示するToolStripMenuItem;
		private ToolStripMenuItem スクリーンセーバー復帰時に未読を再表示するToolStripMenuItem;
		private ToolStripMenuItem 最小化したときにタスクバーに表示しないToolStripMenuItem;
		private ToolStripMenuItem 使用するブラウザToolStripMenuItem;
		private ToolStripMenuItem internetExplorerToolStripMenuItem;
		private ToolStripMenuItem chromeToolStripMenuItem;
		private ToolStripMenuItem sleipnirToolStripMenuItem;
		private ToolStripMenuItem firefoxToolStripMenuItem;
		private ToolStripMenuItem operaToolStripMenuItem;
		private ToolStripMenuItem safariToolStripMenuItem;
		private ToolStripMenuItem lunascapeToolStripMenuItem;
		private ToolStripMenuItem 下書きから新規出品ToolStripMenuItem;
		private ToolStripMenuItem 無料アカウントの再出品ToolStripMenuItem;
		private ToolStripMenuItem 落札システム利用明細を出力するToolStripMenuItem;
		private ToolStripMenuItem オークション出品リストを出力するToolStripMenuItem;
		private ToolStripMenuItem 設定ToolStripMenuItem;
		private ToolStripMenuItem 一般ToolStripMenuItem;
		private ToolStripMenuItem バルーンウィンドウToolStripMenuItem;
		private ToolStripMenuItem サウンドToolStripMenuItem;
		private ToolStripMenuItem 項目ToolStripMenuItem;
		private ToolStripMenuItem 登録ToolStripMenuItem;
		private ToolStripMenuItem ライセンス認証ToolStripMenuItem;
		private ToolStripMenuItem アプリケーションの終了ToolStripMenuItem;
	}
}
