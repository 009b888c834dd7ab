/*
 * Holds the shared static values and small nested helper types for the resubmit form, with no
 * logic of its own beyond them. The day and hour item classes wrap a DateTime so that combo box
 * entries show Japanese date and hour text. Their Equals overrides let a DateTime or an int hour
 * be matched against an entry. The shipping item class keeps a carrier's name, link, base price
 * and optional regional prices.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.VisualBasic;
using System.Web;

namespace YahooAuctionSaleMonitorAppli {
    public partial class ReSubmitForm : Form {
        /// <summary>
        /// The Unix epoch, built with the default Unspecified DateTimeKind rather than as UTC.
        /// </summary>
        private static DateTime unix_epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        private static string[] escapes = {
            "!", "\"", "#", "$", "%", "&", "\'", "(", ")*", "+", ",", "-", ".", "/"
        };
        private static int[] itemWeights = {
            0, 1, 9, 2, 10, 11, 3, 12, 13, 14, 4, 15, 16, 5, 17, 6, 7, 8
        };
        private static int[] deliverySizes = {
            0, 1, 3, 4, 5, 7, 8, 9
        };
        private static Color paleOrange = Color.FromArgb(255, 224, 192);
        private static Color paleYellow = Color.FromArgb(255, 255, 192);
        private static string toolTipText = "・コンボボックスの右クリックメニューから、変更を確定して下さい。";

        /// <summary>
        /// A selectable end day: it shows as month, day and weekday, and it is keyed by the day of
        /// the month only.
        /// </summary>
        private class EndDayItem {
            public DateTime Date;
            public int Value {
                get {
                    return Date.Day;
                }
            }
            public EndDayItem( DateTime date ) {
                Date = date;
            }
            /// <summary>
            /// Passing a DateTime compares only the day of the month, so Jan 5 equals Feb 5. Any
            /// other argument falls back to reference equality.
            /// </summary>
            public override bool Equals( object obj ) {
                if(obj.GetType().Equals( typeof( DateTime ) )) {
                    DateTime date = (DateTime)obj;
                    return object.Equals( Date.Day, date.Day );
                }
                return base.Equals( obj );
            }
            public override int GetHashCode() {
                return base.GetHashCode();
            }
            public override string ToString() {
                return string.Format( "{0:MM月dd日(ddd)}", Date );
            }
        }
        private class EndTimeItem {
            public DateTime Date;
            public int Value {
                get {
                    return Date.Hour;
                }
            }

            public EndTimeItem( DateTime date ) {
                Date = date;
            }
            /// <summary>
            /// Moves both times back to midnight of their own day, then counts whole days between
            /// them. Minutes are kept on both sides, so they cancel. Example: Date Jan 3 22:00 and
            /// date Jan 1 23:00 give Jan 3 00:00 minus Jan 1 00:00, which is 2.
            /// </summary>
            public int GetClosingDate( DateTime date ) {
                return ( Date.AddHours( -Date.Hour ) - date.AddHours( -date.Hour ) ).Days;
            }
            /// <summary>
            /// Adds 12 hours to this entry before counting whole elapsed days, so a part day of 12
            /// hours or more counts as a full day. Example: Date Jan 3 20:00 and date Jan 1 10:00
            /// give Jan 4 08:00 minus Jan 1 10:00, which is 2 days 22 hours, so 2.
            /// </summary>
            public int GetDuration( DateTime date ) {
                return (Date.AddHours( 12 ) - date).Days;
            }
            /// <summary>
            /// Boxes the hour and compares it with obj, so this entry equals an int of the same
            /// hour but never another EndTimeItem.
            /// </summary>
            public override bool Equals( object obj ) {
                return object.Equals( Value, obj );
            }
            public override int GetHashCode() {
                return base.GetHashCode();
            }
            /// <summary>
            /// Shows the one-hour slot in 12-hour form, with noon marked. Example: a Value of 11
            /// gives 午前11時から午後0時(正午).
            /// </summary>
            public override string ToString() {
                string start = string.Format( "{0}{1}時", Value < 12 ? "午前" : "午後", Value % 12 );
                string end = string.Format( "{0}{1}時", (Value + 1 < 12) ? "午前" : "午後", (Value + 1) % 12 );
                if(Value == 12) {
                    start += "(正午)";
                }
                if(Value + 1 == 12) {
                    end += "(正午)";
                }
                return string.Format( "{0}から{1}", start, end );
            }
        }
        /// <summary>
        /// A Price, Hokkaido, Okinawa or Isolated value of -1 means not set. The three regional
        /// prices are only set, and only compared, when LongFlag is true.
        /// </summary>
        private class ShipItem : IComparable {
            public string Name;
            public string URL;
            public int Price = -1;
            public bool LongFlag;
            public int Hokkaido = -1;
            public int Okinawa = -1;
            public int Isolated = -1;
            public ShipItem( string name, int price ) {
                Name = name;
                Price = price;
            }
            public ShipItem( string name, string url, int price ) : this( name, price ) {
                URL = url;
            }
            public ShipItem( string name, string url, int price, bool flag, int hokkaido, int okinawa, int isolated ) : this( name, url, price ) {
                LongFlag = flag;
                Hokkaido = hokkaido;
                Okinawa = okinawa;
                Isolated = isolated;
            }
            /// <summary>
            /// Turns on LongFlag, so the regional prices take part in Equals from here on.
            /// </summary>
            public void SetPrice( int hokkaido, int okinawa, int isolated ) {
                LongFlag = true;
                Hokkaido = hokkaido;
                Okinawa = okinawa;
                Isolated = isolated;
            }
            /// <summary>
            /// Sorts by Name alone, and a null argument returns -1.
            /// </summary>
            public int CompareTo( object obj ) {
                ShipItem item = obj as ShipItem;
                if(obj == null) {
                    return -1;
                }
                return string.Compare( Name, item.Name );
            }
            /// <summary>
            /// Compares every field with another ShipItem, ignoring the regional prices while
            /// LongFlag is off. A string matches on Name alone.
            /// </summary>
            public override bool Equals( object obj ) {
                if(obj.GetType().Equals( typeof( ShipItem ) )) {
                    ShipItem item = (ShipItem)obj;
                    if(string.Equals( Name, item.Name ) &&
                        string.Equals( URL, item.URL ) &&
                        Price == item.Price &&
                        LongFlag == item.LongFlag &&
                        (!LongFlag || Hokkaido == item.Hokkaido) &&
                        (!LongFlag || Okinawa == item.Okinawa) &&
                        (!LongFlag || Isolated == item.Isolated)) {
                        return true;
                    }
                    return false;
                }
                if(obj.GetType().Equals( typeof( string ) )) {
                    return string.Equals( Name, obj.ToString() );
                }
                return base.Equals( obj );
            }
            public override int GetHashCode() {
                return base.GetHashCode();
            }
            public override string ToString() {
                return Name;
            }
        }
        private delegate bool boolDelegate(string html);
        private delegate bool itemDelegate(ItemData data);
        private delegate void voidDelegate();

        /// <summary>
        /// 60 when the OS major version is 6 or higher, otherwise 40.
        /// </summary>
        public static int MsgPad = (Environment.OSVersion.Version.Major >= 6) ? 60 : 40;
    }
}
