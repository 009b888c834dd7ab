/*
 * Base for records that copy themselves to and from DataRow objects by reflection. Each column
 * name is matched to an instance field or property of the runtime type, public or not. The DataRow
 * constructor passes each column to SetValue. AppendRow reads each column's value through GetValue
 * into a new row and adds that row to the table.
 */
using System;
using System.Reflection;
using System.Data;

namespace Utilities
{
    public abstract class BaseData
    {
        #region 初期化

        /// <summary>
        /// 空の行の初期化
        /// </summary>
        public BaseData()
        {
        }

        /// <summary>
        /// Column names must match member names exactly, case included. Columns with no matching
        /// member are skipped. Values are assigned unconverted, so a type mismatch, DBNull
        /// included, makes reflection throw.
        /// </summary>
        public BaseData(DataRow row)
        {
            foreach (DataColumn col in row.Table.Columns)
            {
                string name = col.ColumnName;
                object val = row[name];
                SetValue(name, val);
            }
        }

        #endregion

        #region 基本プロパティ・メソッド

        public DataRow AppendRow(DataTable table)
        {
            DataRow row = table.NewRow();

            foreach (DataColumn col in table.Columns)
            {
                string name = col.ColumnName;
                object val = GetValue(name);
                row[name] = val;
            }

            table.Rows.Add(row);
            return row;
        }
         
        /// <summary>
        /// A field wins when its value is non-null. Otherwise a property of the same name is tried,
        /// and null is returned when neither exists or both are null.
        /// </summary>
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
                field.SetValue(this, value);
            }

            // Read-only properties are skipped without error.
            PropertyInfo prop = type.GetProperty(name, flag);
            if ((prop != null) &&(prop.CanWrite))
            {
                prop.SetValue(this, value, null);
            }
        }

        #endregion
    }
}
