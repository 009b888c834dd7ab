/*
 * Provides the menu and timer handlers of the main form for draft-based listing, billing statement
 * export and relisting. A manual or timer-driven draft dialog (Form4) opens only when
 * license_level is at least 2 or trial_flag is 1, and the draftForm field lets the timer skip
 * opening while the user's own dialog is visible. The billing handler downloads monthly statement
 * CSV pages into a chosen folder and can merge them into one file without duplicate rows. Every
 * network call goes through the shared exWebClient session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace YahooAuctionSaleMonitorAppli
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// 下書きから新規出品
        /// </summary>
        private void 下書きから新規出品ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.license_level >= 2 || this.trial_flag == 1)
                {
                    using (Form4 form = new Form4(this.exWebClient, this.loginUser, false))
                    {
                        // Storing the dialog lets timer6_Tick see it; after the using block the
                        // field still points at the disposed form, which the IsDisposed check in
                        // the timer covers.
                        this.draftForm = form;
                        // The menu passes false as the third constructor argument, where the timer
                        // passes true.
                        form.ShowDialog();
                    }
                }
                else
                {
                    MessageBox.Show(this, "「下書きから新規出品」機能をご使用になるには、\nライセンス(Level:3)が必要です。",
                                    "ヤフオク!出品監視アプリ",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "ヤフオク!出品監視アプリ", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void timer6_Tick(object sender, EventArgs e)
        {
            try
            {
                if (this.license_level >= 2 || this.trial_flag == 1)
                {
                    // Nothing opens unless Form4.CheckTimer returns true for the time from
                    // Utilities.NtpDateTime.
                    if (Form4.CheckTimer(Utilities.NtpDateTime.Now))
                    {
                        // draftForm is null until the menu has opened a dialog once; the
                        // timer-opened dialog is never stored here.
                        if (this.draftForm == null || this.draftForm.IsDisposed || !this.draftForm.Visible)
                        {
                            using (Form4 form = new Form4(this.exWebClient, this.loginUser, true))
                            {
                                form.ShowDialog();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "ヤフオク!出品監視アプリ", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void 落札システム利用明細を出力するToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                const string title = "ヤフオク!出品管理アプリ  - 明細のダウンロード";

                // The same encoding reads the downloaded pages and writes the merged file.
                Encoding enc = Encoding.GetEncoding("Shift-JIS");

                folderBrowserDialog1.Description = "・明細をダウンロード、またはマージするフォルダを選択して下さい。\n　(指定フォルダのファイルを上書きします。)";
                // Reuses the last chosen folder only if it still exists; otherwise browsing starts
                // in the application folder.
                string folder = folderBrowserDialog1.SelectedPath;
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    folderBrowserDialog1.SelectedPath = Application.StartupPath;
                }
                if (folderBrowserDialog1.ShowDialog() != DialogResult.OK) { return; }

                folder = folderBrowserDialog1.SelectedPath;
                // One Yes covers all matching files (break); a No on the first match cancels the
                // whole command.
                foreach (string file in System.IO.Directory.GetFiles(folder, "*.csv"))
                {
                    if (Regex.Match(file, @"[\\/]meisai_\d+_\d{6}.csv$").Success || Regex.Match(file, @"[\\/]marge_\d{8}.csv$").Success)
                    {
                        if (MessageBox.Show(this, "・指定フォルダのファイルを上書きします。　　\n\n → 処理を続行しますか？", title, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                        {
                            break;
                        }
                        return;
                    }
                }

                // CSVダウンロード
                if (MessageBox.Show(this, "・過去5年分の明細をダウンロードしますか？　　\n(少し時間が掛かります。終了時に結果を通知します。)", title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // 利用明細ページURL
                    var url0 = "https://auctions.yahoo.co.jp/billing/c/details";
                    // A missing heading on the statements page means the session is not logged in;
                    // if the user declines clearing, the download still runs.
                    if (!Regex.Match(this.exWebClient.DownloadText(url0), "<h1.*?>利用明細</h1>").Success &&
                        MessageBox.Show(this, "・明細をダウンロードする為に、再度ログインする必要があります。　　\n\n → ログイン情報をクリアしますか？", title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        loginData.CheckCookies(string.Empty);
                        MessageBox.Show(this, "・ログイン情報をクリアしました。\n\n → 「ログイン」の後、再度実行して下さい。　　", title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    // ヤフオク利用明細をダウンロード

                    DateTime dt = DateTime.Today;
                    // Holds the previous page's text so that a page identical to it ends paging
                    // for that month.
                    string expectString = string.Empty;
                    int sCount = 0;
                    int eCount = 0;

                    // 12 * 6 = 72 iterations, from the current month back to the month 71 months
                    // earlier.
                    for (int ym = 0; ym < 12 * 6; ym++)
                    {
                        // Up to nine pages per month; paging stops at an empty file, a repeat of
                        // the previous page, or content not starting with the 利用日 header, such as
                        // an HTML page.
                        for (int p = 1; p < 10; p++)
                        {
                            try
                            {
                                var url = string.Format("https://auctions.yahoo.co.jp/billing/c/details/orderDownload_csv?selDate={0:yyyyMM}&page={1}", dt, p);
                                var saveFilePath = Path.Combine(folder, $@"meisai_{p}_{dt:yyyyMM}.csv");
                                this.exWebClient.DownloadFile(url, saveFilePath);
                                // Counts every saved file, including the final empty or repeated
                                // page that stops paging.
                                sCount++;

                                var value = File.ReadAllText(saveFilePath, enc);
                                if (string.IsNullOrEmpty(value)) { break; }
                                if (string.Equals(value, expectString)) { break; }
                                if (!Regex.Match(value, @"^利用日,").Success) { break; }
                                expectString = value;
                            }
                            catch (Exception)
                            {
                                // A failed page is counted and the next page is still tried, so a
                                // failing month attempts all nine pages.
                                eCount++;
                            }
                        }
                        // AddMonths clamps the day, e.g. the 31st becomes the 30th, but only
                        // yyyyMM is used.
                        dt = dt.AddMonths(-1);
                    }

                    MessageBox.Show(this, $"・ダウンロードが完了しました。　　\n\n・成功:{sCount:#,0} / 失敗:{eCount:#,0}", title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    MessageBox.Show(this, "・確定していない明細(当月分)が含まれています。　　", title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                if (MessageBox.Show(this, "・ダウンロードしたファイルをマージしますか？　　", title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // When No is chosen, empty and HTML files are skipped but left in place.
                    bool clear = MessageBox.Show(this, "・サイズがゼロのファイルを削除しますか？　　", title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;

                    string[] names = System.IO.Directory.GetFiles(folder, "*.csv");
                    // Sorting is by full path, so names group by page number first, e.g.
                    // meisai_2_* after every meisai_1_*; walking backwards visits page 9 down to
                    // page 1, newest month first within each page.
                    Array.Sort(names);
                    var ary = new List<string>();
                    int dcount = 0;
                    for (int i = names.Length - 1; i >= 0; i--)
                    {
                        string name = names[i];
                        if (Regex.Match(name, @"[\\/]meisai_\d+_\d{6}.csv$").Success)
                        {
                            // A file is discarded when it is empty or its first line is an HTML
                            // doctype, i.e. an error page saved in place of CSV.
                            var del = new FileInfo(name).Length == 0;
                            if (!del)
                            {
                                var lines = System.IO.File.ReadAllLines(name, enc);
                                if (!(del = Regex.Match(lines[0], @"^<!DOCTYPE HTML PUBLIC.+?>", RegexOptions.IgnoreCase).Success))
                                {
                                    // Only the first kept file supplies the header row; later
                                    // files start at n = 1, so their headers are dropped.
                                    if (lines.Length != 0 && ary.Count == 0)
                                    {
                                        ary.Add(lines[0]);  // add header row
                                    }
                                    for (int n = 1; n < lines.Length; n++)
                                    {
                                        // Contains scans the whole list, so identical rows from
                                        // repeated pages or overlapping files appear once, at the
                                        // cost of time growing with the square of the row count.
                                        if (!ary.Contains(lines[n]))
                                        {
                                            ary.Add(lines[n]);
                                        }
                                    }
                                    // Kept files skip the deletion step below.
                                    continue;
                                }
                            }

                            if (clear && del)
                            {
                                System.IO.File.Delete(name);
                                dcount++;
                            }
                        }
                    }

                    // The name carries today's date, so a second merge on the same day overwrites
                    // it; it never matches the meisai pattern, so it is not merged into itself.
                    string fn = Path.Combine(folder, $@"marge_{DateTime.Now:yyyyMMdd}.csv");
                    System.IO.File.WriteAllLines(fn, ary.ToArray(), enc);
                    MessageBox.Show(this, $"・「{Path.GetFileName(fn)}」を出力しました。　　\n\n・{dcount:#,0} ファイルを削除しました。",
                                                            title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

            }
            catch (Exception ex)
            {
                var caption = this.Text.PadRight(Program.MsgPad);
                MessageBox.Show(this, ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 出品中の商品ページをデバッグ用に保存
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            try
            {
                // Pages are written into a Debug folder beside the executable, created on first
                // use.
                var folder = System.IO.Path.Combine(Application.StartupPath, "Debug");
                if (!Directory.Exists(folder)) { Directory.CreateDirectory(folder); }
                // A separate client is built from the shared exWebClient for these downloads.
                using (Utilities.ExWebClient client = new Utilities.ExWebClient(this.exWebClient))
                {
                    foreach (string[] item in this.GetSellingList(false))
                    {
                        try
                        {
                            // Index 9 of each row from GetSellingList(false) is used as the item
                            // page URL.
                            var url = item[9];
                            // The file name is the last URL segment, e.g. .../auction/x123 gives
                            // x123.html, so a later save of the same item overwrites the earlier
                            // one.
                            var name = Regex.Match(url, @".+/(?<name>.+?)$").Groups["name"].Value;
                            var path = Path.Combine(folder, $@"{name}.html");
                            var text = client.DownloadText(url);
                            // The inner catch lets one failed page leave the rest unaffected;
                            // errors outside the loop end the command without a message.
                            System.IO.File.WriteAllText(path, text);
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 落札者なしで終了したオークションを再出品
        /// </summary>
        private void 無料アカウントの再出品ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "終了した全てのオークションの再出品を行います。\r\n宜しいですか？", "ヤフオク!出品監視アプリ", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            using (Utilities.ExWebClient client = new Utilities.ExWebClient())
            {
                var url = "https://auctions.yahoo.co.jp/closeduser/jp/show/mystatus?select=closed&hasWinner=0";
                // The shared exWebClient is handed to SetCookie before the closed-auction list is
                // requested.
                client.SetCookie(this.exWebClient);

                // Takes the rows between the SORT DATA HEAD AND LISTING markers after the first
                // </tr>, skipping the header row; if the markers are missing the value is empty
                // and nothing is relisted.
                var table = Regex.Match(client.DownloadText(url), "<!--\nSORT DATA HEAD AND LISTING\n-->(?:.|\n)+?</tr>(?<table>(?:.|\n)+?)<!--\n/SORT DATA HEAD AND LISTING\n-->").Groups["table"].Value;
                foreach (Match row in Regex.Matches(table, "<tr.*?>(?<tr>(?:.|\n)+?)</tr>"))
                {
                    var tr = row.Groups["tr"].Value;
                    // Empty when the row has no resubmit link; the empty URL is still passed to
                    // ReSubmit.
                    var resubmitUrl = Regex.Match(tr, "href=\"(?<url>.+?/resubmit\\?aID=.+?)\"").Groups["url"].Value;
                    // Duration is fixed at 3 days; the end hour defaults to 21 unless the row
                    // shows a time like 日 22時10分, which gives 22.
                    int days = 3;
                    int hour = 21;
                    int parsedHour;
                    if (int.TryParse(Regex.Match(tr, "<.+?>(?<month>\\d+)月(?<day>\\d+)日 (?<hour>\\d+)時(?<min>\\d+)分<.+?>").Groups["hour"].Value, out parsedHour))
                    {
                        hour = parsedHour;
                    }
                    // A new ReSubmitForm with no ItemData is created and disposed for each row.
                    using (ReSubmitForm form = new ReSubmitForm(this.exWebClient, (ItemData)null))
                    {
                        form.ReSubmit(resubmitUrl, days, hour);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit Dispose, not from the finalizer path.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
