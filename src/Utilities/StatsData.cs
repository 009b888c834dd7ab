/*
 * Holds auction records kept as CSV rows in stats.csv beside the executable and builds a tree of
 * counts from them. StatsData passes its header list to CsvData to read and write rows, and it
 * derives prefix, number and day-based keys from its title and dates. StatsItem.GetStatsItem
 * splits the records by one key per tree level and stores per-node counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Utilities
{
	public class StatsData : CsvData, IComparable
	{
		public static string FileName { get { return System.IO.Path.Combine(Application.StartupPath, "stats.csv"); } }
		public static string HeaderNames { get { return "Title, URL, AuctionID, CategoryID, CategoryName, StartDate, EndDate, Bidder, Quantity" ; } }
		public static string SortNames { get { return "AuctionID"; } }

		/// <summary>
		/// Title is split by position: with PreLen 1 and NumLen 3, the title "A012 pen" gives
		/// Prefix "A", NumText "012" and Number 12, while a short or non-numeric title gives Number
		/// 0.
		/// </summary>
		public static int PreLen { get; set; } = 1;
		public static int NumLen { get; set; } = 3;

		public string Title { get; set; } = string.Empty;
		public string URL { get; set; } = string.Empty;
		public string AuctionID { get; set; } = string.Empty;
		public int CategoryID { get; set; } = 0;
		public string CategoryName { get; set; } = string.Empty;
		public DateTime StartDate { get; set; } = DateTime.MinValue;
		public DateTime EndDate { get; set; } = DateTime.MinValue;
		public string Bidder { get; set; } = string.Empty;
		public int Quantity { get; set; } = 1;
		public string Dummy { get; set; } = string.Empty;

		public int DraftIndex { get; set; }
		public string Prefix { get { return GetString(Title, 0, PreLen); } }
		public string NumText { get { return GetString(Title, PreLen, NumLen); } }
		public int Number { get { int num = 0; int.TryParse(NumText, out num); return num; } }
		public int ClosingDate { get { return (EndDate -StartDate).Days; } }
		public int Remain { get { return Math.Max(0, (EndDate - DateTime.Now).Days); } }
		/// <summary>
		/// Adding 12 hours rounds the duration to the nearest whole day: 2 days 23 hours becomes 3,
		/// and 2 days 11 hours stays 2.
		/// </summary>
		public int Span { get { return (EndDate.AddHours(12) - StartDate).Days; } }
		public int Hour { get { return EndDate.Hour; } }

		public StatsData() { }
		/// <summary>
		/// Sets the end span days from now at the given hour, then shifts it by whole days until
		/// Span equals span. For example, at 06:00 with span 3 and hour 22, the end first lands 3
		/// days ahead at 22:00, Span reads 4, and the end moves back one day.
		/// </summary>
		public void SetDateTime(int span, int hour)
		{
			DateTime dt;
			TimeSpan ts;
			StartDate = dt = DateTime.Now;
			dt = dt.AddDays(span);
			EndDate = dt.AddHours(hour - dt.Hour);
			ts = EndDate.AddHours(12) - StartDate;
			EndDate = EndDate.AddDays(span - ts.Days);
		}

		public StatsData(string line) : base(HeaderNames, line) { }
		public override string GetTextLine() { return GetTextLine(HeaderNames); }
		public int CompareTo(object obj)
		{
			var other = obj as StatsData;
			if (other == null) return -1;
			return CompareTo(SortNames, other);
		}
		public override bool Equals(object obj)
		{
			var other = obj as StatsData;
			return (other == null) ? false : CompareTo(other) == 0;
		}
		public override int GetHashCode() { return AuctionID.GetHashCode(); }
		public override string ToString() { return $"[{CategoryID}]{Title}({AuctionID})"; }

		public static string GetPrefix(string text) { return GetString(text, 0, PreLen); }
		/// <summary>
		/// Padding with spaces keeps Substring in range: GetString("AB", 1, 3) pads to "AB  " and
		/// returns "B  ".
		/// </summary>
		public static string GetString(string text, int start, int len) { return text.PadRight(start + len).Substring(start, len); }

		public bool IsWin { get { return !string.IsNullOrEmpty(Bidder); } }
		public bool IsOpen { get { return !IsWin || EndDate > DateTime.Now; } }

		public static List<StatsData> ReadFile()
		{
			try
			{
				var type = typeof(StatsData);
				var fileName = FileName;
				var header = -1;
				var lst = new List<StatsData>();
				foreach (var item in CsvData.ReadFile(type, fileName, header)) lst.Add(item as StatsData);
				return lst;
			}
			catch (System.IO.FileNotFoundException) { return new List<StatsData>(); }
		}
		public static bool WriteFile(List<StatsData> list)
		{
			try
			{
				var lst = new ArrayList(list);
				var fileName = FileName;
				var header = string.Empty;
				CsvData.WriteFile(lst, fileName, header);
				return true;
			}
			catch { return false; }
		}
	}
	public class StatsItem : IComparable
	{
		public int Index { get; set; }
		public string Name { get; set; } = string.Empty;
		public string Value { get; set; } = string.Empty;
		public int ExhNum { get; set; }
		public int BidNum { get; set; }
		public StatsItem Parent;
		public List<StatsItem> Children = new List<StatsItem>();

		/// <summary>
		/// A key's position in this list is its grouping index. Index 0 is the root, and 1 to 7
		/// match the switch cases in GetStatsItem, with 7 falling to the Title default.
		/// </summary>
		public static string Names = "Root, Prefix, Category, Remain, Span, Hour, Bidder, Title";

		public StatsItem(int index, StatsItem parent)
		{
			Index = index;
			Name = Names.Split(',')[index].Trim();
			if ((Parent = parent) != null) Parent.Children.Add(this);
		}
		public StatsItem(int index, StatsItem parent, IGrouping<string, StatsData> group) : this(index, parent)
		{
			Value = group.Key;
			ExhNum = group.Where(x => !x.IsWin).Count();
			// For example, two records without a bidder plus one won record of quantity 3 give
			// ExhNum 2 and BidNum 3, shown as (3/2).
			BidNum = group.Where(x => x.IsWin).Select(x => x.Quantity).Sum();
		}
		public int CompareTo(object obj)
		{
			var other = obj as StatsItem;
			if (other == null) return -1;
			int result = Name.CompareTo(other.Name);
			if (result != 0) return result;
			result = Value.CompareTo(other.Value);
			return result;
		}
		public override string ToString() { return $"[{Name}] {Value} ({BidNum:#,0}/{ExhNum:#,0})"; }

		/// <summary>
		/// Records that share the default empty Dummy form one root group, and the method returns
		/// after that group. Grouping starts at rank 1, so indexes[0] is never read, and an empty
		/// list returns null.
		/// </summary>
		public static StatsItem GetStatsItem(List<StatsData> list, List<int> indexes)
		{
			var groups = list.GroupBy(x => x.Dummy);
			int index = 0;
			foreach (var group in groups)
			{
				var rootItem = new StatsItem(index++, null, group);
				GetStatsItem(group, rootItem, indexes, index);
				return rootItem;
			}
			return null;
		}
		/// <summary>
		/// Splits the group by the key at indexes[rank] and recurses with the next rank until the
		/// list runs out. For example, indexes [0, 2, 5] put categories under the root and hours
		/// under each category. The constructors build the tree, so the null return carries
		/// nothing.
		/// </summary>
		public static StatsItem GetStatsItem(IGrouping<string, StatsData> group, StatsItem item, List<int> indexes, int rank)
		{
			if (rank < indexes.Count)
			{
				var index = indexes[rank++];
				IEnumerable<IGrouping<string, StatsData>> groups;
				switch (index)
				{
					case 6: groups = group.GroupBy(x => x.IsWin.ToString()); break;
					case 5: groups = group.GroupBy(x => $"{x.Hour:D2}"); break;
					case 4: groups = group.GroupBy(x => $"{x.Span:D2}"); break;
					case 3: groups = group.GroupBy(x => $"{x.Remain:D2}"); break;
					case 2: groups = group.GroupBy(x => x.CategoryName); break;
					case 1: groups = group.GroupBy(x => x.Prefix); break;
					default: groups = group.GroupBy(x => x.Title); break;
				}
				foreach (var g in groups)
				{
					var sub = new StatsItem(index, item, g);
					GetStatsItem(g, sub, indexes, rank);
				}
			}
			return null;
		}
	}
}
