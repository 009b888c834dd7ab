/*
 * Adds to Form1 four shared light colors built from RGB values and a private delegate type that
 * takes an ItemData and returns a Boolean.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization.Json;
using System.Timers;
using System.Web;
using System.Windows.Forms;

namespace YahooAuctionSaleMonitorAppli
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Static, so every Form1 instance shares these colors; the three-argument FromArgb makes
        /// each one fully opaque.
        /// </summary>
        static Color paleRed = Color.FromArgb(255, 231, 252);
        static Color paleBlue = Color.FromArgb(239, 224, 255);
        static Color paleGreen = Color.FromArgb(239, 255, 224);
        static Color paleYellow = Color.FromArgb(255, 246, 209);
        private delegate Boolean itemDelegate(ItemData data);
    }
}
