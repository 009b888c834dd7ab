/*
 * Runs a dialog built around one existing item: it loads the item's listing form and parses its
 * HTML into the name-to-value dictionary in dict. The constructors decide whether the form shares
 * the caller's web client or gets a new client carrying only the caller's cookies. The auto flag
 * also keeps ShowError from showing any message box. On load the window is fixed to a scaled size,
 * and once shown the form is disabled and backgroundWorker1 is started. GetDictionary fills dict
 * and sets isBeta, and SetBeta trims the size and weight lists and shows the panels used by that
 * layout.
 */
using System;
using System.Web;
using System.Linq;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

namespace YahooAuctionSaleMonitorAppli
{
	public partial class ReSubmitForm : Form
	{
		/// <summary>
		/// The constructor calls this once with an option code, the agent string and its length in
		/// characters; the reserved last argument is passed as 0.
		/// </summary>
		[ DllImport( "urlmon.dll", CharSet = CharSet.Ansi ) ]
		static extern int UrlMkSetSessionOption(int dwOption, string str, int nLength, int dwReserved );

		#region Controls
		private System.ComponentModel.IContainer components;
		private WebBrowser webBrowser2;
		private TabControl tabControl1;
		private TabPage tabPage1;
		private TabPage tabPage5;
		private System.ComponentModel.BackgroundWorker backgroundWorker1;
		private GroupBox groupBox2;
		private Label labelNum1;
		private GroupBox groupBox1;
		private TextBox textBox1;
		private Button button1;
		private GroupBox groupBox3;
		private Label label2;
		private NumericUpDown numericUpDown1;
		private RadioButton radioButton3;
		private RadioButton radioButton2;
		private RadioButton radioButton1;
		private Utilities.ExComboBox exComboBox1;
		private Label label4;
		private NumericUpDown numericUpDown2;
		private Label labelNum2;
		private Utilities.ExComboBox exComboBox3;
		private Utilities.ExComboBox exComboBox2;
		private NumericUpDown numericUpDown3;
		private Label labelNum3;
		private Label label8;
		private Label labelYen2;
		private Label labelYen1;
		private Label label9;
		private Label labelDuration;
		private Label labelReSubmit;
		private Label labelSDate;
		private Label label10;
		private TabPage tabPage2;
		private GroupBox groupBox5;
		private TabPage tabPage3;
		private TabPage tabPage4;
		private TextBox textBox2;
		private RadioButton radioButton5;
		private RadioButton radioButton4;
		private WebBrowser webBrowser1;
		private CheckBox checkBox1;
		private Utilities.ExComboBox exComboBox4;
		private GroupBox groupBox6;
		private Utilities.ExComboBox exComboBox5;
		private Label labelNum5_2;
		private NumericUpDown numericUpDown5;
		private Label labelNum5_1;
		private CheckBox checkBox2;
		private Label label17;
		private GroupBox groupBox8;
		private GroupBox groupBox7;
		private RadioButton radioButton8;
		private RadioButton radioButton7;
		private RadioButton radioButton6;
		private Label label18;
		private CheckBox checkBox3;
		private Label label20;
		private CheckBox checkBox4;
		private Label label19;
		private Label label22;
		private Label label21;
		private CheckBox checkBox5;
		private CheckBox checkBox8;
		private Label label24;
		private CheckBox checkBox7;
		private CheckBox checkBox6;
		private Label label23;
		private Label labelPriceDown;
		private Label labelYen4;
		private NumericUpDown numericUpDown4;
		private Label labelNum4;
		private CheckBox checkBox10;
		private CheckBox checkBox9;
		private Label label3;
		private Label label5;
		private Label label1;
		private Label label11;
		private ToolTip toolTip1;
		private Button button2;
		private GroupBox groupBox10;
		private TextBox textBox3;
		private RadioButton radioButton15;
		private RadioButton radioButton14;
		private RadioButton radioButton13;
		private TabPage tabPage6;
		private GroupBox groupBox9;
		private RadioButton radioButton11;
		private RadioButton radioButton12;
		private GroupBox groupBox4;
		private RadioButton radioButton10;
		private RadioButton radioButton9;
		private GroupBox groupBox11;
		private TextBox textBox4;
		private Label label6;
		private Utilities.ExComboBox exComboBox6;
		private GroupBox groupBox12;
		private Utilities.ExComboBox exComboBox8;
		private CheckBox checkBox15;
		private CheckBox checkBox14;
		private CheckBox checkBox13;
		private Utilities.ExComboBox exComboBox7;
		private CheckBox checkBox12;
		private CheckBox checkBox11;
		private GroupBox groupBox13;
		private Utilities.ExComboBox exComboBox10;
		private Label label12;
		private Utilities.ExComboBox exComboBox9;
		private Label label7;
		private Label label15;
		private Label labelYen6;
		private NumericUpDown numericUpDown6;
		private Label labelNum6;
		private TextBox textBox5;
		private CheckBox checkBox17;
		private CheckBox checkBox16;
		private GroupBox groupBox14;
		private TextBox textBox6;
		private RadioButton radioButton17;
		private RadioButton radioButton16;
		private Utilities.ExComboBox exComboBox11;
		private Label label16;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem 追加ToolStripMenuItem;
		private ToolStripMenuItem 修正ToolStripMenuItem;
		private ToolStripMenuItem 削除ToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem 上へToolStripMenuItem;
		private ToolStripMenuItem 下へToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripMenuItem 切り取りToolStripMenuItem;
		private ToolStripMenuItem コピーToolStripMenuItem;
		private ToolStripMenuItem 貼り付けToolStripMenuItem;
		private CheckBox checkBox18;
		private Panel panel1;
		private Label labelYen7;
		private NumericUpDown numericUpDown7;
		private Label labelNum7;
		private Label labelYen9;
		private NumericUpDown numericUpDown9;
		private Label labelNum9;
		private Label labelYen8;
		private NumericUpDown numericUpDown8;
		private Label labelNum8;
		private Utilities.ExComboBox exComboBox12;
		private Panel panel2;
		private ContextMenuStrip contextMenuStrip2;
		private ToolStripMenuItem コピーToolStripMenuItem2;
		private ToolStripMenuItem すべて選択ToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripMenuItem 便利メモToolStripMenuItem;
		private RadioButton radioButton19;
		private RadioButton radioButton18;
		private Label labelID1;
		private Label labelID2;
		private RadioButton radioButton20;
		private CheckBox checkBox19;
		private Label label13;
		private GroupBox groupBox15;
		private RadioButton radioButton23;
		private RadioButton radioButton22;
		private RadioButton radioButton21;
		private RadioButton radioButton24;
		private SplitContainer splitContainer1;
		private Utilities.ExComboBox exComboBox13;
		private Label label14;
		private WebBrowser dummyBrowser;
		private ToolTip toolTip2;
		private Button button3;
		private ToolTip toolTip3;
		private RadioButton radioButton25;
		#endregion Controls

