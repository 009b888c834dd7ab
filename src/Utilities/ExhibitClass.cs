/*
 * Lists an item on the auction site through its form pages, using an ExWebClient. A form page (a
 * draft or a relisting page) is scraped into QueryData. SetData then writes the title, category
 * and timing, and LoadValue applies rules from a template CSV. Preview posts QueryData, Submit
 * posts the hidden fields of the preview page, and GetData reads the completion page. DraftSubmit
 * and ReSubmit run these steps in that order, and each step reads what the one before left in
 * QueryData or in the returned HTML.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;
using Utilities;
using YahooAuctionSaleMonitorAppli;
using YahooAuctionSaleMonitorAppli.Properties;

namespace Utilities {
	/// <summary>
	/// 出品を行うためのクラスです
	/// </summary>
	public class ExhibitClass {
		#region 固定・定数
		/// <summary>
		/// Maps logical names to form field names. It is static and is filled once by the static
		/// constructor, so every instance shares it. A name missing here makes GetText return an
		/// empty string and makes SetValue do nothing.
		/// </summary>
		private static Dictionary<string, string> QueryNames;
		[DllImport("urlmon.dll", CharSet = CharSet.Ansi)] private static extern int UrlMkSetSessionOption(int dwOption, string str, int nLength, int dwReserved); // UserAgent
		#endregion
		#region 初期化
		/// <summary>
		/// 出品クラスのコンストラクタです
		/// </summary>
		static ExhibitClass() {
			QueryNames = new Dictionary<string,string>();
			const int URLMON_OPTION_USERAGENT = 268435457;
			const string USER_AGENT = "Mozilla/5.0 (Windows NT 6.3; WOW64; Trident/7.0; Touch; rv:11.0) like Gecko";

			// Runs once before the class is first used, so the user agent is set for urlmon
			// sessions of the whole process, not for each instance.
			UrlMkSetSessionOption(URLMON_OPTION_USERAGENT, USER_AGENT, USER_AGENT.Length, 0);
			QueryNames["Description"] = "Description";
			QueryNames["Category"] = "category";
			QueryNames["ExhibitCategory"] = "exhibitcategory";
			QueryNames["CloseEarly"] = "CloseEarly";

			QueryNames["Title"] = "Title";
			QueryNames["SubmitDescription"] = "submit_description";
			QueryNames["RetPolicy"] = "retpolicy";
			QueryNames["Shiptime"] = "shiptime";
			QueryNames["ItemSize"] = "itemsize";
			QueryNames["ItemWeight"] = "itemweight";
			
			QueryNames["StartPrice"] = "StartPrice";
			QueryNames["BidPrice"] = "BidOrBuyPrice";
			QueryNames["ResPrice"] = "ReservePrice";
			
			
			QueryNames["Shipping"] = "shipping";
			QueryNames["ShippingInput"] = "shippinginput";
			QueryNames["SalesMode"] = "salesmode";
			QueryNames["AutoExtension"] = "AutoExtension";
			QueryNames["ItemStatus"] = "istatus";
			QueryNames["ItemNum"] = "Quantity";
			QueryNames["LocCode"] = "loc_cd";
			QueryNames["ShipSchedule"] = "shipschedule";
			QueryNames["ClosingYMD"] = "ClosingYMD";
			
			QueryNames["Resubmit"] = "numResubmit";
			QueryNames["Markdown"] = "markdown_ratio";
		}
		ExWebClient exWebClient = new ExWebClient();
		public StatsData StatsData { get; set; } = new StatsData();
		/// <summary>
		/// Maps form field names to values, which Preview posts as they are. GetQueryData adds to
		/// it without clearing it, so values from an earlier page stay unless they are overwritten.
		/// </summary>
		public Dictionary<string, string> QueryData = new Dictionary<string, string>();
		public ExhibitClass() {
		}
		/// <summary>
		/// The given client is not used for requests: a new one is made, and the given client is
		/// passed to its SetCookie.
		/// </summary>
		public ExhibitClass(ExWebClient client) {
			exWebClient = new ExWebClient();
			exWebClient.SetCookie(client);
		}
		#endregion
		#region アイテムのgetter setter
		/// <summary>
		/// Returns an empty string when the name is unknown or the scraped form had no such field,
		/// and GetValue then yields 0.
		/// </summary>
		public string GetText(string name) {
			string result = string.Empty;
			if( !QueryNames.ContainsKey(name) ) return result;
			var queryName = QueryNames[name];
			if( !QueryData.ContainsKey(queryName) ) return result;
			return QueryData[queryName];
		}
		public int GetValue(string name) {
			int result;
			int.TryParse(GetText(name), out result);
			return result;
		}
		/// <summary>
		/// Only replaces fields the scraped form already has. An unknown name, a null value or a
		/// field absent from QueryData is ignored without error. An int 500 is stored as "500".
		/// </summary>
		public void SetValue(string name, object obj) {
			if( !QueryNames.ContainsKey(name) ) return;
			var queryName = QueryNames[name];
			if( obj == null ) return;
			if( !QueryData.ContainsKey(queryName) ) return;
			QueryData[queryName] = obj.ToString();
		}
		#endregion
		#region 下書きを取得する
		public string OpenDraft(int index) {
			var url = "https://auctions.yahoo.co.jp/sell/jp/show/submit?category=0";
			var html = exWebClient.DownloadText(url);
			// Copies every hidden input of the auction form and posts them back with draftIndex
			// and draftOK. The indexer assignments below replace any same-named value taken from
			// the form.
			var form = Regex.Match(html, @"<form method=""post"" id=""auction"".*?>(?<form>(?:.|\n)+?)</form>").Groups["form"].Value;
			var collection = Regex.Matches(form, @"<input.*?type=""hidden"".*?name=""(?<name>.*?)"".*?value=""(?<value>(?:.|\n)*?)"".*?>");
			var ret = new System.Collections.Specialized.NameValueCollection();
			foreach(Match m in collection) {
				var name = m.Groups["name"].Value;
				var value = m.Groups["value"].Value;
				ret.Add(name, value);
			}
			ret["draftIndex"] = index.ToString();
			ret["draftOK"] = "1";
			url = "https://auctions.yahoo.co.jp/sell/jp/show/submit/";
			return exWebClient.UploadData(url, ret);
		}
		#endregion
		#region アイテムのquery情報を取得する
		/// <summary>
		/// 画面遷移を用いてデータの取得を行います。
		/// </summary>
		/// <param name="html"></param>
		public void GetQueryData(string html) {
			var matches = new System.Collections.ArrayList();
			const RegexOptions options = RegexOptions.IgnoreCase;
			// If the auction form is not found, form is empty and only the ship flags and fixed
			// fields below are set.
			var form = Regex.Match(html, @"<form method=""post"" id=""auction"" name=""auction"" action=""(?<url>.*?)"">(?<form>(?:.|\n)+?)</form>").Groups["form"].Value;

			// Yields all 24 orders of 1..4 in lexical order: indices 0-5 start with 1, and 18 and
			// 19 are 4,1,2,3 and 4,1,3,2. An order gives the sequence in which the type, name,
			// value and checked parts must appear in a tag.
			var orders = CombiClass.Perm(new[]{1,2,3,4}).Select(x => x.ToArray()).ToList();
			var tagsParts = new List<string[]>();
			tagsParts.Add( new []{"input", @"type\s*=\s*""(hidden|text)""", @"name\s*=\s*""(?<name>.+?)""", @"value\s*=\s*""(?<value>.*?)""", string.Empty} );
			tagsParts.Add( new []{"input", @"type\s*=\s*""(radio|checkbox)""", @"name\s*=\s*""(?<name>.+?)""", @"value\s*=\s*""(?<value>.*?)""" , "checked"} );

			// For hidden and text inputs, part 4 is empty, so the eight chosen orders collapse to
			// two patterns: type-name-value and type-value-name. checkStack drops the duplicates.
			// Radio and checkbox inputs use only type-name-value-checked.
			var checkOrders = new List<int[]>(new[]{
				new[]{0,1,2,3,4,5,18,19},
				new int[]{0},
			});
			var checkStack = new List<string>();

			for( var j = 0; j < tagsParts.Count; j ++ ) {
				var parts = tagsParts[j];
				for(var oi=0;oi<orders.Count;oi++) {
					if(checkOrders[j].Contains(oi)){
						var order = orders[oi];
						var pattern = string.Format("<{0}.*?", parts[0]);
						for(var k=0;k<order.Length;k++)
							if(!string.IsNullOrEmpty(parts[order[k]]))
								pattern += string.Format("{0}.*?", parts[order[k]]);
						pattern += ">";
						if( !checkStack.Contains(pattern) ) {
							matches.AddRange( Regex.Matches(form, pattern, options).Cast<Match>().ToArray() );
							checkStack.Add(pattern);
						}
					}
				}
			}

			// Two select patterns are used because selected may come before or after value. When
			// no option is selected, the optional group fails and value is empty.
			var pattern1 = @"<select.*?name=""(?<name>.+?)"".*?>(?:.|\n)+?(<option.*?value=""(?<value>.*?)"".*?selected.*?>(?:.|\n)+?)?</select>";
			(from Match m in Regex.Matches(form, pattern1, RegexOptions.IgnoreCase)
				select m).ToList().ForEach(m => matches.Add(m));

			var pattern2 = @"<select.*?name=""(?<name>.+?)"".*?>(?:.|\n)+?(<option.*?selected.*?value=""(?<value>.*?)"".*?>(?:.|\n)+?)?</select>";
			(from Match m in Regex.Matches(form, pattern2, RegexOptions.IgnoreCase)
				select m).ToList().ForEach(m => matches.Add(m));

			foreach(Match m in matches) {
				var v = m.Value;

				// Disabled controls are skipped unless their id or name contains ship.
				if(Regex.Match(v, "(id|name)=\".*?ship.*?\"").Success == false && Regex.Match(v, " disabled").Success) continue;
				var name = m.Groups["name"].Value;
				var value = m.Groups["value"].Value;
				// An empty value never overwrites an existing one, but a later non-empty match
				// does. For example, an empty hidden field followed by a text field with 1 ends as
				// 1.
				if( !QueryData.ContainsKey(name) || !string.IsNullOrEmpty(value) ) {
					QueryData[name] = value;
				}
			}
			var dicShip = new Dictionary<string, string>();
			dicShip.Add("yupacket", "is_jp_yupacket_official_ship");
			dicShip.Add("yupack", "is_jp_yupack_official_ship");
			dicShip.Add("nekoposu", "is_yahuneko_nekoposu_ship");
			dicShip.Add("compact", "is_yahuneko_taqbin_compact_ship");
			dicShip.Add("taqbin", "is_yahuneko_taqbin_ship");
			foreach(var key in dicShip.Keys) {
				// Searches the whole page, not just the form.
				var pattern = string.Format(@"<input.*?type=""hidden"".*?id=""{0}"".*?value=""true"".*?>", key);
				if(Regex.Match(html, pattern).Success) QueryData[dicShip[key]] = "yes";
			}
			var descriptions = Regex.Match(form, @"<input type=""hidden"" name=""Description"" id=""Description"" value=""(?<description>(?:.|\n)+?)""").Groups["description"].Value;
			// Turns every bare LF into CRLF, so a LF b CRLF c becomes a CRLF b CRLF c.
			descriptions = Regex.Replace(HttpUtility.HtmlDecode(descriptions), @"(?<!\r)\n", "\r\n");
			QueryData["Description"] = descriptions;
			QueryData["Description_plain_work"] = string.Empty;
			QueryData["Description_rte_work"] = string.Empty;
			
			QueryData["submitTipsDisp"] = "1";
			QueryData["CloseEarly"] = "yes";
		}
		/// <summary>
		/// データを更新します。
		/// </summary>
		public void SetData(StatsData data) {
			this.StatsData = data;
			QueryData["Title"] = data.Title;
			QueryData["category"] = QueryData["exhibitcategory"] = data.CategoryID.ToString();
			QueryData["tmpClosingDate"] = QueryData["ClosingDate"] = data.ClosingDate.ToString();
			QueryData["tmpClosingTime"] = QueryData["ClosingTime"] = data.Hour.ToString();
			QueryData["Duration"] = data.Span.ToString();
		}
		public void SetData(string title, int category, int span, int hour) {
			this.StatsData.Title = title;
			this.StatsData.CategoryID = category;
			this.StatsData.SetDateTime(span, hour);
			SetData(this.StatsData);
		}
		/// <summary>
		/// Reads title and category back from QueryData, so GetQueryData must run first. int.Parse
		/// throws if category is missing or is not a number.
		/// </summary>
		public void SetData(int span, int hour) {
			this.StatsData.Title = QueryData["Title"];
			this.StatsData.CategoryID = int.Parse(QueryData["category"]);
			this.StatsData.SetDateTime(span, hour);
			SetData(this.StatsData);
		}
		public StatsData GetData(string html) {
			// A null result, which means the completion marker is absent, makes DraftSubmit and
			// ReSubmit return false.
			if(Regex.Match(html, @"<strong>出品：完了</strong>").Success == false) return null;
			this.StatsData.Title = HttpUtility.HtmlDecode( Regex.Match(html, @"<p style=""word-break:break-all;"">(?<value>.+?)</p>").Groups["value"].Value);
			this.StatsData.URL = Regex.Match(html, @"<a href=""(?<value>.+?)"">このオークションの商品ページを見る</a>").Groups["value"].Value;
			// Takes the text after /auction/ to the end of the URL. A URL ending in /auction/x123
			// gives x123.
			this.StatsData.AuctionID = Regex.Match(this.StatsData.URL, @"/auction/(?<value>.+?)$").Groups["value"].Value;
			int categoryID;
			int.TryParse(Regex.Match(html, @"""productCategoryID"": ""(?<value>.+?)""").Groups["value"].Value, out categoryID);
			this.StatsData.CategoryID = categoryID;

			return this.StatsData;
		}
		#endregion
		#region 出品画面を進める
		/// <summary>
		/// 1.プレビュー画面をロードする
		/// </summary>
		/// <returns>プレビューHTML</returns>
		public string Preview() {
			var collection = new System.Collections.Specialized.NameValueCollection();
			foreach(var data in QueryData) {
				var name = data.Key;
				var value = data.Value;
				collection.Add(name, value);
			}
			var url = "https://auctions.yahoo.co.jp/sell/jp/show/preview";
			return exWebClient.UploadData(url, collection);
		}
		/// <summary>
		///  2.出品ページをロードする
		/// </summary>
		/// <param name="html">プレビューHTML</param>
		/// <returns>出品HTML</returns>
		public string Submit(string html) {
			// input要素を確認する
			var query = Regex.Match(html, @"<form method=""post"" name=""auction"">(?<form>(?:.|\n)+?)</form>").Groups["form"].Value;
			// Only Description is HTML-decoded; other hidden values are posted as they appear in
			// the page.
			var collection = Regex.Matches(query, @"<input.*?type=""hidden"".*?name=""(?<name>.*?)"".*?value=""(?<value>(?:.|\n)*?)"".*?>");
			var ret = new System.Collections.Specialized.NameValueCollection();
			foreach(Match m in collection) {
				var name = m.Groups["name"].Value;
				var value = m.Groups["value"].Value;
				if(name.Equals("Description")) { value = HttpUtility.HtmlDecode(value); }
				ret.Add(name, value);
			}

			var url = "https://auctions.yahoo.co.jp/sell/jp/config/submit";
			return exWebClient.UploadData(url, ret);
		}
		#endregion
		#region 特殊な出品を行う
		/// <summary>
		/// 下書きを用いて出品を行う
		/// </summary>
		/// <param name="index"></param>
		/// <param name="data"></param>
		public bool DraftSubmit(int index, StatsData data) {
			var html = OpenDraft(index);
			GetQueryData(html);
			SetData(data);
			// Runs after SetData, so a template row can replace the title, prices and timing taken
			// from data.
			LoadValue();
			var previewHtml = Preview();
			var submitHtml = Submit(previewHtml);
			var result = GetData(submitHtml);
			return result != null;
		}
		/// <summary>
		/// データを用いて再出品を行う
		/// </summary>
		/// <param name="data"></param>
		public bool ReSubmit(DataClass data) {

			var url = string.Format("https://auctions.yahoo.co.jp/sell/jp/show/resubmit?aID={0}", data.AuctionID);
			var span = (data.EndDate - data.StartDate).Days; // int型な為、14で計算すると、13日に切り捨てられる
			var hour = data.EndDate.Hour;
			// A 10-day span sends 7, and a 0-day span sends 1.
			span = Math.Max(1, Math.Min(7, span));
			
			return ReSubmit(url, span, hour);
		}
		/// <summary>
		/// 再出品を行うためのURLから、再出品を行います
		/// </summary>
		/// <param name="url"></param>
		/// <param name="span">日</param>
		/// <param name="hour"></param>
		public bool ReSubmit(string url, int span, int hour) {
			var html = exWebClient.DownloadText(url);
			GetQueryData(html);
			// Keeps the title and category of the relisting form, changing only the duration and
			// closing hour before templates apply.
			SetData(span, hour);
			LoadValue();
			var previewHtml = Preview();
			var submitHtml = Submit(previewHtml);
			var result = GetData(submitHtml);
			return result != null;
		}
		/// <summary>
		/// 出品のタイトルに応じて情報を決定する
		/// </summary>
		/// <returns></returns>
		public bool LoadValue() {
			// 1.設定ファイルを読み込む
			// The template list and description files are read as Shift_JIS.
			var sjis = Encoding.GetEncoding("Shift_JIS");
			var dir = Path.Combine(Application.StartupPath, "Template");
			var listFile = Path.Combine(dir, "RegexList.csv");
			var ret = false;
			// Without the list file, the method returns false before the sales mode is set.
			if(!File.Exists(listFile)) return ret;
			using(var parser = new Microsoft.VisualBasic.FileIO.TextFieldParser(listFile, sjis)) {
				parser.TextFieldType = FieldType.Delimited;
				parser.SetDelimiters(",");
				// Each row holds a title regex, a title replacement and a description file
				// (relative paths resolve in Template). Optional fields follow: quantity, start
				// price, buy-now price, reserve price, days and hour. Rows with fewer than three
				// fields, or whose regex misses the title, are skipped.
				while(!parser.EndOfData) {
					var fields = parser.ReadFields();
					if(fields.Length < 3) continue;
					if(!Regex.Match(GetText("Title"),fields[0]).Success) continue;
					// Uses the same regex, so regex ^(.*)$ with replacement [New]$1 turns Bag into
					// [New]Bag.
					if(!string.IsNullOrEmpty( fields[1] )) { SetValue("Title", Regex.Replace(GetText("Title"), fields[0], fields[1])); ret = true; }
					if(!string.IsNullOrEmpty( fields[2] )) {
						var fileName = fields[2];
						if(!Path.IsPathRooted(fileName)) fileName = Path.Combine(dir, fileName);
						if(File.Exists(fileName)){ SetValue("Description", File.ReadAllText(fileName, sjis)); ret = true; }
					}
					// Numbers count only when they parse and are above zero. ret is set even if
					// SetValue ignores the value because the form lacks that field.
					if(fields.Length >= 4 && !string.IsNullOrEmpty( fields[3] )) { int item; if(int.TryParse( fields[3], out item)) { if(item > 0) { SetValue("ItemNum", item); ret = true; } } }
					if(fields.Length >= 5 && !string.IsNullOrEmpty( fields[4] )) { int item; if(int.TryParse( fields[4], out item)) { if(item > 0) { SetValue("StartPrice", item); ret = true; } } }
					if(fields.Length >= 6 && !string.IsNullOrEmpty( fields[5] )) { int item; if(int.TryParse( fields[5], out item)) { if(item > 0) { SetValue("BidPrice", item); ret = true; } } }
					if(fields.Length >= 7 && !string.IsNullOrEmpty( fields[6] )) { int item; if(int.TryParse( fields[6], out item)) { if(item > 0) { SetValue("ResPrice", item); ret = true; } } }
					if(fields.Length >= 9 && !string.IsNullOrEmpty( fields[7] ) && !string.IsNullOrEmpty( fields[8] ) ) {
						int day, hour;
						if(int.TryParse( fields[7], out day ) && int.TryParse( fields[8], out hour ) ) {
							// SetData rereads the possibly replaced title from QueryData.
							if(day > 0) { SetData(day, hour); ret = true; }
						}
					}
					// The first row that changed anything ends the scan. A matching row that set
					// nothing lets later rows be tried.
					if(ret) break;
				}
			}
			var startPrice = GetValue("StartPrice");
			var bidPrice = GetValue("BidPrice");
			// Equal start and buy-now prices select buynow and clear the reserve, and a buy-now
			// price of 0 or less also gives buynow. For example, 1000/1000 gives buynow, 1000/0
			// gives buynow, and 1000/2000 gives auction.
			var salesmode = startPrice == bidPrice ? "buynow" : "auction";
			if(startPrice == bidPrice) { SetValue("ResPrice", string.Empty); }
			if(bidPrice <= 0) salesmode = "buynow";
			SetValue("SalesMode", salesmode);
			return ret;
		}
		#endregion
		#region 汎用メソッド
		public void WriteFile(string html) {
			// Writes relative to the current working directory, replacing any earlier work.html.
			System.IO.File.WriteAllText("work.html", html, Encoding.UTF8);
		}
		#endregion
	}
}
