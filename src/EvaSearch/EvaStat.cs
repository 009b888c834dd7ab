/*
 * Tallies evaluation counts into a side × window × category table and renders them into HTML
 * templates. One constructor scrapes counts and percentages from page HTML at fixed match
 * positions. The other tallies a list of EvaData entries and skips repeated IDs. The computed
 * properties read the table: scores and rates come from window 2, and the Good, Nor and Bad
 * figures from windows 0 and 1. GetHtml1 fills the eva1 template from those properties, while
 * GetHtml2 and GetHtml3 each fill their template from one argument.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Utilities;
using YahooAuctionSaleMonitorAppli.Properties;

namespace EvaSearch
{
    public class EvaStat
    {
        /// <summary>
        /// Indexes are [side, window, category]. Side is 0 or 1. Windows 0 and 1 hold the first 100
        /// and 1000 counted entries, window 2 all counted entries, and window 3 every entry
        /// including repeated IDs. Categories run from 0 to 4.
        /// </summary>
        public int[, ,] Count = new int[2, 4, 5];

        public int Eva { get { return Eva1 + Eva2; } }

        /// <summary>
        /// Categories 0 and 1 add and categories 3 and 4 subtract, all from window 2. For example,
        /// side 0 counts of 5,3,2,1,1 give 5+3-1-1 = 6.
        /// </summary>
        public int Eva1 { get { return Count[0, 2, 0] + Count[0, 2, 1] - Count[0, 2, 3] - Count[0, 2, 4]; } }

        public int Eva2 { get { return Count[1, 2, 0] + Count[1, 2, 1] - Count[1, 2, 3] - Count[1, 2, 4]; } }


        /// <summary>
        /// Category 2 is left out here as in Eva1 and Eva2, so it affects neither score nor rate.
        /// </summary>
        int Denominator1 { get { return Count[0, 2, 0] + Count[0, 2, 1] + Count[0, 2, 3] + Count[0, 2, 4]; } }

        int Denominator2 { get { return Count[1, 2, 0] + Count[1, 2, 1] + Count[1, 2, 3] + Count[1, 2, 4]; } }

        /// <summary>
        /// -1 means no parsed percentage. The page constructor always overwrites all three values,
        /// while the list constructor leaves them at -1, so the Rate properties then compute from
        /// Count.
        /// </summary>
        double[] rate = { -1, -1, -1 };

        public double Rate
        {
            get { return (rate[0] != -1) ? rate[0] : ((Denominator1 + Denominator2) == 0) ? 0 : (Count[0, 2, 0] + Count[0, 2, 1] + Count[1, 2, 0] + Count[1, 2, 1]) * 100.0 / (Denominator1 + Denominator2); }
        }
        public double Rate1
        {
            // With side 0 counts of 5,3,2,1,1 the denominator is 10 and the rate is (5+3)*100/10 =
            // 80.0. A zero denominator gives 0 instead of a division.
            get { return (rate[1] != -1) ? rate[1] : (Denominator1 == 0) ? 0 : (Count[0, 2, 0] + Count[0, 2, 1]) * 100.0 / Denominator1; }
        }
        public double Rate2
        {
            get { return (rate[2] != -1) ? rate[2] : (Denominator2 == 0) ? 0 : (Count[1, 2, 0] + Count[1, 2, 1]) * 100.0 / Denominator2; }
        }

        /// <summary>
        /// Good, Nor and Bad sum both sides. The suffix 1 reads window 0 and the suffix 2 reads
        /// window 1.
        /// </summary>
        public int Good1 { get { return Count[0, 0, 0] + Count[0, 0, 1] + Count[1, 0, 0] + Count[1, 0, 1]; } }

        public int Good2 { get { return Count[0, 1, 0] + Count[0, 1, 1] + Count[1, 1, 0] + Count[1, 1, 1]; } }

        public int Nor1 { get { return Count[0, 0, 2] + Count[1, 0, 2]; } }

        public int Nor2 { get { return Count[0, 1, 2] + Count[1, 1, 2]; } }

        public int Bad1 { get { return Count[0, 0, 3] + Count[0, 0, 4] + Count[1, 0, 3] + Count[1, 0, 4]; } }

        public int Bad2 { get { return Count[0, 1, 3] + Count[0, 1, 4] + Count[1, 1, 3] + Count[1, 1, 4]; } }

        public EvaStat(string html)
        {
            // The page is split into three groups: summary, recent breakdown and overall
            // breakdown. If there is no match every group is empty, and the indexing below
            // throws to the caller.
            var m = Regex.Match(html, "<!--\nTITLE\n-->((?:.|\n)+?)<b><small>直近の評価の内訳</small></b>((?:.|\n)+?)<b>総合評価の内訳</b>((?:.|\n)+?)<!--\nTITLE\n-->");

            // Matches 1 and 2 are the two side totals, stored in category 0 of window 2. Matches 3
            // to 5 are the overall, side 0 and side 1 percentages, in the order that Rate, Rate1
            // and Rate2 read them. Match 0 is not read.
            var m2 = Regex.Matches(m.Groups[1].Value, @"[<td align=""center"">|<font size=""5"">](\n)?([0-9.,\-]+)\s?%?(\n\s+)?(</font>)?</td>");
            // The match positions are fixed. Any change in page layout shifts them, and the
            // constructor throws at the first failure.
            Count[0, 2, 0] = Convert.ToInt32(m2[1].Groups[2].Value.Replace(",", ""));
            Count[1, 2, 0] = Convert.ToInt32(m2[2].Groups[2].Value.Replace(",", ""));

            // TryParse stores 0 when a value does not parse, so rate never stays -1 here, and
            // GetHtml1 always takes its first branch for a page-built instance.
            double.TryParse(m2[3].Groups[2].Value.Replace(",", ""), out rate[0]);
            double.TryParse(m2[4].Groups[2].Value.Replace(",", ""), out rate[1]);
            double.TryParse(m2[5].Groups[2].Value.Replace(",", ""), out rate[2]);

            // 直近の評価の内訳
            var m3 = Regex.Matches(m.Groups[2].Value, @"[<small>|<font color=""#FF0000"">]([0-9.,]+)(</font>)?</small>");
            // Only side 0 is filled. Matches 3/4, 8/9 and 13/14 go to windows 0 and 1 of
            // categories 0, 2 and 4, and categories 1 and 3 stay zero.
            Count[0, 0, 0] = Convert.ToInt32(m3[3].Groups[1].Value.Replace(",", ""));
            Count[0, 1, 0] = Convert.ToInt32(m3[4].Groups[1].Value.Replace(",", ""));
            Count[0, 0, 2] = Convert.ToInt32(m3[8].Groups[1].Value.Replace(",", ""));
            Count[0, 1, 2] = Convert.ToInt32(m3[9].Groups[1].Value.Replace(",", ""));
            Count[0, 0, 4] = Convert.ToInt32(m3[13].Groups[1].Value.Replace(",", ""));
            Count[0, 1, 4] = Convert.ToInt32(m3[14].Groups[1].Value.Replace(",", ""));

            // 出品者情報
            var m4 = Regex.Matches(m.Groups[3].Value, @"[：|（]([0-9.,]+)[人|件]");
            // Matches 1, 3 and 5 fill window 3 of categories 0, 2 and 4 for side 0. None of the
            // properties read window 3.
            Count[0, 3, 0] = Convert.ToInt32(m4[1].Groups[1].Value.Replace(",", ""));
            Count[0, 3, 2] = Convert.ToInt32(m4[3].Groups[1].Value.Replace(",", ""));
            Count[0, 3, 4] = Convert.ToInt32(m4[5].Groups[1].Value.Replace(",", ""));
        }

        /// <summary>
        /// Maps an entry's Flag to a category: 0–1→3, 2–3→2, 4–5→1, 8–9→4, 12–13→0.
        /// </summary>
        static int[] indexes = { 3, 3, 2, 2, 1, 1, -1, -1, 4, 4, -1, -1, 0, 0 };

        public EvaStat(ArrayList list)
        {
            // An exception ends the loop and keeps the counts tallied so far. Causes include a
            // Flag outside 0–13, a Flag that maps to -1 (not a valid Count index), or a null ID.
            try
            {
                var ids = new ArrayList();
                int counted = 0;
                foreach (EvaData eva in list)
                {
                    // Odd flags go to side 0 and even flags to side 1.
                    var side = ((eva.Flag & 1) == 1) ? 0 : 1;
                    var category = indexes[eva.Flag];

                    // 重複チェック
                    var flag = false;
                    // Each entry is compared against every ID seen so far, case-insensitively in
                    // the current culture.
                    foreach (string str in ids)
                    {
                        flag |= string.Equals(str, eva.ID, StringComparison.CurrentCultureIgnoreCase);
                    }

                    // 重複なしの場合にカウント
                    if (!flag || eva.ID.Equals("auction_master"))
                    {
                        // counted goes up only for the entries that were tallied, so windows 0 and 1 hold
                        // the first 100 and 1000 unique entries.
                        if (counted < 100) ++Count[side, 0, category];
                        if (counted < 1000) ++Count[side, 1, category];
                        ++Count[side, 2, category];
                        // auction_master passes the check through an exact, case-sensitive match,
                        // so every one of its entries is counted and its ID is added again.
                        ids.Add(eva.ID);
                        ++counted;
                    }

                    // 出品者情報
                    ++Count[side, 3, category];
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// page appears only in link text. The rate[0] test tells a page-built instance, which
        /// marks (すべて) as current and links to ./page, from a list-built one, which shows the page
        /// limit and links to ./all.
        /// </summary>
        public string GetHtml1(int page)
        {
            var html = Resources.eva1;

            try
            {
                if (rate[0] != -1)
                {
                    html = html.Replace("[[page1]]", "(すべて)");
                    html = html.Replace("[[page2]]", string.Format("<a href=\"./page\">({0:#,0} ページまで)</a>", page));
                }
                else
                {
                    html = html.Replace("[[page1]]", string.Format("({0:#,0} ページまで)", page));
                    html = html.Replace("[[page2]]", "<a href=\"./all\">(すべて)</a>");
                }
                // Counts use #,0 grouping, so 12345 becomes 12,345 in a culture with comma
                // grouping. Rates show one decimal place.
                html = html.Replace("[[eva]]", Eva.ToString("#,0"));
                html = html.Replace("[[eva1]]", Eva1.ToString("#,0"));
                html = html.Replace("[[eva2]]", Eva2.ToString("#,0"));
                html = html.Replace("[[rate]]", Rate.ToString("0.0"));
                html = html.Replace("[[rate1]]", Rate1.ToString("0.0"));
                html = html.Replace("[[rate2]]", Rate2.ToString("0.0"));
                html = html.Replace("[[good1]]", Good1.ToString("#,0"));
                html = html.Replace("[[good2]]", Good2.ToString("#,0"));
                html = html.Replace("[[nor1]]", Nor1.ToString("#,0"));
                html = html.Replace("[[nor2]]", Nor2.ToString("#,0"));
                html = html.Replace("[[bad1]]", Bad1.ToString("#,0"));
                html = html.Replace("[[bad2]]", Bad2.ToString("#,0"));
            }
            catch
            {
            }

            // If a replacement throws, the template comes back with the remaining placeholders
            // unfilled.
            return html;
        }

        public static string GetHtml2(int page)
        {
            // page is formatted with #,0 grouping inside a link to ./page.
            return Resources.eva2.Replace("[[page]]", string.Format("<a href=\"./page\">({0:#,0} ページまで)</a>", page));
        }

        public static string GetHtml3(string msg)
        {
            return Resources.eva3.Replace("[[msg]]", msg);
        }
    }
}
