/*
 * Base for records stored one per line in a CSV file and mapped to members by reflection. A header
 * string lists member names in column order. The (header, line) constructor splits both strings
 * and sets each member through SetValue, which converts the text with GetObject.
 * GetTextLine(header) reads the same members back through GetValue and writes each one quoted.
 * ReadFile builds one instance per line through the subclass's one-string constructor, WriteFile
 * calls each object's parameterless GetTextLine, and CompareTo(sort, obj) orders records by a list
 * of member names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;
using System.IO;

namespace Utilities
{
    public abstract class CsvData
    {
        abstract public string GetTextLine();

        public CsvData() { }

        /// <summary>
        /// Values pair with header names by position. Values past the end of the header get an
        /// empty name and are ignored. Members with no value keep their defaults.
        /// </summary>
        public CsvData(string header, string line)
        {
            var keys = GetArray(header);
            var vals = GetArray(line);
            for (var i = 0; i < vals.Length; i++)
            {
                var key = (i >= keys.Length) ? string.Empty : keys[i];
                SetValue(key, vals[i]);
            }
        }

        #region クラスメソッド

        public string GetTextLine(string header)
        {
            var list = new List<string>();
            foreach (var key in GetArray(header))
            {
                var val = GetValue(key);
                // Every value is quoted, and null is written as an empty quoted field.
                var str = string.Format("\"{0}\"", (val == null) ? string.Empty : val);
                list.Add(str);
            }
            return string.Join(",", list.ToArray());
        }

        public object GetValue(string name)
        {
            Type type = this.GetType();
            BindingFlags flag = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            FieldInfo field = type.GetField(name, flag);
            if (field != null)
            {
                object val = field.GetValue(this);
                if (val != null) return val;
            }

            PropertyInfo prop = type.GetProperty(name, flag);
            if (prop != null)
            {
                object val = prop.GetValue(this, null);
                if (val != null) return val;
            }

            return null;
        }

        public void SetValue(string name, object value)
        {
            Type type = this.GetType();
            BindingFlags flag = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            FieldInfo field = type.GetField(name, flag);
            if (field != null)
            {
                // Conversion happens before assignment. A failed conversion returns the raw value,
                // and reflection then throws if that value does not fit the member's type.
                field.SetValue(this, GetObject(field.FieldType, value));
            }

            PropertyInfo prop = type.GetProperty(name, flag);
            if ((prop != null) && (prop.CanWrite))
            {
                prop.SetValue(this, GetObject(prop.PropertyType, value), null);
            }
        }

        public object GetObject(Type type, object value)
        {
            try
            {
                // Null or empty text becomes false, DateTime.MinValue or zero for the types listed
                // below.
                var isEmpty = (value == null) || string.IsNullOrEmpty(value.ToString());
                if (object.Equals(type, typeof(bool)))
                {
                    return (!isEmpty) && Convert.ToBoolean(value);
                }
                if (object.Equals(type, typeof(DateTime)))
                {
                    return (isEmpty) ? DateTime.MinValue : Convert.ToDateTime(value);
                }
                if (object.Equals(type, typeof(short)))
                {
                    return (!isEmpty) ? Convert.ToInt16(value) : 0;
                }
                if (object.Equals(type, typeof(int)))
                {
                    return (isEmpty) ? 0 : Convert.ToInt32(value);
                }
                if (object.Equals(type, typeof(long)))
                {
                    return (isEmpty) ? 0L : Convert.ToInt64(value);
                }
                if (object.Equals(type, typeof(ushort)))
                {
                    return (!isEmpty) ? Convert.ToUInt16(value) : 0;
                }
                if (object.Equals(type, typeof(uint)))
                {
                    return (isEmpty) ? 0U : Convert.ToUInt32(value);
                }
                if (object.Equals(type, typeof(ulong)))
                {
                    return (isEmpty) ? 0UL : Convert.ToUInt64(value);
                }
                if (object.Equals(type, typeof(float)))
                {
                    return (isEmpty) ? 0.0f : (float)Convert.ToDouble(value);
                }
                if (object.Equals(type, typeof(double)))
                {
                    return (isEmpty) ? 0.0 : Convert.ToDouble(value);
                }
                // Any other type, string included, gets the text form. A null value throws here,
                // and the catch returns null.
                return value.ToString();
            }
            catch
            {
                return value;
            }
        }

        public int CompareTo(string sort, object obj)
        {
            CsvData data = obj as CsvData;
            if (data == null)
            {
                return -1;
            }

            string[] keys = CsvData.GetArray(sort);
            for (int i = 0; i < keys.Length; i++)
            {
                var key = keys[i].TrimStart('-');
                // A leading '-' reverses that key, so "Prefix, -Hour" sorts by Prefix ascending,
                // then by Hour descending. The first key that differs decides.
                int sgn = (keys[i].StartsWith("-")) ? -1 : 1;
                var val1 = this.GetValue(key);
                var val2 = data.GetValue(key);
                // The comparison type comes from this record's value, so that value must be
                // non-null.
                var type = val1.GetType();
                int val = this.CompareTo(type, val1, val2);
                if (val != 0) return val * sgn;
            }

            return 0;
        }

        public int CompareTo(Type type, object obj1, object obj2)
        {
            try
            {
                // Calls the value's own CompareTo through reflection. Any failure counts as equal
                // (0).
                return (int)type.InvokeMember("CompareTo", BindingFlags.InvokeMethod, null, obj1, new Object[] { obj2 });
            }
            catch
            {
                return 0;
            }
        }

        static public string[] GetArray(string text)
        {
            var list = new List<string>();
            // Splits on commas that are followed by an even number of quotes up to the end of the
            // line, so commas inside quoted fields stay put. Each piece is then trimmed of spaces
            // and quotes: "a,b", "c" gives a,b and c.
            foreach (var str in Regex.Split(text, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)"))
            {
                var s = str.Trim(new char[] { ' ', '"' });
                list.Add(s);
            }

            return list.ToArray();
        }

        static public ArrayList ReadFile(Type type, string file, int header)
        {
            var list = new ArrayList();
            var arr = File.ReadAllLines(file, CsvData.Encoding);
            for (var i = 0; i < arr.Length; i++)
            {
                // The first line is skipped when header is 1, and also when header is 0 unless
                // that line starts with a quote. With -1, every line becomes a record.
                if ((i != 0) || ((header != 1) && ((header != 0) || arr[i].StartsWith("\""))))
                {
                    // The type needs a constructor that takes one string, and that constructor
                    // parses the line.
                    var obj = type.InvokeMember(null, BindingFlags.CreateInstance, null, null, new object[] { arr[i] });
                    list.Add(obj);
                }
            }

            return list;
        }

        static public void WriteFile(ArrayList list, string file, string header)
        {
            var lines = new List<string>();
            if (!String.IsNullOrEmpty(header))
            {
                lines.Add(header);
            }
            foreach (var obj in list)
            {
                // Each element must have a parameterless GetTextLine. The file is overwritten.
                string line = (string)obj.GetType().InvokeMember("GetTextLine", BindingFlags.InvokeMethod, null, obj, new object[] { });
                lines.Add(line);
            }
            File.WriteAllLines(file, lines.ToArray(), CsvData.Encoding);
        }


        /// <summary>
        /// Static and shared, so changing it affects every CSV read and write.
        /// </summary>
        static public Encoding Encoding { get; set; } = Encoding.GetEncoding("Shift-JIS");

        #endregion
    }
}
