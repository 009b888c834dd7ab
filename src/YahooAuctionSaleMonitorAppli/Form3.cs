/*
 * Shows one auction's history as a line graph. Each item of the queue becomes a PlotClass point,
 * SetPoints scales the points to pixels in the drawing area, and the Paint handler draws the axes,
 * the first and last dates, and every checked series in its settings color. SetPoints must run
 * again on each resize because X and Y are stored as pixels. Hovering shows the tool tip text of a
 * plot, and each check box's state is written back to the settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using YahooAuctionSaleMonitorAppli.Properties;

namespace YahooAuctionSaleMonitorAppli
{
	public partial class Form3 : Form
	{
		internal List<PlotClass> plots = new List<PlotClass>();
		private string toolTipText = string.Empty;

		public Form3(QueueClass queue)
		{
			InitializeComponent();
			this.Text = string.Format("グラフ - {0} {1}", queue.Data.AuctionID, queue.Data.Title);
			this.pictureBox1.Image = queue.Data.Image;
			this.label1.Text = queue.Data.Title;

			foreach (ExDataClass data in queue)
			{
				plots.Add(new PlotClass(data));
			}
			// A queue without history (built from the grid row) is shown as the row's present values.
			if (plots.Count == 0)
			{
				// Keeps plots non-empty, which SetPoints and the Paint handler rely on when they
				// read plots[0].
				plots.Add(new PlotClass(new ExDataClass(DateTime.Now, queue.Data)));
			}

			for (int i = 0; i < checkBoxs.Length; i++)
			{
				// The settings keys run Color1..Color5 and Check1..Check5, so check box 0 reads
				// Color1 and Check1.
				checkBoxs[i].ForeColor = (Color)Settings.Default["Color" + (i + 1)];
				checkBoxs[i].Checked = (bool)Settings.Default["Check" + (i + 1)];
				checkBoxs[i].CheckedChanged += checkBox_CheckedChanged;
			}
			SetPoints();
		}

		private Rectangle PlotArea
		{
			// The margins are 20 px left and right, 10 px at the top and 30 px at the bottom for
			// the date labels. Math.Max keeps the area at least 1 px wide and high when the box is
			// smaller than the margins.
			get { return new Rectangle(20, 10, Math.Max(pictureBox2.Width - 40, 1), Math.Max(pictureBox2.Height - 40, 1)); }
		}

		/// <summary>
		/// 各点の位置を計算する（横軸は日時、縦軸は系列ごとに最大値で正規化）
		/// </summary>
		private void SetPoints()
		{
			Rectangle area = PlotArea;
			DateTime first = plots[0].Date;
			double span = (plots[plots.Count - 1].Date - first).TotalSeconds;
			int[] max = new int[5];
			foreach (PlotClass plot in plots)
			{
				for (int i = 0; i < 5; i++) max[i] = Math.Max(max[i], plot.Values[i]);
			}
			foreach (PlotClass plot in plots)
			{
				// With the designer's 572×290 box the area is (20,10,532,250), so a point halfway
				// through the time span gets X = 20 + 266 = 286. A single point (span 0) sits at
				// mid-width.
				plot.X = area.Left + (span > 0 ? (int)((plot.Date - first).TotalSeconds * area.Width / span) : area.Width / 2);
				for (int i = 0; i < 5; i++)
				{
					// A value of 50 against a series maximum of 200 gives Y = 260 − 50·250/200 =
					// 198. A series whose maximum is 0 lies on the bottom axis, and the long cast
					// keeps value × height from overflowing int.
					plot.Y[i] = area.Bottom - (max[i] > 0 ? (int)((long)plot.Values[i] * area.Height / max[i]) : 0);
				}
			}
		}

		internal string GetToolTipText(Point point)
		{
			foreach (PlotClass plot in plots)
			{
				string text = plot.GetToolTipText(point, checkBoxs);
				// The first plot, in queue order, that returns text wins.
				if (text.Length != 0) return text;
			}
			return string.Empty;
		}

		private void pictureBox2_Paint(object sender, PaintEventArgs e)
		{
			Rectangle area = PlotArea;
			e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			e.Graphics.DrawLine(Pens.Gray, area.Left, area.Top, area.Left, area.Bottom);
			e.Graphics.DrawLine(Pens.Gray, area.Left, area.Bottom, area.Right, area.Bottom);
			e.Graphics.DrawString(plots[0].Date.ToString("yyyy/MM/dd HH:mm"), Font, Brushes.Gray, area.Left, area.Bottom + 4);
			string last = plots[plots.Count - 1].Date.ToString("yyyy/MM/dd HH:mm");
			e.Graphics.DrawString(last, Font, Brushes.Gray, area.Right - e.Graphics.MeasureString(last, Font).Width, area.Bottom + 4);

			for (int i = 0; i < checkBoxs.Length; i++)
			{
				if (!checkBoxs[i].Checked) continue;
				using (Pen pen = new Pen(checkBoxs[i].ForeColor, 2))
				using (Brush brush = new SolidBrush(checkBoxs[i].ForeColor))
				{
					Point[] points = plots.ConvertAll(p => new Point(p.X, p.Y[i])).ToArray();
					// DrawLines needs at least two points, so a single plot shows only its dot.
					if (points.Length > 1) e.Graphics.DrawLines(pen, points);
					foreach (PlotClass plot in plots) e.Graphics.FillEllipse(brush, plot.GetBounds(i, 3));
				}
			}
		}

		private void pictureBox2_Resize(object sender, EventArgs e)
		{
			SetPoints();
			pictureBox2.Invalidate();
		}

		private void pictureBox2_MouseMove(object sender, MouseEventArgs e)
		{
			string text = GetToolTipText(e.Location);
			// The tip is shown again only when its text changes, not on every mouse move.
			if (text == toolTipText) return;
			toolTipText = text;
			if (text.Length == 0) toolTip1.Hide(pictureBox2);
			else toolTip1.Show(text, pictureBox2, e.X + 12, e.Y + 12);
		}

		private void checkBox_CheckedChanged(object sender, EventArgs e)
		{
			int i = Array.IndexOf(checkBoxs, sender);
			Settings.Default["Check" + (i + 1)] = checkBoxs[i].Checked;
			// A repaint is enough, because point positions do not depend on which series are
			// shown.
			pictureBox2.Invalidate();
		}
	}
}
