using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace YahooAuctionSaleMonitorAppli.Tests
{
	public class ReSubmitFormTests
	{
		const BindingFlags Flags = BindingFlags.NonPublic | BindingFlags.Instance;

		// The sell form's values go into the combo boxes (SetValues, SetBeta) and come back out
		// (GetValues): the lists must have the entries, in the order, that the index arrays imply.
		[Fact]
		public void SellFormValuesGoThroughTheComboBoxes()
		{
			string html = "<script>var FORMTIME = new setDefaultTime(\"2024\", \"12\", \"30\", \"3\");</script>\n"
				+ "<form method=\"post\" id=\"auction\" name=\"auction\" action=\"x\">\n"
				+ "<input type=\"hidden\" name=\"markdown_ratio\" value=\"20\">\n<input type=\"hidden\" name=\"numResubmit\" value=\"3\">\n"
				+ "<input type=\"hidden\" name=\"loc_cd\" value=\"47\">\n<input type=\"hidden\" name=\"yupack\" value=\"1\">\n"
				+ "<input type=\"hidden\" name=\"delivery_size\" value=\"9\">\n<input type=\"hidden\" name=\"delivery_weight\" value=\"7\">\n</form>";
			using (var form = new ReSubmitForm(new Utilities.ExWebClient(), new ItemData(1), true)) {
				typeof(ReSubmitForm).GetMethod("GetDictionary", Flags).Invoke(form, new object[] { html });
				typeof(ReSubmitForm).GetMethod("SetValues", Flags).Invoke(form, null);
				ComboBox size = Get<ComboBox>(form, "exComboBox9"), weight = Get<ComboBox>(form, "exComboBox10");
				Assert.Equal(new object[] { 8, "～170cm", 8, "～30kg" }, new object[] { size.Items.Count, size.Text, weight.Items.Count, weight.Text });

				typeof(ReSubmitForm).GetMethod("GetValues", Flags).Invoke(form, null);
				var dict = Get<Dictionary<string, string>>(form, "dict");
				Assert.Equal(new[] { "9", "7", "3", "20", "47" }, new[] { dict["itemsize"], dict["itemweight"], dict["numResubmit"], dict["markdown_ratio"], dict["loc_cd"] });
				// One notch down with the cursor over the box, in the wParam of a 64-bit process (delta -120 in
				// the high word, not sign-extended), selects the next entry.
				size.SelectedIndex = 0;
				typeof(Control).GetMethod("OnMouseMove", Flags).Invoke(size, new object[] { new MouseEventArgs(MouseButtons.None, 0, 1, 1, 0) });
				typeof(Control).GetMethod("WndProc", Flags).Invoke(size, new object[] { Message.Create(size.Handle, 0x20A, new System.IntPtr(0xFF880000L), System.IntPtr.Zero) });
				Assert.Equal(1, size.SelectedIndex);
			}
		}

		// The completion page of a listing, as Yahoo! gives it: the item link ends with the new auction's ID.
		[Fact]
		public void CompletionPageGivesTheNewAuction()
		{
			string html = "<div class=\"decCnfWr\"><strong>出品：完了</strong></div>\n<p style=\"word-break:break-all;\">テスト商品3</p>\n"
				+ "<p><a href=\"https://page.auctions.yahoo.co.jp/jp/auction/x100000010\">このオークションの商品ページを見る</a></p>\n";
			using (var form = new ReSubmitForm(new Utilities.ExWebClient(), new ItemData(1), true)) {
				Utilities.StatsData data = form.GetStatsData(html);
				Assert.Equal(new[] { "テスト商品3", "x100000010" }, new[] { data.Title, data.AuctionID });
			}
		}

		static T Get<T>(ReSubmitForm form, string name)
		{
			return (T)typeof(ReSubmitForm).GetField(name, Flags).GetValue(form);
		}
	}
}
