/*
 * Copies listing values between the string dictionary dict and the resubmit form's controls.
 * SetValues reads dict and fills the controls. GetValues reads the controls back into dict,
 * adding, overwriting or removing keys, and uses Invoke to run on the form's thread. Both methods
 * branch on isBeta, which changes how the size and weight combos map to stored values and whether
 * per-region shipping fees are written. GetNumber turns a dict entry into an int for both
 * directions. The buttons close the form or validate and start backgroundWorker1 under a modal
 * progress form, insert image tags from the clipboard into the description, or call LoadValue and
 * report its result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Timers;
using System.Web;
using System.Windows.Forms;
using Utilities;


namespace YahooAuctionSaleMonitorAppli {
    /// <summary>
    /// 出品するフォーム
    /// </summary>
    public partial class ReSubmitForm : Form {
        /// <summary>
        /// 出品値を展開する
        /// </summary>
        private void SetValues() {
            // When isBeta is set, SetBeta runs before any control is filled from dict, so every
            // assignment below comes after it.
            if (isBeta) {
                SetBeta();
            }

            // index is reused for each combo lookup below, and each lookup falls back to the first
            // entry when the stored value is missing from the list.
            int index = 0;

            int number;

            // startDate is replaced only when submitUnixtime exists and is non-empty; otherwise it
            // keeps the value it already had, and everything derived below starts from it.
            if (dict.ContainsKey("submitUnixtime") && !string.IsNullOrEmpty(dict["submitUnixtime"])) {
                this.startDate = GetDateTime(dict["submitUnixtime"]);
            }

            this.labelSDate.Text = string.Format("{0:MM月dd日(ddd)}", startDate);

            // 終了日
            DateTime days = startDate.AddHours(12);
            // End-day candidates start 12 hours after startDate and step one day at a time while
            // not past endDate; for example, start 10:00 on day 1 and endDate 23:00 on day 3 give
            // 22:00 on days 1, 2 and 3. If startDate plus 12 hours is already later than endDate,
            // the list stays empty.
            this.exComboBox1.Items.Clear();
            while (days <= endDate) {
                EndDayItem item = new EndDayItem(days);
                this.exComboBox1.Items.Add(item);
                days = days.AddDays(1);
            }

            // Duration is read without a ContainsKey check, unlike most keys here. An unparsable
            // value leaves number at 0, because TryParse writes 0 on failure, so closingAt then
            // equals startDate.
            int.TryParse(dict["Duration"], out number);
            DateTime closingAt = startDate.AddDays(number);
            // The closing DateTime is looked up among the EndDayItem entries, and a miss (-1)
            // selects the first end day instead.
            index = this.exComboBox1.Items.IndexOf(closingAt);
            this.exComboBox1.SelectedIndex = index == -1 ? 0 : index;


            // 終了時刻
            int initTime = itemData == null ? 21 : itemData.Date.Hour;

            // The end hour is 21 when itemData is null and otherwise the hour of itemData.Date; it
            // is matched against exComboBox2's items, and a miss selects the first entry.
            index = this.exComboBox2.Items.IndexOf(initTime);

            this.exComboBox2.SelectedIndex = index == -1 ? 0 : index;

            //商品
            this.textBox1.Text = !dict.ContainsKey("Title") ? string.Empty : dict["Title"];

            // Each format radio is checked only when the stored value equals its Tag, so a value
            // matching neither leaves both unchecked and skips the markup conversion below.
            if (dict.ContainsKey("submit_description")) {
                string attr = dict["submit_description"];

                this.radioButton4.Checked = Object.Equals(attr, this.radioButton4.Tag);
                this.radioButton5.Checked = Object.Equals(attr, this.radioButton5.Tag);
            }

            this.textBox2.Text = !dict.ContainsKey("Description") ? string.Empty : dict["Description"];

            if (this.radioButton4.Checked) {
                // For the format of radioButton4, each div becomes its inner text followed by
                // CRLF; because the pattern's dot does not match a newline, a div whose content
                // spans lines is left as it is.
                this.textBox2.Text = Regex.Replace(textBox2.Text, "<(DIV|div)>(?<value>.*?)</(DIV|div)>", "${value}\r\n");
                // Every br tag, with or without a space and slash, then becomes CRLF; for example
                // "<div>a</div><br/>b" ends up as "a", two CRLFs, then "b".
                this.textBox2.Text = Regex.Replace(textBox2.Text, "<(BR|br)(\\s)?(/)?>", "\r\n");
            }

            //開始価格
            this.numericUpDown1.Value = GetNumber("StartPrice");

            //即決価格
            this.numericUpDown2.Value = GetNumber("BidOrBuyPrice");

            //個数
            this.numericUpDown3.Value = GetNumber("Quantity");

            //最低落札価格
            this.numericUpDown4.Value = GetNumber("ReservePrice");

            // The sale mode radios follow the same Tag comparison; a missing salesmode key leaves
            // them as they were.
            if (dict.ContainsKey("salesmode")) {
                string attr = dict["salesmode"];

                this.radioButton1.Checked = Object.Equals(attr, this.radioButton1.Tag);
                this.radioButton2.Checked = Object.Equals(attr, this.radioButton2.Tag);
                this.radioButton3.Checked = Object.Equals(attr, this.radioButton3.Tag);
            }

            //システム通知（再出品回数）
            index = GetNumber("numResubmit");
            // numResubmit is the combo position itself, so zero, negative or missing values select
            // the first entry; GetValues writes the position back unchanged.
            this.exComboBox3.SelectedIndex = (index <= 0 ? 0 : index);

            //システム通知（値下がり通知）
            index = GetNumber("markdown_ratio") / 5 - 1;
            // The ratio maps to position ratio / 5 - 1 with integer division: 10 gives 1, 12 also
            // gives 1, and 5 or 0 give the first entry. This undoes GetValues, which writes
            // (position + 1) * 5.
            this.exComboBox4.SelectedIndex = (index <= 0 ? 0 : index);
            // A missing, empty or zero ratio leaves the notice unchecked.
            this.checkBox1.Checked = GetNumber("markdown_ratio") > 0;

            //商品の状態
            if (dict.ContainsKey("istatus")) {
                // The item condition radios use the Tag comparison; istatus_comment below falls
                // back to an empty box when absent.
                string attr = dict["istatus"];

                this.radioButton13.Checked = Object.Equals(attr, this.radioButton13.Tag);
                this.radioButton14.Checked = Object.Equals(attr, this.radioButton14.Tag);
                this.radioButton15.Checked = Object.Equals(attr, this.radioButton15.Tag);
            }

            this.textBox3.Text = !dict.ContainsKey("istatus_comment") ? string.Empty : dict["istatus_comment"];

            //寄付
            if (dict.ContainsKey("charityOption")) {
                string attr = dict["charityOption"];

                // An empty charityOption selects radioButton6, to match GetValues, which stores
                // string.Empty for that choice; the other two radios compare against their Tags.
                this.radioButton6.Checked = string.IsNullOrEmpty(attr);
                this.radioButton7.Checked = Object.Equals(attr, this.radioButton7.Tag);
                this.radioButton8.Checked = Object.Equals(attr, this.radioButton8.Tag);
            }

            //入札者評価
            this.checkBox6.Checked = (dict.ContainsKey("minBidRating") && Object.Equals(dict["minBidRating"], this.checkBox6.Tag));

            //悪い評価の割合
            this.checkBox7.Checked = (dict.ContainsKey("badRatingRatio") && Object.Equals(dict["badRatingRatio"], this.checkBox7.Tag));

            //入札の取り消し
            this.checkBox8.Checked = (dict.ContainsKey("bidCreditLimit") && Object.Equals(dict["bidCreditLimit"], this.checkBox8.Tag));

            //自動延長
            this.checkBox9.Checked = (dict.ContainsKey("AutoExtension") && Object.Equals(dict["AutoExtension"], this.checkBox9.Tag));

            //早期終了
            this.checkBox10.Checked = (dict.ContainsKey("CloseEarly") && Object.Equals(dict["CloseEarly"], this.checkBox10.Tag));

            //特選
            this.numericUpDown5.Value = GetNumber("featuredAmount");

            //太字にする
            this.checkBox2.Checked = (dict.ContainsKey("boldSelected") && Object.Equals(dict["boldSelected"], this.checkBox2.Tag));

            //ハイライト
            this.checkBox3.Checked = (dict.ContainsKey("highlightlistingSelected") && Object.Equals(dict["highlightlistingSelected"], this.checkBox3.Tag));

            //注目のオークション
            this.checkBox4.Checked = (dict.ContainsKey("wrappingSelected") && Object.Equals(dict["wrappingSelected"], this.checkBox4.Tag));

            //アフィリエイトとしての商品登録
            this.checkBox5.Checked = (dict.ContainsKey("affiliate") && Object.Equals(dict["affiliate"], this.checkBox5.Tag));

            //ギフト対応
            index = GetNumber("giftSelected") - 1;
            // giftSelected is stored one-based: GetValues writes SelectedIndex + 1, or empty for
            // the first entry. So "2" maps back to position 1, and an empty value, "1" or "0" all
            // map to the first entry.
            this.exComboBox5.SelectedIndex = (index < 0 ? 0 : index);

            //契約条件
            this.checkBox19.Checked = (dict.ContainsKey("salesContract") && Object.Equals(dict["salesContract"], this.checkBox19.Tag));

            //商品所在地
            index = GetNumber("loc_cd");
            // loc_cd is the combo position itself, and GetValues writes SelectedIndex back.
            this.exComboBox6.SelectedIndex = (index <= 0 ? 0 : index);

            this.textBox4.Text = !dict.ContainsKey("city") ? string.Empty : dict["city"];

            // The shipping radios use the Tag comparison; radioButton9 being checked later decides
            // whether custom fees are written by GetValues.
            if (dict.ContainsKey("shipping")) {
                string attr = dict["shipping"];

                this.radioButton9.Checked = Object.Equals(attr, this.radioButton9.Tag);
                this.radioButton10.Checked = Object.Equals(attr, this.radioButton10.Tag);
            }

            // In the other mode, size is used as a combo index directly, while weight is looked up
            // in itemWeights so that its position becomes the combo index. The first mode sets both
            // from delivery_* further down.
            if (!isBeta) {
                //配送の注意
                index = GetNumber("itemsize");
                this.exComboBox9.SelectedIndex = (index <= 0 ? 0 : index);

                // Array.IndexOf returns -1 for a weight that is not in itemWeights, and that is
                // clamped to the first entry.
                index = Array.IndexOf(itemWeights, GetNumber("itemweight"));

                this.exComboBox10.SelectedIndex = (index <= 0 ? 0 : index);
            }

            // These two boxes are checked only when the stored value equals their Tag, while
            // GetValues always writes "1" or "0" for them.
            this.checkBox16.Checked = (dict.ContainsKey("ypkOK") && Object.Equals(dict["ypkOK"], this.checkBox16.Tag));

            this.checkBox17.Checked = (dict.ContainsKey("intlOK") && Object.Equals(dict["intlOK"], this.checkBox17.Tag));

            //配送料の負担
            if (dict.ContainsKey("shippinginput")) {
                string attr = dict["shippinginput"];

                this.radioButton18.Checked = Object.Equals(attr, this.radioButton18.Tag);
                this.radioButton19.Checked = Object.Equals(attr, this.radioButton19.Tag);
                this.radioButton20.Checked = Object.Equals(attr, this.radioButton20.Tag);
            }

            //配送方法と送料
            this.exComboBox11.Items.Clear();

            //ヤフネコ!パック(ネコポス)
            if (dict.ContainsKey("nekoposu") && !string.IsNullOrEmpty(dict["nekoposu"])) {
                // Each fixed shipping entry is added only when its key holds a non-empty value, so
                // a key present as an empty string adds nothing. Entries are appended in the order
                // of these blocks, ahead of the hbmini entry and the custom slots.
                ShipItem item = new ShipItem("ヤフネコ!パック (ネコポス)", 205);
                this.exComboBox11.Items.Add(item);
            }

            //ヤフネコ!パック(ヤマト宅急便コンパクト)
            if (dict.ContainsKey("compact") && !string.IsNullOrEmpty(dict["compact"])) {
                ShipItem item = new ShipItem("ヤフネコ!パック (宅急便ｺﾝﾊﾟｸﾄ)", -1);
                this.exComboBox11.Items.Add(item);
            }

            //ヤフネコ!パック(ヤマト宅急便)
            if (dict.ContainsKey("taqbin") && !string.IsNullOrEmpty(dict["taqbin"])) {
                ShipItem item = new ShipItem("ヤフネコ!パック (宅急便)", -1);
                this.exComboBox11.Items.Add(item);
            }

            //ゆうパケット（お手軽版）
            if (dict.ContainsKey("yupacket") && !string.IsNullOrEmpty(dict["yupacket"])) {
                ShipItem item = new ShipItem("ゆうパケット (お手軽版)", 205);
                this.exComboBox11.Items.Add(item);
            }

            //ゆうパック（お手軽版）
            if (dict.ContainsKey("yupack") && !string.IsNullOrEmpty(dict["yupack"])) {
                ShipItem item = new ShipItem("ゆうパック (お手軽版)", -1);
                this.exComboBox11.Items.Add(item);
            }

            //終了予約出品値反映
            if (isBeta) {
                // In the first mode, the delivery_size and delivery_weight values saved by a
                // previous submit take precedence over itemsize and itemweight. Size is looked up
                // in deliverySizes to get its position, while weight is used as the index itself.
                int SetSize = GetNumber("itemsize");
                int SetWeight = GetNumber("itemweight");

                //終了予約設定値
                if (dict.ContainsKey("delivery_size")) {
                    // A delivery_* key that is present wins even when it is empty, because
                    // GetNumber then returns 0 and overwrites the itemsize or itemweight value.
                    SetSize = GetNumber("delivery_size");
                }
                if (dict.ContainsKey("delivery_weight")) {
                    SetWeight = GetNumber("delivery_weight");
                }

                // Size is looked up in deliverySizes to find its position. A size absent from that
                // array gives -1, and a position past exComboBox9's item count also falls back to
                // the first entry.
                index = Array.IndexOf(deliverySizes, SetSize);
                this.exComboBox9.SelectedIndex = (index < 0 || index >= exComboBox9.Items.Count ? 0 : index);

                // Weight is used as the position directly, after a range check against
                // exComboBox10's item count; with 5 items a stored 3 selects entry 3, and 7
                // selects entry 0.
                this.exComboBox10.SelectedIndex = (SetWeight < 0 || SetWeight >= exComboBox10.Items.Count ? 0 : SetWeight);
            }

            //はこBOON
            if (dict.ContainsKey("hbmini") && !string.IsNullOrEmpty(dict["hbmini"])) {
                // A non-empty hbmini selects exComboBox13 by hbminipref, or 0 when that key is
                // absent or unparsable, and appends the mini entry after the fixed shipping
                // entries.
                int minipref = 0;
                if (dict.ContainsKey("hbminipref")) { int.TryParse(dict["hbminipref"], out minipref); }
                this.exComboBox13.SelectedIndex = minipref;
                {
                    ShipItem item = new ShipItem("はこBOON mini", -1);
                    this.exComboBox11.Items.Add(item);
                }
            }
            
            //任意配送料１～１０
            for (int i = 1; i <= 10; i++) {
                // Custom slots 1 to 10 are read from keys with the slot number as suffix. A slot
                // with a missing or empty shipname is skipped, so gaps close up and the combo
                // lists only named slots in slot order, which GetValues renumbers from 1.
                string name = string.Format("shipname{0}", i);
                string shipname = !dict.ContainsKey(name) ? string.Empty : dict[name];

                if (!string.IsNullOrEmpty(shipname)) {
                    string ratelink = string.Format("shipratelink{0}", i);
                    string shiporgURL = !dict.ContainsKey(ratelink) ? string.Empty : dict[ratelink];

                    string fee = string.Format("shipfee{0}", i);
                    string shiporgPrice = !dict.ContainsKey(fee) ? string.Empty : dict[fee];

                    // The fee is -1 when shipfeeN is missing or empty. A non-empty but unparsable
                    // fee becomes 0, because TryParse writes 0 when it fails.
                    number = -1;
                    if (!string.IsNullOrEmpty(shiporgPrice)) { int.TryParse(shiporgPrice, out number); }
                    ShipItem item = new ShipItem(shipname, shiporgURL, number);

                    string longdist = string.Format("longdistshipping{0}", i);
                    string ld = (!dict.ContainsKey(longdist) ? string.Empty : dict[longdist]);
                    // Regional fees are read only when longdistshippingN is exactly "1". Each of
                    // the three stays -1 when its key is missing or empty, and all three go to
                    // SetPrice together.
                    if (string.Equals(ld, "1")) {
                        string hokkaido = string.Format("hokkaidoshipping{0}", i);
                        string hokkaidoship = (!dict.ContainsKey(hokkaido) ? string.Empty : dict[hokkaido]);
                        int hokkaidoship_number = -1;
                        if (!string.IsNullOrEmpty(hokkaidoship)) {
                            int.TryParse(hokkaidoship, out hokkaidoship_number);
                        }

                        string okinawa = string.Format("okinawashipping{0}", i);
                        string okinawaship = (!dict.ContainsKey(okinawa) ? string.Empty : dict[okinawa]);
                        int okinawaship_number = -1;
                        if (!string.IsNullOrEmpty(okinawaship)) {
                            int.TryParse(okinawaship, out okinawaship_number);
                        }

                        string isolated = string.Format("isolatedislandshipping{0}", i);
                        string isolateship = (!dict.ContainsKey(isolated) ? string.Empty : dict[isolated]);
                        int isolatedship_number = -1;
                        if (!string.IsNullOrEmpty(isolateship)) {
                            int.TryParse(isolateship, out isolatedship_number);
                        }

                        item.SetPrice(hokkaidoship_number, okinawaship_number, isolatedship_number);
                    }

                    this.exComboBox11.Items.Add(item);
                }
            }

            // The first shipping entry is selected when any exist; an empty list is left with no
            // selection.
            if (this.exComboBox11.Items.Count != 0) {
                this.exComboBox11.SelectedIndex = 0;
            }

            //発送までの日数
            if (dict.ContainsKey("shiptime")) {
                string attr = dict["shiptime"];

                this.radioButton11.Checked = Object.Equals(attr, this.radioButton11.Tag);
                this.radioButton12.Checked = Object.Equals(attr, this.radioButton12.Tag);
            }

            //支払い方法と送料
            this.exComboBox8.Items.Clear();
            // Non-empty bknameN values for N from 1 to 10 are appended to exComboBox7 in slot
            // order, and the first one is selected when any were found.
            for (int i = 1; i <= 10; i++) {
                string bkname = string.Format("bkname{0}", i);
                string name = (!dict.ContainsKey(bkname) ? string.Empty : dict[bkname]);

                if (!string.IsNullOrEmpty(name)) {
                    this.exComboBox7.Items.Add(name);
                }
            }

            if (this.exComboBox7.Items.Count != 0) {
                this.exComboBox7.SelectedIndex = 0;
            }

            //支払い方法
            this.exComboBox8.Items.Clear();
            // Non-empty paymethodN values are loaded into the cleared exComboBox8 in slot order,
            // skipping empty slots.
            for (int i = 1; i <= 10; i++) {
                string pay = string.Format("paymethod{0}", i);
                string pname = (!dict.ContainsKey(pay) ? string.Empty : dict[pay]);

                if (!string.IsNullOrEmpty(pname)) {
                    this.exComboBox8.Items.Add(pname);
                }
            }

            if (this.exComboBox8.Items.Count != 0) {
                this.exComboBox8.SelectedIndex = 0;
            }

            //ゆうちょ銀行からの支払い
            this.checkBox11.Checked = dict.ContainsKey("auc_payment_ypmOK") && string.Equals(dict["auc_payment_ypmOK"], "ypmOK");

            //コンビニ払い「今すぐ支払う」
            this.checkBox12.Checked = (dict.ContainsKey("aspj1") && Object.Equals(dict["aspj1"], this.checkBox12.Tag));

            //コンビニ払い「コンビニ支払い不可」
            this.checkBox13.Checked = (dict.ContainsKey("aspj3") && Object.Equals(dict["aspj3"], this.checkBox13.Tag));

            //コンビニ払い「ネットバンキング不可」
            this.checkBox14.Checked = (dict.ContainsKey("aspj4") && Object.Equals(dict["aspj4"], this.checkBox14.Tag));

            // checkBox15 reflects only whether any payment method was loaded, not a stored key.
            this.checkBox15.Checked = (this.exComboBox8.Items.Count != 0);

            //返品のルール
            if (dict.ContainsKey("retpolicy")) {
                // The return policy radios use the Tag comparison; the comment box falls back to
                // empty when retpolicy_comment is absent.
                string attr = dict["retpolicy"];

                this.radioButton16.Checked = Object.Equals(attr, this.radioButton16.Tag);
                this.radioButton17.Checked = Object.Equals(attr, this.radioButton17.Tag);
            }

            this.textBox6.Text = !dict.ContainsKey("retpolicy_comment") ? string.Empty : dict["retpolicy_comment"];

            //落札後の取引
            if (dict.ContainsKey("shipschedule")) {
                // When shipschedule exists, one of four radios whose Tag matches is checked. When
                // the key is absent, radioButton24 is checked, and GetValues turns that choice
                // back into removing the key.
                string attr = dict["shipschedule"];

                this.radioButton21.Checked = Object.Equals(attr, this.radioButton21.Tag);
                this.radioButton22.Checked = Object.Equals(attr, this.radioButton22.Tag);
                this.radioButton23.Checked = Object.Equals(attr, this.radioButton23.Tag);
                this.radioButton25.Checked = Object.Equals(attr, this.radioButton25.Tag);
                //初期設定
            } else {
                this.radioButton24.Checked = true;
            }
        }

        /// <summary>
        /// 画面情報を取得する
        /// </summary>
        private void GetValues() {
            //値取得時スレッドの指定
            if (this.InvokeRequired) {
                // Off the UI thread, GetValues re-invokes itself synchronously on the form's
                // thread and returns. All control reads below therefore run on that thread, and
                // dict is updated before the caller's Invoke returns.
                voidDelegate d = new voidDelegate(GetValues);
                this.Invoke(d);
                return;
            }

            DateTime days = this.startDate.AddDays(5);
            if (this.exComboBox1.SelectedIndex != -1) {
                EndDayItem item = (EndDayItem)this.exComboBox1.SelectedItem;
            } else {
                EndDayItem item = new EndDayItem(days);
            }

            // 終了時刻リストボックスの位置
            EndTimeItem time = this.exComboBox2.SelectedIndex == -1 ? new EndTimeItem(days) : (EndTimeItem)this.exComboBox2.SelectedItem;

            // テキストボックス用の作業終了日
            this.dict["ClosingDate"] = this.dict["tmpClosingDate"] = time.GetClosingDate(this.startDate).ToString();

            // テキストボックス用の作業終了時刻
            this.dict["ClosingTime"] = this.dict["tmpClosingTime"] = time.Value.ToString();

            //出品期間
            this.dict["Duration"] = time.GetDuration(this.startDate).ToString();

            //商品
            this.dict["Title"] = this.textBox1.Text;

            //商品の説明
            this.dict["Description"] = this.description = GetDescription(this.textBox2.Text);

            // Description holds the text passed through GetDescription, while the raw box text is
            // also stored escaped by GetEscape under the key for the selected format; the two
            // *_work keys are then dropped.
            if (this.radioButton4.Checked) {
                this.dict["Description_rte"] = GetEscape(this.textBox2.Text);
            }
            if (this.radioButton5.Checked) {
                this.dict["Description_plain"] = GetEscape(this.textBox2.Text);
            }

            this.dict.Remove("Description_rte_work");
            this.dict.Remove("Description_plain_work");

            // submit_description takes the Tag of whichever format radio is checked, and is left
            // untouched when neither is checked.
            if (this.radioButton4.Checked) {
                this.dict["submit_description"] = this.radioButton4.Tag.ToString();
            }
            if (this.radioButton5.Checked) {
                this.dict["submit_description"] = this.radioButton5.Tag.ToString();
            }

            //開始価格
            this.dict["StartPrice"] = (this.radioButton1.Checked ? this.numericUpDown1.Text : this.numericUpDown2.Text);

            //即決価格
            this.dict["BidOrBuyPrice"] = this.numericUpDown2.Text;

            //個数
            this.dict["Quantity"] = this.numericUpDown3.Text;

            //最低落札価格
            this.dict["ReservePrice"] = this.numericUpDown4.Text;

            // Unless radioButton1's mode is selected, StartPrice above was taken from
            // numericUpDown2 and is also copied to StartPrice_num. In radioButton1's mode,
            // StartPrice comes from numericUpDown1 and StartPrice_num is removed.
            if (!this.radioButton1.Checked) {
                this.dict["StartPrice_num"] = this.numericUpDown2.Text;
            } else {
                this.dict.Remove("StartPrice_num");
            }

            // salesmode takes the Tag of the checked radio; SetValues compares against the same
            // Tags.
            if (this.radioButton1.Checked) {
                this.dict["salesmode"] = this.radioButton1.Tag.ToString();
            }
            if (this.radioButton2.Checked) {
                this.dict["salesmode"] = this.radioButton2.Tag.ToString();
            }
            if (this.radioButton3.Checked) {
                this.dict["salesmode"] = this.radioButton3.Tag.ToString();
            }


            // Offer is "1" only in radioButton3's mode and "0" otherwise, so the key is always
            // present.
            this.dict["Offer"] = (this.radioButton3.Checked ? "1" : "0");

            //システム通知（再出品回数）
            this.dict["numResubmit"] = this.exComboBox3.SelectedIndex.ToString();

            //システム通知（値下がり通知）
            this.dict["markdown_ratio"] = (this.checkBox1.Checked ? (this.exComboBox4.SelectedIndex + 1) * 5 : 0).ToString();

            // markdown_ratio above is (position + 1) * 5 when checked, so position 1 gives "10",
            // and "0" when unchecked. The markdown key follows the checkbox, set to its Tag or
            // removed.
            if (this.checkBox1.Checked) {
                this.dict["markdown"] = checkBox1.Tag.ToString();
            } else {
                this.dict.Remove("markdown");
            }

            //商品の状態
            if (this.radioButton13.Checked) {
                this.dict["istatus"] = this.radioButton13.Tag.ToString();
            }
            if (this.radioButton14.Checked) {
                this.dict["istatus"] = this.radioButton14.Tag.ToString();
            }
            if (this.radioButton15.Checked) {
                this.dict["istatus"] = this.radioButton15.Tag.ToString();
            }

            // An empty text box removes its key rather than storing an empty string; city and
            // retpolicy_comment below follow the same rule.
            if (!string.IsNullOrEmpty(this.textBox3.Text)) {
                this.dict["istatus_comment"] = this.textBox3.Text;
            } else {
                this.dict.Remove("istatus_comment");
            }

            //寄付
            if (this.radioButton6.Checked) {
                // For radioButton6, charityOption stays present with an empty value, which
                // SetValues maps back to that radio.
                this.dict["charityOption"] = string.Empty;
            }
            if (this.radioButton7.Checked) {
                this.dict["charityOption"] = this.radioButton7.Tag.ToString();
            }
            if (this.radioButton8.Checked) {
                this.dict["charityOption"] = this.radioButton8.Tag.ToString();
            }

            //入札者評価
            this.dict["minBidRating"] = (this.checkBox6.Checked ? "0" : "-5");

            //悪い評価の割合
            if (this.checkBox7.Checked) {
                // Each option checkbox from here on writes its Tag when checked and removes its
                // key otherwise, so the Tag comparison in SetValues restores it.
                this.dict["badRatingRatio"] = this.checkBox7.Tag.ToString();
            } else {
                this.dict.Remove("badRatingRatio");
            }

            //入札の取り消し
            if (this.checkBox8.Checked) {
                this.dict["bidCreditLimit"] = this.checkBox8.Tag.ToString();
            } else {
                this.dict.Remove("bidCreditLimit");
            }

            //自動延長
            if (this.checkBox9.Checked) {
                this.dict["AutoExtension"] = this.checkBox9.Tag.ToString();
            } else {
                this.dict.Remove("AutoExtension");
            }

            //早期終了
            if (this.checkBox10.Checked) {
                this.dict["CloseEarly"] = this.checkBox10.Tag.ToString();
            } else {
                this.dict.Remove("CloseEarly");
            }

            //特選
            this.dict["featuredAmount"] = (this.numericUpDown5.Value == Decimal.Zero ? string.Empty : this.numericUpDown5.Text);

            //太字にする
            if (this.checkBox2.Checked) {
                this.dict["boldSelected"] = this.checkBox2.Tag.ToString();
            } else {
                this.dict.Remove("boldSelected");
            }

            //ハイライト
            if (this.checkBox3.Checked && this.checkBox3.Enabled) {
                // Highlight is written only when checkBox3 is both checked and enabled; a disabled
                // box removes the key whatever its check state.
                this.dict["highlightlistingSelected"] = this.checkBox3.Tag.ToString();
            } else {
                this.dict.Remove("highlightlistingSelected");
            }

            //注目のオークション
            if (this.checkBox4.Checked) {
                this.dict["wrappingSelected"] = this.checkBox4.Tag.ToString();
            } else {
                this.dict.Remove("wrappingSelected");
            }

            //アフィリエイトとしての商品登録
            if (this.checkBox5.Checked) {
                this.dict["affiliate"] = this.checkBox5.Tag.ToString();
            } else {
                this.dict.Remove("affiliate");
            }

            //ギフト対応
            this.dict["giftSelected"] = (this.exComboBox5.SelectedIndex == 0 ? string.Empty : (this.exComboBox5.SelectedIndex + 1).ToString());

            //契約条件
            if (this.checkBox19.Checked) {
                this.dict["salesContract"] = this.checkBox19.Tag.ToString();
            } else {
                this.dict.Remove("salesContract");
            }

            // shipschedule takes the Tag of whichever of the four radios is checked.
            if (this.radioButton21.Checked) {
                this.dict["shipschedule"] = this.radioButton21.Tag.ToString();
            }
            if (this.radioButton22.Checked) {
                this.dict["shipschedule"] = this.radioButton22.Tag.ToString();
            }
            if (this.radioButton23.Checked) {
                this.dict["shipschedule"] = this.radioButton23.Tag.ToString();
            }
            if (this.radioButton25.Checked) {
                this.dict["shipschedule"] = this.radioButton25.Tag.ToString();
            }

            // radioButton24 removes shipschedule instead, so SetValues later falls back to that
            // radio when the key is absent.
            if (this.radioButton24.Checked) {      //初期設定
                dict.Remove("shipschedule");
            }

            //商品所在地
            this.dict["loc_cd"] = this.exComboBox6.SelectedIndex.ToString();

            if (!string.IsNullOrEmpty(this.textBox4.Text)) {
                this.dict["city"] = this.textBox4.Text;
            } else {
                this.dict.Remove("city");
            }

            if (this.radioButton9.Checked) {
                this.dict["shipping"] = this.radioButton9.Tag.ToString();
            }
            if (this.radioButton10.Checked) {
                this.dict["shipping"] = this.radioButton10.Tag.ToString();
            }

            //配送の注意
            if (this.exComboBox9.SelectedIndex > 0) {
                // itemsize stores the size position itself, and itemweight stores itemWeights at
                // the weight position. Selecting the first entry of either combo removes its key.
                this.dict["itemsize"] = this.exComboBox9.SelectedIndex.ToString();
            } else {
                this.dict.Remove("itemsize");
            }

            if (this.exComboBox10.SelectedIndex > 0) {
                this.dict["itemweight"] = itemWeights[this.exComboBox10.SelectedIndex].ToString();
            } else {
                this.dict.Remove("itemweight");
            }

            this.dict["ypkOK"] = (this.checkBox16.Checked ? "1" : "0");
            this.dict["intlOK"] = (this.checkBox17.Checked ? "1" : "0");

            //配送料の負担
            if (this.radioButton18.Checked) {
                this.dict["shippinginput"] = this.radioButton18.Tag.ToString();
            }
            if (this.radioButton19.Checked) {
                this.dict["shippinginput"] = this.radioButton19.Tag.ToString();
            }
            if (this.radioButton20.Checked) {
                this.dict["shippinginput"] = this.radioButton20.Tag.ToString();
            }

            // deliverySizes is indexed by the size combo position. A SelectedIndex of -1 would throw here.
            int delivery_size = deliverySizes[this.exComboBox9.SelectedIndex];
            // delivery_size is the value at the size position in deliverySizes, while
            // delivery_weight is the weight position itself.
            int delivery_weight = this.exComboBox10.SelectedIndex;

            if( this.isBeta ) { 
                // When isBeta is set and the combo holds any of the three listed labels,
                // delivery_size and delivery_weight are written, as empty for 0, and copied over
                // itemsize and itemweight. This replaces what was written above; for example, size
                // position 2 stores deliverySizes[2] as text in both size keys.
                if(
                    this.exComboBox11.Items.Contains("ヤフネコ!パック (宅急便)") ||
                    this.exComboBox11.Items.Contains("はこBOON") ||
                    this.exComboBox11.Items.Contains("ゆうパック (お手軽版)") ){
                    dict["delivery_size"] = ( delivery_size == 0 ? string.Empty : delivery_size.ToString() );
                    dict["itemsize"] = dict["delivery_size"];
                    dict["delivery_weight"] = ( delivery_weight == 0 ? string.Empty : delivery_weight.ToString() );
                    dict["itemweight"] = dict["delivery_weight"];
                }
            }

            //配送方法と送料
            this.dict.Remove("is_other_ship");
            // The flag and fee keys are cleared before the loop, so only entries still in the
            // combo set them again.
            this.dict.Remove("is_yahuneko_nekoposu_ship");
            this.dict.Remove("is_yahuneko_taqbin_compact_ship");
            this.dict.Remove("is_yahuneko_taqbin_ship");
            this.dict.Remove("is_hb_ship");
            this.dict.Remove("hb_ship_fee");
            this.dict.Remove("longdistshipping0");
            this.dict.Remove("hb_hokkaido_ship_fee");
            this.dict.Remove("hb_okinawa_ship_fee");
            this.dict.Remove("hb_isolatedisland_ship_fee");
            this.dict.Remove("is_hbmini_ship");//hbミニ
            this.dict.Remove("selectedHacoboonMiniCvsPref");  //hbミニ 

            // i counts the custom slots written so far. Fixed entries do not advance it, so custom
            // entries are renumbered 1, 2 and onward in combo order; a combo of one fixed entry, A
            // and B writes A to slot 1 and B to slot 2, and slots 3 to 10 are cleared below.
            int i = 1;
            
            foreach (object item in this.exComboBox11.Items) {

                // A null item ends the scan, and items after it are not written.
                if (item == null) {
                    break;
                }

                // Fixed entries are recognized by comparing each item with its display label. A
                // match sets its flag key to "yes" and skips the numbered-slot writing; the label
                // without the mini suffix only skips.
                if (item.Equals("ヤフネコ!パック (ネコポス)")) {
                    this.dict["is_yahuneko_nekoposu_ship"] = "yes";
                    continue;
                } else if (item.Equals("ヤフネコ!パック (宅急便ｺﾝﾊﾟｸﾄ)")) {
                    this.dict["is_yahuneko_taqbin_compact_ship"] = "yes";
                    continue;

                } else if (item.Equals("ヤフネコ!パック (宅急便)")) {
                    this.dict["is_yahuneko_taqbin_ship"] = "yes";
                    continue;
                } else if (item.Equals("ゆうパケット (お手軽版)")) {        
                    this.dict["is_jp_yupacket_official_ship"] = "yes";
                    continue;
                } else if (item.Equals("ゆうパック (お手軽版)")) {
                    this.dict["is_jp_yupack_official_ship"] = "yes";
                    continue;
                } else if (item.Equals("はこBOON")) {
                    continue;
                } else if (item.Equals("はこBOON mini")) {

                    // The mini entry stores exComboBox13's position under
                    // selectedHacoboonMiniCvsPref and also keeps it in the miniPref field.
                    dict["is_hbmini_ship"] = "yes";
                    dict["selectedHacoboonMiniCvsPref"] = (miniPref = this.exComboBox13.SelectedIndex).ToString();
                    continue;
                }

                string name = string.Format("shipname{0}", i);
                string ratelink = string.Format("shipratelink{0}", i);
                string fee = string.Format("shipfee{0}", i);
                string longdist = string.Format("longdistshipping{0}", i);
                string hokkaido = string.Format("hokkaidoshipping{0}", i);
                string okinawa = string.Format("okinawashipping{0}", i);
                string isolated = string.Format("isolatedislandshipping{0}", i);

                // Every other item sets is_other_ship and fills slot i with the ShipItem's name.
                ShipItem sitem = item as ShipItem;
                dict["is_other_ship"] = "yes";
                dict[name] = sitem.Name;
                // The rate link is stored only when isBeta is off and the item has a URL and no
                // fixed price (Price below 0); otherwise shipratelinkN is removed.
                if (!isBeta && !string.IsNullOrEmpty(sitem.URL) && sitem.Price < 0) {
                    dict[ratelink] = sitem.URL;
                } else {
                    dict.Remove(ratelink);
                }
                // The fee is a number only when radioButton9 is checked, the item has no URL and
                // Price is 0 or more; otherwise it is an empty string, which keeps the key
                // present. Price 500 with no URL gives "500", while Price -1 gives empty.
                dict[fee] = (this.radioButton9.Checked && string.IsNullOrEmpty(sitem.URL) && sitem.Price >= 0 ? sitem.Price.ToString() : string.Empty);

                // longdistshippingN is set only when checkBox18 is enabled and the item's LongFlag
                // is set; otherwise the key is removed.
                if (this.checkBox18.Enabled && sitem.LongFlag) {
                    dict[longdist] = "1";
                } else {
                    dict.Remove(longdist);
                }

                // When isBeta is set, each regional fee is written only when the long-distance
                // condition above holds and the value is not -1, which SetValues gives a missing
                // fee. Otherwise the key holds an empty string.
                if (this.isBeta) {
                    // まれに不正な値で送信しようとしてエラーになるので送信する値をチェックする
                    dict[hokkaido] = (this.checkBox18.Enabled && sitem.LongFlag && sitem.Hokkaido != -1 ? sitem.Hokkaido.ToString() : string.Empty);
                    dict[okinawa] = (this.checkBox18.Enabled && sitem.LongFlag && sitem.Okinawa != -1 ? sitem.Okinawa.ToString() : string.Empty);
                    dict[isolated] = (this.checkBox18.Enabled && sitem.LongFlag && sitem.Isolated != -1 ? sitem.Isolated.ToString() : string.Empty);
                }

                i++;
            }
    
            // Unused slots from i to 10 are cleared. The fee, and the regional fees when isBeta is
            // set, are first set to empty, then removed entirely when radioButton19 or
            // radioButton20 is checked; the name and rate link are removed in every case.
            while (i <= 10) {
                string name = string.Format("shipname{0}", i);
                string ratelink = string.Format("shipratelink{0}", i);
                string fee = string.Format("shipfee{0}", i);
                string longdist = string.Format("longdistshipping{0}", i);
                string hokkaido = string.Format("hokkaidoshipping{0}", i);
                string okinawa = string.Format("okinawashipping{0}", i);
                string isolated = string.Format("isolatedislandshipping{0}", i);

                // Yahooの方が空とnullが許可されないのでstring.Emptyとして送信する
                dict[fee] = string.Empty;
                dict.Remove(longdist);
                if (isBeta) {
                    dict[hokkaido] = string.Empty;
                    dict[okinawa] = string.Empty;
                    dict[isolated] = string.Empty;
                }

                if (this.radioButton19.Checked || this.radioButton20.Checked) {
                    dict.Remove(ratelink);
                    dict.Remove(fee);
                    dict.Remove(longdist);
                    dict.Remove(hokkaido);
                    dict.Remove(okinawa);
                    dict.Remove(isolated);
                }

                dict.Remove(name);
                dict.Remove(ratelink);
                i++;
            }

            //発送までの日数
            if (this.radioButton11.Checked) {
                this.dict["shiptime"] = this.radioButton11.Tag.ToString();
            }
            if (this.radioButton12.Checked) {
                this.dict["shiptime"] = this.radioButton12.Tag.ToString();
            }

            //支払い方法と送料
            for (int j = 0; j < 10; j++) {
                // Bank names are copied into bkname1 to bkname10 only while exComboBox7 is
                // enabled. Slots past the item count, or every slot when the combo is disabled,
                // are removed, and items past the tenth are not written.
                string bkname = string.Format("bkname{0}", j + 1);

                if (j < exComboBox7.Items.Count && exComboBox7.Enabled) {
                    dict[bkname] = exComboBox7.Items[j].ToString();
                } else {
                    dict.Remove(bkname);
                }
            }

            //支払い方法
            for (int j = 0; j < 10; j++) {
                // Payment methods follow the same rule, using exComboBox8's items and enabled
                // state.
                string pay = string.Format("paymethod{0}", j + 1);

                if (j < exComboBox8.Items.Count && exComboBox8.Enabled) {
                    dict[pay] = this.exComboBox8.Items[j].ToString();
                } else {
                    dict.Remove(pay);
                }
            }

            //ゆうちょ銀行からの支払い
            if (this.checkBox11.Checked) {
                // When checked, the form writes dskPayment and ypmOK. When unchecked, it removes
                // dskPayment, auc_payment_ypmOK and ypmOK. SetValues reads auc_payment_ypmOK, so
                // the key written here differs from the one read back.
                this.dict["dskPayment"] = "ypmOK";
                this.dict["ypmOK"] = "1";
            } else {
                this.dict.Remove("dskPayment");
                this.dict.Remove("auc_payment_ypmOK");
                this.dict.Remove("ypmOK");
            }

            //コンビニ払い「今すぐ支払う」
            if (this.checkBox12.Checked) {
                // The three payment option boxes write their Tag or remove their key, matching the
                // Tag comparison in SetValues.
                this.dict["aspj1"] = this.checkBox12.Tag.ToString();
            } else {
                this.dict.Remove("aspj1");
            }

            //コンビニ払い「コンビニ支払い不可」
            if (this.checkBox13.Checked) {
                this.dict["aspj3"] = this.checkBox13.Tag.ToString();
            } else {
                this.dict.Remove("aspj3");
            }

            //コンビニ払い「ネットバンキング不可」
            if (this.checkBox14.Checked) {
                this.dict["aspj4"] = this.checkBox14.Tag.ToString();
            } else {
                this.dict.Remove("aspj4");
            }

            //返品のルール
            if (this.radioButton16.Checked) {
                // retpolicy takes the Tag of whichever return policy radio is checked.
                this.dict["retpolicy"] = this.radioButton16.Tag.ToString();
            }
            if (this.radioButton17.Checked) {
                this.dict["retpolicy"] = this.radioButton17.Tag.ToString();
            }

            if (!string.IsNullOrEmpty(this.textBox6.Text)) {
                this.dict["retpolicy_comment"] = this.textBox6.Text;
            } else {
                this.dict.Remove("retpolicy_comment");
            }
        }

        /// <summary>
        /// 指定したキーで数値を取得する
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>値</returns>
        private int GetNumber(string key) {
            // A missing key returns 0. Commas are removed before parsing, so "1,500" gives 1500,
            // and an empty or unparsable value also gives 0; callers cannot tell a missing key
            // from a stored 0.
            int value = 0;

            if (!dict.ContainsKey(key))
                return value;

            int.TryParse(this.dict[key].Replace(",", "" ), out value);
            return value;
        }

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        /// <param name="sender">対象オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void button1_Click(object sender, EventArgs e) {
            // 閉じる
            if (this.button1.Text.Equals("閉じる")) {
                // When the button's text is the close label, a click only closes the form;
                // otherwise it validates and submits.
                this.Close();
                return;
            }

            // 検証
            if (!this.CheckValues()) {
                // When CheckValues returns false, nothing is submitted and no progress form
                // appears.
                return;
            }

            //出品
            backgroundWorker1.RunWorkerAsync(1);

            //状態表示
            if (exForm == null || exForm.IsDisposed) {
                // The worker has already been started with argument 1. The progress form is
                // created again if it is missing or disposed, and exForm_CancelEvent is wired to
                // it.
                exForm = new ExForm(exForm_CancelEvent);
            }

            this.exForm.button.Enabled = false;
            if (!exForm.Visible) {
                // The form's button is disabled before it is shown. ShowDialog is skipped when the
                // form is already visible, because WinForms rejects showing a visible form
                // modally, and while the dialog is open this handler stays blocked as the worker
                // runs.
                exForm.ShowDialog(this);
            }
        }

        /// <summary>
        /// 画像挿入ボタンクリック時
        /// </summary>
        /// <param name="sender">対象オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void button2_Click(object sender, EventArgs e) {
            try {
                // Only clipboard text is used. Each img tag found is kept as it is with "<br />"
                // and CRLF appended, and the collected tags replace the current selection in
                // textBox2, or go in at the caret when nothing is selected; with no tags found,
                // the selection is replaced by nothing.
                if (!Clipboard.ContainsText()) { return; }
                string text = Clipboard.GetText();
			
	            string imgTags = string.Empty;
	            foreach (Match hit in Regex.Matches(text, "<(img|IMG).+?>")) {
		            imgTags += hit.Value + "<br />\r\n";
	            }

                textBox2.Text = textBox2.Text.Substring(0, textBox2.SelectionStart)
						    + imgTags
						 + textBox2.Text.Substring(textBox2.SelectionStart + textBox2.SelectionLength);
            }catch (Exception ex) {
                // Any exception, such as a failed clipboard read, is reported through ShowError
                // instead of leaving the handler.
                ShowError(ex);
            }
        }

        /// <summary>
        /// 商品名と商品説明を差し替えボタンクリック時
        /// </summary>
        /// <param name="sender">対象オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void button3_Click(object sender, EventArgs e) {
            try {
                // A false result from LoadValue shows the failure message with the exclamation
                // icon, while success shows the success message with the asterisk icon; both are
                // padded to Program.MsgPad and shown through ShowError.
                if (!LoadValue()) {
                    string message = "タイトルと商品説明の差し替えに失敗しました。".PadRight(Program.MsgPad);
                    ShowError(message, MessageBoxIcon.Exclamation);
                    return;
                }

                string message2 = "タイトルと商品説明の差し替えに成功しました。".PadRight(Program.MsgPad);
                ShowError(message2, MessageBoxIcon.Asterisk);
            }catch(Exception ex) {
                ShowError(ex);
            }
        }     
    }
}
