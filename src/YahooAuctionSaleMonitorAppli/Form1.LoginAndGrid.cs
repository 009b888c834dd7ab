/*
 * Drives the monitor window's tray notifications, sign-in, grid display and list reading for the
 * auction site. ShowBalloonTip and the NotifyIcon events form a chain. balloonFlag1 and
 * balloonFlag2 decide whether a balloon closing moves on to the next queued one, and timer4
 * advances the queue after BalloonTime seconds. A login click saves the old account's notify time,
 * resets all lists, signs in, then loads the new account's notify time and data before starting
 * timer1 and timer5. The grid handlers recolor cells, number the row headers and sort the
 * remaining-time column by state. The list readers fetch result pages of 50 items until a short
 * page arrives, and hand session-expired pages to GetRefreshList, which signs in again and retries
 * the same page by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EvaSearch;
using Microsoft.Win32;
using YahooAuctionSaleMonitorAppli.Properties;
using Utilities;

namespace YahooAuctionSaleMonitorAppli
{
    partial class Form1
    {
        #region バルーンメッセージ処理
        /// <summary>
        /// バルーンメッセージを表示します。
        /// </summary>
        /// <param name="text">表示するメッセージ</param>
        /// <param name="flag">種類 (ToolTipIcon の値: 1 アクション, 2 接続, 3 エラー)</param>
        private void ShowBalloonTip(string text, int flag) {
            // An err_cnt of -1 silences every later balloon of any kind. An error balloon sets it,
            // and so does the first connection balloon that finds err_cnt at 3 or more.
            if (err_cnt == -1)
                return;
            // Connection balloons are counted rather than shown. Starting from 0, the first three
            // only raise err_cnt to 1, 2 and 3 and return. The fourth finds 3, sets err_cnt to -1
            // and is shown, after which no balloon passes the check above.
            if (flag == 2) {
                if (err_cnt >= 3)
                    err_cnt = -1;
                else {
                    err_cnt++;
                    return;
                }
            }
            // The Hand sound plays before the CheckStatus test, so it sounds even when the error
            // balloon itself is dropped.
            if(flag == 3) {
                err_cnt = -1;
                SystemSounds.Hand.Play();
            }
            // The err_cnt updates above still take effect when CheckStatus returns false and
            // nothing is shown.
            if (!monitorStatus.CheckStatus())
                return;
            // Marks the coming balloon as shown by the code. BalloonTipClosed only moves on to the
            // queue while both flags are false, and BalloonTipShown clears them again.
            balloonFlag1 = true;
            // BalloonTime is in seconds, so for example 5.5 becomes 5500 ms.
            int interval = Convert.ToInt32(Settings.Default.BalloonTime * 1000);
            notifyIcon1.BalloonTipTitle = "ヤフオク!出品監視アプリ ("
                                       + ((flag == 3) ? "エラー" : ((flag == 2) ? "接続" : "アクション"))
                                       + ")";
            // Pads the title with spaces to at least balloonLength characters; a longer title is
            // left as is.
            notifyIcon1.BalloonTipTitle = notifyIcon1.BalloonTipTitle.PadRight(balloonLength, ' ');
            notifyIcon1.BalloonTipText = text;
            // The flag values line up with ToolTipIcon: 1 is Info, 2 is Warning and 3 is Error. So
            // the icon follows the same kind as the title, where any value other than 2 or 3 is
            // titled as an action.
            notifyIcon1.BalloonTipIcon = (ToolTipIcon)flag;
            notifyIcon1.ShowBalloonTip(interval);
        }

        /// <summary>
        /// バルーンが表示された時に発生します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void notifyIcon1_BalloonTipShown(object sender, EventArgs e) {
            // Both flags are cleared once a balloon is up, so the following BalloonTipClosed is
            // free to show the next one.
            balloonFlag1 = false;
            balloonFlag2 = false;
            // timer4 restarts for each balloon, so the next queued balloon comes BalloonTime
            // seconds after this one appeared, unless it is closed or clicked first.
            timer4.Stop();
            timer4.Interval = Convert.ToInt32(Settings.Default.BalloonTime * 1000);
            timer4.Start();
            // A sound plays only for titles containing 【 while balloonTipIndex is 2 and mute is
            // off; sound_priority selects it.
            if ((notifyIcon1.BalloonTipTitle.Contains("【"))
                  && (balloonTipIndex == 2)
                  && (!Settings.Default.mute)) {
                SoundClass.PlaySound(sound_priority);
            }
        }

        /// <summary>
        /// バルーンがクリックされた時に発生します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void notifyIcon1_BalloonTipClicked(object sender, EventArgs e) {
            // unRead is cleared only when lockFlag is false and the queue has been shown past its
            // end (balloonTipIndex greater than its count). The clicked balloon must also not be
            // an error, action or new-mail balloon.
            string text = notifyIcon1.BalloonTipTitle;
            if (!lockFlag && (balloonTipList.Count != 0)
                && (balloonTipIndex > balloonTipList.Count)
                && (text.IndexOf("エラー") == -1)
                && (text.IndexOf("アクション") == -1)
                && (text.IndexOf("新着メール") == -1)) {
                unRead = false;
            }
            // A click discards mailList, stops the auto-advance timer and moves straight on.
            // balloonFlag1 stays set until BalloonTipShown, so a close in between does not advance
            // a second time.
            mailList.Clear();
            timer4.Stop();
            balloonFlag1 = true;
            ShowBalloonTip();
        }

        /// <summary>
        /// バルーンが非表示にされた時に発生します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void notifyIcon1_BalloonTipClosed(object sender, EventArgs e) {
            // A close while either flag is set is ignored. Otherwise the parameterless
            // ShowBalloonTip shows the next balloon.
            timer4.Stop();
            if (!balloonFlag1 && !balloonFlag2) {
                ShowBalloonTip();
            }
        }

        /// <summary>
        /// Timerのタイマーイベント。次のバルーンを表示します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer4_Tick(object sender, EventArgs e) {
            // The timer is stopped first so it only runs again once the next balloon is shown.
            timer4.Stop();
            balloonFlag1 = true;
            ShowBalloonTip();
        }
        #endregion バルーンメッセージ処理
        #region メイン処理
        /// <summary>
        /// スクリーンセーバが終了されたときに発生します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void monitorStatus_WakeUpEvent(object sender, EventArgs e) {
            // When the screen saver ends, unread notices are replayed from the first balloon. This
            // happens only with the ScreenSaver setting on, lockFlag false and unRead set.
            if (Settings.Default.ScreenSaver && !lockFlag && unRead) {
                balloonTipIndex = 1;
                mailFlag = true;
                balloonFlag1 = true;
                ShowBalloonTip();
                // With an empty balloonTipList the sound is played here directly.
                if (!Settings.Default.mute && (balloonTipList.Count == 0))
                    SoundClass.PlaySound(sound_priority);
            }
        }

        /// <summary>
        /// Yahoo!JAPAN にログインします。
        /// </summary>
        private bool Login() {
            // Sets lockFlag to true and disables the form in one statement; the matching statement
            // at the end reverses both. While it is set, handlers that test lockFlag, such as
            // button3_Click, skip their work.
            this.Enabled = !(lockFlag = true);
            UserData data;
            // An index of -1 means the typed ID is not one of the stored UserData items, so a new
            // one is built from the typed ID and password. A stored one is reused and its cookies
            // checked against the password.
            int index = exComboBox1.Items.IndexOf(exComboBox1.Text);
            if (index == -1) {
                data = new UserData(exComboBox1.Text, textBox2.Text);
            } else {
                data = (UserData)exComboBox1.Items[index];
                data.CheckCookies(textBox2.Text);
            }
            // Login returns either the account ID or a code starting with "<&". Empty input skips
            // the network call and produces the "<&blank>" code locally.
            string eHantei = (!string.IsNullOrEmpty(exComboBox1.Text) && !string.IsNullOrEmpty(textBox2.Text)
                			? exWebClient.Login(data)
                			: "<&blank>");
            if (eHantei.Equals("<&mistake>")) {
                MessageBox.Show(this, "IDまたはパスワードが違います。        ", "Yahoo!JAPAN へのログイン", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            } else if (eHantei.Equals("<&char_aut>")){
                MessageBox.Show(this, "文字認証を求められています。\r\n\r\n暫く時間を置いて試して下さい。        \r\n", "Yahoo!JAPAN へのログイン", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            } else if (eHantei.Equals("<&blank>")) {
                MessageBox.Show(this, "Yahoo!JAPN ID または パスワード が入力されていません。        ", "Yahoo!JAPAN へのログイン", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            } else if (eHantei.StartsWith("<&") || string.IsNullOrEmpty(eHantei)) {
                // Any other "<&" code, or an empty result, gets the generic failure message.
                MessageBox.Show(this, "ログインに失敗しました。        ", "Yahoo!JAPAN へのログイン", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
			this.Text = "ヤフオク!出品監視アプリ";
            // Success is any result that is non-empty and not a "<&" code; that value becomes both
            // loginUser and data.ID.
            if (!eHantei.StartsWith("<&") && !string.IsNullOrEmpty( eHantei )) {
                loginUser = data.ID = eHantei;
                // Moves the account to the top of the combo list. An item at index 3 is removed
                // and reinserted at 0, one at index 0 stays in place, and a new account (index -1)
                // is only inserted.
                if (index > 0) {
                    exComboBox1.Items.RemoveAt(index);
                }
                if (index != 0) {
                    exComboBox1.Items.Insert(0, data);
                }
                exComboBox1.SelectedIndex = 0;
                exComboBox1.Text = loginUser;
                this.Text = this.Text + " [" + loginUser + "]";
                // evaForm is rebuilt only when none exists or its ID differs from data.Name; an
                // existing undisposed one is closed first.
                if ((evaForm == null) || !string.Equals(evaForm.ID, data.Name)) {
                    if (evaForm != null && !evaForm.IsDisposed) {
                        evaForm.Close();
                    }
                    evaForm = new EvaForm(exWebClient, data.ID);
                    // As an owned form it stays above this window and is minimized and closed
                    // along with it.
                    AddOwnedForm(evaForm);
                    evaForm.Show(true, string.Empty);
                }
                // savePath is a folder named GVA(<ID>) under the startup directory. It is created
                // only with license_level 2 or above and the SaveFile setting, and a creation
                // failure becomes a balloon instead of stopping sign-in.
                savePath = Path.Combine(Application.StartupPath, string.Format("GVA({0})", loginUser));
                if (license_level >= 2 && Settings.Default.SaveFile && !Directory.Exists(savePath)) {
                    try {
                        Directory.CreateDirectory(savePath);
                        ShowBalloonTip("フォルダ「GVA(" + loginUser + ")」を作成しました。", false);
                    } catch (Exception e) {
                        ShowBalloonTip(e.Message + "(" + NtpDateTime.Now.ToString("HH:mm") + ")", true);
                    }
                }
                UpdateNextPoll();
            } else {
                loginUser = string.Empty;
            }
			// The title always gets the product version and any Debug/Alpha tag; after a failed
			// sign-in it carries no account name.
			this.Text = this.Text + "  - Version " + Application.ProductVersion;
			this.Text = this.Text + (debug_flag && alpha_flag ? " (Debug/Alpha)" : debug_flag ? " (Debug)" : alpha_flag ? " (Alpha)" : "");
            // loginData is replaced even when sign-in failed; the return value is true only if
            // loginUser was set.
            loginData = data;
            this.Enabled = !(lockFlag = false);
            return !string.IsNullOrEmpty(loginUser);
        }

        /// <summary>
        /// Yahoo!JAPAN からログアウトします。
        /// </summary>
        bool Logout() {
            // Always returns true. Only timer1 is stopped here; timer5 and the lists are left as
            // they are.
            exWebClient.Logout();
            this.Text = "ヤフオク!出品監視アプリ" + "  - Version " + Application.ProductVersion;
            timer1.Enabled = false;
            loginUser = string.Empty;
            return true;
        }

        /// <summary>
        /// 全ての変数を初期化します。
        /// </summary>
        public void Initialize() {
            // Runs before every sign-in attempt, resetting per-account state.
            timer5.Stop();
            dataList.Clear();
            tmpList.Clear();
            endList.Clear();
            resubmitList.Clear();
            // A fresh start looks back two hours; GetDateTime later replaces this with the
            // account's stored time.
            notifyTime = NtpDateTime.Now.AddHours(-2);
            // MinValue marks "no time recorded", which SetDateTime skips.
            tmpTime = DateTime.MinValue;
            balloonTipList.Clear();
            balloonTipIndex = 1;
            mailList.Clear();
            mailFlag = false;
            balloonFlag1 = false;
            balloonFlag2 = false;
            balloonText = string.Empty;
            toolTipText = string.Empty;
            SetToolTip();
            exitFlag = 0;
            unRead = false;
            dataGridView1.Rows.Clear();
            if (dataGridView1.SortedColumn != null) {
                // The sort glyph is reset so the emptied grid shows no sort direction.
                dataGridView1.SortedColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
            }
        }

        /// <summary>
        /// アカウントの通知時間を取得します。
        /// </summary>
        public DateTime GetDateTime() {
            // Example: for an account missing from idDict, or stored as MinValue, a call at 15:00
            // yields 13:00 the same day.
            notifyTime = idDict.ContainsKey(loginUser) ? idDict[loginUser] : NtpDateTime.Now.AddHours(-2);
            if (notifyTime.Equals(DateTime.MinValue)) {
                notifyTime = NtpDateTime.Now.AddHours(-2);
            }
            return notifyTime;
        }

        /// <summary>
        /// アカウントの通知時間を設定します。
        /// </summary>
        public void SetDateTime() {
            // Saves tmpTime for the current account; nothing is stored without a user or while
            // tmpTime is still MinValue.
            if (!string.IsNullOrEmpty(loginUser) && !tmpTime.Equals(DateTime.MinValue)) {
                idDict[loginUser] = tmpTime;
            }
        }

        /// <summary>
        /// ログインボタンがクリックされた時に発生します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e) {
            // Both timers stop and backgroundWorker2 is asked to cancel before any check, so even
            // a rejected click halts monitoring.
            timer1.Enabled = timer5.Enabled = false;
            backgroundWorker2.CancelAsync();
            if (!NetworkInterface.GetIsNetworkAvailable()) {
                MessageBox.Show(this, "このアプリは、ネットワーク接続環境でのみご使用頂けます。\n"
                                                   + "\n"
                                                   + "現在インターネットに接続されていません。\n"
                                                   + "接続を確認の後、再度実行してください。\n"
                                                   , "ヤフオク!出品監視アプリ"
                                                   , MessageBoxButtons.OK
                                                   , MessageBoxIcon.Warning);
                return;
            }
            if (string.IsNullOrEmpty(exComboBox1.Text)) {
            	MessageBox.Show(this, "Yahoo!JAPN ID が入力されていません。        ", "Yahoo!JAPAN へのログイン", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            	return;
            }
            if (string.IsNullOrEmpty(textBox2.Text)) {
            	MessageBox.Show(this, "パスワード が入力されていません。        ", "Yahoo!JAPAN へのログイン", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            	return;
            }
            // Order matters. SetDateTime must run while loginUser still names the old account and
            // before Initialize resets tmpTime. GetDateTime then loads the new account's time
            // after Login has set loginUser.
            SetDateTime();
            Initialize();
            if (Login()) {
                SystemSounds.Asterisk.Play();
                GetDateTime();
            	// dataList and tmpList are both assigned the result of QueueClass.GetDataList for
            	// queueList.
            	dataList = tmpList = QueueClass.GetDataList(queueList);
                timer1.Enabled = checkBox1.Checked;
                // timer5 can only run when timer1 does.
                timer5.Enabled = timer1.Enabled && checkBox2.Checked;
            }
        }

        /// <summary>
        /// 設定ボタンがクリックされた時に発生します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button2_Click(object sender, EventArgs e) {
            try {
                // A new settings dialog is built on each click, and an OK result sets trial_flag
                // to 2. Exceptions are shown and appended to error_text.
                sForm = new Form2(this);
                if (sForm.ShowDialog() == DialogResult.OK) {
                    trial_flag = 2;
                }
            } catch(Exception ex) {
                MessageBox.Show(this, ex.Message, "ヤフオク!出品監視アプリ", MessageBoxButtons.OK, MessageBoxIcon.Error);
                error_text += "-------Button2_Click-------" + Environment.NewLine;
                error_text += ErrorText(ex);
            }
        }

        /// <summary>
        /// 更新ボタンがクリックされた時に発生します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button3_Click(object sender, EventArgs e) {
            // While the button reads 中止 it acts as cancel: it disables itself and the menu item
            // and sets exWebClient.CancelFlag and suspendFlag.
            if (button3.Text.Equals("中止")) {
                button3.Enabled = 更新ToolStripMenuItem.Enabled = false;
                exWebClient.CancelFlag = true;
                suspendFlag = true;
            } else if (!lockFlag && !string.IsNullOrEmpty(loginUser)) {
                // Otherwise a manual refresh runs only when lockFlag is false and an account is
                // signed in.
                if (!NetworkInterface.GetIsNetworkAvailable()) {
                    MessageBox.Show(this, "このアプリは、ネットワーク接続環境でのみご使用頂けます。\n"
                                                       + "\n"
                                                       + "現在インターネットに接続されていません。\n"
                                                       + "接続を確認の後、再度実行してください。\n"
                                                       , "ヤフオク!出品監視アプリ"
                                                       , MessageBoxButtons.OK
                                                       , MessageBoxIcon.Warning);
                    return;
                }
                error_text = string.Empty;
                // A busy backgroundWorker2 is asked to stop, together with the web client's cancel
                // flag, before backgroundWorker1 starts.
                if (backgroundWorker2.IsBusy) {
                    exWebClient.CancelFlag = true;
                    backgroundWorker2.CancelAsync();
                }
                UpdateNextPoll();
                PreProc();
                backgroundWorker1.RunWorkerAsync(true);
                // RunWorkerAsync returns immediately, so this check runs before the worker's own
                // work. It only sees what UpdateNextPoll and PreProc recorded, and it is offered
                // only when alpha_flag is set.
                if (alpha_flag && !string.IsNullOrEmpty(error_text)) {
                    if (MessageBox.Show(this, "エラーメッセージをクリップボードにコピーしてもよいですか？", "Yahoo!MailChecker", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                        Clipboard.SetText(error_text);
                    }
                }
            }
        }

        /// <summary>
        /// バルーンチップ内容クリアボタンがクリックされた時に発生します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button4_Click(object sender, EventArgs e) {
            // unRead is cleared only when lockFlag is false. The balloon queue and mail list are
            // emptied only with the BalloonClear setting.
            if (!lockFlag) {
                unRead = false;
            }
            if (Settings.Default.BalloonClear) {
                balloonTipList.Clear();
                balloonTipIndex = 1;
                mailList.Clear();
                mailFlag = false;
            }
        }

        /// <summary>
        /// ボタンの有効無効が変更された時に発生します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_EnabledChanged(object sender, EventArgs e) {
            // Shared handler for buttons. A disabled control's tooltip is parked in Tag and
            // blanked, and it is restored from Tag when the control is re-enabled; with no Tag the
            // current tooltip is kept.
            Control control = sender as Control;
            if (control.Enabled) {
                string toolTipText = control.Tag == null ? toolTip1.GetToolTip(control) : control.Tag.ToString();
                toolTip1.SetToolTip(control, toolTipText);
            } else {
                control.Tag = toolTip1.GetToolTip(control);
                toolTip1.SetToolTip(control, string.Empty);
            }
        }

        /// <summary>
        /// KeyPressイベントを処理します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_KeyPress(object sender, KeyPressEventArgs e) {
            // Drops Enter, Escape and Ctrl+A (character 1) as typed characters, since KeyDown
            // handles Enter and Ctrl+A itself.
            if ((e.KeyChar == '\r') || (e.KeyChar == '\u001b') || (e.KeyChar == '\u0001')) {
                e.Handled = true;
            }
        }

        /// <summary>
        /// KeyDownイベントを処理します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_KeyDown(object sender, KeyEventArgs e) {
            TextBox textBox = (TextBox)sender;
            if (e.Control && (e.KeyCode == Keys.A)) {
                textBox.SelectAll();
            }
            if (e.KeyCode == Keys.Return) {
                // Enter in a text box acts like the login button, with all of its checks.
                button1_Click(sender, new EventArgs());
            }
        }

        /// <summary>
        /// コンボボックスでKeyDownイベントを処理します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exComboBox1_KeyDown(object sender, KeyEventArgs e) {
            if (e.Control && (e.KeyCode == Keys.A)) {
                exComboBox1.SelectAll();
            }
        }

        /// <summary>
        /// セルの表示形式を設定するイベントを処理します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e) {
            // Any exception, such as a null value in column 14, is swallowed and the cell keeps
            // its default style.
            try {
                // Columns 7, 9 and 11 hold int values: positive is blue bold, negative red bold,
                // zero black regular. Columns 4, 12 and 13 hold ushort values and are bold above
                // zero. Values of other types leave the style unchanged.
                switch (e.ColumnIndex) {
                    case 7:
                    case 9:
                    case 11:
                        if (e.Value is int) {
                            int i = (int)e.Value;
                            if (i > 0) {
                                e.CellStyle.ForeColor = Color.Blue;
                                e.CellStyle.Font = boldFont;
                            } else if (i < 0) {
                                e.CellStyle.ForeColor = Color.Red;
                                e.CellStyle.Font = boldFont;
                            } else {
                                e.CellStyle.ForeColor = Color.Black;
                                e.CellStyle.Font = regularFont;
                            }
                        }
                        break;
                    case 4:
                        if (e.Value is ushort) {
                            if ((ushort)e.Value > 0) {
                                e.CellStyle.Font = boldFont;
                            } else {
                                e.CellStyle.Font = regularFont;
                            }
                        }
                        break;
                    case 12:
                        if (e.Value is ushort) {
                            if ((ushort)e.Value > 0) {
                                e.CellStyle.Font = boldFont;
                            } else {
                                e.CellStyle.Font = regularFont;
                            }
                        }
                        break;
                    case 13:
                        if (e.Value is ushort) {
                            if ((ushort)e.Value > 0) {
                                e.CellStyle.Font = boldFont;
                            } else {
                                e.CellStyle.Font = regularFont;
                            }
                        }
                        break;
                    case 14:
                        // The checks run in order: ended, minutes left, then 1 to 3 hours. "2 時間"
                        // matches the pattern and turns red, while "5 時間" does not, and neither
                        // does "2時間" without the space.
                        if (e.Value.ToString().IndexOf("終了") != -1) {
                            // 終了した場合
                            e.CellStyle.Font = boldFont;
                        } else if (e.Value.ToString().IndexOf("分") != -1) {
                            // 残り時間が1時間を切っている場合は赤太字スタイルを適用します。
                            e.CellStyle.ForeColor = e.CellStyle.SelectionForeColor = Color.Red;
                            e.CellStyle.Font = boldFont;
                        } else if (Regex.Match(e.Value.ToString(), @"^[1-3]\s時間").Success) {
                            // 残り時間が3時間を切っている場合は赤細字スタイルを適用します。
                            e.CellStyle.ForeColor = e.CellStyle.SelectionForeColor = Color.Red;
                            e.CellStyle.Font = regularFont;
                        } else {
                            e.CellStyle.Font = regularFont;
                        }
                        break;
                }
            } catch {
            }
        }

        /// <summary>
        /// セルの描画処理を処理します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e) {
            try {
                // Only row headers (column index -1) are custom painted. The top-left header (row
                // -1) shows the total row count, and the others show their 1-based number, so row
                // index 1233 shows "1,234". With no rows the corner is blank.
                if (e.ColumnIndex < 0) {
                    int rowIndex = (e.RowIndex >= 0 ? (e.RowIndex + 1) : dataGridView1.Rows.Count);
                    string text = ((rowIndex == 0) ? string.Empty : rowIndex.ToString("#,0"));

                    // The default header is drawn first, then the number is drawn over it
                    // right-aligned inside a 2-pixel inset. Handled stops the grid from painting
                    // the header again.
                    e.Paint(e.ClipBounds, DataGridViewPaintParts.All);

                    Rectangle rectangle = e.CellBounds;
                    rectangle.Inflate(-2, -2);
                    TextRenderer.DrawText(e.Graphics
                                        , text
                                        , e.CellStyle.Font
                                        , rectangle
                                        , e.CellStyle.ForeColor
                                        , TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
                    e.Handled = true;
                }
            } catch {
            }
        }

        /// <summary>
        /// 画像列の列幅を高さに設定するイベントを処理します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridView1_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e) {
            try {
                if (Settings.Default.ShowImage && e.Column.Equals(Column_Image)) {
                    // Rows follow a 4:3 shape, and integer division drops the remainder first. A
                    // width of 60 gives 60/4*3 = 45, and 62 also gives 45.
                    int height = e.Column.Width / 4 * 3;
                    foreach (DataGridViewRow row in dataGridView1.Rows) {
                        row.Height = height;
                    }
                    dataGridView1.RowTemplate.Height = height;
                }
            } catch {
            }
        }

        /// <summary>
        /// データグリッドビューのサイズ変更イベントを処理します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void dataGridView1_SizeChanged(object sender, EventArgs e) {
            try {
                DataGridViewColumn column = dataGridView1.Columns["Column_Title"];
                int width = column.Width;

                // Switching the title column to Fill and back to None makes the grid size it to
                // the new client width.
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;

                int margin = SystemInformation.VerticalScrollBarWidth + dataGridView1.RowHeadersWidth;
                // The old width is restored when filling shrank it by more than the scroll bar
                // plus row header width. With a margin of 60, a shrink from 300 to 200 is undone,
                // a shrink from 300 to 260 is kept, and growth is always kept.
                if ((width - column.Width) > margin) {
                    column.Width = width;
                }
            } catch {
            }
        }

        /// <summary>
        /// リンクに関連する色をアップデートするイベントを処理します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridView1_SelectionChanged(object sender, EventArgs e) {
            try {
                // The previously selected row gets its normal link colors back before the new
                // selection is recorded; rows whose Index is -1 are skipped.
                if ((_dataGridViewRow != null) && (_dataGridViewRow.Index != -1)) {
                    ((DataGridViewLinkCell)_dataGridViewRow.Cells["Column_Title"]).LinkColor = Color.Black;
                    ((DataGridViewLinkCell)_dataGridViewRow.Cells["Column_Bidder"]).LinkColor = Color.Blue;
                    ((DataGridViewLinkCell)_dataGridViewRow.Cells["Column_Title"]).VisitedLinkColor = Color.DarkOrchid;
                    ((DataGridViewLinkCell)_dataGridViewRow.Cells["Column_Bidder"]).VisitedLinkColor = Color.DarkOrchid;
                }
                if (dataGridView1.SelectedRows.Count != 0) {
                    _dataGridViewRow = dataGridView1.SelectedRows[0];
                } else {
                    _dataGridViewRow = null;
                }
                // The selected row gets white links and lavender visited links.
                if ((_dataGridViewRow != null) && (_dataGridViewRow.Index != -1)) {
                    ((DataGridViewLinkCell)_dataGridViewRow.Cells["Column_Title"]).LinkColor = Color.White;
                    ((DataGridViewLinkCell)_dataGridViewRow.Cells["Column_Bidder"]).LinkColor = Color.White;
                    ((DataGridViewLinkCell)_dataGridViewRow.Cells["Column_Title"]).VisitedLinkColor = Color.Lavender;
                    ((DataGridViewLinkCell)_dataGridViewRow.Cells["Column_Bidder"]).VisitedLinkColor = Color.Lavender;
                }
            } catch {
            }
        }

        /// <summary>
        /// セルの値を比較した結果に従ってソートとグループ化を行うイベントを処理します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridView1_SortCompare(object sender, DataGridViewSortCompareEventArgs e) {
            try {
                // Only the remaining-time column is compared here; other columns keep the grid's
                // default comparison. Rows are ranked as ended with a bidder (0), ended without
                // one (1) and still running (2), and ties go by EndDate. A running item against an
                // ended sold one gives 2 - 0 = 2, so ascending order puts the sold item first.
                if (e.Column.Index == Column_Remain.Index) {
                    DataClass data1 = (DataClass)dataGridView1.Rows[e.RowIndex1].Cells["Column_Dummy"].Value;
                    DataClass data2 = (DataClass)dataGridView1.Rows[e.RowIndex2].Cells["Column_Dummy"].Value;
                    int i = (data1.RemainTime.IndexOf("終了") != -1) ? (!string.IsNullOrEmpty(data1.Bidder) ? 0 : 1) : 2;
                    int j = (data2.RemainTime.IndexOf("終了") != -1) ? (!string.IsNullOrEmpty(data2.Bidder) ? 0 : 1) : 2;
                    e.SortResult = (i - j != 0) ? (i - j) : DateTime.Compare(data1.EndDate, data2.EndDate);
                    e.Handled = true;
                }
            } catch {
            }
        }

        /// <summary>
        /// 画像・名称表示の切り替わりを処理します。
        /// </summary>
        /// <param name="visible">true 画像表示; false タイトル表示</param>
        public void ShowImageVisibleChanged(bool visible) {
            try {
                // The choice is saved to settings immediately.
                Settings.Default.ShowImage = Column_Image.Visible = visible;
                Settings.Default.Save();
                // Rows are 45 pixels high with images and 21 without, for both new and existing
                // rows.
                dataGridView1.RowTemplate.Height = Settings.Default.ShowImage ? 45 : 21;
                foreach (DataGridViewRow row in dataGridView1.Rows) {
                    row.Height = Settings.Default.ShowImage ? 45 : 21;
                }
                // A width of 60 matches the 45-pixel height under the 4:3 rule in
                // dataGridView1_ColumnWidthChanged.
                Column_Image.Width = 60;
            } catch(Exception e) {
                MessageBox.Show(this, e.Message, "ヤフオク!出品監視アプリ", MessageBoxButtons.OK, MessageBoxIcon.Error);
                error_text += "-------ShowImageVisibleChanged-------" + Environment.NewLine;
                error_text += ErrorText(e);
            }
        }
        #endregion メイン処理

        #region データ取得処理
        /// <summary>
        /// GetListから呼ばれる部分で、セッションエラー処理を行います。
        /// </summary>
        /// <param name="num">ページカウント</param>
        /// <param name="error">エラー時にエラーダイアログを表示するか</param>
        private ArrayList GetRefreshList(MethodBase method, int num, bool error) {
            string result = string.Empty;
            // Without a network connection no sign-in is tried, and only the connection message is
            // collected.
            if (!NetworkInterface.GetIsNetworkAvailable()) {
                result += "・インターネットに接続されていません。接続を確認して下さい。\r\n";
            }
            if (string.IsNullOrEmpty(result)) {
                string text = "「セッションの有効期限が切れました。再ログインが必要です。」";
                ShowBalloonTip(text, ToolTipIcon.Warning);
                UserData data;
                // Uses the same account lookup as Login, but without the blank-input check.
                int index = exComboBox1.Items.IndexOf(exComboBox1.Text);
                if (index == -1) {
                    data = new UserData(exComboBox1.Text, textBox2.Text);
                } else {
                    data = (UserData)exComboBox1.Items[index];
                	data.CheckCookies(textBox2.Text);
                }
                string eHantei = exWebClient.Login(data);

                if (eHantei.Equals("<&mistake>")) {
                    result += "・IDまたはパスワードが違います。\r\n";
                } else if (eHantei.Equals("<&char_aut>")){
                    result += "・文字認証を求められています。暫く時間を置いて試して下さい。\r\n";
                } else if (eHantei.StartsWith("<&") || string.IsNullOrEmpty(eHantei)) {
                    result += "・ログインに失敗しました。\r\n";
                }
            }
            // On failure the monitoring timers are switched off and an empty list is returned.
            // Having fewer than 50 entries, it ends the caller's paging loop.
            if (!string.IsNullOrEmpty(result)) {
                result = "「セッションの有効期限が切れました。再ログインが必要です。」\r\n" + result;
                ShowBalloonTip(result, ToolTipIcon.Warning);
                timer1.Enabled = timer5.Enabled = false;
                return new ArrayList();
            } else {
                result = "「セッションの有効期限が切れました。」\r\n"
                       + "・再ログインに成功しました。";
                ShowBalloonTip(result, ToolTipIcon.Info);
                // On success the page method that found the expired session is called again by
                // reflection with the same page number and error flag, so its rows take the place
                // of the lost page.
                return (ArrayList)method.Invoke(this, new object[] { num, error });
            }
        }

        /// <summary>
        /// 出品中商品一覧ページから商品データを取得します。
        /// </summary>
        /// <param name="error">エラー時にエラーダイアログを表示するか</param>
        private ArrayList GetSellingList(bool error) {
            // Fetches pages 1, 2 and so on until one returns fewer than 50 rows. 120 items take
            // pages of 50, 50 and 20, while exactly 100 items need a third request that returns 0.
            // A failed page returns the rows parsed so far, which stops the loop unless it had 50.
            int num = 1;
            ArrayList list = new ArrayList();
            ArrayList page = new ArrayList();

            do {
                page = GetSellingList(num, error);
                list.AddRange(page);
                num++;
            }
            while (page.Count == 50);
            return list;
        }

        /// <summary>
        /// GetSellingList(bool)から呼ばれる部分で、指定したページの商品データを取得します。
        /// </summary>
        /// <param name="num">ページカウント</param>
        /// <param name="error">エラー時にエラーダイアログを表示するか</param>
        private ArrayList GetSellingList(int num, bool error) {
            ArrayList list = new ArrayList();

            try {
                // Requests page num of the selling list at 50 items per page, the size the loop's
                // test relies on.
                string url = "https://auctions.yahoo.co.jp/openuser/jp/show/mystatus?select=selling&picsnum=50&apg=" + num;
                string html = exWebClient.DownloadText(url);
                // This marker means the session expired; GetRefreshList signs in again and retries
                // this same overload, passed as the current method.
                if (Regex.Match(html, "<!-- Refresh login page every 15 minutes -->").Success)
                    return GetRefreshList(MethodInfo.GetCurrentMethod(), num, error);
                // Only the block between the LISTING comment markers is searched, and it is split
                // into table rows. (?:.|\n) is used because . does not match a newline.
                MatchCollection mc = Regex.Matches(Regex.Match(html, "<!--\nLISTING\n-->(?:.|\n)+?<!--\n/LISTING\n-->").Value, "<tr.*?>(?:.|\n)+?</tr>");

                for (int i = 0; i < mc.Count; i++) {
                    MatchCollection tds = Regex.Matches(mc[i].Value, "<td.*?>((?:.|\n)+?)</td>");

                    // The first link in the row is taken as the item; the fifth cell supplies the
                    // bidder link and name.
                    string itemURL = Regex.Match(mc[i].Value, "<a href=\"((?:.|\n)+?)\".*?>").Groups[1].Value;
                    Match m = Regex.Match(tds[4].Groups[1].Value, "<a href=\"(?<url>.*?)\">(?<bidder>.*?)</a>");
                    string bidderURL = m.Groups["url"].Value;
                    string bidder = m.Groups["bidder"].Value;
                    // Row layout: [0] bidder, [1] bidder link, [9] item link, and the rest null.
                    list.Add(new string[] { bidder, bidderURL, null, null, null, null, null, null, null, itemURL });
                }
            } catch (Exception e) {
                // With error true the user is asked whether to abort, and Yes sets suspendFlag;
                // otherwise a timestamped balloon reports it. Either way the details go to
                // error_text, and a row with fewer than five cells throws and ends the page here.
                if (error) {
                    if (MessageBox.Show(this, e.Message + "\n\nデータ更新処理を中止しますか？　　　　　　　　", "ヤフオク!出品監視アプリ", MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
                        suspendFlag = true;
                    }
                } else {
                    ShowBalloonTip(e.Message + "(" + NtpDateTime.Now.ToString("HH:mm") + ")", true);
                }
                error_text += "-------GetSellingList-------" + Environment.NewLine;
                error_text += ErrorText(e);
            }
            return list;
        }

        /// <summary>
        /// 落札者ありで終了した商品一覧ページから商品データを取得します。
        /// </summary>
        /// <param name="error">エラー時にエラーダイアログを表示するか</param>
        private ArrayList GetWinnerList(bool error) {
            // Runs the same paging loop as GetSellingList over the closed-with-winner pages.
            int num = 1;
            ArrayList list = new ArrayList();
            ArrayList page = new ArrayList();

            do {
                page = GetWinnerList(num, error);
                list.AddRange(page);
                num++;
            }
            while (page.Count == 50);
            return list;
        }

        /// <summary>
        /// GetWinnerList(bool)から呼ばれる部分で、指定したページの商品データを取得します。
        /// </summary>
        /// <param name="num">ページカウント</param>
        /// <param name="error">エラー時にエラーダイアログを表示するか</param>
        private ArrayList GetWinnerList(int num, bool error) {
            ArrayList list = new ArrayList();

            try {
                string url = "https://auctions.yahoo.co.jp/closeduser/jp/show/mystatus?select=closed&hasWinner=1&picsnum=50&apg=" + num;
                string html = exWebClient.DownloadText(url);
                if (Regex.Match(html, "<!-- Refresh login page every 15 minutes -->").Success)
                    return GetRefreshList(MethodInfo.GetCurrentMethod(), num, error);
                // Rows come from the block between the SORT DATA HEAD AND LISTING markers and must
                // carry a class attribute.
                MatchCollection mc = Regex.Matches(Regex.Match(html, "<!--\nSORT DATA HEAD AND LISTING\n-->(?:.|\n)+?<!--\n/SORT DATA HEAD AND LISTING\n-->").Value, "<tr class=\".*?\".+?>(?:.|\n)+?</tr>");
                for (int i = 0; i < mc.Count; i++) {
                    MatchCollection tds = Regex.Matches(mc[i].Value, @"<td align=.*?>((?:.|\n)+?)</td>");
                    string auctionID = tds[1].Groups[1].Value;
                    string endtime = tds[4].Groups[1].Value;
                    string itemURL = Regex.Match(tds[2].Groups[1].Value, "href=\"((?:.|\n)+?)\"").Groups[1].Value;
                    DateTime dt;
                    // A failed parse leaves dt at MinValue, which the next test excludes and which
                    // is then formatted as is.
                    DateTime.TryParse(endtime, out dt);
                    // A date more than a day ahead is taken as last year's. If "12/30 21:00" is
                    // read as this year's date on 5 January, it becomes 30 December of the
                    // previous year.
                    if (dt > NtpDateTime.Now.AddDays(1) && dt != DateTime.MinValue) {
                        dt = dt.AddYears(-1);
                    }
                    endtime = dt.ToString("G");
                    // When cleaning, the first row that ended before notifyTime's minute ends this
                    // page's loop, so later rows on the page are skipped too.
                    if (cleanFlag && notifyTime >= dt.AddMinutes(1))
                        break;
                    // Row layout: [0] auction ID (cell 1), [4] formatted date, [5] item link.
                    list.Add(new string[] { auctionID, null, null, null, endtime, itemURL });
                }
            } catch (Exception e) {
                // Uses the same error handling as GetSellingList.
                if (error) {
                    if (MessageBox.Show(this, e.Message + "\n\nデータ更新処理を中止しますか？　　　　　　　　", "ヤフオク!出品監視アプリ", MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
                        suspendFlag = true;
                    }
                } else {
                    ShowBalloonTip(e.Message + "(" + NtpDateTime.Now.ToString("HH:mm") + ")", true);
                }
                error_text += "-------GetWinnerList-------" + Environment.NewLine;
                error_text += ErrorText(e);
            }
            return list;
        }

        /// <summary>
        /// 落札者なしで終了した商品一覧ページから商品データを取得します。
        /// </summary>
        /// <param name="error">エラー時にエラーダイアログを表示するか</param>
        private ArrayList GetClosedList(bool error) {
            // Runs the same paging loop over the pages of GetClosedList(int, bool).
            int num = 1;
            ArrayList list = new ArrayList();
            ArrayList page = new ArrayList();

            do {
                page = GetClosedList(num, error);
                list.AddRange(page);
                num++;
            }
            while (page.Count == 50);
            return list;
        }
        #endregion
    }
}