		#region Properties
		/// <summary>
		/// Must be set before the form loads, because ReSubmitForm_Load reads its Category and ID;
		/// only the constructors that take an ItemData set it.
		/// </summary>
		private ItemData itemData;

		/// <summary>
		/// Seven and a half days after startDate; with startDate at midnight of a given day, this
		/// is noon seven days later.
		/// </summary>
		private DateTime endDate { get { return startDate.AddDays(7.0).AddHours(12.0); } }

		public string Title { get { return textBox1.Text; } set { textBox1.Text = value; } }
		public string Description { get { return textBox2.Text; } set { textBox2.Text = value; } }
		/// <summary>
		/// The combo's SelectedIndex, so it reads -1 when nothing is selected.
		/// </summary>
		public int Span { get { return exComboBox1.SelectedIndex; } set { exComboBox1.SelectedIndex = value; } }
		public int Hour { get { return exComboBox2.SelectedIndex; } set { exComboBox2.SelectedIndex = value; } }
		/// <summary>
		/// The cast truncates the decimal value; setting a value outside the control's Minimum and
		/// Maximum throws ArgumentOutOfRangeException.
		/// </summary>
		public int ItemNum { get { return (int)numericUpDown3.Value; } set { numericUpDown3.Value = value; } }
		public int StartPrice { get { return (int)numericUpDown1.Value; } set { numericUpDown1.Value = value; } }
		public int BidPrice { get { return (int)numericUpDown2.Value; } set { numericUpDown2.Value = value; } }
		public int ResPrice { get { return (int)numericUpDown4.Value; } set { numericUpDown4.Value = value; } }

