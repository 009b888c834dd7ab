namespace YahooAuctionSaleMonitorAppli
{
	partial class Form1
	{
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
		}

		private System.Windows.Forms.DataGridView dataGridView1;
		private System.Windows.Forms.DataGridViewImageColumn Column_Image;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column_ID;
		private System.Windows.Forms.DataGridViewLinkColumn Column_Title;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column_Price;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column_Bids;
		private System.Windows.Forms.DataGridViewLinkColumn Column_Bidder;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column_Remain;
		private System.Windows.Forms.DataGridViewComboBoxColumn Column_ReSubmit;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column_Dummy;
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Timer timer3;
		private System.Windows.Forms.Timer timer4;
		private System.Windows.Forms.Timer timer5;
		private System.Windows.Forms.Timer timer6;
		private System.ComponentModel.BackgroundWorker backgroundWorker1;
		private System.ComponentModel.BackgroundWorker backgroundWorker2;
		private System.ComponentModel.BackgroundWorker worker1;
		private System.ComponentModel.BackgroundWorker worker2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.CheckBox checkBox2;
		private Utilities.ExComboBox exComboBox1;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip2;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip3;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripMenuItem 更新ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 規定のブラウザで開くToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem uRLをコピーToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 評価を検索するToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 取引管理アプリで検索するToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem internetExplorerで開くToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem chromeで開くToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem sleipnirで開くToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem firefoxで開くToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem operaで開くToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem safariで開くToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem lunascapeで開くToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem グラフを表示するToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 再出品するToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem すべてに設定するToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem バルーンウィンドウの既読増減のリセットToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 出品終了分を取得するToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 落札者ありToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 落札者なしToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem サムネイル画像を表示するToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem スクリーンセーバー復帰時に未読を再表示するToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 最小化したときにタスクバーに表示しないToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem internetExplorerToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem chromeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem sleipnirToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem firefoxToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem operaToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem safariToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem lunascapeToolStripMenuItem;
	}
}
