/*
 * Holds a draft entry's name, index and draft index, and rebuilds a title from the name. GetTitle
 * keeps Prefix and the text after the first PreLen + NumLen characters, and puts a zero-padded
 * number between them.
 */
using System;
using System.Text;

namespace Utilities
{
    public class DraftItem
    {
        public string ShortName
        {
            get
            {
                return (Name.Length <= 24) ? Name : Name.Substring(0, 24);
            }
        }

        public string Prefix { get { return StatsData.GetString(Name, 0, StatsData.PreLen); } }

        public string Name { get; set; } = string.Empty;

        public int Index { get; set; }

        public int DraftIndex { get; set; }

        /// <summary>
        /// An idx that is not numeric gives DraftIndex 0.
        /// </summary>
        public DraftItem(int index, string name, string idx)
        {
            int draftIndex;
            int.TryParse(idx, out draftIndex);

            this.Name = name;
            this.Index = index;
            this.DraftIndex = draftIndex;
        }

        public string GetTitle(int num)
        {
            var ofs = StatsData.PreLen + StatsData.NumLen;
            var len = Name.Length - ofs;
            var ostr = (len <= 0) ? string.Empty : StatsData.GetString(Name, ofs, len);
            // The number is padded with zeros to NumLen but never cut, so 7 with NumLen 3 gives
            // 007. A name no longer than PreLen + NumLen gives no suffix.
            return string.Format("{0}{1}{2}", Prefix, num.ToString().PadLeft(StatsData.NumLen, '0'), ostr);
        }

        public override string ToString()
        {
            return string.Format("[{0:D2}] {1}", DraftIndex, Name);
        }
    }
}
