/*
 * Holds one timestamped snapshot of an auction item's price and counters. The snapshot is either
 * copied from a DataClass or parsed from a comma-separated line that GetTextLine writes back in
 * the same field order, and snapshots sort by Date. ExListClass is an ArrayList that carries its
 * own Date and round-trips it through a "Date:" text line.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

using System.Web;

namespace YahooAuctionSaleMonitorAppli
{
	public class ExDataClass : System.IComparable
	{
        public int[] Values {
            get {
                // Same order as the text line after Date; a new array is built on every read.
                return new int[] { NowPrice, Bids, Access, Watchlist, Mail};
            }
        }
        public int NowPrice;
        public System.UInt16 Bids;
        public System.UInt16 Access;
        public System.UInt16 Watchlist;
        public System.UInt16 Mail;
        public System.DateTime Date = System.DateTime.MinValue;

        public ExDataClass(DateTime date, DataClass data) {
			Date = date;
            NowPrice = data.NowPrice;
            Bids = data.Bids;
            Access = data.Access;
            Watchlist = data.Watchlist;
            Mail = data.Mail;
        }

		public ExDataClass(string text)
		{
            // Needs at least six fields in GetTextLine's order: fewer throws
            // IndexOutOfRangeException, and a counter above 65535 overflows Convert.ToUInt16.
            string[] mtext = text.Split(',');
            Date = Convert.ToDateTime(mtext[0]);
            NowPrice = Convert.ToInt32(mtext[1]);
            Bids = Convert.ToUInt16(mtext[2]);
            Access = Convert.ToUInt16(mtext[3]);
            Watchlist = Convert.ToUInt16(mtext[4]);
            Mail = Convert.ToUInt16(mtext[5]);
		}

		public string GetTextLine()
		{
			// Date uses the current culture's format, so Convert.ToDateTime reads it back only
			// under a matching culture.
			return string.Format("{0}", Date) + 
                   string.Format(",{0}", NowPrice) + 
                   string.Format(",{0}", Bids) + 
                   string.Format(",{0}", Access) + 
                   string.Format(",{0}", Watchlist) + 
                   string.Format(",{0}", Mail);
		}

		public int CompareTo(object obj)              //IComparableメソッドの実装
		{
            //ソートの優先順位
            //  Date
            ExDataClass dt = obj as ExDataClass;   //比較対象をExDataClass型へキャスト
			// Any object that is not an ExDataClass compares as equal instead of throwing.
			if (dt == null)
			{
				return 0;
			}
			return System.DateTime.Compare(this.Date, dt.Date);
		}

		/// <summary>
		/// This is still reference equality, so two snapshots with the same Date compare as 0 yet
		/// are not Equal.
		/// </summary>
		public override bool Equals(object obj)      //Equalsメソッドのオーバーライド
		{
			return base.Equals(obj);
		}

		public override int GetHashCode()            //GetHashCodeメソッドのオーバーライド
		{
			return base.GetHashCode();
		}

		public override string ToString()            //テキスト表現の生成メソッドのオーバーライド
		{
			return string.Format("{0:G}", this.Date);
		}
	}

	[Serializable]
	public class ExListClass : ArrayList
	{
		public DateTime Date = DateTime.MinValue;

		public ExListClass() : base()
		{
		}

		public ExListClass(DateTime date) : base()
		{
			Date = date;
		}

		public ExListClass(string text) : base()
		{
			// Drops the five characters of the "Date:" prefix; shorter text throws
			// ArgumentOutOfRangeException.
			text = text.Substring(5);
			Date = Convert.ToDateTime(text);
		}

		public string GetTextLine()
		{
			return "Date:" + Date.ToString();
		}
	}
}
