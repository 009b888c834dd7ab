/*
 * Checks the relisting form's input, runs the web requests that relist an item or submit a draft,
 * and handles the form's input events. CheckValues works through the fields and stops at the first
 * problem: it switches to the tab that holds the field, focuses it and shows a message. A relist
 * loads the item page into dict through GetDictionary and copies it to the controls. It then
 * applies a RegexList.csv rule, reads the controls back, posts dict to the preview page, and
 * reposts that page's hidden inputs to the submit page. Every request uses the one exWebClient.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Web;
using Microsoft.VisualBasic.FileIO;
using Utilities;

namespace YahooAuctionSaleMonitorAppli
{
    public partial class ReSubmitForm : Form
    {
        #region メソッド
        /// <summary>
        /// Returns true only when every check passes. Text limits are counted in Shift_JIS bytes
        /// through GetTextLength, so a full-width character counts 2 and an ASCII character counts
        /// 1. A limit of 65 full-width characters therefore allows 130 bytes, for example 130 ASCII
        /// letters.
        /// </summary>
        private bool CheckValues()
        {
            // Each comparison assigns len, so the message shows the same number that was tested.
            // The starting 0 is overwritten before any message uses it.
            int len = 0;

            //『タイトル』選択時
            if (string.IsNullOrEmpty(textBox1.Text))
            {
                tabControl1.SelectedIndex = 0;
                textBox1.Select();
                string msg = "『タイトル』が入力されていません。".PadRight(Program.MsgPad);
                ShowError(msg, MessageBoxIcon.Exclamation);
                return false;
            }
            // For example, a title of 66 full-width characters is 132 bytes, which is above 65 * 2
            // = 130, so the check fails.
            if (GetTextLength(textBox1.Text) > ((len = 65) * 2))
            {
                tabControl1.SelectedIndex = 0;
                textBox1.Select();
                string msg = string.Format("『タイトル』の文字数が上限(全角{0:#,0}文字)を超えています。", len).PadRight(Program.MsgPad);
                ShowError(msg, MessageBoxIcon.Exclamation);
                return false;
            }

            //『商品説明』選択時
            if (string.IsNullOrEmpty(textBox2.Text))
            {
                tabControl1.SelectedIndex = 2;
                textBox2.Select();
                string msg = "『商品説明』が入力されていません。".PadRight(Program.MsgPad);
                ShowError(msg, MessageBoxIcon.Exclamation);
                return false;
            }
            if (GetTextLength(textBox2.Text) > ((len = 25500) * 2))
            {
                tabControl1.SelectedIndex = 2;
                textBox2.Select();
                string msg = string.Format("『商品説明』の文字数が上限(全角{0:#,0}文字)を超えています。", len).PadRight(Program.MsgPad);
                ShowError(msg, MessageBoxIcon.Exclamation);
                return false;
            }
            // The product-condition box is checked after the description but lives on tab 0, so
            // the check switches back to tab 0.
            if (GetTextLength(textBox3.Text) > ((len = 15) * 2))
            {
                tabControl1.SelectedIndex = 0;
                textBox3.Select();
                string msg = string.Format("『商品の状態』の文字数が上限(全角{0:#,0}文字)を超えています。", len).PadRight(Program.MsgPad);
                ShowError(msg, MessageBoxIcon.Exclamation);
                return false;
            }

            //『送料・配送方法』選択時
            if (exComboBox6.SelectedIndex <= 0)
            {
                tabControl1.SelectedIndex = 1;
                exComboBox6.Select();
                string msg = string.Format("『商品発送元の地域』が選択されていません。").PadRight(Program.MsgPad);
                ShowError(msg, MessageBoxIcon.Exclamation);
                return false;
            }
            if (GetTextLength(textBox4.Text) > (len = 15) * 2)
            {
                string msg = string.Format("『商品発送元の地域(市区町村)』の文字数が上限(全角{0:#,0}文字)を超えています。", len).PadRight(Program.MsgPad);
                ShowError(msg, MessageBoxIcon.Exclamation);
                tabControl1.SelectedIndex = 1;
                textBox4.Select();
                return false;
            }
            if (GetTextLength(textBox6.Text) > (len = 30) * 2)
            {
                tabControl1.SelectedIndex = 1;
                textBox6.Select();
                string msg = string.Format("『返品の可否』の文字数が上限(全角{0:#,0}文字)を超えています。", len).PadRight(Program.MsgPad);
                ShowError(msg, MessageBoxIcon.Exclamation);
                return false;
            }

            //『出品形式』選択時
            if (radioButton1.Checked && numericUpDown1.Value == numericUpDown2.Value && !string.IsNullOrEmpty(numericUpDown2.Text))
            {
                tabControl1.SelectedIndex = 0;
                radioButton2.Select();
                string msg = "『開始価格』と『即決価格』に同じ価格を入力した場合、\n自動的に「定額で出品」となります。".PadRight(Program.MsgPad);
                ShowError(msg, MessageBoxIcon.Exclamation);
                radioButton2.Checked = true;
                return false;
            }
            // Any minimum-price entry while radioButton1 is checked blocks submission: the box is
            // cleared and false is returned. A message appears only when the entry equals the
            // start or buy-now price, and a different value is cleared without one.
            if (radioButton1.Checked && !string.IsNullOrEmpty(numericUpDown4.Text))
            {
                tabControl1.SelectedIndex = 0;
                numericUpDown4.Select();
                if (numericUpDown4.Value == numericUpDown1.Value)
                {
                    string msg = "『開始価格』と『最低落札価格』に同じ価格を入力した場合、\n「最低落札価格オプション」は無効になります。".PadRight(Program.MsgPad);
                    ShowError(msg, MessageBoxIcon.Exclamation);
                }
                if (numericUpDown4.Value == numericUpDown2.Value)
                {
                    string msg = "『即決価格』と『最低落札価格』に同じ価格を入力した場合、\n「最低落札価格オプション」は無効になります。".PadRight(Program.MsgPad);
                    ShowError(msg, MessageBoxIcon.Exclamation);
                }
                numericUpDown4.Text = string.Empty;
                return false;
            }
            if (radioButton1.Checked && string.IsNullOrEmpty(numericUpDown1.Text))
            {
                tabControl1.SelectedIndex = 0;
                numericUpDown1.Select();
                string msg = "『開始価格』に、価格を入力して下さい。".PadRight(Program.MsgPad);
                ShowError(msg, MessageBoxIcon.Exclamation);
                return false;
            }
            // When radioButton1 is not checked, the buy-now price is the required one.
            if (!radioButton1.Checked && string.IsNullOrEmpty(numericUpDown2.Text))
            {
                tabControl1.SelectedIndex = 0;
                numericUpDown2.Select();
                string msg = "『即決価格』に、価格を入力して下さい。".PadRight(Program.MsgPad);
                ShowError(msg, MessageBoxIcon.Exclamation);
                return false;
            }

            // This check and the next apply when radioButton18 is checked and the shipping list
            // holds the named method. Both the size list (exComboBox9) and the weight list
            // (exComboBox10) must then have a choice. The message names the missing one or both;
            // for example, a chosen size with the weight at index 0 gives the weight-only text.
            if (exComboBox11.Items.Contains("ヤフネコ!パック (宅急便)") && radioButton18.Checked)
            {
                if (exComboBox9.SelectedIndex <= 0 || exComboBox10.SelectedIndex <= 0)
                {
                    // The method is selected in the list so the user can see which entry the
                    // message refers to.
                    exComboBox11.SelectedIndex = exComboBox11.Items.IndexOf("ヤフネコ!パック (宅急便)");
                    tabControl1.SelectedIndex = 1;
                    if (exComboBox9.SelectedIndex <= 0)
                    {
                        exComboBox9.Select();
                    }
                    else
                    {
                        exComboBox10.Select();
                    }
                    string size = exComboBox9.SelectedIndex <= 0 ? (exComboBox10.SelectedIndex <= 0 ? "『縦、横、高さの合計』および『重量』" : "『縦、横、高さの合計』") : "『重量』";
                    size = string.Format("発送方法に「ヤフネコ!パック (宅急便)」を選択の場合、{0}を指定して下さい。", size);
                    size = size.PadRight(Program.MsgPad);
                    ShowError(size, MessageBoxIcon.Exclamation);
                    return false;
                }
            }
            if (exComboBox11.Items.Contains("ゆうパック (お手軽版)") && radioButton18.Checked)
            {
                if (exComboBox9.SelectedIndex <= 0 || exComboBox10.SelectedIndex <= 0)
                {
                    exComboBox11.SelectedIndex = exComboBox11.Items.IndexOf("ゆうパック (お手軽版)");
                    tabControl1.SelectedIndex = 1;
                    if (exComboBox9.SelectedIndex <= 0)
                    {
                        exComboBox9.Select();
                    }
                    else
                    {
                        exComboBox10.Select();
                    }
                    string size = exComboBox9.SelectedIndex <= 0 ? (exComboBox10.SelectedIndex <= 0 ? "『縦、横、高さの合計』および『重量』" : "『縦、横、高さの合計』") : "『重量』";
                    size = string.Format("発送方法に「ゆうパック (お手軽版)」を選択の場合、{0}を指定して下さい。", size);
                    size = size.PadRight(Program.MsgPad);
                    ShowError(size, MessageBoxIcon.Exclamation);
                    return false;
                }
            }
            // When isBeta is set, index 7 of either the size list or the weight list is refused
            // for this method. The message names these entries as the 170 cm and 30 kg choices and
            // says which of the two is at fault.
            if (exComboBox11.Items.Contains("ヤフネコ!パック (宅急便)") && isBeta)
            {
                if (exComboBox9.SelectedIndex == 7 || exComboBox10.SelectedIndex == 7)
                {
                    exComboBox11.SelectedIndex = exComboBox11.Items.IndexOf("ヤフネコ!パック (宅急便)");
                    tabControl1.SelectedIndex = 1;
                    if (exComboBox9.SelectedIndex == 7)
                    {
                        exComboBox9.Select();
                    }
                    else
                    {
                        exComboBox10.Select();
                    }
                    string size = exComboBox9.SelectedIndex == 7 ? (exComboBox10.SelectedIndex == 7 ? "『～170cm』及び『～30kg』" : "『～170cm』") : "『～30kg』";
                    size = string.Format("発送方法に「ヤフネコ!パック (宅急便)」を選択の場合、{0}は選択できません。", size);
                    size = size.PadRight(Program.MsgPad);
                    ShowError(size, MessageBoxIcon.Exclamation);
                    return false;
                }
            }
            // When radioButton20 is checked, each shipping method's name is looked up in
            // exComboBox12. The first method whose position there is not 10, 11, 12, 13 or 16 is
            // rejected. A name that is absent from exComboBox12 gives -1 and is rejected too. The
            // message ties this rule to cash on delivery.
            if (radioButton20.Checked)
            {
                foreach (ShipItem item in exComboBox11.Items)
                {
                    int index = exComboBox12.Items.IndexOf(item.Name);
                    int[] validIndex = new int[] { 10, 11, 12, 13, 16 };
                    if (Array.IndexOf(validIndex, index) == -1)
                    {
                        exComboBox11.SelectedItem = item;
                        tabControl1.SelectedIndex = 1;
                        exComboBox11.Select();
                        string msg = string.Format("発送方法に「着払い」を選択の場合、『{0}』は登録出来ません。", item.Name).PadRight(Program.MsgPad);
                        ShowError(msg, MessageBoxIcon.Exclamation);
                        return false;
                    }
                }
            }

            // An empty shipping list is accepted only when checkBox16 is checked.
            if (exComboBox11.Items.Count == 0 && !checkBox16.Checked)
            {
                tabControl1.SelectedIndex = 1;
                exComboBox11.Select();
                string msg = "『配送方法』が設定されていません。".PadRight(Program.MsgPad);
                ShowError(msg, MessageBoxIcon.Exclamation);
                return false;
            }

            // At least one of checkBox11 to checkBox15 must be checked.
            if (!(checkBox11.Checked || checkBox12.Checked || checkBox13.Checked || checkBox14.Checked || checkBox15.Checked))
            {
                tabControl1.SelectedIndex = 1;
                exComboBox11.Select();
                string msg = "『支払方法』が設定されていません。".PadRight(Program.MsgPad);
                ShowError(msg, MessageBoxIcon.Exclamation);
                return false;
            }

            if (exComboBox11.Items.Contains("はこBOON mini"))
            {
                if (exComboBox13.SelectedIndex <= 0)
                {
                    exComboBox11.SelectedIndex = exComboBox11.Items.IndexOf("はこBOON mini");
                    tabControl1.SelectedIndex = 1;
                    exComboBox11.Select();
                    string msg = "「はこBOON mini」の『発送元店舗』が設定されていません。".PadRight(Program.MsgPad);
                    ShowError(msg, MessageBoxIcon.Exclamation);
                    return false;
                }
            }

            // This method is always refused; the message says the service is suspended.
            if (exComboBox11.Items.Contains("はこBOON"))
            {
                exComboBox11.SelectedIndex = exComboBox11.Items.IndexOf("はこBOON");
                tabControl1.SelectedIndex = 1;
                exComboBox11.Select();
                string msg = "「はこBOON」休止中の為、登録できません。".PadRight(Program.MsgPad);
                ShowError(msg, MessageBoxIcon.Exclamation);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies dict into a form collection, posts it URL-encoded to the preview page and returns
        /// the reply as UTF-8 text. Both callers run GetValues first, so the post carries the
        /// control values. ReSubmit and DraftSubmit read the hidden inputs of the returned page for
        /// the final post.
        /// </summary>
        private string Preview()
        {
            NameValueCollection result = new NameValueCollection();
            foreach (KeyValuePair<string, string> pair in dict)
            {
                string key = pair.Key;
                string value = pair.Value;
                result.Add(key, value);
            }
            string url = "https://auctions.yahoo.co.jp/sell/jp/show/preview";
            exWebClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
            byte[] data = exWebClient.UploadValues(url, result);
            return Encoding.UTF8.GetString(data);
        }

        private bool ReSubmit(string html)
        {
            // Takes the body of the form named auction on the preview page and collects the name
            // and value of every hidden input. The lazy (?:.|\n) patterns let the form and a value
            // span several lines. If the form is not found, the group is empty and nothing is
            // posted.
            MatchCollection mc = Regex.Matches(Regex.Match(html, "<form method=\"post\" name=\"auction\">(?<form>(?:.|\n)+?)</form>").Groups["form"].Value, "<input.*?type=\"hidden\".*?name=\"(?<name>.*?)\".*?value=\"(?<value>(?:.|\n)*?)\".*?>");
            NameValueCollection data = new NameValueCollection();
            foreach (Match m in mc)
            {
                string name = m.Groups["name"].Value;
                string value = m.Groups["value"].Value;
                if (name.Equals("Description"))
                {
                    // Only Description is HTML-decoded; every other value is posted exactly as the
                    // page wrote it.
                    value = HttpUtility.HtmlDecode(value);
                }
                data.Add(name, value);
            }
            string url = "https://auctions.yahoo.co.jp/sell/jp/config/submit";

            exWebClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
            byte[] result = exWebClient.UploadValues(url, data);
            string text = Encoding.UTF8.GetString(result);
            // Success is judged only by the completion heading in the reply, so any other page,
            // including an error page, gives false.
            return Regex.Match(text, "<strong>出品：完了</strong>").Success;
        }

        /// <summary>
        /// Runs the relist on the UI thread of form through Invoke and waits for the result,
        /// because the work reads and writes controls. An exception thrown inside reaches the
        /// caller through Invoke.
        /// </summary>
        public bool ReSubmit(Form form, ItemData data)
        {
            itemDelegate del = ReSubmit;
            return (bool)form.Invoke(del, data);
        }

        /// <summary>
        /// Relists one item. On failure GetReSubmitHtml leaves something in Tag whose text becomes
        /// the exception message; on success Tag holds the page. Order matters: the controls are
        /// filled from the page, then LoadValue edits them, then GetValues copies them back into
        /// dict, and only then does Preview post dict.
        /// </summary>
        public bool ReSubmit(ItemData data)
        {
            this.itemData = data;
            if (!itemData.GetReSubmitHtml(this.exWebClient))
            {
                throw new Exception(itemData.Tag.ToString());
            }
            string html = data.Tag.ToString();
            GetDictionary(html);
            SetValues();
            LoadValue();
            GetValues();
            html = Preview();
            return ReSubmit(html);
        }

        /// <summary>
        /// Sets dummyBrowser.Tag to true only when the finished document is the browser's current
        /// URL. Completion events for other URLs, such as frames, leave the Tag unset.
        /// </summary>
        void dummyBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (e.Url == dummyBrowser.Url)
            {
                dummyBrowser.Tag = true;
            }
        }

        /// <summary>
        /// True when the Shift-JIS byte count differs from the character count, meaning at least
        /// one character takes two bytes. For example, "abc" gives 3 and 3, so false; "aあ" gives 2
        /// characters and 3 bytes, so true.
        /// </summary>
        bool Is2byte(string str)
        {
            return str.Length != Encoding.GetEncoding("Shift-JIS").GetBytes(str).Length;
        }

        /// <summary>
        /// With radioButton4 checked, the text is split on CRLF. Each non-empty line is wrapped in
        /// a div, each empty line becomes a line break, and the parts are joined with no separator.
        /// For example, "A\r\n\r\nB" becomes "&lt;div&gt;A&lt;/div&gt;&lt;br
        /// /&gt;&lt;div&gt;B&lt;/div&gt;". A lone LF does not split a line.
        /// </summary>
        string GetDescription(string text)
        {
            if (radioButton4.Checked)
            {
                string[] lines = text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                for (int i = 0; i < lines.Length; i++)
                {
                    if (!string.IsNullOrEmpty(lines[i]))
                    {
                        lines[i] = string.Format("<div>{0}</div>", lines[i]);
                    }
                    else
                    {
                        lines[i] = "<br />";
                    }
                }
                text = string.Join(string.Empty, lines);
            }
            return text;
        }

        /// <summary>
        /// With radioButton5 checked, four characters are percent-encoded. The % sign is replaced
        /// first so that signs added by the later replacements are not encoded again: "&amp;"
        /// becomes "%26", not "%2526".
        /// </summary>
        string GetEscape(string text)
        {
            if (radioButton5.Checked)
            {
                text = text.Replace("%", "%25");
                text = text.Replace("\"", "%22");
                text = text.Replace("'", "%27");
                text = text.Replace("&", "%26");
            }
            return text;
        }

        /// <summary>
        /// Applies the first row of Template\RegexList.csv (read as Shift_JIS) whose column 0
        /// pattern matches the title, and returns whether anything changed. Column 1 replaces the
        /// title and column 2 names a description file. Columns 3 to 6 hold positive integers for
        /// numericUpDown3, numericUpDown1, numericUpDown2 and numericUpDown4. The method returns
        /// false when the file is missing.
        /// </summary>
        public bool LoadValue()
        {
            Encoding enc = Encoding.GetEncoding("Shift_JIS");
            // 置換データファイル(既定値)
            string basePath = Path.Combine(Application.StartupPath, "Template");
            string file = Path.Combine(basePath, "RegexList.csv");
            bool result = false;
            if (!File.Exists(file))
            {
                return result;
            }
            using (TextFieldParser parser = new TextFieldParser(file, enc))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.SetDelimiters(",");
                while (!parser.EndOfData)
                {
                    string[] col = parser.ReadFields();
                    // Rows with fewer than three fields, or whose pattern does not match the
                    // title, are skipped. An invalid pattern makes Regex throw.
                    if (col.Length < 3 || !Regex.Match(textBox1.Text, col[0]).Success)
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(col[1]))
                    {
                        // Replaces every match of the pattern in the title. Group references such
                        // as $1 in the replacement refer to the pattern's groups.
                        textBox1.Text = Regex.Replace(textBox1.Text, col[0], col[1]);
                        result = true;
                    }
                    if (!string.IsNullOrEmpty(col[2]))
                    {
                        string temp = col[2];
                        // A relative file name is resolved under the Template folder.
                        if (!Path.IsPathRooted(temp))
                        {
                            temp = Path.Combine(basePath, temp);
                        }
                        // A missing description file is ignored. A file that exists replaces the
                        // whole description.
                        if (File.Exists(temp))
                        {
                            textBox2.Text = File.ReadAllText(temp, enc);
                            result = true;
                        }
                    }
                    int val;
                    // Empty, zero, negative or non-numeric values leave the control unchanged. A
                    // value above the control's Maximum makes the assignment throw.
                    if (col.Length >= 4 && !string.IsNullOrEmpty(col[3]) && int.TryParse(col[3], out val) && val > 0)
                    {
                        numericUpDown3.Value = val;
                        result = true;
                    }
                    if (col.Length >= 5 && !string.IsNullOrEmpty(col[4]) && int.TryParse(col[4], out val) && val > 0)
                    {
                        numericUpDown1.Value = val;
                        result = true;
                    }
                    if (col.Length >= 6 && !string.IsNullOrEmpty(col[5]) && int.TryParse(col[5], out val) && val > 0)
                    {
                        numericUpDown2.Value = val;
                        result = true;
                    }
                    if (col.Length >= 7 && !string.IsNullOrEmpty(col[6]) && int.TryParse(col[6], out val) && val > 0)
                    {
                        numericUpDown4.Value = val;
                        result = true;
                    }
                    // A matching row that changed nothing, for example one whose other columns are
                    // all empty, does not end the loop, so a later row can still apply.
                    if (result)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the new-listing page and copies the hidden inputs of the form with id auction. It
        /// then sets draftIndex and draftOK and posts to the submit page, returning the reply as
        /// UTF-8 text for GetDictionary. Setting these two through the indexer replaces any value
        /// the page already had for those names.
        /// </summary>
        public string OpenDraft(int index)
        {
            string url = "https://auctions.yahoo.co.jp/sell/jp/show/submit?category=0";
            string html = exWebClient.DownloadText(url);
            MatchCollection mc = Regex.Matches(Regex.Match(html, "<form method=\"post\" id=\"auction\".*?>(?<form>(?:.|\n)+?)</form>").Groups["form"].Value, "<input.*?type=\"hidden\".*?name=\"(?<name>.*?)\".*?value=\"(?<value>(?:.|\n)*?)\".*?>");
            NameValueCollection data = new NameValueCollection();
            foreach (Match m in mc)
            {
                string name = m.Groups["name"].Value;
                string value = m.Groups["value"].Value;
                data.Add(name, value);
            }
            data["draftIndex"] = index.ToString();
            data["draftOK"] = "1";
            string link = "https://auctions.yahoo.co.jp/sell/jp/show/submit/";
            exWebClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
            byte[] result = exWebClient.UploadValues(link, data);
            return Encoding.UTF8.GetString(result);
        }

        /// <summary>
        /// Reads the draft list from the page's draftViewServer script array. The entries alternate
        /// between a category and a server base, so draft 2 uses entries 4 and 5. draftIndex is the
        /// second argument of the matching openDraft(index, ...) call. A non-empty category
        /// argument overrides the draft's own category. An index beyond the array throws.
        /// </summary>
        public string OpenDraft(int index, string category)
        {
            string url = "https://auctions.yahoo.co.jp/sell/jp/show/topsubmit?select=old&category=0";
            string html = exWebClient.DownloadText(url);

            MatchCollection mcCategory = Regex.Matches(Regex.Match(html, "var draftViewServer = new Array\\(\\);\n[\\t\\s]*((?:.|\n)+?)\n[\\t\\s]*</script>").Groups[1].Value, "= \"(.+?)\";");
            string catNum = mcCategory[index * 2].Groups[1].Value;
            // The post goes to the server base that belongs to the chosen draft, with /show/submit
            // appended.
            string link = mcCategory[index * 2 + 1].Groups[1].Value + "/show/submit";
            string draftIndex = Regex.Match(html, "onClick=\"openDraft\\(" + index + ", (.+?)\\);").Groups[1].Value;
            // Every input in the draft form is taken, not only hidden ones. Their values are
            // posted as the page writes them.
            MatchCollection mc = Regex.Matches(Regex.Match(html, "<form id=\"draft\" name=\"draft\" method=\"post\">(?:.|\n)+?</form>").Groups[0].Value, "<input.*?name=\"(?<name>.*?)\".*?value=\"(?<value>(?:.|\n)*?)\".*?>");
            NameValueCollection data = new NameValueCollection();
            foreach (Match m in mc)
            {
                string name = m.Groups["name"].Value;
                string value = m.Groups["value"].Value;
                data.Add(name, value);
            }
            data.Add("category", !string.IsNullOrEmpty(category) ? category : catNum);
            data.Add("exhibitcategory", !string.IsNullOrEmpty(category) ? category : catNum);
            data.Add("draftIndex", draftIndex);
            data.Add("draftOK", "1");
            exWebClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
            byte[] result = exWebClient.UploadValues(link, data);
            return Encoding.UTF8.GetString(result);
        }

        /// <summary>
        /// Opens draft index through the one-argument overload and loads it into dict and the
        /// controls. When item is given, its title, span and category override the draft's. Span
        /// counts whole days from now until item.Date, so 3 days and 20 hours gives 3. Because of
        /// &amp;&amp;, LoadValue runs only when load is true.
        /// </summary>
        public bool OpenDraft(int index, ItemData item, bool load)
        {
            itemData = item;
            string html = OpenDraft(index);
            GetDictionary(html);
            SetValues();
            if (item != null)
            {
                Title = item.Title;
                Span = (item.Date - DateTime.Now).Days;
                dict["category"] = item.Category;
                dict["exhibitcategory"] = item.Category;
            }
            return load && LoadValue();
        }

        /// <summary>
        /// Does the same hidden-field repost as the relist version but returns the raw reply, which
        /// the public overload then checks.
        /// </summary>
        string DraftSubmit(string html)
        {
            MatchCollection mc = Regex.Matches(Regex.Match(html, "<form method=\"post\" name=\"auction\">(?<form>(?:.|\n)+?)</form>").Groups["form"].Value, "<input.*?type=\"hidden\".*?name=\"(?<name>.*?)\".*?value=\"(?<value>(?:.|\n)*?)\".*?>");
            NameValueCollection data = new NameValueCollection();
            foreach (Match m in mc)
            {
                string name = m.Groups["name"].Value;
                string value = m.Groups["value"].Value;
                if (name.Equals("Description"))
                {
                    value = HttpUtility.HtmlDecode(value);
                }
                data.Add(name, value);
            }
            string url = "https://auctions.yahoo.co.jp/sell/jp/config/submit";

            exWebClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
            byte[] result = exWebClient.UploadValues(url, data);
            return Encoding.UTF8.GetString(result);
        }

        /// <summary>
        /// Submits the current control values: GetValues refreshes dict, Preview posts it, and the
        /// preview's hidden fields are submitted. Returns true when the completion heading appears.
        /// </summary>
        public bool DraftSubmit()
        {
            GetValues();
            string html = Preview();
            html = DraftSubmit(html);
            return Regex.Match(html, "<strong>出品：完了</strong>").Success;
        }

        /// <summary>
        /// Builds a record from the completion page. The title comes from the break-all paragraph
        /// and the URL from the item-page link. The auction ID is cut from that URL and the
        /// category ID comes from the productCategoryID entry. A pattern that does not match leaves
        /// an empty string. StartDate is the current time and EndDate copies the endDate field.
        /// </summary>
        public StatsData GetStatsData(string html)
        {
            StatsData data = new StatsData()
            {
                Title = Regex.Match(html, "<p style=\"word-break:break-all;\">(?<value>.+?)</p>").Groups["value"].Value,
                URL = Regex.Match(html, "<a href=\"(?<value>.+?)\">このオークションの商品ページを見る</a>").Groups["value"].Value
            };
            // The ID runs to a quote, a slash or the end of the URL.
            data.AuctionID = Regex.Match(data.URL, "/auction/(?<value>.+?)([\"/]|$)").Groups["value"].Value;
            int val;
            // TryParse leaves val at 0 when it fails, so a missing or non-numeric ID becomes 0.
            int.TryParse(Regex.Match(html, "\"productCategoryID\": \"(?<value>.+?)\"").Groups["value"].Value, out val);
            data.CategoryID = val;
            data.StartDate = DateTime.Now;
            data.EndDate = endDate;
            return data;
        }
        #endregion

        #region イベントハンドラメソッド
        /// <summary>
        /// Blocks every tab change until loadFlag is set. Leaving the title tab (0) or the
        /// description tab (2) while it is blank or only whitespace is refused. Otherwise tabIndex
        /// records the new page, so the next change knows which page is being left.
        /// </summary>
        private void tabControl1_Selecting(object sender, TabControlCancelEventArgs e)
        {
            if (!loadFlag)
            {
                e.Cancel = true;
                return;
            }
            if ((tabIndex == 0 && string.IsNullOrEmpty(textBox1.Text.Trim())) ||
                (tabIndex == 2 && string.IsNullOrEmpty(textBox2.Text.Trim())))
            {
                string msg = string.Format("{0}を空白にする事はできません。", tabIndex == 0 ? "タイトル" : "商品説明");
                ShowError(msg, MessageBoxIcon.Exclamation);
                e.Cancel = true;
            }
            else
            {
                tabIndex = e.TabPageIndex;
            }
        }

        private void comboBox_KeyDown(object sender, KeyEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // Ctrl+A selects all the text in the combo box.
            if (comboBox != null && e.Control && e.KeyCode == Keys.A)
            {
                comboBox.SelectAll();
            }
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null && e.Control && e.KeyCode == Keys.A)
            {
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// Drops Enter, Esc and the Ctrl+A character (code 1) so none of them reaches the title box
        /// as input. Select-all itself is handled in textBox_KeyDown.
        /// </summary>
        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter、ESC、Ctrl+A
            if (e.KeyChar == (char)13 || e.KeyChar == (char)27 || e.KeyChar == (char)1)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The description box keeps Enter for new lines and drops only the Ctrl+A character.
        /// </summary>
        private void textBox2_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Ctrl+A
            if (e.KeyChar == (char)1)
            {
                e.Handled = true;
            }
        }

        private void numericUpDown_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape || e.KeyCode == Keys.Space)
            {
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Recounts the edited box in Shift_JIS bytes and shows the total in a tooltip for 1.5
        /// seconds. max uses the CheckValues limits: 65 for textBox1, 30 for textBox6, 25500 for
        /// textBox2 and 15 for any other box. While Tag is true, no over-limit warning appears, so
        /// each box warns once. Emptying the title or description also sets Tag. For example, 31
        /// full-width characters in textBox6 is 62 bytes, above 60, so one warning appears.
        /// </summary>
        private void textBox_TextChanged(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            int max = textBox1.Equals(sender) ? 65 : textBox6.Equals(sender) ? 30 : textBox2.Equals(sender) ? 25500 : 15;
            string text = control.Text;
            int count = GetTextLength(text);
            // A null or empty Tag counts as false; any other text goes through Convert.ToBoolean.
            bool flag = control.Tag != null && !string.IsNullOrEmpty(control.Tag.ToString()) && Convert.ToBoolean(control.Tag);
            bool blank = false;
            if (!flag)
            {
                if ((textBox1.Equals(sender) && count == 0) ||
                    (textBox2.Equals(sender) && count == 0))
                {
                    flag = (bool)(control.Tag = true);
                    blank = true;
                }
            }
            if (!blank && max * 2 < count)
            {
                if (!flag)
                {
                    flag = (bool)(control.Tag = true);
                    string msg = string.Format("文字数が上限(全角{0:#,0}文字)を超えています。", max).PadRight(Program.MsgPad);
                    ShowError(msg, MessageBoxIcon.Exclamation);
                }
            }
            // Dividing by 2.0 gives the full-width equivalent, so 3 bytes shows as 1.5 characters.
            string tip = string.Format("全角{0:#,0.0}文字 ({1:#,0}バイト)", count / 2.0f, count);
            toolTip1.SetToolTip(control, tip);
            toolTip1.Show(tip, control, 1500);
        }

        private int GetTextLength(string text)
        {
            return Encoding.GetEncoding("Shift_JIS").GetByteCount(text);
        }

        /// <summary>
        /// Clears the enabled NumericUpDown stored in the label's Tag. numericUpDown6 to
        /// numericUpDown9 are set to -1, and Invalidate makes numericUpDown_Paint show that as
        /// blank. Every other box has its Text emptied.
        /// </summary>
        private void labelNum_DoubleClick(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)((Label)sender).Tag;
            if (!nud.Enabled)
            {
                return;
            }
            if (numericUpDown6.Equals(nud) ||
                numericUpDown7.Equals(nud) ||
                numericUpDown8.Equals(nud) ||
                numericUpDown9.Equals(nud))
            {
                nud.Value = decimal.MinusOne;
                nud.Increment = decimal.One;
                nud.Invalidate();
            }
            else
            {
                nud.Text = string.Empty;
            }
        }

        private void toolTip1_Popup(object sender, PopupEventArgs e)
        {
        }

        /// <summary>
        /// The shipping list (exComboBox11) gets the shipping-method title and sets toolTipFlag;
        /// any other control gets the payment-method title.
        /// </summary>
        private void toolTip2_Popup(object sender, PopupEventArgs e)
        {
            ExComboBox exCombo = e.AssociatedControl as ExComboBox;
            toolTip2.ToolTipTitle = exComboBox11.Equals(exCombo) ? "【発送方法】" : "【決済方法】";
            if (exComboBox11.Equals(exCombo))
            {
                toolTipFlag = true;
            }
        }

        /// <summary>
        /// Decides when a box looks empty. For numericUpDown6 to numericUpDown9 a negative value
        /// shows blank, so -1 is their empty state. For every other box 0 shows blank.
        /// </summary>
        private void numericUpDown_Paint(object sender, PaintEventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            if (numericUpDown6.Equals(sender) ||
                numericUpDown7.Equals(nud) ||
                numericUpDown8.Equals(nud) ||
                numericUpDown9.Equals(nud))
            {
                if (nud.Value < 0)
                {
                    nud.Text = string.Empty;
                }
            }
            else
            {
                if (nud.Value == 0)
                {
                    nud.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Draws the combo items by hand. Only the item at SelectedIndex gets the combo's
        /// BackColor; the rest use the window color. The background is filled before the index
        /// check, so the area is still cleared when e.Index is -1.
        /// </summary>
        private void exComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            Rectangle rect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
            ExComboBox combo = (ExComboBox)sender;

            using StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            Color backColor = (e.Index != combo.SelectedIndex ? SystemColors.Window : combo.BackColor);

            using (SolidBrush brush = new SolidBrush(backColor)) e.Graphics.FillRectangle(brush, rect);

            if (e.Index < 0)
            {
                return;
            }
            string text = combo.Items[e.Index].ToString();
            e.Graphics.DrawString(text, Font, Brushes.Black, rect, format);
        }

        /// <summary>
        /// For numericUpDown5, 1 becomes 20 and 19 becomes 0, so single steps move straight between
        /// 0 and 20.
        /// </summary>
        private void numericUpDownA_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            if (numericUpDown5.Equals(sender))
            {
                int value = (int)nud.Value;
                if (value == 1)
                {
                    nud.Value = 20;
                }
                if (value == 19)
                {
                    nud.Value = 0;
                }
            }   // 開始価格
            else if (radioButton1.Checked)
            {
                // With radioButton1 checked, the prices are kept in order: start ≤ buy-now, and
                // start ≤ minimum ≤ buy-now. The box being edited is pulled to the limit and the
                // other box is blanked. For example, with start at 1000, typing 800 into buy-now
                // makes it 1000; raising start to 1200 blanks buy-now.
                if (numericUpDown2.Value < numericUpDown1.Value)
                {
                    if (numericUpDown2.Equals(sender))
                    {
                        numericUpDown2.Value = numericUpDown1.Value;
                    }
                    else
                    {
                        numericUpDown2.Text = string.Empty;
                    }
                }
                if (numericUpDown4.Value < numericUpDown1.Value)
                {
                    if (numericUpDown4.Equals(sender))
                    {
                        numericUpDown4.Value = numericUpDown1.Value;
                    }
                    else
                    {
                        numericUpDown4.Text = string.Empty;
                    }
                }
                if (numericUpDown4.Value > numericUpDown2.Value)
                {
                    // When buy-now is blank, its Value is raised to the minimum and its Text is
                    // blanked again, so the box still looks empty but the comparison holds next
                    // time.
                    if (string.IsNullOrEmpty(numericUpDown2.Text))
                    {
                        numericUpDown2.Value = numericUpDown4.Value;
                        numericUpDown2.Text = string.Empty;
                    }
                    else
                    {
                        if (numericUpDown4.Equals(sender))
                        {
                            numericUpDown4.Value = numericUpDown2.Value;
                        }
                        else
                        {
                            numericUpDown4.Text = string.Empty;
                        }
                    }
                }
            }
            // Reruns the exComboBox4 handler when the price it depends on changes: the start price
            // when radioButton1 is checked, the buy-now price otherwise.
            if ((numericUpDown1.Equals(sender) && radioButton1.Checked) ||
                (numericUpDown2.Equals(sender) && !radioButton1.Checked))
            {
                exComboBox4_SelectedIndexChanged(sender, e);
            }
            // Repaints the box so numericUpDown_Paint can blank a zero or negative value.
            if ((int)nud.Value <= 0)
            {
                nud.Invalidate();
            }
        }

        private void numericUpDownB_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            if ((int)nud.Value <= 0)
            {
                nud.Invalidate();
            }
            // Only changes made while the box has focus call SetBackColor; values set from code
            // while focus is elsewhere do not.
            if (nud.Focused)
            {
                SetBackColor();
            }
        }

        private void textBox5_TextChanged(object sender, EventArgs e)
        {
            if (textBox5.Focused)
            {
                SetBackColor();
            }
        }
        #endregion
    }
}