		/// <summary>
		/// Replaced by the constructors that take a client, so this default instance stays in use
		/// only with the parameterless constructor.
		/// </summary>
		private Utilities.ExWebClient exWebClient = new Utilities.ExWebClient();
		private Utilities.ExForm exForm = new Utilities.ExForm();
		private AuctionInfo info = new AuctionInfo();
		private bool infoFlag = true;

		/// <summary>
		/// Field name to value, filled by GetDictionary; it is never cleared there, so keys from an
		/// earlier parse stay unless overwritten.
		/// </summary>
		private Dictionary<string, string> dict = new Dictionary<string,string>();

		/// <summary>
		/// Start of the span used by endDate, taken when the form is created.
		/// </summary>
		private DateTime startDate = Utilities.NtpDateTime.Today;

		private string _html = string.Empty;
		private string _text = string.Empty;

		private int comboIndex1 = -1,comboIndex2 = -1,comboIndex3 = -1;
		private bool loadFlag;

		private int tabIndex;

		/// <summary>
		/// Scaled in the constructor by the same ratio as the window.
		/// </summary>
		private Size formSize = new Size(890, 500);

		private bool isBeta;

		private string description = string.Empty;

		private bool selectFlag;
		private bool focusFlag;

		private int miniPref = -1;

		private bool toolTipFlag;
		private bool autoFlag;

		private double ratio = 1;
		private Size minSize = new Size(620, 395);
		#endregion Properties

		#region Constructor
		public ReSubmitForm()
		{
			this.InitializeComponent();

			// The ratio is whichever of width and height has grown more against minSize; for
			// example, a designer size of 930x590 gives max(1.5, 1.494) = 1.5.
			this.ratio = Math.Max((double)this.Width / minSize.Width, (double)this.Height / minSize.Height);
			// Minimum and maximum are set equal to the size, so the user cannot resize the window;
			// with ratio 1.5 all three become 930x592, because 395 * 1.5 = 592.5 is truncated.
			this.Size = this.MinimumSize = this.MaximumSize = new Size((int)(this.minSize.Width * this.ratio), (int)(this.minSize.Height * this.ratio));
			// With ratio 1.5, 890x500 becomes 1335x750.
			this.formSize = new Size((int)(this.formSize.Width * this.ratio), (int)(this.formSize.Height * this.ratio));

			this.exForm.CancelEvent += new EventHandler(exForm_CancelEvent);

			// Each label's Tag holds the NumericUpDown it belongs to, so code handling a label can
			// reach its control; the Load tooltip tells the user that double-clicking a label
			// clears the value.
			this.labelNum1.Tag = this.numericUpDown1;
			this.labelNum2.Tag = this.numericUpDown2;
			this.labelNum3.Tag = this.numericUpDown3;
			this.labelNum4.Tag = this.numericUpDown4;
			// Both labels share one control, but only labelNum5_1 gets the clear tooltip in Load.
			this.labelNum5_1.Tag = this.labelNum5_2.Tag = this.numericUpDown5;
			this.labelNum6.Tag = this.numericUpDown6;
			this.labelNum7.Tag = this.numericUpDown7;
			this.labelNum8.Tag = this.numericUpDown8;
			this.labelNum9.Tag = this.numericUpDown9;


			string agent = "Mozilla/5.0 (Windows NT 6.3; WOW64; Trident/7.0; Touch; rv:11.0) like Gecko";

			// The agent string is passed together with its length in characters.
			UrlMkSetSessionOption( 0x10000001, agent, agent.Length, 0 );
		}

