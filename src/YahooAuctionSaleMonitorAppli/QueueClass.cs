/*
 * Holds the snapshot history of one auction. The queue stores ExDataClass entries in recorded
 * order, and Data holds the latest DataClass. Text forms put Data on the first line and one entry
 * on each following line. GetQueueList and SaveQueueList read and write a Shift-JIS file of all
 * auctions: a header line, then "LastUpdate; date (id)" lines, then one block per auction, with
 * blocks split by a blank line. SaveFile writes a single auction to its own numbered file.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Permissions;
using Utilities;

namespace YahooAuctionSaleMonitorAppli
{
	public class QueueClass : Queue
	{
		public DataClass Data;
		
		public QueueClass()
		{
		}
		
		public QueueClass(DataClass data)
		{
			this.Data = data;
		}
		
		public QueueClass(string text)
		{
			// Blank lines are dropped, and the first remaining line must be the DataClass line;
			// empty text makes lines[0] throw.
			string[] lines = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			this.Data = new DataClass(lines[0]);
			for (int i = 1; i < lines.Length; i++)
			{
				ExDataClass data = new ExDataClass(lines[i]);
				Enqueue(data);
			}
		}

		public void Enqueue(DateTime date, DataClass data)
		{
			this.Data = data;
			Enqueue(new ExDataClass(date, data));
		}
		
		public override bool Equals(object obj)
		{
			// Matches when obj's string form is the auction ID, so an ID string can serve as the
			// search value.
			return Data.AuctionID.Equals(obj.ToString());
		}
		
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		
		public override string ToString()
		{
			return string.Format("{0}({1}):{2}:{3}", Data.AuctionID, Count, Data.RemainTime, Data.SaveDate);
		}
		
		public string GetTextLines()
		{
			string text = Data.GetTextLine();
			foreach (ExDataClass data in this)
			{
				text += Environment.NewLine + data.GetTextLine();
			}
			// The trailing Separator is the blank line that ends a block in the file format.
			text += Separator;
			return text;
		}
		
		public static ArrayList GetDataList(ArrayList queueList)
		{
			ArrayList dataList = new ArrayList();
			foreach (QueueClass queue in queueList)
			{
				dataList.Add(queue.Data);
			}
			return dataList;
		}
		
		public static object[] GetQueueList(string file)
		{
			ArrayList queueList = new ArrayList();
			ArrayList dataList = new ArrayList();
			Dictionary<string, DateTime> idDict = new Dictionary<string, DateTime>();
			int maxCount = 0;
			try
			{
				Encoding enc = Encoding.GetEncoding("Shift-JIS");
				string[] lists = ExFile.ReadAllText(file, enc).Split(new string[] { Separator }, StringSplitOptions.RemoveEmptyEntries);

				// Splitting the first block on these tokens leaves the header text followed by
				// date and ID pairs, which is why the loop starts at 1 and steps by 2. A repeated
				// ID or an unparsable date throws, and the method returns null.
				string[] ids = lists[0].Split(new string[] { "LastUpdate;", "(", ")", Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 1; i < ids.Length; i += 2)
				{
					string id = ids[i + 1].Trim();
					string date = ids[i].Trim();
					idDict.Add(id, Convert.ToDateTime(date));
				}

				// Every block after the first is one auction; maxCount tracks the longest history.
				for (int i = 1; i < lists.Length; i++)
				{
					QueueClass queue = new QueueClass(lists[i]);
					if (queue.Count > maxCount) maxCount = queue.Count;
					queueList.Add(queue);
					dataList.Add(queue.Data);
				}

				return new object[] { queueList, dataList, idDict, maxCount };
			}
			catch
			{
				return null;
			}
		}
		
		public static int SaveQueueList(string file, ArrayList queueList, Dictionary<string, DateTime> idDict)
		{
			try
			{
				Encoding enc = Encoding.GetEncoding("Shift-JIS");
				int maxCount = 0;
			
				using (StreamWriter sw = new StreamWriter(file, false, enc))
				{
					sw.WriteLine(AutoText);

					foreach (KeyValuePair<string, DateTime> pair in idDict)
					{
						if (!string.IsNullOrEmpty(pair.Key))
						{
							sw.WriteLine(string.Format("LastUpdate; {0} ({1})", pair.Value, pair.Key));
						}
					}
					sw.WriteLine();
					
					foreach (QueueClass queue in queueList)
					{
						sw.WriteLine(queue.Data.GetTextLine());
						foreach (ExDataClass data in queue)
						{
							sw.WriteLine(data.GetTextLine());
							// This is counted inside the inner loop, so an empty queue never
							// raises maxCount. The caller gets the longest history, or -1 on any
							// error.
							if (queue.Count > maxCount) maxCount = queue.Count;
						}
						sw.WriteLine();
					}
				}
				return maxCount;
			}
			catch
			{
				return -1;
			}
		}

		public string SaveFile(string dir, DateTime saveDate)
		{
			try
			{
				string file = GetFileName(dir, Data.AuctionID, 1);
				// SaveDate is set before writing. On failure it becomes DateTime.MaxValue and the
				// error text is returned in place of an empty string.
				Data.SaveDate = saveDate;
				Encoding enc = Encoding.GetEncoding("Shift-JIS");
				using (StreamWriter sw = new StreamWriter(file, false, enc))
				{
					sw.WriteLine(Data.GetTextLine());
					foreach (ExDataClass data in this)
					{
						sw.WriteLine(data.GetTextLine());
					}
					sw.WriteLine();
				}
				return string.Empty;
			}
			catch (Exception ex)
			{
				Data.SaveDate = DateTime.MaxValue;
				return ex.Message;
			}
		}
		
		private string GetFileName(string dir, string file, int num)
		{
			return GetFileName(Path.Combine(dir, file), num);
		}
		
		private string GetFileName(string file, int num)
		{
            // Tries <AuctionID>(1).csz in dir, then (2) and so on; with (1) and (2) already
            // present, the result is (3).
            string path = string.Format("{0}({1}).csz", file, num);
            if (File.Exists(path))
            {
                return GetFileName(file, ++num);
            }
            else
            {
                return path;
            }
        }

        private static readonly string Separator = string.Concat(Environment.NewLine, Environment.NewLine);
		private static readonly string AutoText = "このファイルは、「ヤフオク!出品監視アプリ」で使用します。編集・削除しないで下さい。";
	}
}
