using System;
using System.Collections;
using System.Drawing;

namespace YahooAuctionSaleMonitorAppli
{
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
		public ArrayList Bidders = new ArrayList();
		public string RemainTime = string.Empty;
		public string ReSubmit = string.Empty;
		public bool BetaFlag;
		public int Style;
		public int NowPrice;
		public int BidPrice;
		public int StartPrice;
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
		public DateTime SaveDate;

		public DataClass() { }
		public DataClass(string text) { }
		public string BetaText { get { return string.Empty; } }
		public static string GetBidderText(string html) { return html; }
		public void SetBidderText(string html) { }
		public static int GetSoundPriority(int current, int settingPriority) { return current; }
		public int GetSoundPriority(DataClass tmp, int current) { return current; }
		public bool IsReExhibition(DataClass tmp) { return false; }
		public string GetBalloonText(DataClass tmp) { return string.Empty; }
		public object[] GetObjectArray(DataClass tmp) { return new object[17]; }
		public Color GetStyleColor() { return Color.Black; }
		public string GetToolTipText() { return string.Empty; }
		public string GetDateText() { return string.Empty; }
		public string GetTextLine() { return string.Empty; }
		public static string GetHeaderText() { return string.Empty; }
		public string GetListText() { return string.Empty; }
	}
}
