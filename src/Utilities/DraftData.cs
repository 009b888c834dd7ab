/*
 * Draft settings record, one per line of Template/DraftSubmit.csv, with the columns listed in
 * HeaderNames. The setters clamp CategoryID, Span, Hour and MaxNum into range, and the clamps also
 * apply when values come from a CSV line. Records are sorted and compared by Prefix, CategoryID,
 * Span and Hour, and GetHashCode combines the same four, so records that differ only in other
 * columns are Equal. GetStatsData passes the title, index, category and schedule on to a
 * StatsData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Utilities
{
    public class DraftData : CsvData, IComparable
    {
        public static string FileDir { get { return Path.Combine(Application.StartupPath, "Template"); } }

        public static string FileName { get { return Path.Combine(FileDir, "DraftSubmit.csv"); } }

        public static string HeaderNames { get { return "UserName, DraftIndex, DraftName, CategoryID, CategoryName, StartNumber, Span, Hour, MaxNum"; } }

        public static string SortNames { get { return "Prefix, CategoryID, Span, Hour"; } }

        public string UserName { get; set; } = string.Empty;

        public int DraftIndex { get; set; }

        public string DraftName { get; set; } = string.Empty;

        public string Prefix { get { return StatsData.GetPrefix(DraftName); } }

        public int StartNumber { get; set; } = 1;

        public int CategoryID
        {
            get { return categoryID; }
            // Negative IDs become 0.
            set { categoryID = Math.Max(0, value); }
        }

        public string CategoryName { get; set; } = string.Empty;

        public int Span
        {
            get { return span; }
            // Clamped to 1–7, so 10 becomes 7 and 0 becomes 1.
            set { span = Math.Max(1, Math.Min(7, value)); }
        }

        public int Hour
        {
            get { return hour; }
            // Clamped to 0–23.
            set { hour = Math.Max(0, Math.Min(23, value)); }
        }

        /// <summary>
        /// ExhNum and BidNum are not CSV columns, so they are neither saved nor copied by Clone.
        /// </summary>
        public int ExhNum { get; set; }
        public int BidNum { get; set; }

        public int MaxNum
        {
            get { return maxNum; }
            // Clamped to 0–100.
            set { maxNum = Math.Max(0, Math.Min(100, value)); }
        }

        public DraftData() { }

        public DraftData(string line) :
            base(HeaderNames, line)
        {
        }

        public DraftData Clone()
        {
            // Copies through a CSV round trip, so only the HeaderNames columns carry over.
            return new DraftData(GetTextLine());
        }

        public string GetPrefix()
        {
            // Returns the text before the first space, or the whole name when there is no space:
            // "AB 12" gives "AB".
            var idx = DraftName.IndexOf(' ');
            return (idx != -1) ? DraftName.Substring(0, idx) : DraftName;
        }


        /// <summary>
        /// ドラフト開始入力待ち用
        /// </summary>
        /// <returns></returns>
        public StatsData GetStatsData(string title)
        {
            var data = new StatsData() { Title = title, DraftIndex = DraftIndex, CategoryID = CategoryID };
            data.SetDateTime(Span, Hour);
            return data;
        }

        public override string GetTextLine()
        {
            return GetTextLine(HeaderNames);
        }

        public int CompareTo(object obj)
        {
            DraftData data = obj as DraftData;
            if (data == null)
            {
                return -1;
            }
            return this.CompareTo(SortNames, data);
        }

        public override bool Equals(object obj)
        {
            DraftData data = obj as DraftData;
            if (data == null)
            {
                return false;
            }
            return (this.CompareTo(data) == 0);
        }

        public override int GetHashCode()
        {
            // With Span 3 and Hour 5, the values 3<<8 = 768 and 5<<16 = 327680 go into the XOR.
            return Prefix.GetHashCode() ^ CategoryID ^ (Span << 8) ^ (Hour << 16);
        }

        public override string ToString()
        {
            return string.Format("[{0}]{1}({2}/{3}/{4}", CategoryID, DraftName, Span, Hour, MaxNum);
        }

        static public List<DraftData> ReadFile()
        {
            try
            {
                Type type = typeof(DraftData);
                string file = DraftData.FileName;
                int header = -1;  // 1=ヘッダあり，0=ヘッダかどうか判定する，-1=ヘッダなし
                List<DraftData> list = new List<DraftData>();
                foreach (object obj in CsvData.ReadFile(type, file, header))
                {
                    list.Add(obj as DraftData);
                }
                return list;
            }
            catch (FileNotFoundException)
            {
                // Only FileNotFoundException becomes an empty list; other exceptions reach the
                // caller.
                return new List<DraftData>();
            }
        }

        static public bool WriteFile(List<DraftData> list)
        {
            try
            {
                ArrayList objs = new ArrayList(list);
                string file = DraftData.FileName;
                string header = string.Empty;  // empty = none, other = header
                CsvData.WriteFile(objs, file, header);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Each default lies inside its clamp range; span starts at 1, its minimum.
        /// </summary>
        private int categoryID = 0;
        private int span = 1;
        private int hour = 0;
        private int maxNum;
    }
}