		/// <summary>
		/// Shares the caller's client, so cookies set through this form land in the same instance.
		/// </summary>
		public ReSubmitForm(Utilities.ExWebClient client, ItemData data) : this()
		{
			this.exWebClient = client;
			this.itemData = data;
		}

		public ReSubmitForm(Utilities.ExWebClient client, bool auto) : this()
		{
			// The assignment inside the condition stores auto in autoFlag. In auto mode a separate
			// client receives only the caller's cookies, so this form's requests do not change the
			// caller's client.
			if( this.autoFlag = auto ) {
				this.exWebClient = new Utilities.ExWebClient();
				this.exWebClient.SetCookie( client );
			}
			else {
				this.exWebClient = client;
			}
		}

		/// <summary>
		/// Runs the (client, auto) constructor first, so the client choice and autoFlag are settled
		/// before the item is stored.
		/// </summary>
		public ReSubmitForm(Utilities.ExWebClient client, ItemData data, bool auto) : this(client, auto)
		{
			this.itemData = data;
		}

		private void ReSubmitForm_Load(object sender, EventArgs e)
		{
			this.CenterToParent();
			this.exForm.Text = "ヤフオク!出品管理アプリ";
			// The exForm button stays disabled; its CancelEvent is wired in the constructor.
			this.exForm.button.Enabled = false;

			// Hides the second split panel so only the first one shows.
			this.splitContainer1.Panel2Collapsed = true;

			string label = "☆ ラベルをダブルクリックすると、値をクリアする事ができます。";

			this.toolTip1.SetToolTip( labelNum1, label );
			this.toolTip1.SetToolTip( labelNum2, label );
			this.toolTip1.SetToolTip( labelNum4, label );

			this.toolTip1.SetToolTip( labelNum5_1, label );

			this.toolTip1.SetToolTip( labelNum6, label );
			this.toolTip1.SetToolTip( labelNum7, label );
			this.toolTip1.SetToolTip( labelNum8, label );
			this.toolTip1.SetToolTip( labelNum9, label );

			// Both ID labels show the item's category as a tooltip, and labelID2 shows the item
			// ID.
			this.toolTip1.SetToolTip( labelID1, this.itemData.Category );
			this.toolTip1.SetToolTip( labelID2, this.itemData.Category );
			this.labelID2.Text = this.itemData.ID;

			// Puts the six option combos on their first entry so none starts with no selection.
			this.exComboBox5.SelectedIndex = this.exComboBox6.SelectedIndex = this.exComboBox9.SelectedIndex = this.exComboBox10.SelectedIndex = this.exComboBox12.SelectedIndex = this.exComboBox13.SelectedIndex = 0;
		}

		private void ReSubmitForm_Shown(object sender, EventArgs e)
		{
			// Disabling the whole form blocks input to every control while the worker runs; the
			// worker gets 0 as its argument.
			this.Enabled = false;
			this.backgroundWorker1.RunWorkerAsync( 0 );
		}

		private void ReSubmitForm_FormClosing( object sender, FormClosingEventArgs e )
		{
			// The result is copied from button1 only while its caption is "閉じる" (close); otherwise
			// the result already set on the form is kept.
			if( this.button1.Text.Equals("閉じる") ) {
				this.DialogResult = this.button1.DialogResult;
			}
		}
		#endregion Constructor

		#region Methods & Events

