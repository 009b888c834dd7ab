/*
 * Holds one auction listing's fields and builds its page and resubmit URLs from ID. Flag packs a
 * two-bit type and an opened bit, read through Type and IsOpened. Instances sort newest first and
 * compare equal on ID and Partner. GetReSubmitHtml fetches the resubmit page and leaves either an
 * error message or the whole page in Tag.
 */
using System;
using System.Text.RegularExpressions;

namespace YahooAuctionSaleMonitorAppli
{
	public class ItemData : IComparable
	{
		#region field
		public string		DirHtml				= string.Empty;
		public string		FileName			= string.Empty;
		#endregion


		#region property
		public int	Type
		{
			get { return Flag & 3; }
			// Assigns the whole Flag, so setting Type also clears IsOpened; for example, Flag 7
			// followed by Type = 1 leaves Flag 1.
			set { Flag = value; }
		}

		public bool	IsOpened
		{
			get { return (Flag & 4) !=0; }
			set
			{
				if (value) Flag |= 4;
				else Flag &= ~4;
			}
		}

		public string	UrlPage
		{
			get { return string.Format("https://page.auctions.yahoo.co.jp/jp/auction/{0}", ID); }
		}

		public string	UrlReSubmit
		{
			get { return string.Format("https://auctions.yahoo.co.jp/sell/jp/show/resubmit?aID={0}", ID); }
		}
		#endregion


		#region instance
		//  constructor
		public ItemData(int type)
		{
			Type = type;
		}


		//  instance method
		public int CompareTo(object obj)
		{
			int	iRet;
			ItemData data = (ItemData)obj;
			// The negated comparisons give descending order: a later Date sorts first, and ties
			// fall to ID and then m_index.
			iRet = -Date.CompareTo(data.Date);
			if(0!=iRet)
				return iRet;
			iRet = -ID.CompareTo(data.ID);
			if(0!=iRet)
				return iRet;
			iRet = -m_index.CompareTo(data.m_index);
			return iRet;
		}

		public override bool Equals(object obj)
		{
			if(null==obj)
				return false;
			if(obj.GetType().Equals(typeof(ItemData)))
			{
				ItemData	data = (ItemData) obj;
				return string.Equals(ID, data.ID) && string.Equals(Partner, data.Partner);
			}
			// Any other argument matches when its ToString text equals ID.
			return ID.Equals(obj.ToString());
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return Num1.ToString();
		}

		public bool GetReSubmitHtml(Utilities.ExWebClient client)
		{
			var	html	= client.DownloadText(UrlReSubmit);
			var m		= Regex.Match(html, "<div class=\"decJS\">\n+(<.+><.+>\n)?(?<error>.*?)\n+(</strong></p>\n)?</div>");
			// A matched error div gives Tag the message and returns false; with no match, Tag
			// holds the full page and the method returns true.
			Tag			= m.Success ? m.Groups["error"].Value : html;
			return !m.Success;
		}
		#endregion


		#region field

		private Int32		m_index;
		#endregion


		#region member
		public object	Tag;
		public string	ID;
		public string	Title;
		public string	User;
		public string	Partner;
		public string	Category;
		public string	Page;
		public string	Oid;
		public string	Edit;
		public string	Nr;
		public Int32	Price;
		public Int32	Msg;
		public Int32	Flag;
		public Int32	Num1;
		public Int32	Num2;
		public Int32	Num;
		public DateTime	Date;
		#endregion
	}
}
