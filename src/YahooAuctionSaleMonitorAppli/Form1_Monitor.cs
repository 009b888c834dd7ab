/*
 * Watches a seller's running auctions from the main form. A timer picks the listings that end
 * soon, a background worker refetches each one and updates its grid row, records ended auctions,
 * queues relists and sends a trade message for sold items. Relisting runs on two workers: worker1
 * fetches relist data for one chosen row and opens a relist form, and worker2 drains
 * reSubmitPending one item at a time, chained from its own completion handler. Other handlers
 * cancel selected auctions on a throwaway worker, fill in saved passwords, and export the grid as
 * CSV. tmpList, endList and reSubmitPending are shared between worker threads and the UI thread,
 * and endList and reSubmitPending are taken under lock when changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;


namespace YahooAuctionSaleMonitorAppli {
    public partial class Form1 : Form {

        /// <summary>
        /// エラー用テキスト生成
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        string ErrorText(Exception ex) {
            // The block starts with the time from Utilities.NtpDateTime.Now and a dashed rule, and
            // puts one field on each line; string.Format turns a null Source, TargetSite or
            // InnerException into an empty value.
            string dt = Utilities.NtpDateTime.Now.ToString() + "------------------\n";
            dt += string.Format("Message:{0}\n", ex.Message);
            dt += string.Format("Source:{0}\n", ex.Source);
            dt += string.Format("StackTrace:{0}\n", ex.StackTrace);
            dt += string.Format("TargetSite:{0}\n", ex.TargetSite);
            dt += string.Format("InnerException:{0}\n", ex.InnerException);
            // Each entry in ex.Data adds a "key : value" line. An empty Data adds none, so the
            // block goes straight to the closing rule and the blank line.
            foreach(DictionaryEntry item in ex.Data){
                dt += string.Format("{0} : {1}\n", item.Key, item.Value);
            }
            dt += "---------------------------\n\n";
            return dt;
        }


        /// <summary>
        /// 自動アクセスタイマー
        /// </summary>
        private void timer5_Tick(object sender, EventArgs e) {
            // The timer stays stopped while the tick runs so a long scan cannot overlap the next
            // tick. It is restarted at the end only while exitFlag is not -1.
            this.timer5.Stop();
            if (this.lockFlag || this.suspendFlag) {
                //1.0.2.0 ロックフラグ待機 2.2.4 一時停止中
                this.timer5.Interval = 60000;       //少し待つ
            } else if (this.backgroundWorker2.IsBusy) {
                //1.0.2.0 バックグラウンド動作中は再設定まで待つ
                this.timer5.Interval = 5000;
            } else if (this.exitFlag != -1) {
                //::::::::::::::::::::::::::::::::
                //出品者情報アクセス開始
                DateTime basedt = Utilities.NtpDateTime.Now;
                // Only auctions ending within this window of now are refetched. For example, at
                // 12:00 an auction ending 12:20 is 20 minutes away and qualifies, while one ending
                // 13:00 qualifies only when alpha_flag widens the window to 3 hours.
                TimeSpan rdt = new TimeSpan(0,30,0);
                if (this.alpha_flag) {
                    //2.0.1.2
                    rdt = new TimeSpan(3, 0, 0);
                }
                // The list holds only auction URLs, and it is the argument that
                // backgroundWorker2_DoWork reads as e.Argument.
                ArrayList urls = new ArrayList();
                foreach (DataClass data in this.tmpList) {
                    //終了リストになく、通知開始より後に終了し、終了までの時間が範囲内のもの
                    if (this.endList.Contains(data) == false
                        && data.EndDate > this.notifyTime && data.EndDate - basedt < rdt) {
                        urls.Add(data.URL);       //オークションURL
                    }
                }
                //取引ナビ自動発行
                //2.0.1.5 - 5 ここで一回クリアするように変更
                if (urls.Count > 0) {
                    // The counters and queue are reset just before each run. The earlier IsBusy
                    // branch guarantees the worker is idle here, so RunWorkerAsync will not be
                    // called on a busy worker.
                    queueCount = 0;
                    sound_priority = int.MaxValue;
                    prot_max = this.GetMaxValue(Properties.Settings.Default.SaveDays);
                    queue.Clear();
                    this.backgroundWorker2.RunWorkerAsync(urls);
                }
                //出品者情報アクセス終了
                //::::::::::::::::::::::::::::::::
                //2.0.1.8 - 1 : リクエストの多さによって変更
                int val = urls.Count * 2500;
                if (val < 60000) val = 60000;
                if (val > 180000) val = 180000;
                this.timer5.Interval = val;
                
            }
            // The lock and busy branches only change Interval, and this shared restart applies it.
            // With exitFlag at -1 the timer stays stopped for good.
            if (this.exitFlag != -1) {
                this.timer5.Start();
            }
        }

        #region バックグラウンドワーカー

        /// <summary>
        /// BackgroundProcessHandler-DoWork
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker2_DoWork(object sender, DoWorkEventArgs e) {
            // This runs on the worker thread, and urls is the list built in timer5_Tick.
            BackgroundWorker bg = sender as BackgroundWorker;
            ArrayList urls = e.Argument as ArrayList;

            this.nowTime = Utilities.NtpDateTime.Now;
            // The pass works on a shallow clone, so tmpList keeps its old entries until the whole
            // pass finishes. The DataClass objects themselves are shared between both lists.
            this.nowList = this.tmpList.Clone() as ArrayList;
            
            // アクセス
            foreach (string _auctionUrl in urls) {
                // readData is the earlier record matched through GetDataAtRead and may be null.
                // refreshData comes from GetDataAtRefresh and may also be null, so both are null-checked
                // before use.
                DataClass data = GetDataClass(_auctionUrl, -1);
                DataClass readData = GetDataAtRead(data);
                DataClass refreshData = GetDataAtRefresh(data);

                // When the fresh fetch shows no bidder but the earlier record had one, the bidder
                // and the bidder URL are carried over together.
                if (readData != null && !string.IsNullOrEmpty(readData.Bidder)
                    && string.IsNullOrEmpty(data.Bidder)) {
                    data.Bidder = readData.Bidder;
                    data.BidderURL = readData.BidderURL;
                }

                // A remaining-time text containing 終了 means the auction has ended. The branch then
                // splits into sold, and unsold but already ended per refreshData.
                if (data.RemainTime.IndexOf("終了") != -1) {
                    // オークション終了
                    if (!string.IsNullOrEmpty(data.Bidder)) {
                        // 入札者あり
                        lock (this.endList) if (!this.endList.Contains(data)) this.endList.Add(data);

                        //終了時の通知用設定
                        this.SetBalloonTextWinner(data, readData);

                        // For a sold auction, 両方 and あり queue a relist. For an unsold one, 両方 and
                        // なし do. So あり and なし each mean one outcome only, as the tooltip text set
                        // in dataGridView1_CellValueChanged says.
                        if (data.ReSubmit == "両方" || data.ReSubmit == "あり") {
                            // The Contains check keeps an auction from being queued twice if it
                            // ends up here again before it is popped.
                            lock (this.reSubmitPending) if (!this.reSubmitPending.Contains(data)) this.reSubmitPending.Push(data);
                        }

                        //取引ナビ
                        this.SendNavi(data);
                    } else if (refreshData != null && refreshData.RemainTime.IndexOf("終了") != -1) {
                        // オークション終了
                        lock (this.endList) if (!this.endList.Contains(data)) this.endList.Add(data);

                        //終了時の通知用設定
                        this.SetBalloonTextClosed(data, readData);

                        // An unsold auction counts as ended only when both the fresh data and
                        // refreshData say 終了. If refreshData is null, the auction is neither added
                        // to endList nor queued.
                        lock (this.reSubmitPending) if ((data.ReSubmit == "両方" || data.ReSubmit == "なし") && !this.reSubmitPending.Contains(data)) {
                            this.reSubmitPending.Push(data);
                        }
                    }
                } else {
                    //オークション継続
                    this.SetBalloonTextSelling(data, readData);
                }

                // The old record is swapped for the fresh one (same AuctionID, so also when readData
                // is null, as without history).
                this.nowList.Remove(data);
                // Remove followed by Add also moves the entry to the end of nowList.
                this.nowList.Add(data);

                //1.0.3
                bg.ReportProgress(0, new DataClass[] { data, readData });

                // Cancellation is checked after ReportProgress, so the item just processed has
                // already been sent to the grid.
                if (bg.CancellationPending) break;
            }
            // A cancelled pass leaves tmpList as it was. Changes already made to endList and
            // reSubmitPending during that pass still stay.
            if (bg.CancellationPending == false) {
                //1.0.5a キャンセルされたら更新しない
                this.tmpList = this.nowList;
            }

            e.Result = urls;
            // Setting e.Cancel makes the completion handler see Cancelled and skip PostProc.
            e.Cancel = bg.CancellationPending;
        }

        /// <summary>
        /// BackgroundPocessHandler-ProgressChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker2_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            try {
                // UserState is the two-element array from ReportProgress, and its second element
                // may be null. Any exception from the cast or from RowUpdate is discarded, so
                // later progress reports still reach the grid.
                DataClass[] datas = (DataClass[])e.UserState;
                this.RowUpdate(datas[0], datas[1]);
            } catch {
            }
        }


        /// <summary>
        /// BackgroundProcessHandler-RunWorkerCompleted
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker2_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // チェック
            if (e.Error != null) {
                // After a worker error the auto-access timer is switched off, so polling stops.
                this.timer5.Enabled = false;
            } else if (!e.Cancelled) {
                // PostProc and re-enabling button4 happen only after a pass that was neither
                // faulted nor cancelled.
                this.PostProc(true);
                this.button4.Enabled = true;
            }

            //自分の１件処理終了後
            lock (this.reSubmitPending) if (this.worker2.IsBusy == false && this.reSubmitPending.Count > 0) {
                // The true flag marks this as an automatic relist, so items already in reSubmitTried
                // are skipped.
                this.worker2.RunWorkerAsync(new object[] { this.reSubmitPending.Pop(), true });
            }
        }

        //2.2.6
        /// <summary>
        /// 表にオークション１件分の情報を出す
        /// </summary>
        /// <param name="data1">最新データ</param>
        /// <param name="data2">古いデータ</param>
        private void RowUpdate(DataClass data1, DataClass data2){
            // Rows are matched by comparing the text of cell 1 with AuctionID. Only the first
            // matching row is updated, and nothing changes when no row matches.
            foreach(DataGridViewRow row in this.dataGridView1.Rows){
                string aid = row.Cells[1].Value.ToString();
                if(data1.AuctionID.Equals(aid)){
                    //1.0.6 表の最後が古いだったのバグ修正
                    //最新のアクセス数、古いアクセス数との差分
                    row.Cells[3].Value = data1.NowPrice;                                            //.1.0.5b 現在価格追加
                    row.Cells[4].Value = data1.Bids;                                                //↑
                    row.Cells[5].Value = data1.Bidder;                                              //↑
                    row.Cells[6].Value = data1.Access;                                              //↑
                    // The difference columns show growth since the earlier record; for example,
                    // Access 120 against an earlier 100 shows 20. With no earlier record they show
                    // 0.
                    row.Cells[7].Value = data2 == null ? 0 : data1.Access - data2.Access;           //↑
                    row.Cells[8].Value = data1.Watchlist;                                           //↑
                    row.Cells[9].Value = data2 == null ? 0 : data1.Watchlist - data2.Watchlist;     //↑
                    row.Cells[10].Value = data1.Mail;                                               //↑
                    row.Cells[11].Value = data2 == null ? 0 : data1.Mail - data2.Mail;              //↑
                    row.Cells[12].Value = data1.Question;                                           //↑
                    row.Cells[13].Value = data1.Negotiation;                                        //↑
                    row.Cells[14].Value = data1.RemainTime;                                         //↑
                    row.Cells[14].ToolTipText = data1.GetDateText();                                //1.0.7
                    row.Cells[15].Value = data1.ReSubmit;

                    //ダミーデータを更新
                    //2.2.3 DataGridViewRowのタグにしてた
                    row.Cells[16].Value = data1;                                                    //2.2.3
                    // This needs the whole text to equal 終了, while DoWork only looks for 終了 inside
                    // it. Ended rows turn blue without a bidder and red with one.
                    if(data1.RemainTime.Equals("終了")){
                        //2.2.5.1
                        foreach (DataGridViewCell cell in row.Cells) {
                            if (string.IsNullOrEmpty(data1.Bidder)) {
                                cell.Style.BackColor = paleBlue;    //落札者なし
                            } else {
                                cell.Style.BackColor = paleRed;     //落札者あり
                            }
                        }
                    }else{
                        //2.2.5.1
                        foreach (DataGridViewCell cell in row.Cells) {
                            // A remaining-time text that contains 分 turns the row green; any other
                            // text resets it to white, clearing an earlier colour.
                            if (data1.RemainTime.IndexOf("分") != -1) {
                                cell.Style.BackColor = paleGreen;   //あと１時間以内
                            } else {
                                cell.Style.BackColor = Color.White;
                            }
                        }
                    }
                    return;
                }
            }
        }

        #endregion

        #region ログインユーザー選択

        //ログイン中と別のユーザーを選んだら表をクリアする
        private void exComboBox1_SelectedIndexChanged(object sender, EventArgs e) {
            // Index -1 means nothing is selected, and the handler ignores it.
            if (this.exComboBox1.SelectedIndex == -1) return;
            // Picking a user other than loginUser, ignoring case, empties the grid and clears the
            // sort arrow so a stale sort mark is not shown on the empty table.
            if (!this.exComboBox1.Text.Equals(this.loginUser, StringComparison.CurrentCultureIgnoreCase)) {
                this.dataGridView1.Rows.Clear();
                if (this.dataGridView1.SortedColumn != null) {
                    this.dataGridView1.SortedColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
                }
            }
        }

        //登録済みのユーザーならパスワードを入れる
        private void exComboBox1_TextChanged(object sender, EventArgs e) {
            // When the typed text matches a saved entry, the ID and password are filled in and
            // focus moves to button1. Otherwise the password box is cleared.
            int index = this.exComboBox1.Items.IndexOf(this.exComboBox1.Text);
            if (index != -1) {
                Utilities.UserData user = (Utilities.UserData)this.exComboBox1.Items[index];
                this.exComboBox1.Text = user.ID;
                this.textBox2.Text = user.Pass;
                this.button1.Focus();
                return;
            }
            this.textBox2.Text = string.Empty;
        }

        #endregion

        #region 再出品系

        #region 再出品NoText
        private void 再出品するToolStripMenuItem_Click(object sender, EventArgs e) {
            // Without a network connection, nothing is started.
            if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()) {
                MessageBox.Show(this, "現在インターネットに接続されていません。接続を確認してください。　　　　　　\n", "ヤフオク!出品監視アプリ", MessageBoxButtons.OK, MessageBoxIcon.Warning); return;
            }
            // worker1 serves one relist at a time, and starting it while busy would throw, so the
            // user is told to retry later.
            if (this.worker1.IsBusy == true) {
                MessageBox.Show(this, "自動再出品中です。暫く時間をおいて再実行してください。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\n", "ヤフオク!出品監視アプリ", MessageBoxButtons.OK, MessageBoxIcon.Warning); return;
            }
            try {
                // With no selected row, SelectedRows[0] throws, and the catch below shows the
                // message.
                DataClass data = this.dataGridView1.SelectedRows[0].Cells["Column_Dummy"].Value as DataClass;
                // The flag false marks a manual relist, so worker1_DoWork does not skip items that
                // were already tried automatically.
                this.worker1.RunWorkerAsync(new object[] { data, false });

                this.exForm = new Utilities.ExForm("ヤフオク!出品監視アプリ - 再出品");
                this.exForm.label.Text = "再出品情報の取得中･･･。";
                this.exForm.progressBar.Style = ProgressBarStyle.Marquee;
                this.exForm.button.Enabled = false;
                // The marquee dialog is modal and blocks here; the finally block of
                // worker1_RunWorkerCompleted closes it unless it shows an error.
                this.exForm.ShowDialog(this);
            } catch (Exception ex) {
                System.Windows.Forms.MessageBox.Show(this, ex.Message, "ヤフオク!出品監視アプリ  - 再出品".PadRight(Program.MsgPad), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }
        #endregion

        #region 一括設定
        private void すべてに設定するToolStripMenuItem_Click(object sender, EventArgs e) {
            // Nothing happens unless at least one row is selected.
            if (this.dataGridView1.SelectedRows.Count <= 0) return;
            // EndEdit commits any open cell edit first, so the bulk value is not overwritten by
            // it.
            this.dataGridView1.EndEdit();
            ComboForm form = new ComboForm();
            if (form.ShowDialog(this) == DialogResult.Cancel) return;
            string str = form.Value;
            // With exactly one row selected the chosen value goes to every row; with several
            // selected, only those rows get it.
            if (this.dataGridView1.SelectedRows.Count == 1) {
                foreach (DataGridViewRow row in this.dataGridView1.Rows) {
                    row.Cells["Column_ReSubmit"].Value = str;
                }
            } else {
                foreach (DataGridViewRow row in this.dataGridView1.SelectedRows) {
                    row.Cells["Column_ReSubmit"].Value = str;
                }
            }
        }
        #endregion

        #region 再出品ドロップダウン入力動作

        //再出品リストをクリックした場合にデータを変更する
        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
            // RowIndex must be 0 or more, which leaves out the header row, and only the
            // Column_ReSubmit column is handled.
            if (e.RowIndex >= 0 && e.ColumnIndex == this.dataGridView1.Columns["Column_ReSubmit"].Index) {
                DataGridViewRow row = this.dataGridView1.Rows[e.RowIndex];
                DataClass data = row.Cells["Column_Dummy"].Value as DataClass;

                string str = row.Cells["Column_ReSubmit"].Value.ToString();
                //ダミーに入れる
                if (data != null) data.ReSubmit = str;

                //1.0.2.8
                if (str == "あり" || str == "なし") {
                    // The tooltip spells out the one-sided choices, for example あり becomes
                    // 落札者ありの場合のみ; 両方 and other values are shown as they are.
                    str = string.Format("落札者{0}の場合のみ", str);
                }
                row.Cells["Column_ReSubmit"].ToolTipText = str;
            }
        }
        #endregion

        /// <summary>出品クラス作成用</summary>
        ItemData GetItemData(DataClass data) {
            // The relist type follows the bidder: 0 when Bidder is empty, 1 when it is set.
            int type = string.IsNullOrEmpty(data.Bidder) ? 0 : 1;   //0:落札者なし 1:落札者あり
            string regstr = "http(s)?://page(?<page>.*?).auctions.yahoo.co.jp/jp/auction/(?<id>.+?)";
            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(data.URL, regstr);
            ItemData item = new ItemData(type) { ID = data.AuctionID, Title = data.Title, Date = data.EndDate, Price = data.NowPrice };
            // The page group holds whatever lies between "page" and ".auctions" in the host; for a
            // plain "page." host it is empty. If the URL does not match, Page and Edit are both
            // empty strings.
            item.Page = item.Edit = match.Groups["page"].Value;
            item.Oid = string.Empty;
            
            item.Nr = "1";

            return item;
        }

        //取得
        private void worker1_DoWork(object sender, DoWorkEventArgs e) {
            object[] objs = e.Argument as object[];
            DataClass data = objs[0] as DataClass;
            // The second element is optional and defaults to false, which means a manual request.
            bool add = objs.Length > 1 ? (bool)objs[1] : false;        //add = true：自動再出品後trueにして実行する
            if (data == null) return;
            if (add == true && this.reSubmitTried.Contains(data)) {
                // 自動再出品したものは除外
                return;
            }

            ItemData item = this.GetItemData(data);
            // A failed fetch throws with item.Tag as the message. The worker then ends with
            // e.Error, which the completion handler passes to exForm.SetError.
            if (item.GetReSubmitHtml(this.exWebClient) == false) {
                throw new Exception(item.Tag.ToString());
            }
            // The result has only two elements, so the completion handler always reads add as
            // false. An early return leaves e.Result null, and the handler then only closes the
            // dialog.
            e.Result = new object[] { data, item };
        }

        //出品
        private void worker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            try {
                if (e.Error != null) {
                    if (this.exForm != null && this.exForm.IsDisposed == false) this.exForm.SetError(e.Error);
                } else if (e.Result != null) {
                    object[] objs = (object[])e.Result;
                    DataClass data = (DataClass)objs[0];
                    ItemData item = (ItemData)objs[1];
                    bool add = objs.Length > 2 ? (bool)objs[2] : false;
                    if (this.exForm != null && this.exForm.IsDisposed == false) this.exForm.Visible = false;
                    // The inner assignment sets TopMost to true and yields true, so the comparison
                    // yields false. The form is raised above other windows and then stops being
                    // topmost before Activate.
                    this.TopMost = (this.TopMost = true) != true;
                    this.Activate();
                    ReSubmitForm form = new ReSubmitForm(this.exWebClient, item, add);
                    // An item is recorded in resubmitList only when the relist form returns OK,
                    // which it does only after a successful relist.
                    if (form.ShowDialog() == DialogResult.OK) {
                        //再出品したら記録
                        this.resubmitList.Add(data);
                    }
                }
            } catch (Exception ex) {
                System.Windows.Forms.MessageBox.Show(this, ex.Message, "ヤフオク!出品監視アプリ  - 再出品".PadRight(Program.MsgPad), MessageBoxButtons.OK, MessageBoxIcon.Error);
            } finally {
                // The progress dialog is closed, hidden too (Mono keeps a hidden modal dialog running),
                // unless it already shows 閉じる, which leaves an error view open for the user.
                if (this.exForm != null && this.exForm.IsDisposed == false && this.exForm.button.Text.Equals("閉じる") == false) this.exForm.Close();
            }
        }
        #endregion

        #region 再出品２
        //自動再出品
        //終了したアイテムを自動再出品する。
        private void worker2_DoWork(object sender, DoWorkEventArgs e) {
            // Same argument layout as worker1_DoWork: the DataClass, then an optional flag that is
            // true for automatic runs.
            object[] objs = e.Argument as object[];
            DataClass data = objs[0] as DataClass;
            bool add = objs.Length > 1 ? (bool)objs[1] : false;
            if (data == null) return;
            // reSubmitTried records every item attempted, pass or fail, so the same item is not
            // relisted twice automatically.
            if (add == true && this.reSubmitTried.Contains(data)) return;

            ItemData item = this.GetItemData(data);
            Utilities.ExhibitClass ec = new Utilities.ExhibitClass(this.exWebClient);
            // The relist is sent by ExhibitClass from the DataClass. The ItemData built above is
            // only passed on in the result.
            bool check = ec.ReSubmit(data);

            this.reSubmitTried.Push(data); //1.0.5.3

            // After a successful relist the item leaves endList, so endList no longer marks it as
            // finished.
            if (check) {
                //成功したら終了リストから除外
                lock (this.endList) this.endList.Remove(data);
            }
            e.Result = new object[] { data, item, check };
            System.Threading.Thread.Sleep(100);
        }

        //出品
        private void worker2_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            try {
                if (e.Error != null) {
                    if (this.exForm != null && this.exForm.IsDisposed == false) this.exForm.SetError(e.Error);
                } else if (e.Result != null) {
                    object[] objs = (object[])e.Result;
                    DataClass data = (DataClass)objs[0];
                    ItemData item = (ItemData)objs[1];
                    // check is the third result element, true when ExhibitClass.ReSubmit
                    // succeeded.
                    bool check = (objs.Length > 2) ? (bool)objs[2] : false;
                    // A tray notice for each automatic relist is shown only when the setting is on
                    // and monitorStatus allows it. The Info icon means success, Warning failure.
                    if (Properties.Settings.Default.BalloonReSubmit) {
                        // The message names the auction title and says 成功 or 失敗, following check.
                        string str = string.Format("「{0}」の自動再出品に{1}しました。", data.Title, check ? "成功" : "失敗");
                        //2.2.1
                        ToolTipIcon type = check ? ToolTipIcon.Info : ToolTipIcon.Warning;
                        if (this.monitorStatus.CheckStatus()) {
                            this.ShowBalloonTip(str, type);
                        }
                    }
                }
                //１件処理終了後
                lock (this.reSubmitPending) if (this.reSubmitPending.Count > 0) {
                    // Each completion starts the next pending item, so queued relists run one
                    // after another until reSubmitPending is empty. This also continues after a
                    // faulted run, since this step sits outside the error branch.
                    this.worker2.RunWorkerAsync(new object[] { this.reSubmitPending.Pop(), true });
                }
            } catch (Exception ex) {
                System.Windows.Forms.MessageBox.Show(this, ex.Message, "ヤフオク!出品監視アプリ  - 再出品".PadRight(Program.MsgPad), MessageBoxButtons.OK, MessageBoxIcon.Error);
            } finally {
                // Unlike in worker1_RunWorkerCompleted, the dialog is closed only while it is
                // visible.
                if (this.exForm != null && this.exForm.IsDisposed == false && this.exForm.Visible == true && this.exForm.button.Text.Equals("閉じる") == false) this.exForm.Close();
            }
        }


        //特定アイテムの出品
        //仕入れリストで使う

        private bool ReSubmit(ItemData item) {
            // The form is built but not shown, and its ReSubmit result is returned directly.
            ReSubmitForm form = new ReSubmitForm(this.exWebClient, true);
            return form.ReSubmit(item);
        }
        #endregion

        #region 取り消し
        //取り消し（即終了）
        private void 取り消しするToolStripMenuItem_Click(object sender, EventArgs e) {
            // Rows whose Column_Dummy cell holds no DataClass add null entries to the list.
            List<DataClass> items = new List<DataClass>();
            foreach (DataGridViewRow row in this.dataGridView1.SelectedRows) {
                DataClass data = row.Cells["Column_Dummy"].Value as DataClass;
                items.Add(data);
            }
            if (items.Count == 0) return;
            // The prompt shows the count with thousands separators and goes on only on Yes.
            if (MessageBox.Show(this, string.Format("{0:#,0} 件のオークションを取り消し(早期終了)しますか？　　", items.Count),
                "ヤフオク!出品監視アプリ", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;

            foreach (DataGridViewRow row in this.dataGridView1.SelectedRows) {
                // Setting 無効 runs dataGridView1_CellValueChanged, which copies the value into each
                // DataClass. Since only 両方, あり and なし queue relists, the cancelled auctions are
                // not relisted.
                row.Cells["Column_ReSubmit"].Value = "無効";
            }

            // A new worker is made for each request and kept only through its handlers, so several
            // cancel batches can run at once.
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.DoWork += new DoWorkEventHandler(Worker3_DoWork);
            bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker3_RunWorkerCompleted);
            bgw.RunWorkerAsync(items);
        }

        private void Worker3_DoWork(object sender, DoWorkEventArgs e) {
            // The counters are [0] unknown, [1] has bidders, [2] failed and [3] succeeded, the
            // same order the result message reads them in.
            int[] count = new int[4];

            List<DataClass> datas = e.Argument as List<DataClass>;
            using (Utilities.ExWebClient wc = new Utilities.ExWebClient()) {
                // The private client copies the session cookies from this.Client, so the pages
                // load as the logged-in user.
                wc.SetCookie(this.Client);
                foreach (DataClass data in datas) {
                    string uriText = "https://page.auctions.yahoo.co.jp/jp/show/closeauction?aID=" + data.AuctionID;   //早期終了ページ
                    if (string.IsNullOrEmpty(uriText)) {   //取得できなかった
                        count[0]++;
                    } else {
                        // GetCancelURL returns empty when the page lacks the no-bidder notice, so
                        // such auctions are counted as having bidders.
                        string uriTextEx = this.GetCancelURL(wc, uriText);   // 取り消しページ
                        if (string.IsNullOrEmpty(uriTextEx)) {
                            count[1]++;
                        } else if(string.IsNullOrEmpty(this.CancelAuction(wc, uriTextEx))) {
                            // An empty reply from CancelAuction means the confirmation text was
                            // missing after the post.
                            count[2]++;
                        } else {
                            count[3]++;
                        }
                    }
                }
            }
            e.Result = count;
        }

        private void Worker3_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            string msg = string.Empty;
            if (e.Error != null) {
                msg = e.Error.Message;
            } else {
                int[] count = e.Result as int[];

                // The message lists the counts in the order success, failed, has bidders, unknown,
                // read from index 3 down to 0.
                msg = string.Format("成功：{0:#,0} / 失敗：{1:#,0} / 入札者あり：{2:#,0} / 不明：{3:#,0}", count[3], count[2], count[1], count[0]);
            }
            MessageBox.Show(this, msg, "ヤフオク!出品監視アプリ", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        //ページから早期終了ページのURLを取得
        string GetCloseURL(Utilities.ExWebClient client, string url) {
            string doc = client.DownloadText(url);
            // The href of the first link whose text is オークションの早期終了 is returned. A failed match
            // gives an empty string.
            return System.Text.RegularExpressions.Regex.Match(doc, @"<a.*?href=""(?<url>.*?)"".*?>オークションの早期終了</a>").Groups["url"].Value;
        }
        string GetCancelURL(Utilities.ExWebClient client, string url) {
            string doc = client.DownloadText(url);
            // 早期終了か判定
            if (!System.Text.RegularExpressions.Regex.Match(doc, @"入札者がいないオークション（入札を取り消した場合を含む）は").Success)
                return string.Empty;

            return System.Text.RegularExpressions.Regex.Match(doc, @"<a.*?href=""(?<url>.*?)"".*?>オークションの取り消し</a>").Groups["url"].Value;
        }

        //取り消し
        string CancelAuction(Utilities.ExWebClient client, string url) {
            string doc = client.DownloadText(url);
            // Only the first form that has an action before method="post" is used. If none
            // matches, the form body is empty and no fields are collected.
            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(doc, @"<form.*?action=""(?<url>.*?)"".*?method=""post"">(?<form>(?:.|\n)+?)</form>");
            // Hidden inputs are read only when name comes before a non-empty value, so inputs with
            // empty values are not posted.
            System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(match.Groups["form"].Value, @"<input type=""hidden"" name=""(?<name>[^""]+)"" value=""(?<value>[^""]+)"".*?>");
            System.Collections.Specialized.NameValueCollection ec = new System.Collections.Specialized.NameValueCollection();
            foreach (System.Text.RegularExpressions.Match m in matches) {
                ec.Add(m.Groups["name"].Value, m.Groups["value"].Value);
            }
            byte[] bytes = client.UploadValues(match.Groups["url"].Value, "post", ec);
            // The response bytes are decoded as UTF-8 before checking for the confirmation
            // sentence.
            doc = System.Text.Encoding.UTF8.GetString(bytes);

            //入札を取り消した場合と同一判定
            if (!System.Text.RegularExpressions.Regex.Match(doc, @"オークションは終了しましたが、落札者はいません。").Success) {
                return string.Empty;
            }
            return doc;
        }
        #endregion

        #region 取引ナビ

        //取引ナビを送信する
        private void SendNavi(DataClass data) {
            // Any exception is wrapped in ExException and appended, so a failed message does not
            // stop the background pass that called this.
            try {
                //テンプレファイル～本文取得
                string msg = this.GetNaviMsg(data.Title);
                // Without a matching template nothing is fetched or sent.
                if (string.IsNullOrEmpty(msg)) return;
                using (Utilities.ExWebClient client = new Utilities.ExWebClient()) {
                    client.SetCookie(this.Client);
                    string url = this.GetNaviURL(client, data.URL);
                    if (string.IsNullOrEmpty(url)) return;
                    // own 0 sends only while the page shows no messages of our own, so a repeat
                    // pass does not send a second message. -1 skips the partner count check.
                    this.SendNaviBeta(client, url, msg, 0, -1);
                }
            } catch (Exception ex) {
                Utilities.ExException exception = new Utilities.ExException(ex);
                exception.Append();
            }

        }


        //取引ナビのURL取得
        string GetNaviURL(Utilities.ExWebClient client, string url) {
            string doc = client.DownloadText(url);
            return System.Text.RegularExpressions.Regex.Match(doc, @"<a class=""libBtnBlueL"" href=""(?<url>.*?)"".*?>取引ナビ</a>").Groups["url"].Value;
        }

        //本文ファイル取得
        string GetNaviMsg(string title) {
            // The rule file is Template\NaviList.csv under the startup folder, and both it and the
            // message files are read as Shift_JIS.
            System.Text.Encoding encode = System.Text.Encoding.GetEncoding("Shift_JIS");
            string dir = System.IO.Path.Combine(Application.StartupPath, "Template");
            string file = System.IO.Path.Combine(dir, "NaviList.csv");
            if (System.IO.File.Exists(file) == false) return string.Empty;
            using (Microsoft.VisualBasic.FileIO.TextFieldParser textField = new Microsoft.VisualBasic.FileIO.TextFieldParser(file, encode)) {
                textField.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
                textField.SetDelimiters(",");
                while (textField.EndOfData == false) {
                    string[] parts = textField.ReadFields();
                    //NaviList.csv -> "robot,NaviText.txt"
                    if (parts.Length >= 2 && System.Text.RegularExpressions.Regex.Match(title, parts[0]).Success) {
                        // Rows with an empty file name, or naming a missing file, are skipped and
                        // the scan goes on.
                        if (string.IsNullOrEmpty(parts[1])) continue;

                        //相対パスなら修正
                        string filename = parts[1];
                        if (System.IO.Path.IsPathRooted(filename) == false) {
                            // A relative file name is resolved inside the Template folder.
                            filename = System.IO.Path.Combine(dir, filename);
                        }
                        //ファイルチェック
                        if (System.IO.File.Exists(filename)) {
                            return System.IO.File.ReadAllText(filename, encode);
                        }
                    }
                }
            }
            return string.Empty;
        }





        //(仮)送信
        string SendNaviBeta(Utilities.ExWebClient client, string url, string msg, int own, int partner) {
            string doc = client.DownloadText(url);
            // The hidden fields for the post come from the first div with class decSmtBtn. If
            // there is none, only body is posted.
            System.Text.RegularExpressions.Match dmatch = System.Text.RegularExpressions.Regex.Match(doc, @"<div class=""decSmtBtn"">(?<div>(?:.|\n)+?)</div>");
            // 自分と相手のメッセージ数
            int owncount = System.Text.RegularExpressions.Regex.Matches(doc, @"<dl class=""ptsOwn"".*?>(?:.|\n)+?</dl>").Count;
            // A negative expected count turns its check off. Otherwise a mismatch in our own or
            // the partner's message count returns empty without posting.
            if (own >= 0 && owncount != own) return string.Empty;
            int ptrcount = System.Text.RegularExpressions.Regex.Matches(doc, @"<dl class=""ptsPartner"".*?>(?:.|\n)+?</dl>").Count;
            if (partner >= 0 && ptrcount != partner) return string.Empty;

            // Hidden inputs here are keyed by their id attribute, not by name, and each becomes a
            // form field.
            System.Text.RegularExpressions.MatchCollection dmatches = System.Text.RegularExpressions.Regex.Matches(dmatch.Groups["div"].Value, @"<input type=""hidden"" id=""(?<id>[^""]+)"" value=""(?<value>[^""]+)"".*?>");
            System.Collections.Specialized.NameValueCollection ec = new System.Collections.Specialized.NameValueCollection();
            foreach (System.Text.RegularExpressions.Match m in dmatches) {
                ec.Add(m.Groups["id"].Value, m.Groups["value"].Value);
            }
            // The template text goes in the body field next to the hidden fields.
            ec.Add("body", msg);
            string mUrl = "https://contact.auctions.yahoo.co.jp/message/submit";
            byte[] bytes = client.UploadValues(mUrl, "post", ec);
            doc = System.Text.Encoding.UTF8.GetString(bytes);
            //送信失敗の判定
            if (System.Text.RegularExpressions.Regex.Match(doc, "{\"@attributes\":{\"totalResultsAvailable\":\"0\"").Success) {
                return string.Empty;
            }
            return doc;
        }


        #endregion

        #region エクスポート系

        /// <summary>
        /// オークション出品リストを出力する
        /// </summary>
        private void オークション出品リストを出力するToolStripMenuItem_Click(object sender, EventArgs e) {
            try {
                List<string> lines = new List<string>();
                // The CSV starts with the header from DataClass, then one line for each grid row
                // in display order.
                lines.Add(DataClass.GetHeaderText());
                foreach (DataGridViewRow row in this.dataGridView1.Rows) {
                    DataClass dt = row.Cells["Column_Dummy"].Value as DataClass;
                    // A row without a DataClass makes this throw, and the outer catch shows the
                    // error.
                    string item = dt.GetListText();
                    lines.Add(item);
                }

                string text = string.Join(Environment.NewLine, lines.ToArray());
                try {   //クリップボードに保存
                    // A clipboard failure is ignored so the save dialog is still offered.
                    Clipboard.SetText(text);
                } catch { };


                //2.2.9.2
                string filename = "ヤフオク!出品監視アプリ出品リスト.csv";     //default
                // The file is written as Shift-JIS, and only when the save dialog returns OK.
                Encoding encode = Encoding.GetEncoding("Shift-JIS");
                this.saveFileDialog1.InitialDirectory = Application.StartupPath;
                this.saveFileDialog1.FileName = filename;                                   //出力ファイル
                this.saveFileDialog1.Filter = "CSV (*.csv)|*.csv|All (*.*)|*.*";             //ファイルタイプ
                this.saveFileDialog1.FilterIndex = 1;
                if(this.saveFileDialog1.ShowDialog() == DialogResult.OK){
                    filename = this.saveFileDialog1.FileName;
                    System.IO.File.WriteAllText(filename, text, encode);
                }
            } catch (Exception ex) {
                // Any export error is shown with the form's own caption as the title.
                System.Windows.Forms.MessageBox.Show(this, ex.Message, Text.PadRight(Program.MsgPad), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion
    }
}