		#region Beta
		/// <summary>
		/// Adjusts the form for the layout chosen when isBeta is set. Remove does nothing for an
		/// item that is not in a list, so the removals below can run more than once without error.
		/// </summary>
		private void SetBeta()
		{
			this.Text += " 【かんたん取引】";

			this.exComboBox9.Items.Remove("～70cm");
			this.exComboBox9.Items.Remove("～130cm");
			this.exComboBox9.Items.Remove("170cm～");

			this.exComboBox10.Items.Remove("～4kg");
			this.exComboBox10.Items.Remove("～8kg");
			this.exComboBox10.Items.Remove("～6kg");
			this.exComboBox10.Items.Remove("～11kg");
			this.exComboBox10.Items.Remove("～12kg");
			this.exComboBox10.Items.Remove("～14kg");
			this.exComboBox10.Items.Remove("～16kg");
			this.exComboBox10.Items.Remove("～18kg");
			this.exComboBox10.Items.Remove("～21kg");
			this.exComboBox10.Items.Remove("30kg～");

			this.panel1.Visible = this.panel1.Enabled = this.panel2.Visible = this.panel2.Enabled = true;

			// radioButton11 is checked while its group is disabled, which fixes that choice for
			// this layout.
			this.groupBox9.Enabled = this.groupBox12.Enabled = false;
			this.radioButton11.Checked = true;

			this.checkBox16.Visible = this.checkBox16.Enabled = false;
			this.textBox5.Visible = this.textBox5.Enabled = false;

			// Narrows groupBox14 so its right edge stops 7 pixels short of groupBox15, which
			// becomes visible next.
			this.groupBox14.Width = this.groupBox15.Left - this.groupBox14.Left - 7;
			this.groupBox15.Visible = this.groupBox15.Enabled = true;

			this.checkBox19.Enabled = this.label13.Enabled = this.label24.Enabled = true;

			this.exComboBox12.SelectedIndex = 0;
		}
		#endregion Beta

		#region Show Error
		private void ShowError(Exception ex)
		{
			ShowError(ex.Message);
		}

		private void ShowError(string msg)
		{
			ShowError(msg, MessageBoxIcon.Error);
		}

		private void ShowError(string msg, MessageBoxIcon ico)
		{
			// In auto mode every error is dropped without any message to the user.
			if(!autoFlag) {
				// Pads the caption to Program.MsgPad characters; a title that is already longer is
				// left unchanged.
				string ts = this.Text.PadRight(Program.MsgPad);
				MessageBox.Show(msg, ts, MessageBoxButtons.OK, ico);
			}
		}
		#endregion Show Error

