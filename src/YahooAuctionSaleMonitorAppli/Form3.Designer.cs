namespace YahooAuctionSaleMonitorAppli
{
	partial class Form3
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.checkBoxs = new System.Windows.Forms.CheckBox[5];
			string[] names = { "現在の価格", "入札件数", "アクセス総数", "ウォッチリスト", "友だちにメール" };
			this.SuspendLayout();
			// pictureBox1
			this.pictureBox1.Location = new System.Drawing.Point(8, 8);
			this.pictureBox1.Size = new System.Drawing.Size(64, 48);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// label1
			this.label1.AutoEllipsis = true;
			this.label1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.label1.Location = new System.Drawing.Point(80, 8);
			this.label1.Size = new System.Drawing.Size(500, 18);
			// flowLayoutPanel1
			this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(80, 30);
			this.flowLayoutPanel1.Size = new System.Drawing.Size(500, 26);
			for (int i = 0; i < this.checkBoxs.Length; i++)
			{
				this.checkBoxs[i] = new System.Windows.Forms.CheckBox();
				this.checkBoxs[i].AutoSize = true;
				this.checkBoxs[i].Text = names[i];
				this.flowLayoutPanel1.Controls.Add(this.checkBoxs[i]);
			}
			// pictureBox2
			this.pictureBox2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.pictureBox2.BackColor = System.Drawing.Color.White;
			this.pictureBox2.Location = new System.Drawing.Point(8, 64);
			this.pictureBox2.Size = new System.Drawing.Size(572, 290);
			this.pictureBox2.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox2_Paint);
			this.pictureBox2.Resize += new System.EventHandler(this.pictureBox2_Resize);
			this.pictureBox2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox2_MouseMove);
			// Form3
			this.ClientSize = new System.Drawing.Size(588, 362);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.flowLayoutPanel1);
			this.Controls.Add(this.pictureBox2);
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.CheckBox[] checkBoxs;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.ToolTip toolTip1;
	}
}
