using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Utilities;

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
		private string[] browserPaths = new string[7];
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
		private Stack reSubmit1 = new Stack();
		private Stack reSubmit2 = new Stack();
		private Dictionary<string, DateTime> idDict = new Dictionary<string, DateTime>();

		public Form1()
		{
			InitializeComponent();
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
		}
	}
}
