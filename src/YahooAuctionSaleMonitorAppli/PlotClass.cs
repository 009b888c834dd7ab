/*
 * One chart point for an auction snapshot. The constructor copies five values from the snapshot,
 * and the caller sets the screen position in X and Y. Hit testing over the series whose check
 * boxes are ticked then picks the tooltip text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace YahooAuctionSaleMonitorAppli
{
	public class PlotClass
	{
		public PlotClass(ExDataClass data)
		{
			this.Date = data.Date;
			this.Values[(int)PlotType.Price] = data.NowPrice;
			this.Values[(int)PlotType.Bid] = data.Bids;
			this.Values[(int)PlotType.Access] = data.Access;
			this.Values[(int)PlotType.Watchlist] = data.Watchlist;
			this.Values[(int)PlotType.Mail] = data.Mail;
		}
		
		public string GetToolTipText(Point point, CheckBox[] checkBoxs)
		{
			int i = HitTest(point, checkBoxs);
			switch (i)
			{
				case (int)PlotType.Price:
					return string.Format("現在の価格： {0:c}\n{1:yyyy/MM/dd(ddd) HH:mm}", Values[i], Date);
				case (int)PlotType.Bid:
					return string.Format("入札件数： {0:#,0}\n{1:yyyy/MM/dd(ddd) HH:mm}", Values[i], Date);
				case (int)PlotType.Access:
					return string.Format("アクセス総数： {0:#,0}\n{1:yyyy/MM/dd(ddd) HH:mm}", Values[i], Date);
				case (int)PlotType.Watchlist:
					return string.Format("ウォッチリストに追加された数： {0:#,0}\n{1:yyyy/MM/dd(ddd) HH:mm}", Values[i], Date);
				case (int)PlotType.Mail:
					return string.Format("友だちにメールを送られた数： {0:#,0}\n{1:yyyy/MM/dd(ddd) HH:mm}", Values[i], Date);
				default:
					return string.Empty;
			}
		}
		
		public int HitTest(Point point, CheckBox[] checkBoxs)
		{
			// Scans from Mail down to Price, so where markers overlap, the higher series index
			// wins; checkBoxs needs an entry for every index scanned.
			for (int i = (int)PlotType.Mail; i >= (int)PlotType.Price; i--)
			{
				if (checkBoxs[i].Checked)
				{
					if (GetBounds(i, 5).Contains(point))
					{
						return i;
					}
				}
			}
			return -1;
		}
		
		public Rectangle GetBounds(int index, int val)
		{
			// A square of side 2*val centred on the point; the hit test passes 5, giving a 10 by
			// 10 pixel box.
			return new Rectangle(X - val, Y[index] - val, val * 2, val * 2);
		}
		
		public int X;
		public int[] Y = new int[5];
		public DateTime Date;
		public int[] Values = new int[5];
	}
}
