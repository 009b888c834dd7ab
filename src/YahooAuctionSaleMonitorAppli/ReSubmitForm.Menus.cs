/*
 * Holds the re-submission form's context-menu handlers for its combo boxes and its embedded
 * WebBrowser, its checks on items before they join a combo box list, a batch re-submission entry
 * point, and disposal. Each menu handler finds its target by walking from the clicked item to the
 * owning ContextMenuStrip and then to SourceControl, the control the menu was opened on. CheckItem
 * runs general checks (length, duplicates, count) and hands ShipItem objects to CheckShipItem,
 * which reads the form's radio buttons, check box and combo boxes. ReSubmit downloads a page,
 * loads it into the shared dict field, sets the closing fields, then previews and submits.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace YahooAuctionSaleMonitorAppli
{
    /// <summary>
    /// 再出品フォーム
    /// </summary>
    public partial class ReSubmitForm
        : Form
    {
        /// <summary>
        /// "コピー"操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void コピーToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // This cast chain sits outside the try block, so a failed cast is not passed to
            // ShowError.
            Utilities.ExComboBox comboBox = (Utilities.ExComboBox)((ContextMenuStrip)((ToolStripDropDownItem)sender).Owner).SourceControl;
            try
            {
                // Only the highlighted part of the combo text is copied; Clipboard.SetText throws
                // on an empty string, so an empty selection ends up in the catch.
                Clipboard.SetText(comboBox.SelectedText);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        /// <summary>
        /// "貼り付け"操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 貼り付けToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Utilities.ExComboBox comboBox = (Utilities.ExComboBox)((ContextMenuStrip)((ToolStripDropDownItem)sender).Owner).SourceControl;
            try
            {
                string str = Clipboard.GetText();
                int p = comboBox.SelectionStart;
                // The clipboard text is inserted at the caret and any selection stays in place;
                // for example, Text "abcd" with SelectionStart 2 and clipboard "XY" gives
                // "abXYcd".
                comboBox.Text = comboBox.Text.Insert(p, str);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        /// <summary>
        /// ITEMのチェック
        /// </summary>
        /// <param name="obj">チェックアイテム</param>
        /// <returns>OK/NG</returns>
        private bool CheckItem(Utilities.ExComboBox exComboBox, object obj, bool modify)
        {
            string name = obj.ToString();
            // The length limit is 30 units as counted by GetTextLength, while the message reports
            // it as 15 full-width characters.
            int nlen = GetTextLength(name);
            int MAX_TEXT_LEN = 15;

            if (nlen > MAX_TEXT_LEN * 2)
            {
                string msg = string.Format("文字数が上限(全角{0:#,0}文字)を超えています。", MAX_TEXT_LEN).PadRight(Program.MsgPad);
                ShowError(msg, MessageBoxIcon.Warning);
                return false;
            }

            // The type test is exact, so only objects whose runtime type is ShipItem get the
            // shipping checks.
            if (obj.GetType().Equals(typeof(ShipItem)))
            {
                ShipItem item = (ShipItem)obj;
                if (!CheckShipItem(item))
                {
                    return false;
                }
            }

            // Duplicate detection depends on how obj's Equals compares with the items already in
            // the list.
            if (exComboBox.Items.Contains(obj))
            {
                string msg = string.Format("『{0}』は、既に登録されています。", obj).PadRight(Program.MsgPad);
                ShowError(msg, MessageBoxIcon.Warning);
                return false;
            }

            // The cap of 10 applies only to additions: with 10 items, modify false is rejected and
            // modify true passes.
            if ((exComboBox.Items.Count >= 10) && (!modify))
            {
                string msg = string.Format("登録出来る最大数は、10種類迄です。", obj).PadRight(Program.MsgPad);
                ShowError(msg, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// ITEMのチェック
        /// </summary>
        /// <param name="item">チェックアイテム</param>
        /// <returns>OK/NG</returns>
        private bool CheckShipItem(ShipItem item)
        {
            if (!string.IsNullOrEmpty(item.URL))
            {
                // 全国送料あり
                if (item.Price >= 0)
                {
                    string msg = "全国一律送料(税込)と料金表ページURLの両方を設定する事はできません。".PadRight(Program.MsgPad);
                    ShowError(msg, MessageBoxIcon.Warning);
                    return false;
                }

                // The pattern is anchored only at the start, so nothing after the scheme, the
                // "://" and one more character is checked.
                if (!System.Text.RegularExpressions.Regex.Match(item.URL, @"^[h|H][t|T][t|T][p|P](s|S)?://.+?").Success)
                {
                    string msg = "料金表ページURLの値が不正です。".PadRight(Program.MsgPad);
                    ShowError(msg, MessageBoxIcon.Warning);
                    return false;
                }
            }

            // 『はこBOON』追加はエラーとする
            if (item.Equals("はこBOON"))
            {
                string msg = "「はこBOON」休止中の為、登録できません。".PadRight(Program.MsgPad);
                ShowError(msg, MessageBoxIcon.Warning);
                return false;
            }

            // 各値のチェック
            if (radioButton18.Checked
                && (item.Equals("ヤフネコ!パック (宅急便)")
                    || item.Equals("ゆうパック (お手軽版)")
                    || item.Equals("はこBOON")))
            {
                if (exComboBox9.SelectedIndex > 0 && exComboBox10.SelectedIndex > 0)
                {
                    // pass
                }
                else
                {
                    var msg = "「縦、横、高さの合計」及び「重量」を指定して下さい。".PadRight(Program.MsgPad);
                    ShowError(msg, MessageBoxIcon.Warning);
                    return false;
                }
            }
            else if (item.Equals("はこBOON mini"))
            {
                // Both -1 (nothing selected) and 0 fail this check.
                if (exComboBox13.SelectedIndex <= 0)
                {
                    var msg = "「発送元店舗」を指定して下さい。".PadRight(Program.MsgPad);
                    ShowError(msg, MessageBoxIcon.Warning);
                    return false;
                }
            }
            else if (!(
                item.Equals("ヤフネコ!パック (ネコポス)")
                || item.Equals("ゆうパケット (お手軽版)")
                || item.Equals("ヤフネコ!パック (宅急便ｺﾝﾊﾟｸﾄ)"))
               )
            {
                // Items outside every named group need a flat fee, but only while radioButton18 is
                // both enabled and checked; the three excluded items skip this check.
                if (radioButton18.Enabled && radioButton18.Checked)
                {
                    if (item.Price < 0)
                    {
                        var msg = "出品時に送料を設定する場合、全国一律送料に金額を入力してください。".PadRight(Program.MsgPad);
                        ShowError(msg, MessageBoxIcon.Warning);
                        return false;
                    }
                }
            }

            if (checkBox18.Enabled)
            {
                if (item.LongFlag)
                {
                    // Any one regional amount of 0 or more is enough; for example, Hokkaido 500
                    // with Okinawa and Isolated both -1 passes.
                    if (item.Hokkaido < 0 && item.Okinawa < 0 && item.Isolated < 0)
                    {
                        string msg = "別料金を設定する場合は、北海道、沖縄、離島の何れかに金額を入力してください。".PadRight(Program.MsgPad);
                        ShowError(msg, MessageBoxIcon.Warning);
                        return false;
                    }
                }
            }
            return true;
        }

        private void contextMenuStrip2_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                // These two entries are hidden each time the menu opens, while their Enabled state
                // is still set below.
                便利メモToolStripMenuItem.Visible = toolStripSeparator3.Visible = false;

                WebBrowser webBrowser = (WebBrowser)((ContextMenuStrip)sender).SourceControl;
                string script = "document.selection.createRange().text";
                // The selection is read by running script through eval in the hosted page; any
                // failure, such as a missing document, cancels the opening so the menu does not
                // show.
                object selText = webBrowser.Document.InvokeScript("eval", new object[] { script });
                bool sel = selText != null && !string.IsNullOrEmpty(selText.ToString());

                // Copy and the memo entry are enabled only when the selection is non-empty.
                コピーToolStripMenuItem2.Enabled = 便利メモToolStripMenuItem.Enabled = sel;
            }
            catch
            {
                e.Cancel = true;
            }
        }

        private void コピーToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            try
            {
                WebBrowser webBrowser = (WebBrowser)((ContextMenuStrip)((ToolStripDropDownItem)sender).Owner).SourceControl;
                string script = "document.selection.createRange().text", text;
                object selText = webBrowser.Document.InvokeScript("eval", new object[] { script });
                // A null script result is copied as an empty string; errors in this handler play
                // the Hand system sound instead of showing a dialog.
                text = selText == null ? string.Empty : selText.ToString();
                Clipboard.SetText(text);
            }
            catch
            {
                System.Media.SystemSounds.Hand.Play();
            }
        }

        private void すべて選択ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                WebBrowser webBrowser = (WebBrowser)((ContextMenuStrip)((ToolStripDropDownItem)sender).Owner).SourceControl;
                // The page's own SelectAll command selects the whole document, and failures again
                // only play a sound.
                string script = "document.execCommand('SelectAll')";
                webBrowser.Document.InvokeScript("eval", new object[] { script });
            }
            catch
            {
                System.Media.SystemSounds.Hand.Play();
            }
        }

        /// <summary>
        /// [便利メモ]メニュー押下時処理
        /// </summary>
        /// <param name="sender">発行コントロールのオブジェクト</param>
        /// <param name="e">引数</param>
        private void 便利メモToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                WebBrowser webBrowser = (WebBrowser)((ContextMenuStrip)((ToolStripDropDownItem)sender).Owner).SourceControl;
                string script = "document.selection.createRange().text";
                object selText = webBrowser.Document.InvokeScript("eval", new object[] { script });
                string text = selText == null ? string.Empty : selText.ToString();

                // File.Exists resolves this relative name against the process's current directory.
                var exepath = "便利メモ.exe";
                if (!File.Exists(exepath))
                {
                    var msg = string.Format("「{0}」が存在しません。", exepath);
                    ShowError(msg, MessageBoxIcon.Asterisk);
                    return;
                }
                var psi = new ProcessStartInfo() 
                {
                    FileName = exepath,
                    Arguments = text
                };
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        /// <summary>
        /// 再出品を行う/一括再出品
        /// </summary>
        /// <param name="url"></param>
        /// <param name="day"></param>
        /// <param name="hour"></param>
        /// <returns></returns>
        public bool ReSubmit(string url, int day, int hour)
        {
            try
            {
                // The downloaded text goes to GetDictionary, and the closing fields are written
                // into dict only after that call.
                var result = exWebClient.DownloadText(url);
                GetDictionary(result);

                var dt = DateTime.Now.AddDays(day);
                // Each real key and its tmp counterpart get the same value; the date is now plus
                // day days, so day 3 from the 28th of a 30-day month gives the 1st of the next
                // month.
                dict["ClosingYMD"] = dict["tmpClosingYMD"] = string.Format("{0:yyyy-MM-dd}", dt);
                dict["ClosingDate"] = dict["tmpClosingDate"] = day.ToString();
                dict["ClosingTime"] = dict["tmpClosingTime"] = hour.ToString();
                // The markdown ratio is forced to "0" for every re-submission made through this
                // overload.
                dict["markdown_ratio"] = "0";

                var preview = Preview();
                // The result comes from Preview and the one-argument ReSubmit overload.
                return ReSubmit(preview);
            }
            catch (Exception)
            {
                // Any exception in the download, parsing, preview or submission becomes false, and
                // no message is shown.
                return false;
            }
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only when disposing is true, and the base Form always
            // disposes afterwards.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
