/*
 * Category tree node stored as XML. ID, Rank, ParentID, the names and ChildrenText are written,
 * while Parent, Children and ShortName carry XmlIgnore, so Deserialize does not restore links
 * between nodes. Sorting uses FullName, but equality and hashing use ID alone, so two nodes can
 * sort apart yet be Equal.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Text;
using System.IO;

namespace Utilities
{
    public class CategoryData : IComparable
    {
        [XmlIgnore]
        public static string FileName { get { return Path.Combine(Application.StartupPath, "category.csv"); } }

        public int ID { get; set; }

        public int Rank { get; set; }

        public int ParentID { get; set; }

        public bool IsLast { get; set; }

        [XmlIgnore]
        public CategoryData Parent { get; set; }

        public string FullName { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;

        [XmlIgnore]
        public string ShortName { get { return GetShortName(FullName); } }

        public string ChildrenText { get; set; } = string.Empty;

        [XmlIgnore]
        public List<CategoryData> Children { get; set; } = new List<CategoryData>();

        public CategoryData()
        {
        }

        #region クラスメソッド

        /// <summary>
        /// Returns -1 for null or a non-CategoryData argument. Otherwise it orders by FullName
        /// using the culture-sensitive string.Compare.
        /// </summary>
        public int CompareTo(object obj)
        {
            CategoryData data = obj as CategoryData;
            if (data == null)
            {
                return -1;
            }
            
            return string.Compare(this.FullName, data.FullName);
        }

        public override bool Equals(object obj)
        {
            CategoryData data = obj as CategoryData;
            if (data == null)
            {
                return false;
            }

            return this.ID == data.ID;
        }

        public override int GetHashCode()
        {
            return this.ID.GetHashCode();
        }

        public override string ToString()
        {
            // ID is zero-padded to ten digits, so 42 gives [0000000042].
            return string.Format("[{0:D10}]{1}", this.ID, this.FullName);
        }

        /// <summary>
        /// Keeps the last three '&gt;'-separated parts and puts '&gt;' before each.
        /// "A&gt;B&gt;C&gt;D" gives "&gt;B&gt;C&gt;D", "X" gives "&gt;X", and an empty name gives
        /// "&gt;".
        /// </summary>
        static public string GetShortName(string fullName)
        {
            string[] arr = fullName.Split('>');
            string shortName = string.Empty;
            for (int i = Math.Max(0, arr.Length - 3); i < arr.Length; i++)
            {
                shortName += string.Format(">{0}", arr[i]);
            }
            return shortName;
        }

        static public void Serialize(string file, List<CategoryData> list)
        {
            Type[] types = { typeof(CategoryData) };
            XmlSerializer serial = new XmlSerializer(typeof(List<CategoryData>), types);
            // The file is overwritten as UTF-8 without a byte-order mark, the same encoding that
            // Deserialize reads.
            using (StreamWriter sw = new StreamWriter(file, false, new UTF8Encoding(false)))
            {
                serial.Serialize(sw, list);
            }
        }

        static public List<CategoryData> Deserialize(string file)
        {
            Type[] types = { typeof(CategoryData) };
            XmlSerializer serial = new XmlSerializer(typeof(List<CategoryData>), types);
            using (StreamReader sr = new StreamReader(file, new UTF8Encoding(false)))
            {
                return serial.Deserialize(sr) as List<CategoryData>;
            }
        }

        #endregion

        [XmlIgnore]
        static private Encoding enc = Encoding.GetEncoding("Shift-JIS");
    }
}
