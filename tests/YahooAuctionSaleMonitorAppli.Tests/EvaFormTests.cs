using System.Diagnostics;
using System.IO;
using System.Text;
using EvaSearch;
using Xunit;

namespace YahooAuctionSaleMonitorAppli.Tests
{
	public class EvaFormTests
	{
		// Rating pages 1..4 of buyer_b as the stand-in's module (stubs/yahoo_ratings.py) makes them.
		static string[] Pages(string ratings)
		{
			var dir = new DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory);
			while (!File.Exists(Path.Combine(dir.FullName, "stubs", "yahoo_ratings.py"))) dir = dir.Parent;
			var psi = new ProcessStartInfo("python3", "-c \"import yahoo_ratings as y; R=" + ratings + "; print('\\f'.join(y.rating_page(R, 'buyer_b', p) for p in range(1, 5)))\"")
			{ WorkingDirectory = Path.Combine(dir.FullName, "stubs"), UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8 };
			psi.EnvironmentVariables["PYTHONIOENCODING"] = "utf-8";
			using (var p = Process.Start(psi)) return p.StandardOutput.ReadToEnd().Split('\f');
		}

		[Fact]
		public void SearchTalliesTheBiddersRatings()
		{
			// 55 raters as bidder (good), one rater 3 times and one once as seller (very good, bad): two pages of 50.
			var pages = Pages("[dict(user='buyer_b', rater='r%d' % i, kind='good', seller=False) for i in range(55)]"
				+ " + [dict(user='buyer_b', rater='dup', kind='very_good', seller=True)] * 3"
				+ " + [dict(user='buyer_b', rater='bad1', kind='bad', seller=True), dict(user='other', rater='x', kind='bad', seller=False)]");
			int read = 0;
			var stat = EvaForm.Tally(p => pages[(read = p) - 1], 100);
			Assert.Equal(3, read);
			// Each rater is counted once in the page tally; the summary ("./all") counts every rating.
			Assert.Equal(new[] { 0, 55, 56, 0, 1 }, new[] { stat.Eva1, stat.Eva2, stat.Good1, stat.Nor1, stat.Bad1 });
			Assert.Equal(new[] { 2, 55 }, new[] { new EvaStat(pages[0]).Eva1, new EvaStat(pages[0]).Eva2 });
		}
	}
}
