/*
 * Checks that DataClass and QueueClass keep an auction snapshot through a history file, and how a
 * snapshot compares with an earlier one. It covers the grid row, the balloon text and the sound
 * priority, the last two driven by the shared Settings.Default. Every snapshot comes from Item,
 * which varies only the bid, access and watch counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Xunit;
using YahooAuctionSaleMonitorAppli;
using YahooAuctionSaleMonitorAppli.Properties;

namespace YahooAuctionSaleMonitorAppli.Tests
{
	public class DataClassTests
	{
		static DataClass Item(ushort bids, ushort access, ushort watch)
		{
			// The title holds a comma, a tab and double quotes, which the save and load round trip
			// must keep unchanged.
			return new DataClass { AuctionID = "x100000001", Title = "本, 雑誌\tまとめ \"A\"", Bidder = "buyer_a", RemainTime = "2 日",
				NowPrice = 1200, Bids = bids, Access = access, Watchlist = watch, StartDate = new DateTime(2024, 12, 25, 21, 5, 0) };
		}

		[Fact]
		public void HistorySavedAndLoadedKeepsItsValues()
		{
			DataClass data = Item(3, 135, 4);
			data.SaveDate = DateTime.MaxValue;
			QueueClass queue = new QueueClass(data);
			queue.Enqueue(new DateTime(2024, 12, 26, 10, 0, 0), data);
			string file = Path.GetTempFileName();
			try
			{
				var ids = new Dictionary<string, DateTime> { { "seller", new DateTime(2024, 12, 26, 9, 0, 0) } };
				Assert.Equal(1, QueueClass.SaveQueueList(file, new ArrayList { queue }, ids));
				// As read here, element 0 holds the saved queues and element 1 the DataClass
				// snapshots.
				object[] loaded = QueueClass.GetQueueList(file);
				DataClass back = (DataClass)((ArrayList)loaded[1])[0];
				Assert.Equal(data.GetTextLine(), back.GetTextLine());
				Assert.Equal(data.Title, back.Title);
				Assert.Equal(DateTime.MaxValue, back.SaveDate);
				Assert.False(back.IsReExhibition(data));
				Assert.Equal(1200, ((ExDataClass)((QueueClass)((ArrayList)loaded[0])[0]).Peek()).NowPrice);
			}
			finally { File.Delete(file); }
		}

		[Fact]
		public void RowShowsChangesAgainstPreviousSnapshot()
		{
			DataClass data = Item(3, 135, 4);
			object[] row = data.GetObjectArray(Item(1, 120, 6));
			Assert.Equal(17, row.Length);
			// Traced against the earlier snapshot: access 135 against 120 gives 15, and watch 4
			// against 6 gives -2.
			Assert.Equal(new object[] { "x100000001", data.Title, 1200, (ushort)3, "buyer_a", (ushort)135, 15, (ushort)4, -2, (ushort)0, 0 },
				new ArrayList(row).GetRange(1, 11).ToArray());
			Assert.Same(data, row[16]);
			// With no earlier snapshot, the access change at index 7 is 0.
			Assert.Equal(0, data.GetObjectArray(null)[7]);
			// Equality holds even though the three counts differ.
			Assert.True(Item(0, 0, 0).Equals(data));
		}

		[Fact]
		public void ChangeGivesBalloonTextAndSoundPriority()
		{
			Settings s = Settings.Default;
			// Settings.Default is process-wide, so the old values are kept here and put back in
			// finally.
			object[] old = { s.Bid, s.Access, s.WatchDec, s.BalloonExt, s.si_bids, s.si_access, s.si_watch_dec };
			try
			{
				s.Bid = s.Access = s.WatchDec = s.BalloonExt = true;
				s.si_bids = 3; s.si_access = 0; s.si_watch_dec = 2;
				DataClass data = Item(3, 135, 4);
				string text = data.GetBalloonText(Item(1, 120, 6));
				Assert.StartsWith("入札 3件 (+2) ", text);
				// Line endings are normalised so the check holds with either newline form.
				Assert.EndsWith(" buyer_a\n ・アクセス 135件 (+15)\n ・ウォッチ 4件 (-2)", text.Replace(Environment.NewLine, "\n"));
				Assert.Equal(2, data.GetSoundPriority(Item(1, 120, 6), int.MaxValue));
				// With no change at all, the fallback passed in comes back.
				Assert.Equal(int.MaxValue, data.GetSoundPriority(Item(3, 135, 4), int.MaxValue));
				Assert.Equal(1, DataClass.GetSoundPriority(1, 2));
				Assert.Equal(string.Empty, data.GetBalloonText(null));
			}
			finally
			{
				s.Bid = (bool)old[0]; s.Access = (bool)old[1]; s.WatchDec = (bool)old[2]; s.BalloonExt = (bool)old[3];
				s.si_bids = (int)old[4]; s.si_access = (int)old[5]; s.si_watch_dec = (int)old[6];
			}
		}
	}
}
