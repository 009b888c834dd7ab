using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Xunit;
using YahooAuctionSaleMonitorAppli;
using YahooAuctionSaleMonitorAppli.Properties;

namespace YahooAuctionSaleMonitorAppli.Tests
{
	public class SettingsTests
	{
		// Form1's constructor is not needed by Form2; its finalizer must not run on the bare object.
		private static Form1 Owner()
		{
			Form1 owner = (Form1)FormatterServices.GetUninitializedObject(typeof(Form1));
			GC.SuppressFinalize(owner);
			return owner;
		}

		private static void Close(Form2 form, string button)
		{
			form.Show();
			((Button)form.Controls.Find(button, true)[0]).PerformClick();
			form.Dispose();
		}

		[Fact]
		public void AChangeReachesTheSettingsOnOkOnly()
		{
			decimal days = Settings.Default.SaveDays;
			try
			{
				foreach (string button in new[] { "Cancel", "OK" })
				{
					Form2 form = new Form2(Owner(), 0);
					((NumericUpDown)form.Controls.Find("SaveDays", true)[0]).Value = days + 1;
					Close(form, button);
					Settings.Default.Reload();
					Assert.Equal(button == "OK" ? days + 1 : days, Settings.Default.SaveDays);
				}
			}
			finally { Settings.Default.SaveDays = days; Settings.Default.Save(); }
		}

		[Fact]
		public void AWrongKeyIsRefused()
		{
			Form1 owner = Owner();
			string key = Settings.Default.LicenseKey1;
			try
			{
				Form2 form = new Form2(owner, 4);
				form.Controls.Find("LicenseKey1", true)[0].Text = new string('A', 380);
				Close(form, "OK");
				int level = (int)typeof(Form1).GetField("license_level", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
				Assert.Equal(-1, level);
			}
			finally { Settings.Default.LicenseKey1 = key; Settings.Default.Save(); }
		}
	}
}
