/*
 * Event handlers for a WinForms relisting dialog, kept as one part of a partial form class. Radio
 * buttons, check boxes and combo boxes enable each other's fields and rebuild preview labels. The
 * shipping-method combo box is matched against saved ShipItem entries, and the fields that differ
 * are tinted. The shared flags selectFlag and focusFlag tell the refresh methods whether a change
 * came from the user or from code. A single BackgroundWorker runs one of three jobs (load, relist,
 * fetch info) chosen by its argument, while a modal ExForm shows progress until a completion
 * handler closes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.Serialization.Json;

using Utilities;
using YahooAuctionSaleMonitorAppli.Properties;
using System.Web;

namespace YahooAuctionSaleMonitorAppli {
	public partial class ReSubmitForm : Form {
		
		private void radioButtonA_CheckedChanged(object sender, EventArgs e) {
			labelNum1.Enabled = labelYen1.Enabled = numericUpDown4.Enabled = labelNum4.Enabled = labelYen4.Enabled =
			numericUpDown1.Enabled = radioButton1.Checked;

			// The lower-limit field shows the smaller of the two prices, unless the second is zero
			// or below. For example, 1500 and 1000 shows 1000, while 1500 and 0 shows 1500. A zero
			// value is shown as blank text.
			if(radioButton1.Checked) {
				numericUpDown1.Text = (numericUpDown1.Value == 0) ? string.Empty :
					(((numericUpDown1.Value < numericUpDown2.Value) || (numericUpDown2.Value <= 0)) ?
					numericUpDown1.Value : numericUpDown2.Value).ToString();
				numericUpDown2.Text = (numericUpDown2.Value == 0) ? string.Empty : numericUpDown2.Value.ToString();
				
				numericUpDown4.Text = string.Empty;

			} else {
				numericUpDown1.Text = string.Empty;
				// When the lower-limit option is off, a zero second price takes over the first
				// price, so the value typed there is not lost.
				numericUpDown2.Text = (numericUpDown2.Value == 0) ? numericUpDown1.Value.ToString() : numericUpDown2.Value.ToString();

				numericUpDown4.Text = string.Empty;
			}
		}

		private void radioButtonB_CheckedChanged(object sender, EventArgs e) {
			textBox2.Tag = true;

			// textBox2 holds one of two buffers. The text on screen is saved into the buffer being
			// left before the other buffer is shown, so switching back and forth keeps both edits.
			if(radioButton4.Checked) {
				_html = textBox2.Text;
				textBox2.Text = _text;
			} else {
				_text = textBox2.Text;
				textBox2.Text = _html;
			}
			button2.Enabled = !radioButton4.Checked;
		}

		private void radioButtonC_CheckedChanged(object sender, EventArgs e) {
			checkBox3.Enabled = label18.Enabled = radioButton6.Checked;
		}

		private void radioButtonD_CheckedChanged(object sender, EventArgs e) {
			radioButton18.Enabled = radioButton19.Enabled = radioButton20.Enabled = radioButton9.Checked;
			radioButtonE_CheckedChanged(sender, e);
		}

		private void radioButtonE_CheckedChanged(object sender, EventArgs e) {
			// The refresh runs only when the sender has focus, so a check change made by code does
			// nothing here. focusFlag is true for the whole refresh, which lets SetEnabled preset
			// the cost and lets SetBackColor treat an unselected method as user input. SetEnabled
			// runs first because the colour rules test Enabled.
			if(((RadioButton)sender).Focused) {
				focusFlag = true;
				SetEnabled();
				SetBackColor();
				SetLabelColor();
				focusFlag = false;
			}
		}
		
		//---------------------------------------------------------------------
		
		private void checkBox1_CheckedChanged(object sender, EventArgs e) {
			// The price-drop choice only matters when at least one relisting is chosen (index
			// above 0) and the price-drop box is ticked.
			exComboBox4.Enabled = labelPriceDown.Enabled = (exComboBox3.SelectedIndex > 0) && checkBox1.Checked;
		}

		private void checkBox12_CheckedChanged(object sender, EventArgs e) {
			exComboBox7.Enabled = checkBox12.Checked;
		}

		private void checkBox15_CheckedChanged(object sender, EventArgs e) {
			exComboBox8.Enabled = checkBox15.Checked;
		}
		
		private void checkBox18_CheckedChanged(object sender, EventArgs e) {
			// The three extra cost fields need both the extra-cost box and radioButton18. The same
			// rule is kept in SetEnabled.
			numericUpDown7.Enabled = labelNum7.Enabled = labelYen7.Enabled = numericUpDown8.Enabled = labelNum8.Enabled =
			labelYen8.Enabled = numericUpDown9.Enabled = labelNum9.Enabled = labelYen9.Enabled =
				checkBox18.Checked && radioButton18.Checked;
			
			if(checkBox18.Focused) {
				SetBackColor();
			}
		}

		private void exComboBox1_SelectedIndexChanged(object sender, EventArgs e) {
			if(exComboBox1.SelectedIndex == -1)
				return;

			// The end-time list is remembered as an int so the same item can be found again in the
			// rebuilt list. If it is not found, the first entry is selected.
			var item = (EndDayItem)exComboBox1.SelectedItem;
			int etVal = (exComboBox2.SelectedIndex == -1) ? 0 : ((EndTimeItem)exComboBox2.SelectedItem).Value;
			var date = item.Date;
			
			// The first day starts at its own hour, and every later day starts at midnight.
			if(exComboBox1.SelectedIndex != 0)
				date = date.AddHours(-date.Hour);
			
			exComboBox2.Items.Clear();
			
			// One item is added per hour, until the day changes or endDate is reached. If the
			// first day starts at 14:00, it gets 14:00 to 23:00 (10 items), and a later day gets
			// up to 24.
			for( ; (date.Day == item.Date.Day) && (date < endDate); date=date.AddHours(1)) {
				exComboBox2.Items.Add(new EndTimeItem(date));
			}
			
			var index = exComboBox2.Items.IndexOf(etVal);
			exComboBox2.SelectedIndex = (index == -1) ? 0 : index;
		}

		private void exComboBox2_SelectedIndexChanged(object sender, EventArgs e) {
			if(exComboBox2.SelectedIndex == -1)
				return;
			
			var duration = ((EndTimeItem)exComboBox2.SelectedItem).GetDuration(startDate);
			labelDuration.Text = string.Format("({0}日間)", duration);
			
			// A new end time changes the duration, so the relisting dates and the price-drop lines
			// below are rebuilt in turn.
			exComboBox3_SelectedIndexChanged(sender, e);
		}
		
		private void exComboBox3_SelectedIndexChanged(object sender, EventArgs e) {
			if(exComboBox2.SelectedIndex == -1)
				return;
			
			var et = (EndTimeItem)exComboBox2.SelectedItem;
			var duration = et.GetDuration(startDate);
			var cldt = et.GetClosingDate(startDate);
			
			labelReSubmit.Text = string.Empty;
			
			// The selected index is the number of relistings. Relisting i+1 falls at startDate
			// plus (i+1) durations plus the closing offset. With a duration of 3 and an offset of
			// 0, the dates are at 3, 6 and 9 days.
			for(int i=0; i < exComboBox3.SelectedIndex; i++) {
				var dt = startDate.AddDays(duration*(i+1) + cldt);
				
				labelReSubmit.Text += string.Format("{0} 回目：{1:MM月dd日(ddd)}　", i+1, dt);
			}
			
			checkBox1.Enabled = (exComboBox3.SelectedIndex > 0);
			exComboBox4.Enabled = labelPriceDown.Enabled = (exComboBox3.SelectedIndex > 0) && checkBox1.Checked;
			
			exComboBox4_SelectedIndexChanged(sender, e);
		}

		private void exComboBox4_SelectedIndexChanged(object sender, EventArgs e) {
			// The price drop starts from whichever price the active option uses.
			int price = (radioButton1.Checked) ? (int)numericUpDown1.Value : (int)numericUpDown2.Value;
			// Index 0 means 5 percent, index 1 means 10 percent, and so on in steps of 5.
			int percent = (exComboBox4.SelectedIndex + 1) * 5;
			
			labelPriceDown.Text = string.Empty;
			
			for(int i=0; i < exComboBox3.SelectedIndex; i++) {
				// The drop compounds, and integer division drops fractions. At 10 percent, 1000
				// becomes 900, then 810, then 729.
				price = (price * (100-percent)) / 100;
				
				labelPriceDown.Text += string.Format("{0} 回目：{1:#,0}円　", i+1, price);
			}
		}
		
		//---------------------------------------------------------------------
		
		private void exComboBox_TextChanged(object sender, EventArgs e) {
			var c = (ExComboBox)sender;

			textBox_TextChanged(sender, e);

			// Typed text that matches an item selects it and clears the highlight. Otherwise the
			// box turns pale orange.
			var index = c.Items.IndexOf(c.Text);

			if(index != -1) {
				c.SelectedIndex = index;
				toolTip2.Hide(c);
			} else {
				// The tooltip appears only on the change from a matching to a non-matching text,
				// not on every keystroke.
				if(c.BackColor.Equals(System.Drawing.SystemColors.Window)) {
					toolTip2.Show(toolTipText, c, 1500);
				}
			}

			c.BackColor = (index != -1) ? System.Drawing.SystemColors.Window : paleOrange;
		}

		private void exComboBox11_TextChanged(object sender, EventArgs e) {
			// selectFlag guards against re-entry: changing SelectedIndex below raises this box's
			// events again. While it is set, exComboBox11_SelectedIndexChanged skips its own
			// refresh, so the refresh runs once, here.
			if(selectFlag)
				return;
			
			selectFlag = true;
			
			int index = 0;
			
			// The match is by ShipItem.Name, with the loop counter used as the item index. The
			// selection changes only when it points elsewhere, which avoids a needless
			// SelectedIndexChanged.
			foreach(ShipItem si in exComboBox11.Items) {
				if(string.Equals(si.Name, exComboBox11.Text)) {
					if(index != exComboBox11.SelectedIndex) {
						exComboBox11.SelectedIndex = index;
					}
					break;
				}
				index ++;
			}
			
			textBox_TextChanged(sender, e);
			
			// The refresh runs for user typing, or when the text was copied in from exComboBox12
			// by its selection handler.
			if(exComboBox11.Focused || string.Equals(exComboBox11.Text, exComboBox12.Text)) {
				SetEnabled();
				SetBackColor();
				SetLabelColor();
			}
			
			selectFlag = false;
		}
		
		private void exComboBox11_SelectedIndexChanged(object sender, EventArgs e) {
			if(exComboBox11.SelectedIndex != -1) {
				var ci = (ShipItem)exComboBox11.SelectedItem;
				
				// A new selection clears toolTipFlag, so SetBackColor may show the mismatch
				// tooltip again.
				toolTipFlag = false;
				
				if(!isBeta) {
					textBox5.Text = ci.URL;
				}

				if(radioButton18.Checked) {
					numericUpDown6.Value = ci.Price;
				}
				else {
					// -1 marks a field as empty. SetBackColor highlights any enabled field holding
					// -1.
					numericUpDown6.Value = -1;
					numericUpDown6.Text = string.Empty;
				}
				
				// Short-circuit evaluation means the extra-cost box is only set from the item when
				// radioButton18 is checked. When it is not, the box keeps its state and the three
				// fields are emptied.
				if(radioButton18.Checked && (checkBox18.Checked = ci.LongFlag)) {
					numericUpDown7.Value = ci.Hokkaido;
					numericUpDown8.Value = ci.Okinawa;
					numericUpDown9.Value = ci.Isolated;
				}
				else {
					numericUpDown7.Text = numericUpDown8.Text = numericUpDown9.Text = string.Empty;
					numericUpDown7.Value = numericUpDown8.Value = numericUpDown9.Value = -1;
				}
				
			} else {
				checkBox18.Checked = false;
				numericUpDown6.Text = numericUpDown7.Text = numericUpDown8.Text = numericUpDown9.Text = string.Empty;
				numericUpDown6.Value = numericUpDown7.Value = numericUpDown8.Value = numericUpDown9.Value = -1;
			}
			
			// The increment is set back to 1 after the -1 markers are written.
			numericUpDown6.Increment =
			numericUpDown7.Increment = numericUpDown8.Increment = numericUpDown9.Increment = 1;
			
			// Called with this box as sender so the selection index is remembered in comboIndex3.
			exComboBoxA_SelectedIndexChanged(sender, e);
			
			if(!selectFlag) {
				SetEnabled();
				SetBackColor();
				SetLabelColor();
			}
		}

		private void exComboBox12_SelectedIndexChanged(object sender, EventArgs e) {
			// Index 0 is ignored. A later choice clears the saved-item selection first, with
			// selectFlag set so its handler skips the refresh. The name is then copied as text
			// with focusFlag set, so SetEnabled presets the cost for that name.
			if(exComboBox12.SelectedIndex > 0) {
				selectFlag = true;
				exComboBox11.SelectedIndex = -1;
				selectFlag = false;
				
				focusFlag = true;
				exComboBox11.Text = exComboBox12.Text;
				focusFlag = false;
			}
		}
		
		private void exComboBox13_SelectedIndexChanged(object sender, EventArgs e) {
			miniPref = exComboBox13.SelectedIndex;
			
			SetLabelColor();
		}
		
//-----------------------------------------------------------------------------
		
		void exComboBoxA_SelectedIndexChanged(object sender, EventArgs e) {
			// The last valid index of each combo box is kept in comboIndex1 to comboIndex3. The
			// context menu's edit command then targets that entry even after the text has been
			// changed.
			var c = (ExComboBox)sender;
			
			if(c.SelectedIndex != -1) {
				if(exComboBox7.Equals(sender)) {
					comboIndex1 = c.SelectedIndex;
				}
				
				if(exComboBox8.Equals(sender)) {
					comboIndex2 = c.SelectedIndex;
				}
					
				if(exComboBox11.Equals(sender)) {
					comboIndex3 = c.SelectedIndex;
				}
				
				if(!string.IsNullOrEmpty(c.Text)) {
					// The caret is put at the end of the selected text.
					c.SelectionStart = c.Text.Length;
				}
			}
		}
		
		void exComboBoxB_SelectedIndexChanged(object sender, EventArgs e) {
			SetLabelColor();
		}

		private void SetBackColor() {
			// s is null when the typed name matches no saved item. With no saved item, a cost
			// field is highlighted only while it holds -1 or the change came from the user.
			var s = exComboBox11.SelectedItem as ShipItem;

			textBox5.BackColor = (textBox5.Enabled && (s != null) && !string.Equals(s.URL, textBox5.Text)) ?
				paleYellow : System.Drawing.SystemColors.Window;

			checkBox18.BackColor = (checkBox18.Enabled && (s != null) && (s.LongFlag != checkBox18.Checked)) ?
				paleYellow : System.Drawing.SystemColors.Window;

			// A field is pale yellow when it is enabled and either is empty (-1) or differs from
			// the selected saved item. Disabled fields always keep the window colour.
			numericUpDown6.BackColor = (numericUpDown6.Enabled &&
				((numericUpDown6.Value == -1) || ((s == null) && (focusFlag || numericUpDown6.Focused)) || ((s != null) && (s.Price != (int)numericUpDown6.Value))))
				? paleYellow : System.Drawing.SystemColors.Window;

			numericUpDown7.BackColor = (numericUpDown7.Enabled &&
				((numericUpDown7.Value == -1) || ((s != null) && (s.Hokkaido != (int)numericUpDown7.Value))))
				? paleYellow : System.Drawing.SystemColors.Window;

			numericUpDown8.BackColor = (numericUpDown8.Enabled &&
				((numericUpDown8.Value == -1) || ((s != null) && (s.Okinawa != (int)numericUpDown8.Value))))
				? paleYellow : System.Drawing.SystemColors.Window;

			numericUpDown9.BackColor = (numericUpDown9.Enabled &&
				((numericUpDown9.Value == -1) || ((s != null) && (s.Isolated != (int)numericUpDown9.Value))))
				? paleYellow : System.Drawing.SystemColors.Window;

			// The combo box turns orange, and offers add, edit or delete through its menu, when no
			// saved item is selected, the text differs from its name, or any field above is
			// highlighted.
			var flag = ((s == null) ||	// 追加・修正・削除用
				!string.Equals(s.Name, exComboBox11.Text) ||
				(textBox5.BackColor != System.Drawing.SystemColors.Window) ||
				(checkBox18.BackColor != System.Drawing.SystemColors.Window) ||
				(numericUpDown6.BackColor != System.Drawing.SystemColors.Window) ||
				(numericUpDown7.BackColor != System.Drawing.SystemColors.Window) ||
				(numericUpDown8.BackColor != System.Drawing.SystemColors.Window) ||
				(numericUpDown9.BackColor != System.Drawing.SystemColors.Window)
			);

			// toolTipFlag suppresses the tooltip. Once it is set, only a new selection clears it
			// again.
			if(flag && !toolTipFlag) {
				toolTip2.Show(toolTipText, exComboBox11, 1500);
			} else {
				toolTip2.Hide(exComboBox11);
			}

			exComboBox11.BackColor = flag ? paleOrange : System.Drawing.SystemColors.Window;
		}
		
		private void SetLabelColor() {
			// The yellow marks on label7 and label12 apply only with radioButton18 checked and one
			// of the three listed names chosen in exComboBox12. They also need the matching combo
			// box to be unset (index 0 or below).
			var flag = (radioButton18.Checked &&
				(string.Equals(exComboBox12.Text, "はこBOON") ||
				 string.Equals(exComboBox12.Text, "ヤフネコ!パック (宅急便)") ||
				 string.Equals(exComboBox12.Text, "ゆうパック (お手軽版)"))
			);

			label7.BackColor = ((exComboBox9.SelectedIndex <= 0) & flag) ? paleYellow : System.Drawing.SystemColors.Window;
			label12.BackColor = ((exComboBox10.SelectedIndex <= 0) & flag) ? paleYellow : System.Drawing.SystemColors.Window;

			// label14 depends only on its own combo box and one method name, not on radioButton18.
			label14.BackColor = ((exComboBox13.SelectedIndex <= 0) &&
				string.Equals(exComboBox12.Text, "はこBOON mini"))
				? paleYellow : System.Drawing.SystemColors.Window;
		}
		
		private void SetEnabled() {
			var t = exComboBox11.Text;
			var fixedRate = (string.Equals(t, "ヤフネコ!パック (ネコポス)") ||
				string.Equals(t, "ヤフネコ!パック (宅急便ｺﾝﾊﾟｸﾄ)") ||
				string.Equals(t, "ヤフネコ!パック (宅急便)") ||
				string.Equals(t, "ゆうパケット (お手軽版)") ||
				string.Equals(t, "ゆうパック (お手軽版)") ||
				string.Equals(t, "はこBOON") ||
				string.Equals(t, "はこBOON mini"));
			
			// For the fixed-rate methods named above, the cost fields stay disabled.
			numericUpDown6.Enabled = labelNum6.Enabled = labelYen6.Enabled = radioButton18.Enabled && radioButton18.Checked && !fixedRate;
			// The extra-cost box follows the same rule as the cost field. The three extra fields
			// are set after it because they read its Enabled state.
			checkBox18.Enabled = radioButton18.Enabled && radioButton18.Checked && !fixedRate;
			numericUpDown7.Enabled = labelNum7.Enabled = labelYen7.Enabled = numericUpDown8.Enabled = labelNum8.Enabled = labelYen8.Enabled =
			numericUpDown9.Enabled = labelNum9.Enabled = labelYen9.Enabled =  radioButton18.Enabled && checkBox18.Enabled && checkBox18.Checked;
			// The second panel is shown only for one method name, and it holds the extra choice
			// read by exComboBox13.
			splitContainer1.Panel2Collapsed = !string.Equals(exComboBox11.Text, "はこBOON mini");
			
			// A preset applies only to a typed name with no saved item, during a user-driven
			// refresh. Any name not in the table, or an unchecked radioButton18, gives -1 (empty).
			if((exComboBox11.SelectedIndex == -1) && focusFlag) {
				numericUpDown6.Value =
					(!radioButton18.Checked) ? -1 :
					string.Equals(t, "ヤフネコ!パック (ネコポス)") ? 205 :
					string.Equals(t, "ゆうパケット (お手軽版)") ? 205 :
					string.Equals(t, "レターパックプラス") ? 510 :
					string.Equals(t, "レターパックライト") ? 360 :
					string.Equals(t, "ゆうパケット") ? 250 :
					string.Equals(t, "ゆうメール") ? 180 :
					string.Equals(t, "クリックポスト") ? 164 :
					string.Equals(t, "定形外郵便") ? 120 :
					string.Equals(t, "定形郵便") ? 82 : -1;
			}
		}

		//-------------------------------------------------------------------------------

		void tabControl1_SelectedIndexChanged(object sender, EventArgs e) {
			if(tabControl1.SelectedIndex == -1)
				return;

			// Each tab is identified by its Tag, not by its position.
			var tab = Convert.ToInt32(tabControl1.SelectedTab.Tag);

			// Tabs other than 2 and 3 get the fixed minSize and cannot be maximised. Tabs 2 and 3
			// get back the size saved in formSize. MaximumSize is cleared before Size is set, so
			// the saved size is not clamped.
			if((tab != 2) && (tab != 3)) {
				WindowState = FormWindowState.Normal;
				Size = MaximumSize = minSize;
				MaximizeBox = false;
			} else
			if(WindowState == FormWindowState.Normal) {
				MaximumSize = System.Drawing.Size.Empty;
				Size = formSize;
				MaximizeBox = true;
			}

			if(tab == 3) {
				webBrowser1.DocumentText = GetExplainHtml();
				if(webBrowser1.Document != null) {
					webBrowser1.Document.Focus();
				}
			}

			// Tab 5 fetches auction info in the background only when infoFlag is set. ShowDialog
			// blocks until the page has loaded or the worker has finished, because either one
			// closes the progress form.
			if(tab == 5) {
				if(infoFlag) {
					backgroundWorker1.RunWorkerAsync(2);

					if((exForm == null) || (exForm.IsDisposed)) {
						exForm = new ExForm(new EventHandler(exForm_CancelEvent));
					}

					// The cancel button is disabled for the info fetch.
					exForm.button.Enabled = false;

					if(!exForm.Visible) {
						exForm.ShowDialog(this);
					}
				}
				if(webBrowser2.Document != null) {
					webBrowser2.Document.Focus();
				}
			}
		}

		void ReSubmitForm_SizeChanged(object sender, EventArgs e) {
			if(tabControl1.SelectedIndex == -1)
				return;

			var tab = Convert.ToInt32(tabControl1.SelectedTab.Tag);

			// The size is saved only in the normal window state on the resizable tabs, so a
			// maximised or fixed size never overwrites formSize.
			if((tab == 2) || (tab == 3)) {
				if(WindowState == FormWindowState.Normal) {
					formSize = Size;
				}
			}
		}

		void webBrowser_NewWindow(object sender, CancelEventArgs e) {
			// Links that would open a new window are blocked.
			e.Cancel = true;
		}

		void webBrowser_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
			// Document can be null before a page loads. Any exception is shown as an error rather
			// than raised.
			try {
				var webBrowser = (WebBrowser)sender;

				if(e.Control && (e.KeyCode == Keys.C)) {
					webBrowser.Document.ExecCommand("Copy", false, null);
				}
				if(e.Control && (e.KeyCode == Keys.A)) {
					webBrowser.Document.ExecCommand("SelectAll", false, null);
				}
			} catch(Exception ex) {
				ShowError(ex);
			}
		}

		void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) {
			var webBrowser = (WebBrowser)sender;

			// A finished page load also closes the progress form left open by the tab 5 fetch.
			if((exForm != null) && !(exForm.IsDisposed) && exForm.Visible) {
				exForm.Close();
			}

			if(webBrowser2.Equals(sender)) {
				// Clearing infoFlag means later visits to tab 5 reuse the loaded table. A
				// successful relist sets the flag again.
				infoFlag = false;
			}

			webBrowser.Document.Focus();
		}

		string GetExplainHtml() {
			// The template's two comment markers are replaced with the description built from
			// textBox2 and with the item title.
			var html = Resources.explain;
			var temp = GetDescription(textBox2.Text);

			return html.Replace("<!--<&body>-->", temp)
				.Replace("<!--<&title>-->", itemData.Title);
		}
		
		void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e) {
			var bw = (BackgroundWorker)sender;
			// The argument chooses the job: 0 loads settings into the form, 1 relists, and 2
			// fetches auction info. Each job sets e.Result to its own number, which
			// RunWorkerCompleted dispatches on.
			var n = Convert.ToInt32(e.Argument);
			
			if(n == 0) {
				// A progress of -1 switches the bar to marquee and updates only the label.
				bw.ReportProgress(-1, "設定中･･･。");
				
				var tag = itemData.Tag as string;

				GetDictionary(tag);
				
				// The controls are filled on the UI thread through Invoke, because this runs on a
				// worker thread.
				this.Invoke((voidDelegate)SetValues);
				e.Result = 0;
			}
			
			if(n == 1) {
				bw.ReportProgress(-1, "準備中･･･。");

				GetValues();

				var html = Preview();

				Thread.Sleep(100);

				bw.ReportProgress(-1, "再出品中･･･。");

				if(ReSubmit(html)) {
					e.Result = 1;

					if(itemData.Type == 1) {
						itemData.IsOpened = true;
						itemData.Date = Utilities.NtpDateTime.Today;
						// The controls are read on the UI thread, as SetValues is.
						this.Invoke((voidDelegate)(() => {
							itemData.Title = textBox1.Text;
							itemData.Price = (radioButton1.Checked) ? (int)numericUpDown1.Value : (int)numericUpDown2.Value;
						}));
					}

					infoFlag = true;
				} else {
					// A failed relist throws, so the worker finishes with e.Error set and the
					// error branch of RunWorkerCompleted runs.
					throw new Exception("再出品に失敗しました。");
				}
			}
			
			if(n == 2) {
				bw.ReportProgress(-1, "オークション情報の取得中･･･。");
				info.DoWork(exWebClient, itemData);
				e.Result = 2;
			}
		}
		
		void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e) {
			try {
				// A negative percentage gives a marquee bar, and -2 also disables the cancel
				// button. A percentage of 0 or more sets the bar's value.
				exForm.progressBar.Style = (e.ProgressPercentage >= 0) ? ProgressBarStyle.Blocks : ProgressBarStyle.Marquee;

				if(e.ProgressPercentage == -2) {
					exForm.button.Enabled = false;
				}

				if(e.ProgressPercentage >= 0) {
					exForm.progressBar.Value = e.ProgressPercentage;
				}

				if(e.UserState != null) {
					exForm.label.Text = "★ " + e.UserState.ToString();
				}
			} catch(Exception ex) {
				ShowError(ex);
			}
		}

		void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			// An error, a cancellation or a missing result all become 32, which matches none of
			// the branches below.
			var result = ((e.Error != null) || e.Cancelled || (e.Result == null)) ? 32 : (int)e.Result;

			try {
				if(e.Error != null) {
					if((exForm != null) && !exForm.IsDisposed) {
						exForm.SetError(e.Error);
					}

					// If the first load has not finished, the form cannot be used: every control
					// but button1 is disabled, and button1 closes with Abort.
					if(!loadFlag) {
						button1.Text = "閉じる";
						button1.DialogResult = DialogResult.Abort;

						foreach(Control c in tabPage1.Controls) {
							c.Enabled = object.Equals(c, button1);
						}
					}
				} else
				if(!e.Cancelled) {
					if(result == 0) {
						loadFlag = true;
					}
					// A successful relist closes the form with OK after a short pause.
					if(result == 1) {
						button1.Text = "閉じる";
						button1.DialogResult = DialogResult.OK;

						Thread.Sleep(500);
						this.Close();
					}
					if(result == 2) {
						webBrowser2.DocumentText = info.Table;
					}
					if(result == 255) {
						button1.Enabled = false;
					}
				}
			} catch(Exception ex) {
				ShowError(ex);
			} finally {
				// The progress form stays open when its button reads the close text, and is closed
				// otherwise. The main form is re-enabled in every case.
				if((exForm != null) && !exForm.IsDisposed && exForm.Visible && !exForm.button.Text.Equals("閉じる")) {
					exForm.Close();
				}

				this.Enabled = true;
			}
		}

		void exForm_CancelEvent(object sender, EventArgs e) {
			// This only asks the worker to stop. The result arrives through RunWorkerCompleted
			// with Cancelled set, if the job checks for it.
			backgroundWorker1.CancelAsync();
		}
		
//-----------------------------------------------------------------------------
		
		public Dictionary<string, string> [] GetDiff(
			System.Collections.Specialized.NameValueCollection data
		) {
			// The result is three dictionaries. The first holds posted fields whose value differs
			// from, or is missing in, the saved form. The second holds hidden fields of the saved
			// form that were not posted, with their saved values. The third holds the saved values
			// of the differing fields. Only the first saved value of a repeated name goes into the
			// third, while a repeated name never posted would make notPosted.Add throw.
			string value1, value2, name;
			
			// The saved form is read from resubmit.html in the application folder, decoded as
			// Shift-JIS.
			var html = File.ReadAllText(Path.Combine(Application.StartupPath, "resubmit.html"), Encoding.GetEncoding("Shift-JIS"));
			var match = Regex.Match(html, "<form method=\"post\" name=\"auction\">(?<form>(?:.|\n)+?)</form>");
			// Only hidden inputs are compared, and each one must give its name attribute before
			// its value attribute.
			var matches = Regex.Matches(match.Groups["form"].Value
				, "<input.*?type=\"hidden\".*?name=\"(?<name>.*?)\".*?value=\"(?<value>(?:.|\n)*?)\".*?>"
			);

			var posted = new Dictionary<string, string>();
			var notPosted = new Dictionary<string, string>();
			var savedValues = new Dictionary<string, string>();
			
			// A NameValueCollection index joins repeated values of one key with commas, so each
			// key is added once.
			foreach(string str in data) {
				value1 = data[str];
				
				posted.Add(str, value1);
			}

			foreach(Match m in matches) {
				name = m.Groups["name"].Value;
				value1 = m.Groups["value"].Value;

				if(posted.ContainsKey(name)) {
					value2 = posted[name];

					// Equal values are removed, so only differing or new fields stay in the first
					// dictionary.
					if(string.Equals(value1, value2)) {
						posted.Remove(name);
					} else if(!savedValues.ContainsKey(name)) {
						savedValues.Add(name, value1);
					}
				} else {
					notPosted.Add(name, value1);
				}
			}

			return new Dictionary<string, string>[]{ posted, notPosted, savedValues };
		}

		static long GetUnixTime(DateTime date) {
			// The time is converted to UTC before subtraction, and the fraction of a second is
			// dropped.
			TimeSpan ts = date.ToUniversalTime() - unix_epoch;

			return ((long)ts.TotalSeconds);
		}

		static DateTime GetDateTime(string unix_time) {
			int value = 0;

			// Text that does not parse leaves 0, so the result is unix_epoch shown in local time.
			int.TryParse(unix_time, out value);

			return GetDateTime(value);
		}

		static DateTime GetDateTime(int val) {
			return unix_epoch.AddSeconds(val).ToLocalTime();
		}

		//---------------------------------------------------------------------

		private void contextMenuStrip1_Opening(object sender, CancelEventArgs e) {
			// The menu is shared by three combo boxes. The source control and its remembered index
			// decide what each command acts on.
			var cb = (ExComboBox)((ContextMenuStrip)sender).SourceControl;
			var index = cb.SelectedIndex;
			var id = exComboBox7.Equals(cb) ? comboIndex1 :
				(exComboBox8.Equals(cb) ? comboIndex2 : comboIndex3);
			
			修正ToolStripMenuItem.Tag = id;

			// The candidate built from the current fields is stored in the menu's Tag. For the
			// shipping box it is a full ShipItem, and for the others it is the text. The add and
			// edit commands insert this object.
			contextMenuStrip1.Tag = exComboBox11.Equals(cb) ?
				new ShipItem(cb.Text, textBox5.Text,
					(int)numericUpDown6.Value, checkBox18.Checked, (int)numericUpDown7.Value,
					(int)numericUpDown8.Value, (int)numericUpDown9.Value)
				: (object)cb.Text;

			var shownItem = contextMenuStrip1.Tag;
			
			追加ToolStripMenuItem.Enabled = !string.IsNullOrEmpty(cb.Text) && !cb.Items.Contains(cb.Text);
			// Edit needs a remembered index still inside the list, and a current selection that is
			// either absent or different from the candidate.
			修正ToolStripMenuItem.Enabled = !string.IsNullOrEmpty(cb.Text) && (id != -1) && (id < cb.Items.Count) && ((cb.SelectedIndex == -1) || !cb.SelectedItem.Equals(shownItem));
			削除ToolStripMenuItem.Enabled = (index != -1);
			上へToolStripMenuItem.Enabled = (index != -1) && (index > 0);
			// Moving down needs an item after the selection, so index+2 in the move-down handler
			// never goes past Count.
			下へToolStripMenuItem.Enabled = (index != -1) && (index < cb.Items.Count-1);
			
			// Cut and copy need selected text, so the text handed to Clipboard.SetText is never
			// empty.
			切り取りToolStripMenuItem.Enabled = コピーToolStripMenuItem.Enabled = !string.IsNullOrEmpty(cb.SelectedText);
			貼り付けToolStripMenuItem.Enabled = Clipboard.ContainsText();
		}

		private void 追加ToolStripMenuItem_Click(object sender, EventArgs e) {
			var cb = (ExComboBox)((ContextMenuStrip)((ToolStripDropDownItem)sender).Owner).SourceControl;
			
			var item = contextMenuStrip1.Tag;

			if(!CheckItem(cb, item, false))
				return;

			var index = cb.Items.Add(item);
			cb.SelectedIndex = index;
		}
		
		private void 修正ToolStripMenuItem_Click(object sender, EventArgs e) {
			var menuItem = (ToolStripDropDownItem)sender;
			var cb = (ExComboBox)((ContextMenuStrip)menuItem.Owner).SourceControl;
			
			var item = contextMenuStrip1.Tag;

			if(!CheckItem(cb, item, true))
				return;
			
			int id = Convert.ToInt32(menuItem.Tag);
			
			// The new item is inserted at id, which pushes the old one to id+1 before it is
			// removed, so the entry keeps its place. With id 2, the old item moves to 3 and is
			// removed from there.
			cb.Items.Insert(id, item);
			cb.Items.RemoveAt(id+1);
			cb.SelectedIndex = id;
		}
		
		private void 削除ToolStripMenuItem_Click(object sender, EventArgs e) {
			var cb = (ExComboBox)((ContextMenuStrip)((ToolStripDropDownItem)sender).Owner).SourceControl;
			var index = cb.SelectedIndex;

			cb.Items.RemoveAt(index);

			// After removing the last item, the selection moves to the new last item. An empty
			// list gives -1, which clears the selection before the text is cleared.
			if(index >= cb.Items.Count) {
				index = cb.Items.Count-1;
			}

			cb.SelectedIndex = index;
			
			if(cb.Items.Count == 0) {
				cb.Text = string.Empty;
			}
		}
		
		private void 上へToolStripMenuItem_Click(object sender, EventArgs e) {
			var cb = (ExComboBox)((ContextMenuStrip)((ToolStripDropDownItem)sender).Owner).SourceControl;
			var index = cb.SelectedIndex;
			var item = cb.SelectedItem;
			
			// A copy is inserted one place up, which pushes the original to index+1, where it is
			// removed. With index 2, the copy goes to 1, the original at 3 is removed, and 1 is
			// selected.
			cb.Items.Insert(index-1, item);
			cb.Items.RemoveAt(index+1);
			cb.SelectedIndex = index-1;
		}
		
		private void 下へToolStripMenuItem_Click(object sender, EventArgs e) {
			var cb = (ExComboBox)((ContextMenuStrip)((ToolStripDropDownItem)sender).Owner).SourceControl;
			var index = cb.SelectedIndex;
			var item = cb.SelectedItem;
			
			// A copy is inserted after the next item, then the original is removed. With index 1,
			// the copy goes to 3, removing item 1 shifts it to 2, and 2 is selected.
			cb.Items.Insert(index+2, item);
			cb.Items.RemoveAt(index);
			cb.SelectedIndex = index+1;
		}
		
		private void 切り取りToolStripMenuItem_Click(object sender, EventArgs e) {
			var cb = (ExComboBox)((ContextMenuStrip)((ToolStripDropDownItem)sender).Owner).SourceControl;

			try {
				var text = cb.Text;
				var select = cb.SelectedText;
				var pos = cb.SelectionStart;
				var len = cb.SelectionLength;
				
				// The selected span is cut out of the text by caret position and length, and then
				// the removed part is put on the clipboard.
				cb.Text = text.Substring(0, pos) + text.Substring(pos+len);
				
				Clipboard.SetText(select);
			} catch(Exception ex) {
				ShowError(ex);
			}
		}
	}
}
