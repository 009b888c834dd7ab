/*
 * Drives the periodic refresh of the user's auction listings. A timer starts backgroundWorker1 at
 * each poll time. The worker fetches the won, closed and selling lists and each item's details,
 * and hands rows back to the grid through progress reports. Each item is compared with two
 * snapshots: tmpList from the last full refresh, which supplies carried-over fields, and dataList
 * from the last read time, which decides new rows and balloon messages. PreProc must run before
 * the worker starts and PostProc after it completes; between them lockFlag blocks another run,
 * while nowTime, nowList, queue and sound_priority collect the run's results. With license level 1
 * or more, time-stamped plots per auction are kept in queueList and written through SaveFile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using System.Net.NetworkInformation;
using Utilities;
using YahooAuctionSaleMonitorAppli.Properties;

using static System.Convert;

namespace YahooAuctionSaleMonitorAppli
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// タイマー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Every time here comes from NtpDateTime, so it compares with nowTime and the stored
            // dates. A gap of more than one minute since the previous tick means the timer did not
            // fire for a while; then, if the next poll is under 2.5 minutes away, UpdateNextPoll
            // is given 2.5 minutes.
            DateTime now = NtpDateTime.Now;
            TimeSpan del = new TimeSpan(0, 1, 0);
            if (now - tickTime > del)
            {
                TimeSpan del2 = new TimeSpan(0, 2, 30);
                if ((nextPoll - now) < del2) { UpdateNextPoll(del2); }
            }

            if (now > nextPoll)
            {
                // UpdateNextPoll is called before any other check, so it runs even when the
                // refresh below is skipped because one is running or no user is logged in.
                UpdateNextPoll();

                // lockFlag is set in PreProc and cleared in RunWorkerCompleted, so a poll that
                // falls during a running refresh is skipped, not queued.
                if (!lockFlag && !string.IsNullOrEmpty(loginUser))
                {
                    // A running backgroundWorker2 is stopped through both the web client's
                    // CancelFlag and CancelAsync; CancelAsync only asks the worker to stop and
                    // does not wait for it.
                    if (backgroundWorker2.IsBusy)
                    {
                        exWebClient.CancelFlag = true;
                        backgroundWorker2.CancelAsync();
                    }

                    //ネットワーク接続状態チェック
                    if (NetworkInterface.GetIsNetworkAvailable() == true)
                    {
                        // PreProc must run on this thread before the worker starts, because it
                        // resets the per-run state the worker fills. The argument false makes
                        // errors show as balloon tips instead of message boxes.
                        PreProc();
                        backgroundWorker1.RunWorkerAsync(false);
                    }
                    else
                    {
                        // While offline, a retry is set 30 seconds ahead with a warning. When
                        // err_cnt is -1, neither happens and the poll time set above stands.
                        if (err_cnt != -1)
                        {
                            UpdateNextPoll(new TimeSpan(0, 0, 30));
                            ShowBalloonTip("ネットワークに接続されていません。", ToolTipIcon.Warning);
                        }
                    }
                }
            }
            // NTP time, as the gap check above compares it with NtpDateTime on the next tick.
            tickTime = now;

            // Called on every tick; its return value is not used here.
            monitorStatus.CheckStatus();
        }

        /// <summary>
        /// comboBox1_SelectedIndexChanged ---------------------------------------
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Maps the list position to the polling interval, from 0 = 2.5 minutes up to 8 = 6
            // hours. With debug_flag, positions 7 and 8 become 1 and 3 minutes. Any other index
            // leaves pollingInterval unchanged.
            switch (comboBox1.SelectedIndex)
            {
                case 0: pollingInterval = new TimeSpan(0, 2, 30); break;    //2.5分
                case 1: pollingInterval = new TimeSpan(0, 5, 0); break;     //5分
                case 2: pollingInterval = new TimeSpan(0, 10, 0); break;    //10分
                case 3: pollingInterval = new TimeSpan(0, 15, 0); break;    //15分
                case 4: pollingInterval = new TimeSpan(0, 30, 0); break;    //30分
                case 5: pollingInterval = new TimeSpan(1, 0, 0); break;     //1時間
                case 6: pollingInterval = new TimeSpan(2, 0, 0); break;     //2時間
                case 7: pollingInterval = new TimeSpan(3, 0, 0); if (debug_flag) { pollingInterval = new TimeSpan(0, 1, 0); } break;     //3時間
                case 8: pollingInterval = new TimeSpan(6, 0, 0); if (debug_flag) { pollingInterval = new TimeSpan(0, 3, 0); } break;     //6時間
            }
            // The choice is written to the bound Interval setting here: Mono's DropDownList raises no
            // TextChanged when the selection changes, so the binding would not write it back.
            comboBox1.DataBindings["Text"].WriteValue();
            // Called after the new interval is stored.
            UpdateNextPoll();
        }

        /// <summary>
        /// checkBox1_CheckedChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // timer1 runs only when auto-update is checked and a user is logged in. timer5 also
            // needs checkBox2, and checkBox2 is usable only while auto-update is on. The tooltip
            // wording depends on the checked state, so it is rebuilt.
            UpdateNextPoll();
            timer1.Enabled = checkBox1.Checked && !string.IsNullOrEmpty(loginUser);
            timer5.Enabled = timer1.Enabled && checkBox2.Checked;
            SetToolTip();
            checkBox2.Enabled = checkBox1.Checked;
        }

        /// <summary>
        /// checkBox2_CheckedChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            // Same rule as in checkBox1_CheckedChanged and RunWorkerCompleted: timer5 never runs
            // while timer1 is off.
            timer5.Enabled = timer1.Enabled && checkBox2.Checked;
        }

        /// <summary>
        /// SetToolTip
        /// </summary>
        private void SetToolTip()
        {
            // Tag keeps the full text, which joins the action wording with toolTipText (the update
            // and read times built in PostProc). Tooltips are set only on enabled controls; the
            // Tag keeps the text either way.
            checkBox1.Tag = (checkBox1.Checked ? "「出品情報の自動更新のオフ」" : "「出品情報の自動更新のオン」") + toolTipText;
            button3.Tag = "「出品情報の手動更新」" + toolTipText;
            if (checkBox1.Enabled) { toolTip1.SetToolTip(checkBox1, checkBox1.Tag.ToString()); }
            if (button3.Enabled) { toolTip1.SetToolTip(button3, button3.Tag.ToString()); }
        }

        /// <summary>
        /// backgroundWorker ***********************************************************************************************
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // exitFlag is 1 for the duration of the refresh on the worker thread.
            exitFlag = 1;

            // The argument chooses message boxes (true) or balloon tips (false) for errors, and
            // the timer passes false. The bool result goes to RunWorkerCompleted through e.Result.
            bool show_error_msgbox = Convert.ToBoolean(e.Argument);
            e.Result = UpdateDataGridView(show_error_msgbox);

            exitFlag = 0;
        }

        /// <summary>
        /// backgroundWorker1_ProgressChanged ------------------------------------
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // UserState is the pair reported by UpdateDataGridView: the fetched item, and the same
            // item at the last read time or null. The row is added here, in the handler, not in
            // the worker.
            DataClass[] data = (DataClass[])e.UserState;
            RowUpdate(data);
        }

        /// <summary>
        /// backgroundWorker1_RunWorkerCompleted ---------------------------------
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A run counts as successful only if the worker threw nothing and UpdateDataGridView
            // returned true. Errors on single items inside the lists do not make it false.
            bool flag = e.Error == null && (bool)e.Result;
            PostProc(flag);

            // RowUpdate scrolls to each row as it is added, so once the rows are in, the view goes
            // back to the top. dataGridView1_SizeChanged is then called directly, as after a
            // resize.
            if (dataGridView1.Rows.Count > 0)
            {
                dataGridView1.FirstDisplayedScrollingRowIndex = 0;
            }
            dataGridView1.PerformLayout();
            dataGridView1_SizeChanged(null, EventArgs.Empty);

            // Cursor and icons return from the updating look that PreProc set.
            Cursor.Current = Cursors.Default;
            Icon = notifyIcon1.Icon = Resources.icon_default;

            // Clearing lockFlag lets the next timer poll start a refresh. SetEnabled re-enables
            // the inputs that PreProc disabled.
            lockFlag = false;
            SetEnabled(true);
            GC.Collect();

            button4.Enabled |= !suspendFlag && flag;
            timer5.Enabled = timer1.Enabled && checkBox2.Checked;
            // button3 and its menu item change back from 中止 to 更新.
            button3.Enabled = 更新ToolStripMenuItem.Enabled = true;
            button3.Text = 更新ToolStripMenuItem.Text = "更新";
        }

        /// <summary>
        /// PreProc
        /// </summary>
        private void PreProc()
        {
            // During a refresh, button3 and the menu item read 中止. SetEnabled leaves button3 out,
            // so it stays usable. suspendFlag starts false each run; once it is set, the worker
            // stops after the current item.
            button3.Text = 更新ToolStripMenuItem.Text = "中止";
            lockFlag = true;
            suspendFlag = false;
            SetEnabled(false);

            Cursor.Current = Cursors.AppStarting;
            Icon = notifyIcon1.Icon = Resources.icon_update;
            if (exComboBox1.Items.Count != 0) { exComboBox1.SelectedIndex = 0; }

            // The grid is rebuilt from scratch each run. The sort glyph is cleared because rows
            // are added in fetch order, not sorted.
            dataGridView1.Rows.Clear();
            if (dataGridView1.SortedColumn != null)
            {
                dataGridView1.SortedColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
            }

            // Once read (unRead false), the baseline moves to the last full refresh, so only later
            // changes are announced and counted.
            if (!unRead && !tmpTime.Equals(DateTime.MinValue))
            {
                // tmpTime stays DateTime.MinValue until a run completes without being stopped, so
                // before that the baseline does not move.
                notifyTime = tmpTime;
                dataList = tmpList;
            }

            // Per-run state: queueCount tracks the largest plot count among queues, and
            // sound_priority starts at int.MaxValue before each item's priority is folded in.
            queueCount = 0;
            sound_priority = int.MaxValue;
            // prot_max = SaveDays × 576 + 1800 (576 plots per day at one per 2.5 minutes, plus
            // 1800). For example, 1 day gives 2376 and 7 days give 5832. nowTime fixes one
            // timestamp for every plot and save of this run.
            prot_max = GetMaxValue(Settings.Default.SaveDays);
            nowTime = NtpDateTime.Now;
            // nowList collects every item fetched in this run and becomes tmpList only if the run
            // is not stopped. queue collects balloon messages for PostProc.
            nowList = new ArrayList();
            queue.Clear();
        }

        /// <summary>
        /// PostProc
        /// </summary>
        /// <param name="result"></param>
        private void PostProc(bool result)
        {
            // err_cnt is reset only on success; a failed run leaves it as it was.
            if (result) { err_cnt = 0; }

            // The plot count is shown on sForm only with license level 1 or more and while that
            // form exists.
            if (license_level >= 1 && sForm != null && !sForm.IsDisposed)
            {
                sForm.label_data.Text = string.Format("( 現在 {0:#,0} プロット分を保持 )", queueCount);
            }

            // The balloon title covers the span from the read baseline (notifyTime) to this run's
            // time, in the form month/day(weekday) hour:minute → hour:minute. Day names follow the
            // current culture.
            balloonText = "ヤフオク!出品監視アプリ " + space2
                + "【" + notifyTime.ToString("MM/dd(ddd) HH:mm") + "→"
                + nowTime.ToString("HH:mm") + "】";

            // The tooltip marks a failed run with (エラー) and a stopped run with (未). The read time
            // is added only after a first full refresh has set tmpTime.
            toolTipText = "\n ・更新：" + nowTime.ToString("yyyy/MM/dd(ddd) HH:mm");
            if (!result) { toolTipText += " (エラー)"; }
            else if (suspendFlag) { toolTipText += " (未)"; }
            if (!tmpTime.Equals(DateTime.MinValue))
            {
                toolTipText += "\n ・既読：" + notifyTime.ToString("yyyy/MM/dd(ddd) HH:mm");
            }
            SetToolTip();

            SetSumValues();

            // Queued messages are split into pages of balloonMax; for example, 7 messages with
            // balloonMax 3 give pages of 3, 3 and 1. Any page sets unRead, so the next PreProc
            // keeps the baseline. mailFlag lets ShowBalloonTip show pending mail first.
            if (Settings.Default.BalloonVisible)
            {
                balloonTipList.Clear();
                balloonTipIndex = 1;
                mailFlag = true;
                if (queue.Count != 0)
                {
                    while (queue.Count > 0)
                    {
                        ArrayList buffer = new ArrayList();
                        for (int i = 0; i < balloonMax; i++)
                        {
                            if (queue.Count > 0)
                            {
                                buffer.Add(queue.Dequeue());
                            }
                        }
                        balloonTipList.Add(buffer);
                    }
                    unRead = true;
                }
                // Pages start showing only when monitorStatus.CheckStatus() is true.
                // ShowBalloonTip shows one page per call and advances balloonTipIndex.
                if (monitorStatus.CheckStatus())
                {
                    balloonFlag1 = true;
                    ShowBalloonTip();
                }
            }

            // A sound plays here only when no balloon pages are pending. It is chosen by the
            // sound_priority gathered during the run.
            if (!Settings.Default.mute && balloonTipList.Count == 0)
            {
                SoundClass.PlaySound(sound_priority);
            }
        }

        /// <summary>
        /// GetDataClass(string url, bool flag)
        /// </summary>
        /// <param name="url">AuctionURL</param>
        /// <param name="flag">show_error_msgbox</param>
        /// <returns></returns>
        private DataClass GetDataClass(string url, bool flag)
        {
            // The bool becomes 0 or 1 for GetAuctionDetails.
            return GetDataClass(url, Convert.ToInt32(flag));
        }
        
        /// <summary>
        /// GetDataClass(string url, int flag)
        /// </summary>
        /// <param name="url">AuctionURL</param>
        /// <param name="flag">show_error_msgbox</param>
        /// <returns></returns>
		private DataClass GetDataClass(string url, int flag)
        {
            // Details are fetched and then matched against the last full refresh (tmpList). The
            // image is reused from that match or downloaded, and ReSubmit, SaveDate and FirstDate
            // are carried over from it.
            DataClass data = GetAuctionDetails(url, flag);
            DataClass tmp = GetDataAtRefresh(data);
            data.Image = GetImage(data.ImageURL, tmp);
            if (tmp != null) { data.ReSubmit = tmp.ReSubmit; }
            if (tmp != null)
            {
                data.SaveDate = tmp.SaveDate;
                data.FirstDate = tmp.FirstDate;
            }
            else if (!tmpTime.Equals(DateTime.MinValue))
            {
                // No match after at least one full refresh means the item appeared since then, so
                // its first date is its start date. On the very first refresh, FirstDate keeps the
                // fetched value.
                data.FirstDate = data.StartDate;
            }
            // A relisting also restarts FirstDate, overriding the carried-over value.
            if (data.IsReExhibition(tmp))
            {
                data.FirstDate = data.StartDate;
            }
            // The bidder is taken only when the bidder list is new or its length changed, and is
            // not empty. Otherwise the values parsed earlier are kept.
            if ((tmp == null && data.Bidders.Count != 0) || (tmp != null && tmp.Bidders.Count != data.Bidders.Count && data.Bidders.Count != 0))
            {
                // The last Bidders entry supplies the bidder: [0] display text, [1] URL, [3]
                // price. The price replaces NowPrice only when the bid count changed since the
                // last refresh. Commas are removed first, and a failed parse stores 0.
                object[] arr = (object[])data.Bidders[data.Bidders.Count - 1];
                data.Bidder = DataClass.GetBidderText(arr[0].ToString());
                data.BidderURL = arr[1].ToString();
                if (tmp != null && tmp.Bids != data.Bids)
                {
                    Int32.TryParse(arr[3].ToString().Replace(",", ""), out data.NowPrice);
                }
                // A new or changed bidder list also folds the winner sound setting into
                // sound_priority.
                sound_priority = DataClass.GetSoundPriority(sound_priority, Settings.Default.si_winner);
            }
            return data;
        }

        /// <summary>
        /// The item as it was at the last read time (dataList), or null.
        /// </summary>
        /// <param name="data">比較元データ</param>
        /// <returns></returns>
        private DataClass GetDataAtRead(DataClass data)
        {
            // Matches through dataList.LastIndexOf, so DataClass equality decides what counts as
            // the same item. If an item occurs more than once, the last match wins.
            int index = dataList.LastIndexOf(data);
            if (index == -1) { return null; }
            return (DataClass)dataList[index];
        }

        /// <summary>
        /// The closed lists give end times to the minute. An item that ended in the minute of the last
        /// read time is new unless the refresh of that time (dataList) already saw it ended.
        /// </summary>
        private bool EndedAfterRead(DateTime endtime, string auctionID)
        {
            // Example with notifyTime 10:05:30: an end at 10:06 is later, so true. An end at 10:04
            // plus one minute is 10:05, not later than notifyTime, so false. An end at 10:05 falls
            // in the read minute and is new only if dataList lacks the ID or its RemainTime there
            // does not contain 終了.
            if (notifyTime < endtime) { return true; }
            if (notifyTime >= endtime.AddMinutes(1)) { return false; }
            int index = dataList.LastIndexOf(auctionID);
            return index == -1 || ((DataClass)dataList[index]).RemainTime.IndexOf("終了") == -1;
        }

        /// <summary>
        /// The item as it was at the last full refresh (tmpList), or null.
        /// </summary>
        /// <param name="data">比較元データ</param>
        /// <returns></returns>
        private DataClass GetDataAtRefresh(DataClass data)
        {
            // Same lookup as GetDataAtRead, but against tmpList; GetDataClass uses it to carry
            // fields over.
            int index = tmpList.LastIndexOf(data);
            if (index == -1) { return null; }
            return (DataClass)tmpList[index];
        }

        /// <summary>
        /// SetBalloonTextWinner
        /// </summary>
        /// <param name="data"></param>
        /// <param name="tmp"></param>
        private void SetBalloonTextWinner(DataClass data, DataClass tmp)
        {
            if (license_level >= 1)
            {
                // With license level 1 or more, the auction's plot queue is found or created. The
                // end point is added at EndDate and saved only when the queue's SaveDate is before
                // EndDate. queueCount keeps the largest queue size.
                int index = queueList.LastIndexOf(data.AuctionID);
                QueueClass queueClass = index == -1 ? new QueueClass(data) : (QueueClass)queueList[index];

                if (queueClass.Data.SaveDate < data.EndDate)
                {
                    queueClass.Enqueue(data.EndDate, data);
                    SaveFile(queueClass, nowTime);
                }

                if (index == -1)
                {
                    queueList.Add(queueClass);
                }
                if (queueClass.Count > queueCount)
                {
                    queueCount = queueClass.Count;
                }
            }

            // The item's own priority, from comparing it with the read-time data, is folded in
            // first, then the winner setting.
            sound_priority = data.GetSoundPriority(tmp, sound_priority);
            sound_priority = DataClass.GetSoundPriority(sound_priority, Settings.Default.si_winner);

            if (Settings.Default.BalloonWinner)
            {
                // One balloon message per item: a title line, then the end price in the current
                // culture's currency format, then the bidder.
                string text = "「" + data.Title + "」" + Environment.NewLine;
                text += string.Format(" ・終了(落札者あり) {0:C} {1}", data.NowPrice, data.Bidder);
                queue.Enqueue(text);
            }
        }

        /// <summary>
        /// SetBalloonTextClosed
        /// </summary>
        /// <param name="data"></param>
        /// <param name="tmp"></param>
        private void SetBalloonTextClosed(DataClass data, DataClass tmp)
        {
            // Same plot and save steps as SetBalloonTextWinner; only the sound setting (si_closed)
            // and the message text differ.
            if (license_level >= 1)
            {
                int index = queueList.LastIndexOf(data.AuctionID);
                QueueClass queueClass = index == -1 ? new QueueClass(data) : (QueueClass)queueList[index];

                if (queueClass.Data.SaveDate < data.EndDate)
                {
                    queueClass.Enqueue(data.EndDate, data);
                    SaveFile(queueClass, nowTime);
                }

                if (index == -1)
                {
                    queueList.Add(queueClass);
                }
                if (queueClass.Count > queueCount)
                {
                    queueCount = queueClass.Count;
                }
            }

            sound_priority = data.GetSoundPriority(tmp, sound_priority);
            sound_priority = DataClass.GetSoundPriority(sound_priority, Settings.Default.si_closed);

            if (Settings.Default.BalloonClosed)
            {
                string text = "「" + data.Title + "」" + Environment.NewLine;
                text += string.Format(" ・終了(落札者なし) {0:C}", data.NowPrice);
                queue.Enqueue(text);
            }
        }

        /// <summary>
        /// SetBalloonTextSelling
        /// </summary>
        /// <param name="data"></param>
        /// <param name="tmp"></param>
        private void SetBalloonTextSelling(DataClass data, DataClass tmp)
        {
            if (license_level >= 1)
            {
                int index = queueList.LastIndexOf(data.AuctionID);
                if (index != -1)
                {
                    QueueClass queueClass = (QueueClass)queueList[index];

                    // A tracked auction relisted after its queue's SaveDate starts a new queue
                    // with one plot at nowTime. The old queue is marked (終了) and saved, and if
                    // that save wrote a file, the new queue's SaveDate becomes nowTime. Both stay
                    // in queueList, and LastIndexOf then finds the newer one.
                    if (data.IsReExhibition(queueClass.Data) && queueClass.Data.SaveDate < data.StartDate)
                    {
                        QueueClass queueClass2 = new QueueClass(data);
                        queueClass2.Enqueue(nowTime, data);
                        if (queueCount < 1)
                        {
                            queueCount = 1;
                        }

                        queueClass.Data.RemainTime = "(終了)";
                        if (queueClass.Data.SaveDate < data.StartDate && SaveFile(queueClass, nowTime))
                        {
                            queueClass2.Data.SaveDate = nowTime;
                        }
                        queueList.Add(queueClass2);
                    }
                    else
                    {
                        // Oldest plots are dropped until there is room, so after this Enqueue the
                        // queue holds at most prot_max plots; with SaveDays 1 that is 2376.
                        while (queueClass.Count >= prot_max)
                        {
                            queueClass.Dequeue();
                        }
                        queueClass.Enqueue(nowTime, data);
                    }

                    if (queueCount < queueClass.Count)
                    {
                        queueCount = queueClass.Count;
                    }
                }
                else
                {
                    // The first sighting of an auction creates its queue with one plot at nowTime.
                    QueueClass queueClass = new QueueClass(data);
                    queueClass.Enqueue(nowTime, data);
                    queueList.Add(queueClass);
                    if (queueCount < 1)
                    {
                        queueCount = 1;
                    }
                }
            }

            sound_priority = data.GetSoundPriority(tmp, sound_priority);

            if (Settings.Default.BalloonVisible)
            {
                // An empty result from GetBalloonText queues no message for this item.
                string value = data.GetBalloonText(tmp);
                if (!string.IsNullOrEmpty(value))
                {
                    value = "「" + data.Title + "」" + Environment.NewLine + " ・" + value;
                    queue.Enqueue(value);
                }
            }
        }
        
        /// <summary>
        /// UpdateDataGridView -----------------------------------------------
        /// </summary>
        private bool UpdateDataGridView(bool show_error_msgbox)
        {
            // One Random serves the pauses between full fetches of won items.
            Random r = new Random();
            try
            {
                // Housekeeping before fetching. A queue whose SaveDate is DateTime.MaxValue is
                // written, and on success SaveDate becomes nowTime. Ended queues are dropped once
                // the user has read, that is, when notifyTime equals tmpTime. Queues whose end is
                // over 120 days before nowTime are marked [終了] and saved again.
                Stack<int> removeStack0 = new Stack<int>();
                for (int index = 0; index < queueList.Count; index++)
                {
                    QueueClass queueClass = (QueueClass)queueList[index];
                    if (queueClass.Data.SaveDate == DateTime.MaxValue)
                    {
                        if (SaveFile(queueClass, nowTime))
                        {
                            // The date goes to the last queue with the same auction ID, which is
                            // this one unless a relisting added a newer queue.
                            int i0 = queueList.LastIndexOf(queueClass.Data.AuctionID);
                            if (i0 != -1)
                            {
                                ((QueueClass)queueList[i0]).Data.SaveDate = nowTime;
                            }
                        }
                    }
                    else if (notifyTime.Equals(tmpTime) && queueClass.Data.RemainTime.IndexOf("終了") != -1)
                    {
                        removeStack0.Push(index);
                    }
                    else
                    {
                        if (!queueClass.Data.EndDate.Equals(DateTime.MinValue)
                            && queueClass.Data.EndDate.AddDays(120) < nowTime)
                        {
                            queueClass.Data.RemainTime = "[終了]";
                            SaveFile(queueClass, nowTime);
                        }
                    }
                }
                // Indices were pushed in rising order, so popping removes from the highest down
                // and the lower indices stay valid.
                while (removeStack0.Count > 0)
                {
                    queueList.RemoveAt(removeStack0.Pop());
                }

                // Won auctions: columns 0, 4 and 5 of each row hold ID, end time and URL. Items
                // that ended after the read time get a full fetch, a row, a balloon message and
                // entries in endList and reSubmitPending. Older ones only update an existing plot
                // queue.
                if (Settings.Default.ViewWinner && !suspendFlag)
                {
                    foreach (string[] aryWinner in GetWinnerList(show_error_msgbox))
                    {
                        try
                        {
                            DateTime endtime = Convert.ToDateTime(aryWinner[4]);
                            string auctionID = aryWinner[0];
                            string auctionURL = aryWinner[5];
                            if (EndedAfterRead(endtime, auctionID))
                            {
                                DataClass data = GetDataClass(auctionURL, show_error_msgbox);
                                DataClass tmp = GetDataAtRead(data);
                                SetBalloonTextWinner(data, tmp);
                                backgroundWorker1.ReportProgress(0, new DataClass[] { data, tmp });
                                nowList.Add(data);
                                // endList and reSubmitPending are checked first, so an item is added at
                                // most once.
                                lock (endList) if (!endList.Contains(data))
                                {
                                    endList.Add(data);
                                }
                                // Won items go to reSubmitPending when ReSubmit is 両方 or あり;
                                // closed items below use 両方 or なし.
                                if (data.ReSubmit == "両方" || data.ReSubmit == "あり")
                                {
                                    lock (reSubmitPending) if (!reSubmitPending.Contains(data))
                                    {
                                        reSubmitPending.Push(data);
                                    }
                                }
                                // Only full fetches are followed by a random pause of 500 to 2499
                                // ms.
                                SendNavi(data);

                                ExWebClient.Sleep(r.Next(500, 2500));
                            }
                            else
                            {
                                if (license_level >= 1)
                                {
                                    int index = queueList.LastIndexOf(auctionID);
                                    if (index != -1)
                                    {
                                        QueueClass queueClass = (QueueClass)queueList[index];

                                        // Only the details are fetched here, without the image and
                                        // carry-over of GetDataClass, to add an end point to a
                                        // queue already tracked.
                                        DataClass data = GetAuctionDetails(auctionURL, show_error_msgbox);
                                        if (queueClass.Data.SaveDate < data.EndDate)
                                        {
                                            queueClass.Enqueue(data.EndDate, data);
                                            SaveFile(queueClass, nowTime);
                                        }
                                        if (queueClass.Count > queueCount)
                                        {
                                            queueCount = queueClass.Count;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors on one item do not end the run. With message boxes, the user
                            // may answer Yes to stop (No is the default); otherwise a balloon
                            // shows the error with the time. Each error is appended to error_text
                            // with a marker naming the stage.
                            if (show_error_msgbox)
                            {
                                if (MessageBox.Show(this, ex.Message + "\n\nデータ更新処理を中止しますか？"
                                    + "　　　　　　　　", "ヤフオク!出品監視アプリ", MessageBoxButtons.YesNo
                                    , MessageBoxIcon.Error, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                                {
                                    suspendFlag = true;
                                }
                            }
                            else
                            {
                                ShowBalloonTip(ex.Message + "(" + NtpDateTime.Now.ToString("HH:mm") + ")", true);
                            }
                            error_text += "-------UpdateDataGridView1-------" + Environment.NewLine;
                            error_text += ErrorText(ex);
                        }
                        // Messages are pumped so a cancel click can set suspendFlag before the
                        // next item, on the window's thread only: from the worker, Mono's DoEvents
                        // would dispatch the window's X11 events on the wrong thread.
                        if (!InvokeRequired) Application.DoEvents();
                        // Once suspendFlag is set, the rest of this list and every later stage are
                        // skipped.
                        if (suspendFlag)
                        {
                            break;
                        }
                    }
                }

                // Closed auctions without a winner: same columns and steps as the won list, but no
                // SendNavi call and no pause.
                if (Settings.Default.ViewClosed && !suspendFlag)
                {
                    foreach (string[] aryCloased in GetClosedList(show_error_msgbox))
                    {
                        try
                        {
                            DateTime endtime = Convert.ToDateTime(aryCloased[4]);
                            string auctionID = aryCloased[0];
                            string auctionURL = aryCloased[5];
                            if (EndedAfterRead(endtime, auctionID))
                            {
                                DataClass data = GetDataClass(auctionURL, show_error_msgbox);
                                DataClass tmp = GetDataAtRead(data);
                                SetBalloonTextClosed(data, tmp);
                                backgroundWorker1.ReportProgress(0, new DataClass[] { data, tmp });
                                nowList.Add(data);
                                lock (endList) if (!endList.Contains(data))
                                {
                                    endList.Add(data);
                                }
                                // The lock also covers the ReSubmit test, and an item is pushed at
                                // most once.
                                lock (reSubmitPending) if ((data.ReSubmit == "両方" || data.ReSubmit == "なし") && !reSubmitPending.Contains(data))
                                {
                                    reSubmitPending.Push(data);
                                }
                            }
                            else
                            {
                                if (license_level >= 1)
                                {
                                    int index = queueList.LastIndexOf(auctionID);
                                    if (index != -1)
                                    {
                                        QueueClass queueClass = (QueueClass)queueList[index];

                                        DataClass data = GetAuctionDetails(auctionURL, show_error_msgbox);
                                        if (queueClass.Data.SaveDate < data.EndDate)
                                        {
                                            queueClass.Enqueue(data.EndDate, data);
                                            SaveFile(queueClass, nowTime);
                                        }
                                        if (queueClass.Count > queueCount)
                                        {
                                            queueCount = queueClass.Count;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (show_error_msgbox)
                            {
                                if (MessageBox.Show(this, ex.Message + "\n\nデータ更新処理を中止しますか？"
                                     + "　　　　　　　　", "ヤフオク!出品監視アプリ", MessageBoxButtons.YesNo
                                     , MessageBoxIcon.Error, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                                {
                                    suspendFlag = true;
                                }
                            }
                            else
                            {
                                ShowBalloonTip(ex.Message + "(" + NtpDateTime.Now.ToString("HH:mm") + ")", true);
                            }
                            error_text += "-------UpdateDataGridView2-------" + Environment.NewLine;
                            error_text += ErrorText(ex);
                        }
                        if (!InvokeRequired) Application.DoEvents();
                        if (suspendFlag)
                        {
                            break;
                        }
                    }
                }

                if (!suspendFlag)
                {
                    // Every selling item gets a full fetch and a row, and column 9 holds its URL.
                    // When the details give no bidder, columns 0 and 1 of the list supply the
                    // bidder and bidder URL.
                    foreach (string[] arySelling in GetSellingList(show_error_msgbox))
                    {
                        try
                        {
                            string url = arySelling[9];
                            DataClass data = GetDataClass(url, show_error_msgbox);
                            if (string.IsNullOrEmpty(data.Bidder) && !string.IsNullOrEmpty(arySelling[0]))
                            {
                                data.Bidder = arySelling[0];
                                data.BidderURL = arySelling[1];
                            }
                            DataClass tmp = GetDataAtRead(data);
                            SetBalloonTextSelling(data, tmp);
                            backgroundWorker1.ReportProgress(0, new DataClass[] { data, tmp });
                            nowList.Add(data);
                        }
                        catch (Exception ex)
                        {
                            if (show_error_msgbox)
                            {
                                if (MessageBox.Show(this, ex.Message + "\n\nデータ更新処理を中止しますか？"
                                    + "　　　　　　　　", "ヤフオク!出品監視アプリ", MessageBoxButtons.YesNo
                                    , MessageBoxIcon.Error, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                                {
                                    suspendFlag = true;
                                }
                            }
                            else
                            {
                                ShowBalloonTip(ex.Message + "(" + NtpDateTime.Now.ToString("HH:mm") + ")", true);
                            }
                            error_text += "-------UpdateDataGridView3-------" + Environment.NewLine;
                            error_text += ErrorText(ex);
                        }
                        if (!InvokeRequired) Application.DoEvents();
                        if (suspendFlag)
                        {
                            break;
                        }
                    }
                }
                // Only a run that was not stopped replaces the full-refresh snapshot. A stopped
                // run keeps the earlier tmpTime and tmpList, so the next run compares against the
                // last complete one.
                if (!suspendFlag)
                {
                    tmpTime = nowTime;
                    tmpList = nowList;
                    updateFlag = true;
                    cleanFlag = true;
                }
                // At most one item is handed to worker2 per run, popped from the stack (the latest
                // pushed comes first); the rest wait in reSubmitPending.
                lock (reSubmitPending) if (!worker2.IsBusy && reSubmitPending.Count != 0)
                {
                    worker2.RunWorkerAsync(new object[] { reSubmitPending.Pop(), true });
                }
            }
            catch (Exception ex)
            {
                // An exception outside the per-item handlers, such as one from fetching a list,
                // ends the run with false, which PostProc shows as (エラー).
                if (show_error_msgbox)
                {
                    MessageBox.Show(this, ex.Message, "ヤフオク!出品監視アプリ"
                        , MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    ShowBalloonTip(ex.Message + "(" + NtpDateTime.Now.ToString("HH:mm") + ")", true);
                }
                error_text += "-------UpdateDataGridView4-------" + Environment.NewLine;
                error_text += ErrorText(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// RowUpdate(DataClass[] data)
        /// </summary>
        /// <param name="data"></param>
        private void RowUpdate(DataClass[] data)
        {
            // A row is new when the item is a relisting of its read-time data, or when it was
            // missing from dataList and dataList is not empty. With an empty dataList, nothing is
            // marked new.
            bool isNew = data[0].IsReExhibition(data[1]);
            isNew |= (data[1] == null && dataList.Count != 0);
            RowUpdate(data, isNew);
        }

        /// <summary>
        /// RowUpdate(DataClass[] data, bool isNew)
        /// </summary>
        /// <param name="data"></param>
        /// <param name="isNew"></param>
        private void RowUpdate(DataClass[] data, bool isNew)
        {
            RowUpdate(data[0], data[1], isNew);
        }

        /// <summary>
        /// RowUpdate(DataClass data, DataClass tmp, bool isNew)
        /// </summary>
        /// <param name="data"></param>
        /// <param name="tmp"></param>
        /// <param name="isNew"></param>
        private void RowUpdate(DataClass data, DataClass tmp, bool isNew)
        {
            // GetObjectArray(tmp) gives the cell values in column order; the tooltips then add
            // details that the cells do not show.
            object[] arrObj = data.GetObjectArray(tmp);
            int i = dataGridView1.Rows.Add(arrObj);

            dataGridView1.Rows[i].Cells[Column_Price.Index].Style.ForeColor = data.GetStyleColor();
            dataGridView1.Rows[i].Cells[Column_Title.Index].ToolTipText = data.Title + "\n" + data.URL;
            dataGridView1.Rows[i].Cells[Column_Price.Index].ToolTipText = data.GetToolTipText();
            dataGridView1.Rows[i].Cells[Column_ID.Index].ToolTipText = data.Category + data.BetaText;
            dataGridView1.Rows[i].Cells[Column_Remain.Index].ToolTipText = data.GetDateText();
            // あり and なし read as 落札者あり/なしの場合のみ; other values are shown unchanged.
            string str = data.ReSubmit;
            if (str == "あり" || str == "なし")
            {
                str = string.Format("落札者{0}の場合のみ", str);
            }
            dataGridView1.Rows[i].Cells[Column_ReSubmit.Index].ToolTipText = str;

            // Column 2 of each Bidders entry is summed as the bid count, and a value that does not
            // parse counts as 0. For example, BidPrice 1,000 with 3 bids adds [1,000×3＝3,000] in
            // the current culture's currency format.
            int iBids = 0;
            foreach (object[] o in data.Bidders)
            {
                int i2 = 0;
                Int32.TryParse(o[2].ToString().Replace(",", ""), out i2);
                iBids += i2;
            }
            dataGridView1.Rows[i].Cells[Column_Bids.Index].ToolTipText = string.Format("残り個数 : {0:#,0}個", data.ItemNumber);
            if (iBids != 0)
            {
                dataGridView1.Rows[i].Cells[Column_Bids.Index].ToolTipText += 
                    string.Format("\n[{0:c}×{1}＝{2:c}]", data.BidPrice, iBids, data.BidPrice * iBids);
            }

            // Only a RemainTime of exactly 終了 colours the row, red with a bidder and blue without,
            // and bolds the remaining-time cell. Otherwise, new rows are yellow.
            if (data.RemainTime.Equals("終了"))
            {
                foreach (DataGridViewCell column in dataGridView1.Rows[i].Cells)
                {
                    column.Style.BackColor = !string.IsNullOrEmpty(data.Bidder) ? paleRed : paleBlue;
                }
                dataGridView1.Rows[i].Cells[Column_Remain.Index].Style.Font = boldFont;
            }
            else
            {
                if (isNew)
                {
                    foreach (DataGridViewCell column in dataGridView1.Rows[i].Cells)
                    {
                        column.Style.BackColor = paleYellow;
                    }
                }
            }

            // Each added row is scrolled into view during the refresh; RunWorkerCompleted returns
            // to the top.
            dataGridView1.FirstDisplayedScrollingRowIndex = i;
            dataGridView1.Rows[i].Selected = false;
        }
        
        /// <summary>
        /// SetSumValues
        /// </summary>
        private void SetSumValues()
        {
            // Totals over this run's items (nowList). The bid total counts at most ItemNumber
            // units: NowPrice 500 with Bids 5 and ItemNumber 3 adds 1,500, and the listed total
            // also adds 500 × 3.
            int iBidsPrice = 0, iAllPrice = 0, iBids = 0, iAccess = 0, iWatch = 0, iMail = 0;
            foreach (DataClass data in nowList)
            {
                if (data.Bids != 0)
                {
                    iBidsPrice += data.NowPrice * (data.Bids <= data.ItemNumber ? data.Bids : data.ItemNumber);
                }
                iAllPrice += data.NowPrice * data.ItemNumber;
                iBids += data.Bids;
                iAccess += data.Access;
                iWatch += data.Watchlist;
                iMail += data.Mail;
            }
            dataGridView1.Columns[Column_Price.Index].ToolTipText = string.Format("入札総額 : {0:c}\n出品総額 : {1:c}", iBidsPrice, iAllPrice);
            dataGridView1.Columns[Column_Bids.Index].ToolTipText = string.Format("入札総数 : {0:#,0}", iBids);
            dataGridView1.Columns[Column_Access.Index].ToolTipText = string.Format("アクセス総数 : {0:#,0}", iAccess);
            dataGridView1.Columns[Column_Watch.Index].ToolTipText = string.Format("ウォッチリスト総数 : {0:#,0}", iWatch);
            dataGridView1.Columns[Column_Mail.Index].ToolTipText = string.Format("メール総数 : {0:#,0}", iMail);
        }

        /// <summary>
        /// SaveFile
        /// </summary>
        /// <param name="queueClass"></param>
        /// <param name="saveDate"></param>
        /// <returns></returns>
        private bool SaveFile(QueueClass queueClass, DateTime saveDate)
        {
            // Files are written only with license level 2 or higher and the save setting on. False
            // means nothing was written; the date still marks the end point as stored once.
            if (license_level < 2 || !Settings.Default.SaveFile) { queueClass.Data.SaveDate = saveDate; return false; }

            // フォルダ確認後に作成
            if (!Directory.Exists(savePath))
            {
                // A missing folder is created and announced. If creation fails, the error shows as
                // a balloon, nothing is written and SaveDate is left unchanged.
                try { Directory.CreateDirectory(savePath);
                    ShowBalloonTip("フォルダ「GVA(" + loginUser + ")」を作成しました。", false);
                }
                catch (Exception ex)
                {
                    ShowBalloonTip(ex.Message + "(" + NtpDateTime.Now.ToString("HH:mm") + ")", true);
                    return false;
                }
            }

            // QueueClass.SaveFile returns an error text; null or empty means success.
            string error = queueClass.SaveFile(savePath, saveDate);

            return string.IsNullOrEmpty(error);
        }
        
        /// <summary>
        /// GetImage(string url, DataClass data)
        /// </summary>
        /// <param name="url"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public Image GetImage(string url, DataClass data)
        {
            // An image already held by the earlier snapshot is reused. Otherwise it is downloaded
            // only when Background or ShowImage is on, and null is returned.
            if (data != null && data.Image != null)
            {
                return data.Image;
            }

            if (Settings.Default.Background || Settings.Default.ShowImage)
            {
                return exWebClient.GetImage(url);
            }

            return null;
        }

        /// <summary>
        /// GetMaxValue(decimal days)
        /// </summary>
        /// <param name="days"></param>
        /// <returns></returns>
        public int GetMaxValue(decimal days) { return GetMaxValue((double)days); }

        /// <summary>
        /// GetMaxValue(double days)
        /// </summary>
        /// <param name="days"></param>
        /// <returns></returns>
        public int GetMaxValue(double days) { return (int)((days * 24 * 60) / 2.5 + (60 * 12) * 2.5); }

        /// <summary>
        /// SetEnabled
        /// </summary>
        /// <param name="flag"></param>
        private void SetEnabled(bool flag)
        {
            // Turns the inputs on or off together. button3 is not among them, so it stays usable
            // while a refresh runs.
            button1.Enabled = flag;
            button2.Enabled = flag;
            button4.Enabled = flag;
            comboBox1.Enabled = flag;
            checkBox1.Enabled = flag;
            checkBox2.Enabled = flag;
            exComboBox1.Enabled = flag;
            textBox2.Enabled = flag;
            label1.Enabled = flag;
            label2.Enabled = flag;
        }

        /// <summary>
        /// ShowBalloonTip
        /// </summary>
        private void ShowBalloonTip()
        {
            // Mail comes first: mailList is shown once per PostProc, since PostProc sets mailFlag.
            // Later calls show the update pages in order until balloonTipIndex passes the last
            // one.
            if (Settings.Default.BalloonVisible && monitorStatus.CheckStatus())
            {
                balloonFlag2 = true;
                if (mailFlag && mailList.Count != 0)
                {
                    ShowBalloonTip(mailList);
                    mailFlag = false;
                }
                else if (balloonTipIndex <= balloonTipList.Count)
                {
                    // balloonTipIndex counts from 1. PostProc starts it at 1.
                    // Advanced before showing: Mono raises BalloonTipShown (which checks the index)
                    // inside ShowBalloonTip, Windows only later.
                    ArrayList list = (ArrayList)balloonTipList[balloonTipIndex++ - 1];
                    ShowBalloonTip(list, balloonTipIndex - 1, balloonTipList.Count);
                }
            }
        }

        /// <summary>
        /// ShowBalloonTip(ArrayList list, int i, int j)
        /// </summary>
        /// <param name="list"></param>
        /// <param name="i"></param>
        /// <param name="j"></param>
        private void ShowBalloonTip(ArrayList list, int i, int j)
        {
            // Messages on one page are separated by a blank line.
            string[] array = (string[])list.ToArray(typeof(string));
            string str = string.Join(Environment.NewLine + Environment.NewLine, array);

            // BalloonTime is in seconds; for example, 10 becomes 10000 ms.
            int show_time = Convert.ToInt32(Settings.Default.BalloonTime * 1000);

            notifyIcon1.BalloonTipTitle = balloonText + space;
            // The page counter, such as …2/3, appears only when there are several pages; a single
            // page gets padding spaces instead.
            notifyIcon1.BalloonTipTitle += j > 1 ? ("   …" + i + "/" + j) : ("         ");
            notifyIcon1.BalloonTipText = str.Trim(new char[] { ' ', '\r', '\n' });

            notifyIcon1.BalloonTipIcon = ToolTipIcon.Info;
            notifyIcon1.ShowBalloonTip(show_time);
        }

        /// <summary>
        /// ShowBalloonTip(ArrayList list)
        /// </summary>
        /// <param name="list"></param>
        private void ShowBalloonTip(ArrayList list)
        {
            // Mail lines are joined one per line. The warning icon shows when any line contains
            // [失敗]:.
            string[] array = (string[])list.ToArray(typeof(string));
            string str = string.Join(Environment.NewLine, array).Trim();

            int show_time = Convert.ToInt32(Settings.Default.BalloonTime * 1000);

            notifyIcon1.BalloonTipTitle = "ヤフオク!出品監視アプリ (新着メール)";
            notifyIcon1.BalloonTipText = str;

            notifyIcon1.BalloonTipIcon = str.Contains("[失敗]:") ? ToolTipIcon.Warning : ToolTipIcon.Info;
            notifyIcon1.ShowBalloonTip(show_time);
        }
        
        /// <summary>
        /// ShowBalloonTip(string text, bool error)
        /// </summary>
        /// <param name="text"></param>
        /// <param name="error"></param>
        private void ShowBalloonTip(string text, bool error)
        {
            // Maps the error flag to the Error or Info icon.
            ShowBalloonTip(text, error ? ToolTipIcon.Error : ToolTipIcon.Info);
        }
    }
}
