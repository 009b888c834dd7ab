/*
 * A small fixed-size progress dialog with a message label, a marquee progress bar and one button
 * that first cancels and, after SetError, closes. The button caption holds the state. The cancel
 * caption disables the button and raises CancelEvent, and the caption set by SetError closes the
 * form. FormClosing cancels user close attempts until the ExForm Close method clears
 * blockUserClose. While the form is shown, the static Instance refers to it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Security.Cryptography;


namespace Utilities
{
    public class ExForm : Form
    {
        public event EventHandler CancelEvent;

        /// <summary>
        /// Set in Load and cleared in FormClosed, so it is null before the form first loads and
        /// after it closes.
        /// </summary>
        public static Form Instance;

        private IContainer components = null;
        public ExLabel label;
        public ProgressBar progressBar;
        public Button button;

        public ExForm()
        {
            InitializeComponent();
        }

        public ExForm(string text)
            : this()
        {
            Text = text;
        }

        public ExForm(EventHandler onClick)
            : this()
        {
            CancelEvent += new EventHandler(onClick);
        }

        public ExForm(string text, EventHandler onClick)
            : this(text)
        {
            CancelEvent += new EventHandler(onClick);
        }

        private void ExForm_Load(object sender, EventArgs e)
        {
            Instance = this;

            label.ForeColor = Color.Black;
            button.Text = "中止";

            CenterToParent();
        }

        private bool blockUserClose = true;

        private void ExForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Blocks user closes such as Alt+F4 while blockUserClose holds. Closes by the owner, Task
            // Manager, shutdown or Application.Exit still go through.
            if (blockUserClose &&
                e.CloseReason != CloseReason.FormOwnerClosing &&
                e.CloseReason != CloseReason.TaskManagerClosing &&
                e.CloseReason != CloseReason.WindowsShutDown &&
                e.CloseReason != CloseReason.ApplicationExitCall)
            {
                e.Cancel = true;
            }
        }

        private void ExForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            Instance = null;
        }

        public void SetError(Exception ex)
        {
            SetError(ex.Message);
        }

        public void SetError(String error)
        {
            progressBar.Style = ProgressBarStyle.Blocks;
            progressBar.Value = 100;
            button.Enabled = true;
            button.Text = "閉じる";
            label.ForeColor = Color.Red;
            // The regex drops the first single-quoted part and the spaces around it, so "Could not
            // find file 'data.txt'." becomes "Could not find file.".
            label.Text = "【Error】 " + Regex.Replace(error, @"(?<pre>.*?)\s*(?<msg>'.+?')\s*(?<post>.*?)", "${pre}${post}");
        }

        /// <summary>
        /// This hides Form.Close rather than overriding it, so it runs only through an ExForm
        /// reference. It is the only place that clears blockUserClose.
        /// </summary>
        new public void Close()
        {
            button.Enabled = true;
            MinimumSize = MaximumSize = Size = new Size(320, 140);
            blockUserClose = false;
            base.Close();
        }

        private void button_Click(object sender, EventArgs e)
        {
            if (button.Text.Equals("閉じる"))
            {
                Close();
                return;
            }
            // Disabling the button keeps a second click from raising CancelEvent again.
            button.Enabled = false;
            OnCancelEvent(e);
        }

        protected virtual void OnCancelEvent(EventArgs e)
        {
            // イベント登録をチェックし、イベント･ハンドラを起動する
            if (CancelEvent != null)
            {
                CancelEvent(this, e);
            }
        }

        private void ExForm_SizeChanged(object sender, EventArgs e)
        {
            // Centers the button: a 320-wide form and a 75-wide button give Left 122.
            button.Left = (this.Width - button.Width) / 2;
        }

        private void ExForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (button.Text.Equals("閉じる"))
            {
                if (e.KeyCode == Keys.Return ||
                    e.KeyCode == Keys.Escape)
                {
                    Close();
                    return;
                }
            }
            else
            {
                // Before SetError, only Return cancels; Escape does nothing.
                if (e.KeyCode == Keys.Return)
                {
                    button.Enabled = false;
                    OnCancelEvent(e);
                }
            }
        }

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
            this.label = new Utilities.ExLabel();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.label.Location = new System.Drawing.Point(12, 13);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(280, 12);
            this.label.TabIndex = 0;
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(12, 35);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(280, 23);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 10;
            //
            // button
            //
            this.button.Location = new System.Drawing.Point(115, 69);
            this.button.Name = "button";
            this.button.Size = new System.Drawing.Size(75, 23);
            this.button.TabIndex = 2;
            this.button.Text = "中止";
            this.button.UseVisualStyleBackColor = true;
            this.button.Click += new System.EventHandler(this.button_Click);
            this.button.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ExForm_KeyDown);
            //
            // ExForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 12.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(304, 101);
            this.ControlBox = false;
            this.Controls.Add(this.button);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.label);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(320, 140);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(320, 140);
            this.Name = "ExForm";
            this.Text = "ヤフオク!出品監視アプリ";
            this.FormClosing += new FormClosingEventHandler(this.ExForm_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.ExForm_FormClosed);
            this.Load += new System.EventHandler(this.ExForm_Load);
            this.SizeChanged += new System.EventHandler(this.ExForm_SizeChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ExForm_KeyDown);
            this.ResumeLayout(false);
        }
    }
}
