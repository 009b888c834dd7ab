/*
 * Runs the main window on its own STA thread, which Windows Forms needs, to check the grid's
 * column order, a license level below 1, the poll time that the first interval sets, and that the
 * chosen interval is shown again after a restart. Any exception on that thread is kept and
 * asserted null on the test thread, and the settings are reset whatever happens.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Utilities;
using Xunit;

namespace YahooAuctionSaleMonitorAppli.Tests
{
	public class StartTests
	{
		static T Field<T>(Form1 form, string name)
		{
			return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		[Fact]
		public void MainWindowStartsJoinedAndExitsFromTheTrayMenu()
		{
			Exception error = null;
			Thread thread = new Thread(() =>
			{
				try
				{
					Form1 form = new Form1();
					form.Show();
					string[] names = Field<DataGridView>(form, "dataGridView1").Columns.Cast<DataGridViewColumn>().Select(c => c.Name).ToArray();
					Assert.Equal(new[] { "Column_Image", "Column_ID", "Column_Title", "Column_Price", "Column_Bids", "Column_Bidder",
						"Column_Access", "Column_AccessDiff", "Column_Watch", "Column_WatchDiff", "Column_Mail", "Column_MailDiff",
						"Column_Question", "Column_Negotiation", "Column_Remain", "Column_ReSubmit", "Column_Dummy" }, names);
					Assert.True(Field<int>(form, "license_level") < 1);

					Field<ComboBox>(form, "comboBox1").SelectedIndex = 0;
					TimeSpan wait = Field<DateTime>(form, "nextPoll") - NtpDateTime.Now;
					// Index 0 puts nextPoll about 150 seconds ahead, the 2.5分 shown after the
					// restart; the range allows for the time spent since the choice.
					Assert.InRange(wait.TotalSeconds, 140, 150);

					Field<ToolStripMenuItem>(form, "アプリケーションの終了ToolStripMenuItem").PerformClick();
					// The exit item disposes the form within the click, before PerformClick
					// returns.
					Assert.True(form.IsDisposed);

					// The chosen interval is saved and shown at the next start.
					Properties.Settings.Default.Reload();
					form = new Form1();
					form.Show();
					Assert.Equal("2.5分", Field<ComboBox>(form, "comboBox1").Text);
					Field<ToolStripMenuItem>(form, "アプリケーションの終了ToolStripMenuItem").PerformClick();
				}
				catch (Exception ex) { error = ex; }
				finally { Properties.Settings.Default.Reset(); }
			});
			// Thread.Join holds the test until the window work ends.
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			thread.Join();
			Assert.Null(error);
		}
	}
}
