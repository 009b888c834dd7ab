/*
 * A fixed-size dialog with a drop-down of four choices, the first preselected. The caller shows
 * it, checks for OK, then reads Value, the selected item's text, so Value is never empty.
 */
using System.Drawing;
using System.Windows.Forms;

namespace YahooAuctionSaleMonitorAppli
{
	/// <summary>
	/// 再出品の一括設定
	/// </summary>
	public partial class ComboForm : Form
	{
		private ComboBox comboBox1 = new ComboBox();

		public ComboForm()
		{
			Button ok = new Button() { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(40, 44) };
			Button cancel = new Button() { Text = "キャンセル", DialogResult = DialogResult.Cancel, Location = new Point(124, 44) };
			comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
			// These match the grid's ReSubmit column items, so Value fits that column.
			comboBox1.Items.AddRange(new object[] { "両方", "あり", "なし", "無効" });
			comboBox1.SelectedIndex = 0;
			comboBox1.SetBounds(12, 12, 188, 20);
			Controls.AddRange(new Control[] { comboBox1, ok, cancel });
			Text = "再出品の一括設定";
			ClientSize = new Size(212, 78);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public string Value
		{
			get { return comboBox1.Text; }
		}
	}
}
