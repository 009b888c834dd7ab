/*
 * CSV-backed counter, one per Prefix, that hands out sequence numbers. Each record holds the
 * highest number issued and two integer lists. The lists go to the CSV as comma-joined text
 * through the Blank and Duplicate properties. GetNumber reuses a blank number or advances
 * MaxNumber. ReadFile and WriteFile move the whole list to and from counts.csv through CsvData
 * with no header line, and report failure as an empty list or false instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;


namespace Utilities
{
    public class CountData : CsvData, IComparable
    {
        public static string FileName { get { return Path.Combine(Application.StartupPath, "counts.csv"); } }

        public static string HeaderNames { get { return "Prefix, MaxNumber, Blank, Duplicate"; } }

        public static string SortNames { get { return "Prefix"; } }

        public string Prefix { get; set; } = string.Empty;

        public List<int> BlkList = new List<int>();

        public List<int> DupList = new List<int>();

        public int MaxNumber { get; set; }

        /// <summary>
        /// The setter rebuilds the list by parsing, so assigning "5, 2" stores [2,5] and the getter
        /// returns "2,5". CsvData quotes the joined text, which keeps its commas inside one field.
        /// </summary>
        public string Blank { get { return string.Join(",", BlkList.ToArray()); } set { AddRange(BlkList, value); } }

        public string Duplicate { get { return string.Join(",", DupList.ToArray()); } set { AddRange(DupList, value); } }

        public CountData() { }

        /// <summary>
        /// The CSV columns map by this class's HeaderNames, in the order GetTextLine writes them.
        /// </summary>
        public CountData(string line)
            : base(HeaderNames, line)
        {
        }

        #region クラスメソッド

        /// <summary>
        /// Each non-empty piece is trimmed and parsed, and a piece that is not a number still adds
        /// 0: "3,x,1" gives [0,1,3]. Empty pieces, such as one after a trailing comma, are dropped.
        /// </summary>
        public List<int> AddRange(List<int> list, string value)
        {
            list.Clear();
            foreach (var str in value.Split(','))
            {
                if (!String.IsNullOrEmpty(str))
                {
                    int num;
                    int.TryParse(str.Trim(), out num);
                    list.Add(num);
                }
            }
            list.Sort();
            return list;
        }

        /// <summary>
        /// All callers that use a given record must lock on the same lockObj. BlkList [3,7] with
        /// blank true returns 3 and leaves [7]. Blank false with MaxNumber 10 stores and returns
        /// 11.
        /// </summary>
        public int GetNumber(object lockObj, bool blank)
        {
            lock(lockObj)
            {
                if (blank && (BlkList.Count > 0))
                {
                    int num = BlkList[0];
                    BlkList.RemoveAt(0);
                    return num;
                }
                else
                {
                    return ++MaxNumber;
                }
            }
        }

        public override string GetTextLine()
        {
            return GetTextLine(HeaderNames);
        }

        public int CompareTo(object obj)
        {
            CountData data = obj as CountData;
            if (data == null)
            {
                return -1;
            }
            return this.CompareTo(SortNames, data);
        }

        public override bool Equals(object obj)
        {
            CountData data = obj as CountData;
            if (data == null)
            {
                return false;
            }
            // Equality is by Prefix only, and GetHashCode hashes the Prefix alone.
            return (this.CompareTo(data) == 0);
        }

        public override int GetHashCode()
        {
            return this.Prefix.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("[{0}]{1}({2} / {3})", this.Prefix, this.MaxNumber, this.Blank, this.Duplicate);
        }

        static public List<CountData> ReadFile()
        {
            try
            {
                Type type = typeof(CountData);
                string file = CountData.FileName;
                int header = -1;  // 1=ヘッダあり，0=ヘッダかどうか判定する，-1=ヘッダなし
                List<CountData> list = new List<CountData>();
                foreach (object obj in CsvData.ReadFile(type, file, header))
                {
                    list.Add(obj as CountData);
                }
                return list;
            }
            catch
            {
                // Any failure, such as a missing file or one bad line, discards the whole list.
                return new List<CountData>();
            }
        }

        static public bool WriteFile(List<CountData> list)
        {
            try
            {
                ArrayList objs = new ArrayList(list);
                string file = CountData.FileName;
                string header = string.Empty;  // empty = none, other = header
                CsvData.WriteFile(objs, file, header);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }
}
