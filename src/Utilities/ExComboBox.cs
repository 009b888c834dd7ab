/*
 * A ComboBox that decides, for each mouse-wheel message, whether the base control may scroll.
 * Overrides for mouse move, mouse leave and drop-down open and close keep two flags that WndProc
 * reads. While the list is open, wheel input passes unchanged. Otherwise it passes only when the
 * pointer has moved over the control or NotOnCursorDisabled is false, and every other wheel
 * message is swallowed. AlwaysScrollDisabled swallows all wheel messages, and so does the 5 ms
 * timer while it runs; it starts at each forwarded closed-list message.
 */
using System.ComponentModel;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;

namespace Utilities {
    public class ExComboBox : ComboBox {
        private const int WM_MOUSEWHEEL = 0x20A;

        public bool NotOnCursorDisabled {
            get { return _NotOnCursorDisabled; }
            set { _NotOnCursorDisabled = value; }
        }

        public bool AlwaysScrollDisabled {
            get { return _AlwaysScrollDisabled; }
            set { _AlwaysScrollDisabled = value; }
        }

        private bool _AlwaysScrollDisabled;
        /// <summary>
        /// Defaults to true, so a wheel turned while the pointer is not over the box is dropped
        /// rather than reaching the control.
        /// </summary>
        private bool _NotOnCursorDisabled = true;
        private Timer _Timer = new Timer();
        private bool _OnCursorFlag;
        private bool _DropDownFlag;

        public ExComboBox() {
            InitializeComponent();
            _Timer.Interval = 5;
            _Timer.Tick += _Timer_Tick;
        }

        private void _Timer_Tick(object sender, System.EventArgs e) {
            _Timer.Enabled = false;
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            _OnCursorFlag = true;
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(System.EventArgs e) {
            _OnCursorFlag = false;
            base.OnMouseLeave(e);
        }

        protected override void OnDropDown(System.EventArgs e) {
            _DropDownFlag = true;
            base.OnDropDown(e);
        }

        protected override void OnDropDownClosed(System.EventArgs e) {
            // Clearing the hover flag means that after the list closes, the wheel is ignored until
            // a new mouse move over the control sets the flag again.
            _OnCursorFlag = false;
            _DropDownFlag = false;
            base.OnDropDownClosed(e);
        }

        protected override void WndProc(ref Message m) {
            if (m.Msg != WM_MOUSEWHEEL)
            {
                base.WndProc(ref m);
                return;
            }

            if (!_Timer.Enabled && ! _AlwaysScrollDisabled)
            {
                if (_DropDownFlag)
                {
                    base.WndProc(ref m);
                    return;
                }
                if (_OnCursorFlag || !_NotOnCursorDisabled)
                {
                    _Timer.Enabled = true; // avoid too much quenun-quenun
                    // WParam carries key-state flags in the low word and a signed wheel delta in
                    // the high word. Only the delta is replaced, by plus or minus one notch, so a
                    // fast spin with delta -360 is forwarded as -120 shifted left 16 bits.
                    long wordLow = 0xFFFFL & m.WParam.ToInt64();
                    long wordHigh = (short)(m.WParam.ToInt64() >> 16);
                    if (wordHigh > 0)
                        wordHigh = 0x780000L; // 120 times
                    else if (wordHigh < 0)
                        wordHigh = -0x780000L; // -120 times
                    m.WParam = new System.IntPtr(wordLow | wordHigh);
                    base.WndProc(ref m);
                }
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // components required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }
    }
}
