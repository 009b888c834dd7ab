/*
 * A progress bar that draws vertically by adding a style bit to the parameters used when its
 * window is created.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;

namespace Utilities
{
	public class ExProgressBar : ProgressBar
	{
        // 縦型プログレスバー
        int PBS_VERTICAL = 0x04;

        protected override CreateParams CreateParams
        {
            [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                CreateParams cp = base.CreateParams;

                // OR keeps every base style and adds the vertical one.
                cp.Style |= PBS_VERTICAL;

                return cp;
            }
        }
    }
}
