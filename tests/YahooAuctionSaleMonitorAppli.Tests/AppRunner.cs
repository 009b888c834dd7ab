using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace YahooAuctionSaleMonitorAppli.Tests
{
	// Runs the Yahoo! JAPAN / NTP stand-in on the ports of the tests' App.config and the program's
	// main window on its own STA thread with a message loop, as Program.Main does.
	public sealed class AppRunner : IDisposable
	{
		public static readonly string Root = FindRoot();
		readonly Process standIn;
		Thread thread;
		public Form1 Form { get; private set; }

		// Mono plays the system sounds through ALSA; without a sound card each sound keeps a pool thread
		// busy for a long time, which starves the program's workers: ALSA is given a null device.
		static AppRunner()
		{
			string conf = Path.Combine(Path.GetTempPath(), "alsa-null.conf");
			File.WriteAllText(conf, "</usr/share/alsa/alsa.conf>\npcm.!default { type null }\n");
			Environment.SetEnvironmentVariable("ALSA_CONFIG_PATH", conf);
		}

		public AppRunner(string seed = null)
		{
			standIn = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" --port 28380 --ntp-port 28123 --seed \"{1}\"",
				Path.Combine(Root, "stubs", "yahoo_standin.py"), seed ?? Path.Combine(Root, "stubs", "yahoo_seed.json"))) { UseShellExecute = false, RedirectStandardError = true });
			standIn.ErrorDataReceived += (s, e) => { };
			standIn.BeginErrorReadLine();
			WaitUntil(() => { try { Admin("state"); return true; } catch (WebException) { return false; } }, 10000);
			Properties.Settings.Default.Reset();
		}

		static string FindRoot()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "stubs", "yahoo_standin.py"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			return dir;
		}

		// The stand-in's control API (stubs/yahoo_standin.py): GET state/log, POST the others with JSON.
		public string Admin(string name, string json = null)
		{
			using (WebClient client = new WebClient { Encoding = Encoding.UTF8, Proxy = null })
			{
				string url = "http://127.0.0.1:28380/__admin/" + name;
				return json == null ? client.DownloadString(url) : client.UploadString(url, json);
			}
		}

		// init runs on the window's thread before Form1_Load (e.g. to point a path field elsewhere).
		public Form1 Start(Action<Form1> init = null)
		{
			bool loaded = false;
			thread = new Thread(() =>
			{
				// Mono posts every BackgroundWorker progress and completion to one static control made
				// on the first UI thread of the process, gone after the first test: make it on this one.
				Control control = new Control();
				control.CreateControl();
				typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, control);
				// So do the events of the X11 driver's hidden window (FosterParent), which owns the clipboard.
				const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
				Type x11 = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11"), hwnd = typeof(Form).Assembly.GetType("System.Windows.Forms.Hwnd");
				object queue = x11.GetMethod("ThreadQueue", Any).Invoke(x11.GetMethod("GetInstance", Any).Invoke(null, null), new object[] { Thread.CurrentThread });
				hwnd.GetProperty("Queue", Any).SetValue(hwnd.GetMethod("ObjectFromHandle", Any).Invoke(null, new[] { x11.GetField("FosterParent", Any).GetValue(null) }), queue);
				Form = new Form1();
				init?.Invoke(Form);
				// Form1_Load has run (Mono can run invoked calls while it maps the window, before Load).
				Form.Load += (s, e) => loaded = true;
				Application.Run(Form);
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			WaitUntil(() => loaded, 20000);
			return Form;
		}

		// Runs on the window's thread.
		public T Ui<T>(Func<Form1, T> func)
		{
			return (T)Form.Invoke(func, Form);
		}

		public void Ui(Action<Form1> action)
		{
			Form.Invoke(action, Form);
		}

		public void Set(string name, object value)
		{
			Ui(f => typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).SetValue(f, value));
		}

		// Presses 更新 and waits until the refresh has ended.
		public void Refresh()
		{
			Ui(f => Field<Button>("button3").PerformClick());
			WaitUntil(() => !Field<bool>("lockFlag"), 60000);
		}

		// Starts the window, logs in and refreshes.
		public void LoginAndRefresh()
		{
			Start();
			Login();
			Refresh();
		}

		// Presses the auction's cell in the column as the mouse does before a menu or a double-click: the
		// program selects the row and notes the column (dataGridView1_CellMouseDown).
		public DataGridViewCellEventArgs Press(string id, string column)
		{
			return Ui(f =>
			{
				DataGridView grid = Field<DataGridView>("dataGridView1");
				DataGridViewCellEventArgs cell = new DataGridViewCellEventArgs(grid.Columns[column].Index,
					grid.Rows.Cast<DataGridViewRow>().First(r => id.Equals(r.Cells["Column_ID"].Value)).Index);
				typeof(DataGridView).GetMethod("OnCellMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] {
					new DataGridViewCellMouseEventArgs(cell.ColumnIndex, cell.RowIndex, 0, 0, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0)) });
				return cell;
			});
		}

		// Clicks a menu item; later, so that a message box it opens does not block the caller.
		public void Click(string item)
		{
			Form.BeginInvoke((Action)(() => Field<ToolStripItem>(item).PerformClick()));
		}

		public T Field<T>(string name)
		{
			return Ui(f => (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(f));
		}

		public static void WaitUntil(Func<bool> done, int ms = 30000)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				if (watch.ElapsedMilliseconds > ms) throw new TimeoutException();
				Thread.Sleep(100);
			}
		}

		readonly HashSet<Form> closed = new HashSet<Form>();

		// Waits for a dialog (a message box or a window the program opens) other than the main
		// window, closes it with the given result and returns its caption and texts.
		public string CloseDialog(DialogResult result = DialogResult.OK, int ms = 30000)
		{
			Form dialog = null;
			// A closed dialog may still read as visible while its modal loop ends: it is passed over.
			WaitUntil(() => (dialog = Ui(f => Application.OpenForms.Cast<Form>().FirstOrDefault(d => d != f && d.Visible && !closed.Contains(d)))) != null, ms);
			string shown = Ui(f =>
			{
				// Mono's message box draws its text itself and keeps it in msgbox_text.
				string text = dialog.Text + "\n" + string.Join("\n", dialog.Controls.Cast<Control>().Select(c => c.Text))
					+ "\n" + dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(dialog);
				dialog.DialogResult = result;
				dialog.Close();
				return text;
			});
			closed.Add(dialog);
			return shown;
		}

		// Logs in through the window's own ID and password fields and button.
		public void Login(string id = "seller01", string pass = "pass01")
		{
			Ui(f =>
			{
				((Control)typeof(Form1).GetField("exComboBox1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)).Text = id;
				((Control)typeof(Form1).GetField("textBox2", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)).Text = pass;
				((Button)typeof(Form1).GetField("button1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)).PerformClick();
			});
		}

		public void Dispose()
		{
			try
			{
				// The tray icon is hidden first, as Form1_FormClosed does, which closes its balloon. A window
				// stuck in a failed test doesn't keep the stand-in running.
				if (Form != null && !Form.IsDisposed) Form.BeginInvoke((Action)(() => { Field<NotifyIcon>("notifyIcon1").Visible = false; Form.Dispose(); Application.ExitThread(); }));
				thread?.Join(10000);
			}
			finally
			{
				standIn.Kill();
				standIn.WaitForExit();
				Properties.Settings.Default.Reset();
			}
		}
	}
}
