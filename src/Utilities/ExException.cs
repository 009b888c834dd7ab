/*
 * Records exceptions as XML-serializable snapshots in a process-wide static list and saves that
 * list to a Shift-JIS XML file named after the executable. The Exception constructor copies the
 * fields and, recursively, the inner exception chain. Append loads the file once while the list is
 * empty, adds the entry and rewrites the whole file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;

namespace Utilities
{
	/// <summary>詳細な例外メッセージ用のクラス</summary>
	public class ExException
	{
		//static
		private static string filePath = Path.ChangeExtension(Application.ExecutablePath, "xml");
		private static Encoding enc = Encoding.GetEncoding("Shift-JIS");
		public static List<ExException> Exceptions = new List<ExException>();

		// XMLシリアライズ時は、引数無しのコンストラクタが必要
		public ExException(){ Message = Source = StackTrace = HelpLink = String.Empty; }
		public ExException(Exception ex)
		{
			// The time the snapshot is made, not the time the exception was thrown.
			TimeStamp = DateTime.Now;
			Message = ex.Message;
			Source = ex.Source;
			StackTrace = ex.StackTrace;
			HelpLink = ex.HelpLink;
			if (ex.Data != null)
			{
				// XmlSerializer can't handle IDictionary, so the entries are copied into an array.
				// Keys and values are kept as text, which the serializer writes whatever their type.
				Data = ex.Data.Cast<DictionaryEntry>().Select(x => new DictionaryEntry(x.Key.ToString(), Convert.ToString(x.Value))).ToArray();
			}
			if (ex.InnerException != null)
			{
				// The recursion mirrors the inner chain, so each level is serialized as a nested
				// element.
				InnerException = new ExException(ex.InnerException);
			}
		}


		//property
		public ExException InnerException { get; set; }
		public DateTime TimeStamp { get; set; } = DateTime.MinValue;
		public string Message { get; set; } = string.Empty;
		public string Source { get; set; } = string.Empty;
		public string StackTrace { get; set; } = string.Empty;
		public string HelpLink { get; set; } = string.Empty;
		// Dictionaryはシリアライズ不可。Key と Value に set のある DictionaryEntry の配列を使用
		public DictionaryEntry[] Data { get; set; } = new DictionaryEntry[0];


		/// <summary>例外ログに追加する</summary>
		public void Append()
		{
			// ファイルが存在してたら、読み込んで追加
			if (File.Exists(filePath))
			{
				// ファイルが存在していてもExceptionsが空なら読み込む
				if (Exceptions == null || Exceptions.Count == 0)
				{
					// Deserialize replaces the list with the file's contents, so loading only
					// happens while nothing is in memory, which keeps earlier entries from being
					// loaded twice.
					Deserialize();
				}
			}
			// 追加して、常に上書き
			Exceptions.Add(this);
			Serialize();
		}

		/// <summary>ファイルに書き出し</summary>
		public static void Serialize()
		{
			XmlSerializer ser = new XmlSerializer(typeof(List<ExException>));
			// Passing false overwrites the file, so the list being written must already hold every
			// earlier entry.
			using (StreamWriter sw = new StreamWriter(filePath, false, enc))
			{
				ser.Serialize(sw, Exceptions);
			}
		}

		/// <summary>ファイルから読み込み</summary>
		public static void Deserialize()
		{
			XmlSerializer ser = new XmlSerializer(typeof(List<ExException>));
			using (StreamReader sr = new StreamReader(filePath, enc))
			{
				Exceptions = ser.Deserialize(sr) as List<ExException>;
			}
		}
	}
}
