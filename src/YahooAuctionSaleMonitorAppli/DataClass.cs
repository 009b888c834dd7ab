/*
 * One auction's state, plus the rules for comparing it with the previous snapshot of the same
 * auction. GetTextLine and the string constructor round-trip it as 25 tab-separated fields in a
 * fixed order. GetListText gives a CSV export row and GetObjectArray gives a grid row. GetChanges
 * compares this instance with an older one (tmp) under the notification settings. GetBalloonText
 * and GetSoundPriority both draw on it, and both yield nothing when tmp is null or the auction was
 * relisted. Equality and hashing use AuctionID alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web;
using YahooAuctionSaleMonitorAppli.Properties;

namespace YahooAuctionSaleMonitorAppli
{
	/// <summary>
	/// 出品中・終了したオークション１件分のデータ
	/// </summary>
	public class DataClass
	{
		public string AuctionID = string.Empty;
		public string Title = string.Empty;
		public string URL = string.Empty;
		public string Category = string.Empty;
		public string ImageURL = string.Empty;
		public Image Image;
		public string Bidder = string.Empty;
		public string BidderURL = string.Empty;
		/// <summary>入札者・落札者の一覧。要素は string[] { 名前, 評価URL, 個数, 金額 }</summary>
		public ArrayList Bidders = new ArrayList();
		public string RemainTime = string.Empty;
		public string ReSubmit = string.Empty;
		/// <summary>true: 取引ナビ（メッセージ版）ではない</summary>
		public bool BetaFlag;
		/// <summary>0:入札のみ 1:即決価格あり 2:即決のみ 3:値下げ交渉あり</summary>
		public int Style;
		public int NowPrice;
		public int BidPrice;
		public int StartPrice;
		/// <summary>
		/// The counters are ushort, but differences elsewhere are taken in int and may be negative:
		/// Watchlist 3 after 5 gives -2.
		/// </summary>
		public ushort Bids;
		public ushort ItemNumber;
		public ushort Access;
		public ushort Watchlist;
		public ushort Mail;
		public ushort Question;
		public ushort Negotiation;
		public DateTime StartDate;
		public DateTime EndDate;
		public DateTime FirstDate;
		/// <summary>履歴ファイルの保存日時。MaxValue は保存待ち</summary>
		public DateTime SaveDate;

		// The text line is tab separated, with the title last so it may hold tabs. Dates are written
		// culture-free to the 100 ns tick, so MaxValue (pending save) survives a reload.
		private const string DateFormat = "yyyy/MM/dd HH:mm:ss.fffffff";
		/// <summary>
		/// This is the Split limit, so the 25th piece keeps the rest of the line, tabs included.
		/// </summary>
		private const int TextFields = 25;

		public DataClass() { }

		/// <summary>
		/// GetTextLine() で書いた１行から復元します。
		/// </summary>
		public DataClass(string text)
		{
			// A title "a\tb" stays whole in s[24]. A line with fewer than 25 fields throws on the
			// missing index.
			string[] s = text.Split(new char[] { '\t' }, TextFields);
			AuctionID = s[0];
			// ParseExact accepts only DateFormat, so a date written any other way throws
			// FormatException.
			SaveDate = ToDate(s[1]);
			FirstDate = ToDate(s[2]);
			StartDate = ToDate(s[3]);
			EndDate = ToDate(s[4]);
			NowPrice = Convert.ToInt32(s[5], CultureInfo.InvariantCulture);
			BidPrice = Convert.ToInt32(s[6], CultureInfo.InvariantCulture);
			StartPrice = Convert.ToInt32(s[7], CultureInfo.InvariantCulture);
			Bids = Convert.ToUInt16(s[8], CultureInfo.InvariantCulture);
			ItemNumber = Convert.ToUInt16(s[9], CultureInfo.InvariantCulture);
			Access = Convert.ToUInt16(s[10], CultureInfo.InvariantCulture);
			Watchlist = Convert.ToUInt16(s[11], CultureInfo.InvariantCulture);
			Mail = Convert.ToUInt16(s[12], CultureInfo.InvariantCulture);
			Question = Convert.ToUInt16(s[13], CultureInfo.InvariantCulture);
			Negotiation = Convert.ToUInt16(s[14], CultureInfo.InvariantCulture);
			Style = Convert.ToInt32(s[15], CultureInfo.InvariantCulture);
			// This reads the "True" or "False" that Convert.ToString writes for a bool.
			BetaFlag = Convert.ToBoolean(s[16]);
			RemainTime = s[17];
			ReSubmit = s[18];
			Bidder = s[19];
			BidderURL = s[20];
			URL = s[21];
			ImageURL = s[22];
			Category = s[23];
			Title = s[24];
		}

		/// <summary>
		/// 履歴 (plotdata.csv, *.csz) に書く１行を返します。
		/// </summary>
		public string GetTextLine()
		{
			// The order must match the indexes the string constructor reads.
			object[] values = {
				AuctionID, ToText(SaveDate), ToText(FirstDate), ToText(StartDate), ToText(EndDate),
				NowPrice, BidPrice, StartPrice, Bids, ItemNumber, Access, Watchlist, Mail, Question, Negotiation,
				Style, BetaFlag, RemainTime, ReSubmit, Bidder, BidderURL, URL, ImageURL, Category, Title };
			for (int i = 0; i < values.Length; i++)
			{
				// Invariant culture keeps numbers without group separators, so the reload parses
				// them back.
				string str = Convert.ToString(values[i], CultureInfo.InvariantCulture);
				// Line breaks would split the record, and tabs only the title may keep.
				values[i] = Regex.Replace(str, i == values.Length - 1 ? "[\r\n]" : "[\t\r\n]", " ");
			}
			return string.Join("\t", values);
		}

		private static string ToText(DateTime date)
		{
			return date.ToString(DateFormat, CultureInfo.InvariantCulture);
		}

		private static DateTime ToDate(string text)
		{
			return DateTime.ParseExact(text, DateFormat, CultureInfo.InvariantCulture);
		}

		/// <summary>取引ナビの種類 (IDセルのツールチップ用)</summary>
		public string BetaText
		{
			// The leading newline lets this be appended directly after other tooltip text.
			get { return BetaFlag ? "\n[取引ナビ（ベータ版）]" : string.Empty; }
		}

		/// <summary>
		/// 入札者欄の html から入札者名を取り出します。例: &lt;a href="…"&gt;buyer_a&lt;/a&gt;（評価 12） → buyer_a
		/// </summary>
		public static string GetBidderText(string html)
		{
			// Tags become spaces, entities are decoded and the result is trimmed. A null html
			// gives an empty string.
			string text = HttpUtility.HtmlDecode(Regex.Replace(html ?? string.Empty, "<(?:.|\n)*?>", " ")).Trim();
			// The pattern stops at the first whitespace, full-width or ASCII parenthesis, or
			// slash. It can match empty, so this never returns null.
			return Regex.Match(text, @"^[^\s（(/]*").Value;
		}

		/// <summary>
		/// 入札者欄の html から入札者名とそのリンクを設定します。
		/// </summary>
		public void SetBidderText(string html)
		{
			Bidder = GetBidderText(html);
			// This takes the href of the first link. With no link, Groups[1].Value is an empty
			// string.
			BidderURL = Regex.Match(html ?? string.Empty, "<[aA] href=\"(.*?)\".*?>").Groups[1].Value;
		}

		/// <summary>
		/// 音の優先順位を返します。settingPriority は 0:なし、1～4:優先順位 (小さい方が優先)。
		/// current は未選択なら int.MaxValue。
		/// </summary>
		public static int GetSoundPriority(int current, int settingPriority)
		{
			// An example: current MaxValue with setting 3 gives 3, then setting 2 gives 2, and
			// setting 0 leaves 2.
			return (settingPriority > 0 && settingPriority < current) ? settingPriority : current;
		}

		/// <summary>
		/// tmp からの変化のうち通知するものの音の優先順位を current に合わせて返します。
		/// </summary>
		public int GetSoundPriority(DataClass tmp, int current)
		{
			// Each change can only lower current, so the smallest nonzero priority among them
			// wins.
			foreach (KeyValuePair<string, int> change in GetChanges(tmp))
			{
				current = GetSoundPriority(current, change.Value);
			}
			return current;
		}

		/// <summary>
		/// 同じ ID で開始日時が新しくなっていれば再出品です。
		/// </summary>
		public bool IsReExhibition(DataClass tmp)
		{
			// MinValue means the old snapshot had no start date. A later StartDate for the same ID
			// counts as a relist.
			return tmp != null && tmp.StartDate != DateTime.MinValue && StartDate > tmp.StartDate;
		}

		/// <summary>
		/// tmp からの変化のうち通知するものを「・」区切りの複数行で返します。なければ空文字列。
		/// </summary>
		public string GetBalloonText(DataClass tmp)
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> change in GetChanges(tmp))
			{
				lines.Add(change.Key);
			}
			// Every item after the first starts on a new line with " ・". An example: "入札 3件" then
			// "\n ・アクセス 10件".
			return string.Join(Environment.NewLine + " ・", lines.ToArray());
		}

		/// <summary>
		/// 通知設定で選ばれた変化を {文言, 音の優先順位} で返します。前回がない・再出品なら変化なし。
		/// </summary>
		private List<KeyValuePair<string, int>> GetChanges(DataClass tmp)
		{
			List<KeyValuePair<string, int>> list = new List<KeyValuePair<string, int>>();
			// After a relist, counts restart, so drops against the old auction would otherwise be
			// reported.
			if (tmp == null || IsReExhibition(tmp)) return list;
			Settings s = Settings.Default;
			if (s.Bid && Bids > tmp.Bids)
				AddChange(list, "入札", Bids, Bids - tmp.Bids, string.Format(" {0:C} {1}", NowPrice, Bidder).TrimEnd(), s.si_bids);
			if (s.Access && Access > tmp.Access)
				AddChange(list, "アクセス", Access, Access - tmp.Access, string.Empty, s.si_access);
			if (s.Watch && Watchlist > tmp.Watchlist)
				AddChange(list, "ウォッチ", Watchlist, Watchlist - tmp.Watchlist, string.Empty, s.si_watch);
			// Here diff is negative, under the same label as an increase.
			if (s.WatchDec && Watchlist < tmp.Watchlist)
				AddChange(list, "ウォッチ", Watchlist, Watchlist - tmp.Watchlist, string.Empty, s.si_watch_dec);
			if (s.Mail && Mail > tmp.Mail)
				AddChange(list, "メール", Mail, Mail - tmp.Mail, string.Empty, s.si_mail);
			if (s.Question && Question > tmp.Question)
				AddChange(list, "未回答の質問", Question, Question - tmp.Question, string.Empty, s.si_question);
			if (s.Negotiation && Negotiation > tmp.Negotiation)
				AddChange(list, "未対応の交渉", Negotiation, Negotiation - tmp.Negotiation, string.Empty, s.si_nego);
			return list;
		}

		private static void AddChange(List<KeyValuePair<string, int>> list, string name, int value, int diff, string tail, int priority)
		{
			// BalloonExt adds the change, e.g. "アクセス 135件 (+15)".
			string text = string.Format("{0} {1:#,0}件", name, value);
			// The custom format gives a sign both ways: Watchlist 3 after 5 gives "ウォッチ 3件 (-2)".
			// {1:#,0} shows 1234 as "1,234".
			if (Settings.Default.BalloonExt) text += string.Format(" ({0:+#,0;-#,0})", diff);
			list.Add(new KeyValuePair<string, int>(text + tail, priority));
		}

		/// <summary>
		/// 表の１行分 (17列)。増減は tmp との差で、tmp がなければ 0。
		/// </summary>
		public object[] GetObjectArray(DataClass tmp)
		{
			// The order follows the grid columns from Column_Image to Column_Dummy. The last
			// element is this instance, placed in the hidden Dummy column.
			return new object[] {
				Image, AuctionID, Title, NowPrice, Bids, Bidder,
				Access, tmp == null ? 0 : Access - tmp.Access,
				Watchlist, tmp == null ? 0 : Watchlist - tmp.Watchlist,
				Mail, tmp == null ? 0 : Mail - tmp.Mail,
				Question, Negotiation, RemainTime, ReSubmit, this };
		}

		/// <summary>価格の文字色 (Style 別)</summary>
		public Color GetStyleColor()
		{
			switch (Style)
			{
				case 1: return Color.Blue;
				case 2: return Color.Red;
				case 3: return Color.Green;
				default: return Color.Black;
			}
		}

		/// <summary>価格セルのツールチップ</summary>
		public string GetToolTipText()
		{
			string text = string.Format("開始価格 : {0:c}", StartPrice);
			// A BidPrice of 0 means there is no buy-now line.
			if (BidPrice != 0) text += string.Format("\n即決価格 : {0:c}", BidPrice);
			if (Style == 3) text += "\n値下げ交渉あり";
			return text;
		}

		/// <summary>残り時間セルのツールチップ</summary>
		public string GetDateText()
		{
			string text = string.Format("開始日時 : {0:yyyy/MM/dd(ddd) HH:mm}\n終了日時 : {1:yyyy/MM/dd(ddd) HH:mm}", StartDate, EndDate);
			// A first-start line is added only when it is known and differs from StartDate, as
			// after a relist.
			if (FirstDate != DateTime.MinValue && FirstDate != StartDate)
				text = string.Format("初回開始 : {0:yyyy/MM/dd(ddd) HH:mm}\n", FirstDate) + text;
			return text;
		}

		/// <summary>出品リスト CSV の見出し行</summary>
		public static string GetHeaderText()
		{
			// These 19 headings follow the field order of GetListText.
			return "オークションID,商品名,現在価格,即決価格,開始価格,入札件数,最高額入札者,個数,アクセス,ウォッチ,メール,質問,交渉,残り時間,開始日時,終了日時,再出品,カテゴリ,URL";
		}

		/// <summary>出品リスト CSV の１行</summary>
		public string GetListText()
		{
			// Text fields go through Csv and numbers are written bare.
			return string.Join(",", new string[] {
				Csv(AuctionID), Csv(Title), NowPrice.ToString(), BidPrice.ToString(), StartPrice.ToString(),
				Bids.ToString(), Csv(Bidder), ItemNumber.ToString(), Access.ToString(), Watchlist.ToString(),
				Mail.ToString(), Question.ToString(), Negotiation.ToString(), Csv(RemainTime),
				StartDate.ToString("yyyy/MM/dd HH:mm"), EndDate.ToString("yyyy/MM/dd HH:mm"),
				Csv(ReSubmit), Csv(Category), Csv(URL) });
		}

		private static string Csv(string text)
		{
			// An example: a"b becomes "a""b", and null becomes "".
			return "\"" + (text ?? string.Empty).Replace("\"", "\"\"") + "\"";
		}

		// Lists find an auction by its ID (LastIndexOf, Contains, Remove); QueueClass does the same.
		public override bool Equals(object obj)
		{
			// This compares against obj.ToString(), so the plain string "x123" equals an item
			// whose AuctionID is "x123".
			return obj != null && AuctionID.Equals(obj.ToString());
		}

		public override int GetHashCode()
		{
			// The hash uses AuctionID, the same key Equals compares.
			return AuctionID.GetHashCode();
		}

		public override string ToString()
		{
			return AuctionID;
		}
	}
}
