using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Utilities;
using YahooAuctionSaleMonitorAppli.Properties;

namespace YahooAuctionSaleMonitorAppli
{
	public partial class Form1 : Form
	{
		private ExWebClient exWebClient;
		public ExWebClient Client { get { return exWebClient; } }
		private MonitorStatus monitorStatus;
		private UserData loginData;
		private ExForm exForm;
		private EvaSearch.EvaForm evaForm;
		private Form2 sForm;
		private Form4 draftForm;
		private string loginUser = string.Empty;
		private string savePath = string.Empty;
		private string filePath = string.Empty;
		private string error_text = string.Empty;
		private string toolTipText = string.Empty;
		private string balloonText = string.Empty;
		private string space = string.Empty;
		private string space2 = string.Empty;
		private string[] browserPaths;
		private bool lockFlag;
		private bool suspendFlag;
		private bool cleanFlag;
		private bool updateFlag;
		private bool unRead;
		private bool mailFlag;
		private bool balloonFlag1;
		private bool balloonFlag2;
		private bool alpha_flag;
		private static bool debug_flag { get { return Program.debug_flag; } }
		private int exitFlag;
		private int err_cnt;
		private int license_level;
		private int trial_flag;
		private int retry = 3;
		private int column_index;
		private int queueCount;
		private int prot_max;
		private int sound_priority;
		private int balloonTipIndex;
		private int balloonMax;
		private int balloonLength;
		private DateTime nextPoll;
		private DateTime tickTime;
		private DateTime notifyTime;
		private DateTime nowTime;
		private DateTime tmpTime = DateTime.MinValue;
		private TimeSpan pollingInterval;
		private Font boldFont;
		private Font regularFont;
		private DataGridViewRow _dataGridViewRow;
		private ArrayList dataList = new ArrayList();
		private ArrayList tmpList = new ArrayList();
		private ArrayList nowList = new ArrayList();
		private ArrayList queueList = new ArrayList();
		private ArrayList endList = new ArrayList();
		private ArrayList resubmitList = new ArrayList();
		private ArrayList balloonTipList = new ArrayList();
		private ArrayList mailList = new ArrayList();
		private Queue queue = new Queue();
		private Stack reSubmitPending = new Stack();
		private Stack reSubmitTried = new Stack();
		private Dictionary<string, DateTime> idDict = new Dictionary<string, DateTime>();

		public Form1()
		{
			InitializeComponent();
			exWebClient = new ExWebClient();
			monitorStatus = new MonitorStatus();
			monitorStatus.WakeUpEvent += monitorStatus_WakeUpEvent;
			regularFont = new Font(dataGridView1.Font, FontStyle.Regular);
			boldFont = new Font(dataGridView1.Font, FontStyle.Bold);
			// Same order as the browser menu items: IE, Chrome, Sleipnir, Firefox, Opera, Safari, Lunascape.
			string pf = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
			string px = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
			browserPaths = new string[] {
				Path.Combine(pf, @"Internet Explorer\iexplore.exe"),
				Path.Combine(px, @"Google\Chrome\Application\chrome.exe"),
				Path.Combine(px, @"Fenrir Inc\Sleipnir\bin\Sleipnir.exe"),
				Path.Combine(pf, @"Mozilla Firefox\firefox.exe"),
				Path.Combine(px, @"Opera\launcher.exe"),
				Path.Combine(px, @"Safari\Safari.exe"),
				Path.Combine(px, @"Lunascape\Lunascape6\Lunascape.exe") };
			filePath = Path.Combine(Application.StartupPath, "plotdata.csv");
			space = new string(' ', 8);
			space2 = new string(' ', 4);
			balloonMax = 3;
			balloonLength = Program.MsgPad;
		}

		private void Form1_Load(object sender, EventArgs e)
		{
			if (Settings.Default.Users != null)
			{
				foreach (string text in Settings.Default.Users)
				{
					UserData data = JsonData.GetUserData(text, true);
					if (data != null) { exComboBox1.Items.Add(data); }
				}
			}
			if (exComboBox1.Items.Count != 0) { exComboBox1.SelectedIndex = 0; }
			// The designer binds Interval, AutoUpdate and AutoUpdate2 to the controls; their handlers apply them.
			comboBox1_SelectedIndexChanged(comboBox1, EventArgs.Empty);
			checkBox1_CheckedChanged(checkBox1, EventArgs.Empty);
			ShowImageVisibleChanged(Settings.Default.ShowImage);
			button5.Visible = debug_flag;
			license_level = new LicenseClass().Certificate()[0];
			// Trial stays false until the first close (Form1_FormClosed), so only the first session is a trial.
			trial_flag = Settings.Default.Trial ? 0 : 1;
			Initialize();
			Deserialize();
			NtpDateTime.TimeChanged += NtpDateTime_TimeChanged;
			// The first sync, off the UI thread; NtpDateTime syncs again on network or clock changes.
			System.Threading.ThreadPool.QueueUserWorkItem(o => NtpDateTime.GetTimeSpan(true));
		}

		private void timer3_Tick(object sender, EventArgs e)
		{
			// Same gate as the save at exit (Form1_FormClosing), and never during a refresh.
			if (!lockFlag && license_level >= 2 && Settings.Default.SaveFile && queueList.Count != 0)
			{
				RegularBackups();
			}
		}

		protected override void WndProc(ref Message m)
		{
			// A second instance sends WM_USER (Program.Main) to bring this window back.
			if (m.Msg == Program.WM_USER) { notifyIcon1_DoubleClick(this, EventArgs.Empty); }
			base.WndProc(ref m);
		}

		private void UpdateNextPoll()
		{
			nextPoll = NtpDateTime.Now + pollingInterval;
		}

		private void UpdateNextPoll(TimeSpan span)
		{
			nextPoll = NtpDateTime.Now + span;
		}

		private void ShowBalloonTip(string text, ToolTipIcon icon)
		{
			ShowBalloonTip(text, (int)icon);
		}

		private void NtpDateTime_TimeChanged(object sender, TimeChangedEventArgs e)
		{
			// Raised on a pool thread: nextPoll is only changed on the window's thread.
			if (InvokeRequired) { if (IsHandleCreated) BeginInvoke((Action)(() => NtpDateTime_TimeChanged(sender, e))); return; }
			// NtpDateTime.Now jumps with the new offset, so the next poll moves with it.
			if (e.Succeed) { nextPoll += e.NewSpan - e.OldSpan; }
		}
	}
}
