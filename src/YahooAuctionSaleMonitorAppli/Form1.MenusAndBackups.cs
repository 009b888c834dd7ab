/*
 * Context-menu, grid-mouse and settings-menu handlers for the main auction grid, plus saving,
 * loading and backup of the plotdata.csv queue file. Handlers that act on a row read its DataClass
 * from the hidden Column_Dummy cell of the first selected row. They use column_index, recorded by
 * dataGridView1_CellMouseDown, to choose between the item URL and the bidder URL. lockFlag is
 * raised while the queue file is being saved, loaded or backed up, and the menu and mouse handlers
 * that check it do nothing during that time. Settings.Default persists the browser choice, view
 * flags and external executable path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;
using YahooAuctionSaleMonitorAppli.Properties;
namespace YahooAuctionSaleMonitorAppli
{
	public partial class Form1 : Form
	{
		#region Events

		private void contextMenuStrip2_Opening(object sender, CancelEventArgs e)
		{
			try
			{
				// While a save or backup holds lockFlag the menu is suppressed entirely, so no row
				// action can run against a queue file being rewritten.
				if (lockFlag)
				{
					e.Cancel = true;
					return;
				}
				if (this.dataGridView1.SelectedRows.Count == 0)
				{
					e.Cancel = true;
					return;
				}

				// column_index is whatever column CellMouseDown last recorded, so these indexes
				// decide which URL-related items apply to the clicked cell.
				int TitleIndex = this.dataGridView1.Columns[Column_Title.Name].Index;
				int BidderIndex = this.dataGridView1.Columns[Column_Bidder.Name].Index;
				int ReSubmitIndex = this.dataGridView1.Columns["Column_ReSubmit"].Index;

				bool flag = false;
				// URL items are offered only on the title or bidder column; a bidder cell with no
				// BidderURL turns them back off just below.
				flag = (this.column_index == TitleIndex || this.column_index == BidderIndex);

				DataClass info = (DataClass)this.dataGridView1.SelectedRows[0].Cells[Column_Dummy.Name].Value;
				if (this.column_index == BidderIndex)
				{
					if (string.IsNullOrEmpty(info.BidderURL))
						flag = false;
				}

				this.toolStripSeparator3.Visible = flag;
				this.規定のブラウザで開くToolStripMenuItem.Visible = flag;
				this.uRLをコピーToolStripMenuItem.Visible = flag;

				this.評価を検索するToolStripMenuItem.Visible = (this.column_index == BidderIndex);
				this.取引管理アプリで検索するToolStripMenuItem.Visible = (this.column_index == BidderIndex && this.alpha_flag);
				// Enabled separately from Visible, so the item can show on the bidder column yet
				// be greyed when the row has no bidder name.
				this.取引管理アプリで検索するToolStripMenuItem.Enabled = !string.IsNullOrEmpty(info.Bidder);

				// Each browser item appears only when its executable in browserPaths exists, with
				// the same slot numbers 0 to 6 that OpenBrowser(int) uses.
				this.internetExplorerで開くToolStripMenuItem.Visible = (flag && File.Exists(this.browserPaths[0]));
				this.chromeで開くToolStripMenuItem.Visible = (flag && File.Exists(this.browserPaths[1]));
				this.sleipnirで開くToolStripMenuItem.Visible = (flag && File.Exists(this.browserPaths[2]));
				this.firefoxで開くToolStripMenuItem.Visible = (flag && File.Exists(this.browserPaths[3]));
				this.operaで開くToolStripMenuItem.Visible = (flag && File.Exists(this.browserPaths[4]));
				this.safariで開くToolStripMenuItem.Visible = (flag && File.Exists(this.browserPaths[5]));
				this.lunascapeで開くToolStripMenuItem.Visible = (flag && File.Exists(this.browserPaths[6]));

				this.グラフを表示するToolStripMenuItem.Visible = (this.license_level >= 1 || this.trial_flag == 1);
				this.toolStripSeparator5.Visible = ((this.license_level >= 1 || this.trial_flag == 1) && this.column_index == BidderIndex);

				this.再出品するToolStripMenuItem.Visible = true;
				// Offered only for a listing whose remaining-time text contains 終了 and which is
				// not already queued in resubmitList.
				this.再出品するToolStripMenuItem.Enabled = !this.resubmitList.Contains(info) && info.RemainTime.Contains("終了");
				this.toolStripSeparator6.Visible = !(this.column_index == BidderIndex);

				this.すべてに設定するToolStripMenuItem.Visible = true;

				this.評価を検索するToolStripMenuItem.Enabled = (this.loginData != null);

				// Users with no license level and trial_flag other than 1 get no menu outside the
				// title and bidder columns; e.g. license_level 0, trial_flag 0, right-click on the
				// remaining-time column cancels the menu.
				e.Cancel = (license_level < 1 && trial_flag != 1 && this.column_index != TitleIndex && !(this.column_index == BidderIndex));
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "ヤフオク!出品監視アプリ", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void uRLをコピーToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				DataClass info = (DataClass)this.dataGridView1.SelectedRows[0].Cells[Column_Dummy.Name].Value;

				int TitleIndex = this.dataGridView1.Columns[Column_Title.Name].Index;
				int BidderIndex = this.dataGridView1.Columns[Column_Bidder.Name].Index;

				// Same URL choice as OpenBrowser: the bidder page for the bidder column, the item
				// page for any other column.
				string url = (this.column_index == BidderIndex) ? info.BidderURL : info.URL;
				if (string.IsNullOrEmpty(url)) return;

				Clipboard.SetText(url);
				// The system sound is the only feedback that the copy succeeded.
				System.Media.SystemSounds.Exclamation.Play();
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "ヤフオク!出品監視アプリ", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		private void 評価を検索するToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				DataClass info = (DataClass)this.dataGridView1.SelectedRows[0].Cells[Column_Dummy.Name].Value;

				// The bidder text is cut at the first '(' to get a bare user name, e.g. "abc(123)"
				// becomes "abc"; without a '(' the whole text is used.
				int index = info.Bidder.IndexOf('(');
				string userName = ((index != -1) ? info.Bidder.Substring(0, index) : info.Bidder);
				// Stores the chosen browser executable in the eva_path setting before the EvaForm
				// is shown.
				Settings.Default.eva_path = this.browserPaths[Settings.Default.BrowserIndex];

				// One EvaForm is reused while it is alive and recreated only after it was
				// disposed; AddOwnedForm ties its lifetime and z-order to this form.
				if (this.evaForm == null || this.evaForm.IsDisposed)
				{
					// loginData.ID is read here; the menu item is enabled only when loginData is
					// non-null.
					this.evaForm = new EvaSearch.EvaForm(exWebClient, loginData.ID);
					AddOwnedForm(this.evaForm);
				}
				this.evaForm.Show(false, userName);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "ヤフオク!出品監視アプリ", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		private void 取引管理アプリで検索するToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				DataClass info = (DataClass)this.dataGridView1.SelectedRows[0].Cells[Column_Dummy.Name].Value;

				int index = info.Bidder.IndexOf('(');
				string userName = ((index != -1) ? info.Bidder.Substring(0, index) : info.Bidder);
				string alpha_fileName = Settings.Default.tma_path;
				// The external program is launched with the arguments "Search <name>", using the
				// same name trimming as the rating search.
				string alpha_cmd = string.Concat("Search ", userName);

				Process proc = new System.Diagnostics.Process();
				proc.StartInfo.FileName = alpha_fileName;
				proc.StartInfo.Arguments = alpha_cmd;
				proc.Start(); // Exe起動
				// Closed explicitly because this handler is also called directly after an
				// executable is picked, not only from the menu.
				this.contextMenuStrip2.Close();
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "ヤフオク!出品監視アプリ", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		private void 実行ファイルを選択ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string filePath = Settings.Default.tma_path;
			// The dialog starts in the folder of the stored executable path, or in the startup
			// folder when that folder does not exist.
			string rootPath = Path.GetDirectoryName(filePath);
			openFileDialog1.Title = "『ヤフオク!取引管理アプリ』の実行ファイル(*.exe)を選択してください。";
			openFileDialog1.Filter = "Exe File (*.exe)|*.exe|All File (*.*)|*.*";
			openFileDialog1.FilterIndex = 1;
			openFileDialog1.RestoreDirectory = true;

			try
			{
				openFileDialog1.InitialDirectory = Directory.Exists(rootPath) ? rootPath : Application.StartupPath;
			}
			catch
			{
				// An invalid stored path makes the setter throw; an empty initial directory lets
				// the dialog choose its own start folder.
				openFileDialog1.InitialDirectory = string.Empty;
			}

			try
			{
				openFileDialog1.FileName = Path.GetFileName(filePath);
			}
			catch
			{
				openFileDialog1.FileName = (string.Empty);
			}

			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				// The chosen path is saved and the search runs at once, so picking an executable
				// both configures and performs the lookup.
				Settings.Default.tma_path = openFileDialog1.FileName;
				this.取引管理アプリで検索するToolStripMenuItem_Click(sender, e);
			}
		}

		private void グラフを表示するToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				DataClass info = (DataClass)this.dataGridView1.SelectedRows[0].Cells[Column_Dummy.Name].Value;

				// Searches queueList for the row's auction ID; when nothing matches (-1) a new
				// QueueClass is built from the row alone.
				int idx = this.queueList.LastIndexOf(info.AuctionID);
				QueueClass queue = ((idx == -1) ? new QueueClass(info) : ((QueueClass)this.queueList[idx]));

				if (queue.Data.Image == null)
				{
					// The thumbnail is fetched only on first use and kept on queue.Data, so later
					// openings skip the download.
					queue.Data.Image = GetImage(queue.Data.ImageURL, null);
				}

				Form3 form3 = new Form3(queue);
				form3.Owner = this;
				// Modal, so the grid cannot change under the dialog while it is open.
				form3.ShowDialog();
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "ヤフオク!出品監視アプリ", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void 規定のブラウザで開くToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// No index means the URL is handed to the shell and opens in the system's default
			// handler.
			OpenBrowser();
		}

		private void internetExplorerで開くToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OpenBrowser(0);
		}

		private void chromeで開くToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OpenBrowser(1);
		}

		private void sleipnirで開くToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OpenBrowser(2);
		}

		private void firefoxで開くToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OpenBrowser(3);
		}

		private void operaで開くToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OpenBrowser(4);
		}

		private void safariで開くToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OpenBrowser(5);
		}

		private void lunascapeで開くToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OpenBrowser(6);
		}

		private void dataGridView1_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				// e.RowIndex -1 is the column header row, which has no DataClass to open.
				if (lockFlag || e.RowIndex == -1) return;

				int TitleIndex = this.dataGridView1.Columns[Column_Title.Name].Index;
				int BidderIndex = this.dataGridView1.Columns[Column_Bidder.Name].Index;

				// A double-click on any column other than title or bidder opens the graph when a
				// license level or trial_flag 1 allows it, and otherwise does nothing.
				if (!(this.column_index == TitleIndex || this.column_index == BidderIndex))
				{
					if (license_level >= 1 || trial_flag == 1)
					{
						this.グラフを表示するToolStripMenuItem_Click(new object(), new EventArgs());
					}
					return;
				}

				DataClass info = (DataClass)this.dataGridView1.SelectedRows[0].Cells[Column_Dummy.Name].Value;

				if (this.column_index == BidderIndex)
				{
					// A bidder cell with no bidder URL has nothing to open.
					if (string.IsNullOrEmpty(info.BidderURL)) return;
				}

				// The browser chosen in settings is used only when its executable exists;
				// otherwise the default handler opens the URL.
				if (File.Exists(this.browserPaths[Settings.Default.BrowserIndex]))
				{
					OpenBrowser(Settings.Default.BrowserIndex);
				}
				else
				{
					OpenBrowser();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "ヤフオク!出品監視アプリ", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
		}

		private void dataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (lockFlag) return;

			if (e.RowIndex != -1)
			{
				// Selecting the row under the pointer makes a right-click menu act on that row,
				// since every handler reads SelectedRows[0].
				this.dataGridView1.Rows[e.RowIndex].Selected = true;
			}
			// Recorded even for headers (-1), so a later menu or double-click sees the column that
			// was actually clicked.
			this.column_index = e.ColumnIndex;

			// A click on the top-left corner cell (column and row both -1) hides the sort arrow
			// without changing the row order.
			if (e.ColumnIndex == -1 && e.RowIndex == -1 && this.dataGridView1.SortedColumn != null)
			{
				this.dataGridView1.SortedColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
			}
		}

		private void dataGridView1_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.ColumnIndex == -1 && e.RowIndex == -1)
			{
				// A double-click on the corner cell re-sorts by remaining time ascending and hides
				// the arrow, so the grid looks unsorted though it is ordered.
				this.dataGridView1.Sort(this.dataGridView1.Columns[Column_Remain.Name], ListSortDirection.Ascending);
				if (this.dataGridView1.SortedColumn != null)
				{
					this.dataGridView1.SortedColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
				}
			}
		}

		private void OpenBrowser()
		{
			try
			{
				DataClass info = (DataClass)this.dataGridView1.SelectedRows[0].Cells[Column_Dummy.Name].Value;

				int TitleIndex = this.dataGridView1.Columns[Column_Title.Name].Index;
				int BidderIndex = this.dataGridView1.Columns[Column_Bidder.Name].Index;

				string url = (this.column_index == BidderIndex) ? info.BidderURL : info.URL;
				if (string.IsNullOrEmpty(url)) return;

				Process proc = new System.Diagnostics.Process();
				// With the URL as FileName, Process.Start on .NET Framework goes through the
				// shell, which opens it in the default browser.
				proc.StartInfo.FileName = url;
				proc.Start(); // Exe起動
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "ヤフオク!出品監視アプリ", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				// Errors are also added to error_text, tagged with the overload name to tell the
				// two OpenBrowser paths apart.
				this.error_text += "-------OpenBrowser1-------" + Environment.NewLine;
				this.error_text += ErrorText(ex);
			}
		}
		private void OpenBrowser(int index)
		{
			try
			{
				DataClass info = (DataClass)this.dataGridView1.SelectedRows[0].Cells[Column_Dummy.Name].Value;

				int TitleIndex = this.dataGridView1.Columns[Column_Title.Name].Index;
				int BidderIndex = this.dataGridView1.Columns[Column_Bidder.Name].Index;

				string url = (this.column_index == BidderIndex) ? info.BidderURL : info.URL;
				if (string.IsNullOrEmpty(url)) return;

				// index is a browserPaths slot 0 to 6, matching the per-browser menu items and
				// Settings.Default.BrowserIndex.
				string exe = this.browserPaths[index];

				Process proc = new System.Diagnostics.Process();
				proc.StartInfo.FileName = exe;
				// The URL is wrapped in quotes and its own quotes become %22, so it stays one
				// argument; e.g. a"b is passed as "a%22b".
				proc.StartInfo.Arguments = "\"" + url.Replace("\"", "%22") + "\"";
				proc.Start(); // Exe起動
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "ヤフオク!出品監視アプリ", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				this.error_text += "-------OpenBrowser2------" + Environment.NewLine;
				this.error_text += ErrorText(ex);
			}
		}

		private void contextMenuStrip3_Opening(object sender, CancelEventArgs e)
		{
			if (lockFlag)
			{
				e.Cancel = true;
				return;
			}

			// The reset item is enabled only while there is an unread change to reset.
			this.バルーンウィンドウの既読増減のリセットToolStripMenuItem.Enabled = this.unRead;

			this.落札者ありToolStripMenuItem.Checked = Settings.Default.ViewWinner;
			this.落札者なしToolStripMenuItem.Checked = Settings.Default.ViewClosed;
			// Recomputes the parent item's tri-state from the two view flags just loaded.
			CheckStateChanged();

			this.サムネイル画像を表示するToolStripMenuItem.Checked = Settings.Default.ShowImage;
			this.スクリーンセーバー復帰時に未読を再表示するToolStripMenuItem.Checked = Settings.Default.ScreenSaver;
			this.最小化したときにタスクバーに表示しないToolStripMenuItem.Checked = Settings.Default.ShowInTaskbar;

			// As in the row menu, a browser choice is listed only when its executable exists.
			this.internetExplorerToolStripMenuItem.Visible = File.Exists(this.browserPaths[0]);
			this.chromeToolStripMenuItem.Visible = File.Exists(this.browserPaths[1]);
			this.sleipnirToolStripMenuItem.Visible = File.Exists(this.browserPaths[2]);
			this.firefoxToolStripMenuItem.Visible = File.Exists(this.browserPaths[3]);
			this.operaToolStripMenuItem.Visible = File.Exists(this.browserPaths[4]);
			this.safariToolStripMenuItem.Visible = File.Exists(this.browserPaths[5]);
			this.lunascapeToolStripMenuItem.Visible = File.Exists(this.browserPaths[6]);

			// Exactly one item is checked when BrowserIndex is 0 to 6; any other stored value
			// leaves all unchecked.
			int index = Settings.Default.BrowserIndex;
			this.internetExplorerToolStripMenuItem.Checked = (index == 0);
			this.chromeToolStripMenuItem.Checked = (index == 1);
			this.sleipnirToolStripMenuItem.Checked = (index == 2);
			this.firefoxToolStripMenuItem.Checked = (index == 3);
			this.operaToolStripMenuItem.Checked = (index == 4);
			this.safariToolStripMenuItem.Checked = (index == 5);
			this.lunascapeToolStripMenuItem.Checked = (index == 6);
		}

		private void バルーンウィンドウの既読増減のリセットToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (lockFlag) return;
			this.unRead = false;
		}

		private void ブラウザToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Shared by every browser item: all the other items are unchecked, then the clicked
			// one is toggled, giving radio-button behaviour.
			ToolStripMenuItem button = (ToolStripMenuItem)sender;
			{
				if (!this.internetExplorerToolStripMenuItem.Equals(button))
				{
					this.internetExplorerToolStripMenuItem.Checked = false;
				}
				if (!this.chromeToolStripMenuItem.Equals(button))
				{
					this.chromeToolStripMenuItem.Checked = false;
				}
				if (!this.sleipnirToolStripMenuItem.Equals(button))
				{
					this.sleipnirToolStripMenuItem.Checked = false;
				}
				if (!this.firefoxToolStripMenuItem.Equals(button))
				{
					this.firefoxToolStripMenuItem.Checked = false;
				}
				if (!this.operaToolStripMenuItem.Equals(button))
				{
					this.operaToolStripMenuItem.Checked = false;
				}
				if (!this.safariToolStripMenuItem.Equals(button))
				{
					this.safariToolStripMenuItem.Checked = false;
				}
				if (!this.lunascapeToolStripMenuItem.Equals(button))
				{
					this.lunascapeToolStripMenuItem.Checked = false;
				}
			}
			// Toggling the item that is already checked leaves none checked; BrowserIndex then
			// keeps its old value, since CheckedChanged writes only on a check.
			button.Checked = !button.Checked;
		}

		private void ブラウザToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			ToolStripMenuItem button = (ToolStripMenuItem)sender;
			// Only the newly checked item writes BrowserIndex; unchecks raised by the Click
			// handler are ignored.
			if (button.Checked)
			{
				if (this.internetExplorerToolStripMenuItem.Equals(button))
				{
					Settings.Default.BrowserIndex = 0;
				}
				if (this.chromeToolStripMenuItem.Equals(button))
				{
					Settings.Default.BrowserIndex = 1;
				}
				if (this.sleipnirToolStripMenuItem.Equals(button))
				{
					Settings.Default.BrowserIndex = 2;
				}
				if (this.firefoxToolStripMenuItem.Equals(button))
				{
					Settings.Default.BrowserIndex = 3;
				}
				if (this.operaToolStripMenuItem.Equals(button))
				{
					Settings.Default.BrowserIndex = 4;
				}
				if (this.safariToolStripMenuItem.Equals(button))
				{
					Settings.Default.BrowserIndex = 5;
				}
				if (this.lunascapeToolStripMenuItem.Equals(button))
				{
					Settings.Default.BrowserIndex = 6;
				}
			}
		}

		private void サムネイル画像を表示するToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Toggles the item and persists the new state in one chained assignment, then applies
			// it to the grid.
			Settings.Default.ShowImage = this.サムネイル画像を表示するToolStripMenuItem.Checked = !this.サムネイル画像を表示するToolStripMenuItem.Checked;
			this.ShowImageVisibleChanged(Settings.Default.ShowImage);
			// The size handler is called by hand so the layout is recalculated for the changed
			// thumbnail visibility.
			this.dataGridView1_SizeChanged(sender, e);
		}

		private void 出品終了分を取得するToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// From Unchecked both sub-options turn on; from Checked or Indeterminate both turn
			// off. E.g. one of two on (Indeterminate) followed by a click gives both off.
			if (this.出品終了分を取得するToolStripMenuItem.CheckState == CheckState.Unchecked)
				this.落札者ありToolStripMenuItem.Checked = Settings.Default.ViewWinner = this.落札者なしToolStripMenuItem.Checked = Settings.Default.ViewClosed = true;
			else
				this.落札者ありToolStripMenuItem.Checked = Settings.Default.ViewWinner = this.落札者なしToolStripMenuItem.Checked = Settings.Default.ViewClosed = false;

			// Setting Checked also sets CheckState, which resolves any Indeterminate state because
			// both sub-items now agree.
			this.出品終了分を取得するToolStripMenuItem.Checked = this.落札者ありToolStripMenuItem.Checked;
		}

		private void 落札者ありToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Settings.Default.ViewWinner = this.落札者ありToolStripMenuItem.Checked = !this.落札者ありToolStripMenuItem.Checked;
			CheckStateChanged();
		}

		private void 落札者なしToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Settings.Default.ViewClosed = this.落札者なしToolStripMenuItem.Checked = !this.落札者なしToolStripMenuItem.Checked;
			CheckStateChanged();
		}

		private void CheckStateChanged()
		{
			// Both on gives Checked, both off gives Unchecked, one of each gives Indeterminate.
			if (this.落札者ありToolStripMenuItem.Checked && this.落札者なしToolStripMenuItem.Checked)
				this.出品終了分を取得するToolStripMenuItem.CheckState = CheckState.Checked;
			else if (!this.落札者ありToolStripMenuItem.Checked && !this.落札者なしToolStripMenuItem.Checked)
				this.出品終了分を取得するToolStripMenuItem.CheckState = CheckState.Unchecked;
			else
				this.出品終了分を取得するToolStripMenuItem.CheckState = CheckState.Indeterminate;
		}

		private void スクリーンセーバー復帰時に未読を再表示するToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Settings.Default.ScreenSaver = this.スクリーンセーバー復帰時に未読を再表示するToolStripMenuItem.Checked = !this.スクリーンセーバー復帰時に未読を再表示するToolStripMenuItem.Checked;
		}

		private void 最小化したときにタスクバーに表示しないToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Settings.Default.ShowInTaskbar = this.最小化したときにタスクバーに表示しないToolStripMenuItem.Checked = !this.最小化したときにタスクバーに表示しないToolStripMenuItem.Checked;
		}

		private void 設定ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Every settings entry opens Form2 and sets trial_flag to 2 on OK, after which the
			// trial_flag == 1 checks above no longer grant graph access.
			sForm = new Form2(this);
			if (sForm.ShowDialog() == DialogResult.OK)
			{
				this.trial_flag = 2;
			}
		}

		private void 設定ToolStripMenuItem_DoubleClick(object sender, EventArgs e)
		{
			sForm = new Form2(this);
			if (sForm.ShowDialog() == DialogResult.OK)
			{
				this.trial_flag = 2;
			}
		}

		private void 一般ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The second argument picks the page Form2 opens on: 0, 1, 2, 3 and 4 are passed by
			// the handlers below.
			sForm = new Form2(this, 0);
			if (sForm.ShowDialog() == DialogResult.OK)
			{
				this.trial_flag = 2;
			}
		}

		private void バルーンウィンドウToolStripMenuItem_Click(object sender, EventArgs e)
		{
			sForm = new Form2(this, 1);
			if (sForm.ShowDialog() == DialogResult.OK)
			{
				this.trial_flag = 2;
			}
		}

		private void サウンドToolStripMenuItem_Click(object sender, EventArgs e)
		{
			sForm = new Form2(this, 2);
			if (sForm.ShowDialog() == DialogResult.OK)
			{
				this.trial_flag = 2;
			}
		}

		private void 登録ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			sForm = new Form2(this, 2);
			if (sForm.ShowDialog() == DialogResult.OK)
			{
				this.trial_flag = 2;
			}
		}

		private void 項目ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			sForm = new Form2(this, 3);
			if (sForm.ShowDialog() == DialogResult.OK)
			{
				this.trial_flag = 2;
			}
		}

		private void ライセンス認証ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			sForm = new Form2(this, 4);
			if (sForm.ShowDialog() == DialogResult.OK)
			{
				this.trial_flag = 2;
			}
		}

		/// <summary>
		/// ライセンス認証の結果 (LicenseClass.Certificate()[0]) を設定します。Form2 の OK で呼ばれます。
		/// </summary>
		internal void SetLicenseLevel(int level)
		{
			// A value of 1 or more unlocks the graph item and the full row menu on columns other
			// than title and bidder.
			this.license_level = level;
		}

		#endregion Events

		#region Private Method
		/// <summary>
		/// plotdata.csv バックアップ (2)
		/// </summary>
		private void RegularBackups()
		{
			// Held for the whole backup so grid menus and mouse handlers stay inactive until every
			// early return and the final line clear it.
			this.lockFlag = true;

			// The queue is first written next to the live file with a .tmp extension, so a failed
			// write leaves the live file untouched.
			string tempFile = Path.ChangeExtension(this.filePath, ".tmp");

			if (File.Exists(tempFile))
			{
				try
				{
					File.Delete(tempFile);
				}
				catch
				{
					// The balloon and early return happen only when CheckStatus() is true;
					// otherwise the method goes on to the next step.
					if (this.monitorStatus.CheckStatus())
					{
						string msg = string.Format(@"""plotdata.csv"" のバックアップに失敗しました。({0:HH:mm})", Utilities.NtpDateTime.Now);
						ShowBalloonTip(msg, true);
						this.lockFlag = false;
						return;
					}
				}
			}

			// The pending time is stored under the current login user before saving, so idDict is
			// written with it.
			if (!this.tmpTime.Equals(DateTime.MinValue)) this.idDict[this.loginUser] = this.tmpTime;
			// SaveQueueList signals failure with a negative return value. Zero or more counts as
			// success. A failure always stops here, so the live file is kept.
			if (QueueClass.SaveQueueList(tempFile, this.queueList, this.idDict) < 0)
			{
				if (this.monitorStatus.CheckStatus())
				{
					string msg = string.Format(@"""plotdata.csv"" のバックアップに失敗しました。({0:HH:mm})", Utilities.NtpDateTime.Now);
					ShowBalloonTip(msg, true);
				}
				this.lockFlag = false;
				return;
			}

			try
			{
				// The live file is deleted only after the temporary copy has been written
				// successfully.
				File.Delete(this.filePath);
			}
			catch
			{
				if (this.monitorStatus.CheckStatus())
				{
					string msg = string.Format(@"""plotdata.csv"" のバックアップに失敗しました。({0:HH:mm})", Utilities.NtpDateTime.Now);
					ShowBalloonTip(msg, true);
					this.lockFlag = false;
					return;
				}
			}

			try
			{
				// Moving the temporary file into place completes the replace; File.Move needs the
				// target gone, hence the delete before it.
				File.Move(tempFile, this.filePath);
			}
			catch
			{
				if (this.monitorStatus.CheckStatus())
				{
					string msg = string.Format(@"""plotdata.csv"" のバックアップに失敗しました。({0:HH:mm})", Utilities.NtpDateTime.Now);
					ShowBalloonTip(msg, true);
					this.lockFlag = false;
					return;
				}
			}

			// Success is reported only while CheckStatus() is true.
			if (this.monitorStatus.CheckStatus())
			{
				string msg = string.Format(@"""plotdata.csv"" のバックアップに成功しました。({0:HH:mm})", Utilities.NtpDateTime.Now);
				ShowBalloonTip(msg, false);
			}

			this.lockFlag = false;
		}

		/// <summary>
		/// plotdata.csv バックアップ (1)
		/// </summary>
		/// <returns></returns>
		public bool Backups()
		{
			this.lockFlag = true;
			DialogResult dr = DialogResult.None;

			// With no existing file there is nothing to back up and the method returns true
			// without asking.
			if (File.Exists(this.filePath) && !Backups(this.filePath))
			{
				dr = MessageBox.Show(this, "ファイル [plotdata.csv] のバックアップに失敗しました。　　　　\n\n" + "無視を選択すると上書きをします。\n",
									 "ヤフオク!出品監視アプリ", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Hand);
				// Retry starts over from the top, raising lockFlag again.
				if (dr == DialogResult.Retry)
					return Backups();
			}
			this.lockFlag = false;

			// Only Abort returns false; Ignore and a successful backup both return true.
			if (dr == DialogResult.Abort)
				return false;
			else
				return true;
		}
		private bool Backups(string src)
		{
			try
			{
				string srcPath = Path.GetDirectoryName(src);
				string srcFileNameNoext = Path.GetFileNameWithoutExtension(src);
				string srcExt = Path.GetExtension(src);

				// The backup name is the file name, then "_B", then twelve digits of two-digit
				// year, month, day, hour, minute and second, then the original extension, in the
				// same folder.
				string to = Path.Combine(srcPath, String.Format("{0}_B{1:yyMMddHHmmss}{2}", srcFileNameNoext, Utilities.NtpDateTime.Now, srcExt));
				// The source is moved, not copied, so afterwards no file is left at src.
				File.Move(src, to);

				// The renamed file goes to the Recycle Bin instead of staying in the folder;
				// errors here are caught below and reported as false.
				FileSystem.DeleteFile(to, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);

				return true;
			}
			catch (Exception)
			{
				// Any failure of the name building, move or recycle returns false, which Backups()
				// turns into the Abort/Retry/Ignore prompt.
				return false;
			}
		}



		public int Serialize()
		{
			this.lockFlag = true;
			// Same pending-time update as RegularBackups, so both write paths record the login
			// user's time.
			if (!this.tmpTime.Equals(DateTime.MinValue)) this.idDict[this.loginUser] = this.tmpTime;
			// Unlike RegularBackups, this writes straight to the live file with no temporary copy.
			int ret = QueueClass.SaveQueueList(this.filePath, this.queueList, this.idDict);
			if (ret < 0)
			{
				if (MessageBox.Show(this, "ファイル [plotdata.csv] の保存に失敗しました。　　　　　　　　\n\n" + "再試行しますか？\n",
									"ヤフオク!出品監視アプリ", MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand) == DialogResult.Retry)
				{
					// Each Retry saves again by recursion and returns that attempt's result;
					// Cancel returns the negative value.
					return this.Serialize();
				}
			}
			this.lockFlag = false;
			return ret;
		}
		public int Deserialize()
		{
			this.lockFlag = true;
			// A null result means the file could not be read, and the current lists are kept
			// unchanged.
			object[] ary = QueueClass.GetQueueList(this.filePath);
			if (ary != null)
			{
				this.queueList = (ArrayList)ary[0];
				this.queueCount = (int)ary[3];
				// dataList and tmpList are set to the same ArrayList instance, so a change through
				// one shows through the other.
				this.dataList = this.tmpList = (ArrayList)ary[1];
				this.idDict = (Dictionary<string, DateTime>)ary[2];
				// Called only after all four parts are assigned, so it sees the newly loaded data.
				this.GetDateTime();
			}
			this.lockFlag = false;

			// Returns the stored queue count on success, or -1 when nothing was loaded.
			if (ary != null)
				return this.queueCount;
			return -1;
		}

		private void Form1_KeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl+Alt+C resets stored settings after a Yes/No prompt whose default button is No.
			if (e.Control && e.Alt && e.KeyCode == Keys.C)
			{
				string msgCap = "設定のクリア".PadRight(Program.MsgPad);
				string msgMsg = @"保存されている設定をクリアし、初期値[デフォルト]に戻します。" + "\n宜しいですか？";

				if (MessageBox.Show(this, msgMsg, msgCap, MessageBoxButtons.YesNo,
									MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				{
					// The UI is cleared and the session logged out before Settings.Default.Reset,
					// then Trial is set to true and the settings are saved.
					this.exComboBox1.Items.Clear();
					this.exComboBox1.Text = this.textBox2.Text = string.Empty;
					this.Logout();
					this.Initialize();
					Settings.Default.Reset();
					Settings.Default.Trial = true;
					Settings.Default.Save();
				}
			}
			// Ctrl+Alt+L shows an information box with product name, version, Debug or Release
			// build per debug_flag, and the terms of use.
			if (e.Control && e.Alt && e.KeyCode == Keys.L)
			{
				string msgCap = "著作権および免責事項".PadRight(Program.MsgPad);
				string msgMsg = "\u300c" + Application.ProductName + "\u300d" + "  - Version " + Application.ProductVersion;
				msgMsg += debug_flag ? " (Debug)" : " (Release)";
				msgMsg += Environment.NewLine;
				msgMsg += " - Yahoo! Auction Sale Monitor Application - " + Environment.NewLine;
				msgMsg += @"---------------------------------------------------------------------------" + Environment.NewLine;
				msgMsg += "・このアプリの著作権は、作者である 'sample.dev' が保有しています。" + Environment.NewLine;
				msgMsg += "・このアプリを使用したことによって生じたすべての障害・損害・不具合等に関して、作者は一切の責任を負いません。      "
						  + Environment.NewLine;
				msgMsg += Environment.NewLine;
				MessageBox.Show(this, msgMsg, msgCap, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
		#endregion Private Method
	}
}