		#region Set Parse Data
		/// <summary>
		/// Runs eleven patterns over the body of the form whose id and name are "auction", because
		/// the page writes tag attributes in different orders. If that form is missing, the form
		/// group is empty and every collection comes back empty, so only the fixed keys below get
		/// set.
		/// </summary>
		private void GetDictionary(string html)
		{
			ArrayList list = new ArrayList();

			// (?:.|\n) lets the lazy match cross line breaks, since . alone does not match \n
			// without Singleline.
			Match listingForm = Regex.Match( html, @"<form method=""post"" id=""auction"" name=""auction"" action=""(?<url>.*?)"">(?<form>(?:.|\n)+?)</form>" );
			Match durationMatch = Regex.Match( html, @"var FORMTIME = new setDefaultTime\(""\d+"", ""\d+"", ""\d+"", ""(?<duration>\d+)""\);" );


			// The description is read separately, so the decoded text can replace whatever the
			// loop below stores under that name.
			Match description = Regex.Match( listingForm.Groups["form"].Value, @"<input type=""hidden"" name=""Description"" id=""Description"" value=""(?<description>(?:.|\n)+?)""" );

			MatchCollection form1Matches = Regex.Matches( listingForm.Groups["form"].Value, @"<input.*?type=""(hidden|text)"".*?name=""(?<name>.*?)"".*?va[l|L]ue=""(?<value>.*?)"".*?>" );
			list.AddRange( form1Matches );

			MatchCollection form2Matches = Regex.Matches( listingForm.Groups["form"].Value, @"<input.*?name=""(?<name>.*?)"".*?type=""(hidden|text)"".*?va[l|L]ue=""(?<value>.*?)"".*?>" );
			list.AddRange( form2Matches );

			MatchCollection form3Matches = Regex.Matches( listingForm.Groups["form"].Value, @"<input.*?type=""(radio|checkbox)"".*?name=""(?<name>.*?)"".*?(value|VALUE)=""(?<value>.*?)"".*?(checked|CHECKED).*?>" );
			list.AddRange( form3Matches );

			// The option part is optional, so a select with no selected option still matches, with
			// an empty value. form5 covers the selected attribute written before value.
			MatchCollection form4Matches = Regex.Matches( listingForm.Groups["form"].Value, @"<select.*?name=""(?<name>.*?)"".*?>(?:.|\n)+?(<(option|OPTION).*?(value|VALUE)=""(?<value>.*?)"".*?(selected|SELECTED).*?>(?:.|\n)+?)?</select>" );
			list.AddRange( form4Matches );

			MatchCollection form5Matches = Regex.Matches( listingForm.Groups["form"].Value, @"<select.*?name=""(?<name>.*?)"".*?>(?:.|\n)+?(<(option|OPTION).*?(selected|SELECTED).*?(value|VALUE)=""(?<value>.*?)"".*?>(?:.|\n)+?)?</select>" );
			list.AddRange( form5Matches );


			MatchCollection labelInputMatches = Regex.Matches( listingForm.Groups["form"].Value, @"<input.*?name=""(?<name>.*?)"".*?(value|VALUE)=""(?<value>.*?)"".*?(checked|CHECKED).*?type=""(radio|checkbox)"".*?>" );
			list.AddRange( labelInputMatches );

			MatchCollection labelInputMatches2 = Regex.Matches( listingForm.Groups["form"].Value, @"<input.*?name=""(?<name>.*?)"".*?(value|VALUE)=""(?<value>.*?)"".*?type=""(radio|checkbox)"".*?(checked|CHECKED).*?>" );
			list.AddRange( labelInputMatches2 );

			MatchCollection labelInputMatches3 = Regex.Matches( listingForm.Groups["form"].Value, @"<input.*?type=""(radio|checkbox)"".*?(value|VALUE)=""(?<value>.*?)"".*?name=""(?<name>.*?)"".*?(checked|CHECKED).*?>" );
			list.AddRange( labelInputMatches3 );


			// These two patterns key hidden inputs by their id rather than their name.
			MatchCollection hiddenMatches1 = Regex.Matches( listingForm.Groups["form"].Value, @"<input.*?type=""hidden"".*?id=""(?<name>.*?)"".*?value=""(?<value>.*?)"".*?>" );
			list.AddRange( hiddenMatches1 );

			MatchCollection hiddenMatches2 = Regex.Matches( listingForm.Groups["form"].Value, @"<input.*?id=""(?<name>.*?)"".*?type=""hidden"".*?value.*?=.*?""(?<value>.*?)"".*?>" );
			list.AddRange( hiddenMatches2 );
			

			// These keys exist before the loop, so any match for them only replaces an empty value
			// with a non-empty one.
			this.dict["ClosingDate"] = string.Empty;
			this.dict["ClosingTime"] = string.Empty;
			this.dict["Duration"] = string.Empty;

			foreach( Match m in list ) {
				string name = m.Groups["name"].Value, value = m.Groups["value"].Value;

				// The first match for a name is kept even when empty, and a later match replaces
				// it only when its value is non-empty. For example, a "" value followed by "3"
				// stores "3", while "3" followed by "" keeps "3".
				if( !this.dict.ContainsKey( name ) || !string.IsNullOrEmpty( value ) ) {
					this.dict[name] = value;
				}
			}

			// HTML-decodes the text, then turns each \n not already preceded by \r into \r\n, so
			// "a\nb\r\nc" becomes "a\r\nb\r\nc".
			string des = Regex.Replace( HttpUtility.HtmlDecode( description.Groups["description"].Value ), @"(?<!\r)\n", "\r\n" );

			// Set without any check, so it becomes empty when the FORMTIME script is missing.
			this.dict["Duration"] = durationMatch.Groups["duration"].Value;

			this.dict["Description"] = des;

			this.dict["Description_plain_work"] = string.Empty;
			this.dict["Description_rte_work"] = string.Empty;
			this.dict["submitTipsDisp"] = "1";

			// isBeta is true whenever the page lacks the notice that it is the old listing form
			// ("こちらは旧出品フォームです。").
			this.isBeta = !Regex.Match( html, @"<div class=""ptsBoxWht"">こちらは旧出品フォームです。</div>" ).Success;
		}
		#endregion Set Parse Data
		#endregion  Methods & Events
	}
}
