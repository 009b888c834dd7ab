/*
 * A label that keeps the full text and shows as much of it as fits its fixed width, ending in
 * "..." when it cuts.
 */
using System;
using System.Windows.Forms;

namespace Utilities
{
	public class ExLabel : Label
	{
		public new string Text
		{
			get { return text; }
			set { SetText(value); }
		}

		public new bool AutoSize
		{
			get { return false; }
		}

		private string text = string.Empty;

		public ExLabel()
        {
            base.AutoSize = false;
		}

        public void SetText(String text)
        {
            this.text = text ?? string.Empty;
            SetText();
        }

		public void SetText()
		{
			base.Text = text;

			// Drops one character per pass and stops at one character plus "...", which may still
			// overflow.
			for (int i = text.Length - 1; i > 0 && PreferredWidth > this.Width; i--)
			{
				// Each pass rebuilds the shown text from the full text, so "abcdef" becomes
				// "abcde..." and then "abcd...", until PreferredWidth fits Width.
				base.Text = text.Substring(0, i) + "...";
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			SetText();
			base.OnSizeChanged(e);
		}
	}
}
