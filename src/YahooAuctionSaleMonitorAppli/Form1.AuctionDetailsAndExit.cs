/*
 * Downloads auction pages through exWebClient and scrapes them with regular expressions into row
 * arrays and DataClass objects; it also controls how the main form exits, hides to the tray and
 * saves its state. GetClosedList reads one page of closed listings with hasWinner=0.
 * GetAuctionDetails downloads one item page, retries while a decJS block is present, then hands
 * the HTML to GetAuctionDetails1 or GetAuctionDetails2 depending on whether the ProductTitle
 * heading exists. Failures are appended to error_text and reported by dialog or balloon tip, and a
 * Yes answer sets suspendFlag, which the retry loop also checks. The exit menu sets exitFlag to -1
 * so that Form1_FormClosing lets the close go ahead instead of hiding the window, and
 * Form1_FormClosed then stores users and settings.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;

using EvaSearch;
using Utilities;
using YahooAuctionSaleMonitorAppli.Properties;

namespace YahooAuctionSaleMonitorAppli
{
   public partial class Form1 : Form
   {
      /// <summary>
      /// Returns one page of closed listings as string[6] rows: auction ID, three null slots, the
      /// formatted end time and the item link. When error is true, a failure opens a Yes/No dialog;
      /// otherwise it shows a balloon tip. In both cases the rows gathered before the failure are
      /// still returned.
      /// </summary>
      private ArrayList GetClosedList( int num, bool error )
      {
         ArrayList list = new ArrayList(  );

         try
         {
            // num is passed as the apg page index, and picsnum=50 asks for up to 50 rows per page.
            string url = "https://auctions.yahoo.co.jp/closeduser/jp/show/mystatus?select=closed&hasWinner=0&picsnum=50&apg=" + num;
            string html = exWebClient.DownloadText( url );

            // The login-refresh marker means the page content was not delivered, so the work goes
            // to GetRefreshList together with this method and the same arguments.
            if( Regex.Match( html, @"<!-- Refresh login page every 15 minutes -->" ).Success )
               return GetRefreshList( MethodBase.GetCurrentMethod(), num, error );

            // Rows are only searched inside the SORT DATA HEAD AND LISTING comment pair, so table
            // rows elsewhere on the page are ignored.
            var info = Regex.Match( html, @"<!--\nSORT DATA HEAD AND LISTING\n-->(?:.|\n)+?<!--\n/SORT DATA HEAD AND LISTING\n-->" ).Value;
            var matches = Regex.Matches( info, "<tr class=\".*?\".+?>(?:.|\n)+?</tr>" );
            foreach ( Match match in matches )
            {
               // Each row is expected to hold at least five cells: 1 is the auction ID, 2 holds the
               // link, 4 the end time; fewer cells throw and land in the catch below.
               var cells = Regex.Matches(match.Value, "<td align=.*?>((?:.|\n)+?)</td>");
               var auctionID = cells[1].Groups[1].Value;
               var text = cells[4].Groups[1].Value;
               var link = Regex.Match(cells[2].Groups[1].Value, "href=\"((?:.|\n)+?)\"").Groups[1].Value;

               DateTime date;
               // An unparsable end time leaves date at DateTime.MinValue; the check below keeps
               // that value from being shifted back a year.
               DateTime.TryParse( text, out date );
               // The listed time has no year, so parsing assumes the current year. A row from late
               // in the previous year, read in early January, would land months in the future; any
               // date more than a day ahead is therefore moved back one year.
               if( date > NtpDateTime.Now.AddDays( 1 ) && date != DateTime.MinValue )
                  date = date.AddYears( -1 );

               text = date.ToString( "G" );

               // With cleanFlag set, rows that ended before notifyTime's minute end the scan, so the
               // page must list the newest closings first for this early break to hold.
               if( cleanFlag && notifyTime >= date.AddMinutes( 1 ) ) break;

               // Slots 1 to 3 are left null so the row has the same shape as other list rows. Only
               // the ID, time and link are known from this page.
               var item = new string[] { auctionID, null, null, null, text, link };
               list.Add( item );
            }
         }
         catch ( Exception ex )
         {
            if( error )
            {
               var dlg = MessageBox.Show( this, ex.Message + "\n\nデータ更新処理を中止しますか？　　　　　　　　", "ヤフオク!出品監視アプリ", MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2 );
               if( dlg == DialogResult.Yes ) suspendFlag = true;
            }
            else ShowBalloonTip( ex.Message + "(" + NtpDateTime.Now.ToString( "HH:mm" ) + ")", true );

            // Error details accumulate in error_text rather than replacing it, so earlier failures
            // stay in the log.
            error_text += "-------GetClosedList-------" + Environment.NewLine;
            error_text += ErrorText( ex );
         }

         return list;
      }

      /// <summary>
      /// The bool is converted to the error mode of the three-argument overload: true becomes 1
      /// (dialog) and false becomes 0 (balloon tip). The retry count comes from this.retry.
      /// </summary>
      private DataClass GetAuctionDetails( string url, bool error )
      {
         return GetAuctionDetails( url, this.retry, Convert.ToInt32( error ) );
      }

      /// <summary>
      /// An int error mode is passed through unchanged, so callers can give a value other than 0 or
      /// 1 to have the exception rethrown.
      /// </summary>
      private DataClass GetAuctionDetails( string url, int error )
      {
         return GetAuctionDetails( url, this.retry, error );
      }

      /// <summary>
      /// num is the number of retries left, and error picks how a failure is reported. Any
      /// exception from either parser, such as a Convert call on an empty string in
      /// GetAuctionDetails1, is also caught here. The returned DataClass always carries the URL,
      /// even when parsing failed.
      /// </summary>
      private DataClass GetAuctionDetails( string url, int num, int error )
      {
         DataClass data = new DataClass();
         data.URL = url;

         try
         {
            string html = exWebClient.DownloadText( url );

            // A div with class decJS is treated as a page that is not ready yet.
            Match match1 = Regex.Match( html, string.Format("<div.*?class=\"{0}\".*?>((?:.|\n)+?)</div>", "decJS" ) );
            if( match1.Success )
            {
               // Retries stop early if the user chose to stop updating or if backgroundWorker2 was
               // cancelled. With retry set to 3, the page is fetched up to four times, 750 ms
               // apart, before the div text is thrown as the error message.
               if( num > 0 && !suspendFlag && !backgroundWorker2.CancellationPending )
               {
                  ExWebClient.Sleep( 750 );
                  return GetAuctionDetails( url, --num, error );
               }
               else throw new Exception( match1.Groups[1].Value );
            }

            // Pages with the ProductTitle__text heading use the newer layout; all other pages go
            // to the older parser.
            Match match2 = Regex.Match( html, "<h1 class=\"ProductTitle__text\">(.*?)\n" );
            if( !match2.Success )
            {
               return GetAuctionDetails1( html, data );
            }
            else
            {
               return GetAuctionDetails2( html, data );
            }
         }
         catch ( Exception ex )
         {
            // timer5 is stopped on any failure, whatever the error mode.
            this.timer5.Enabled = false;

            error_text += "-------GetAuctionDetails-------" + Environment.NewLine;
            error_text += ErrorText( ex );

            // Mode 1 asks whether to stop the update, mode 0 only shows a balloon tip, and any
            // other value passes the exception to the caller.
            if( error == 1 )
            {
               DialogResult dlg = MessageBox.Show( this, ex.Message + "\n\nデータ更新処理を中止しますか？　　　　　　　　", "ヤフオク!出品監視アプリ", MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2 );
               if( dlg == DialogResult.Yes ) suspendFlag = true;
            }
            else if( error == 0 ) ShowBalloonTip( ex.Message + "(" + NtpDateTime.Now.ToString( "HH:mm" ) + ")", true );
            else throw ex;
         }

         return data;
      }

      /// <summary>
      /// Parses the older item page layout. Several values are read with Convert, so a missing
      /// quantity, start price, bid count or statistics cell throws and is handled by the caller's
      /// catch.
      /// </summary>
      private DataClass GetAuctionDetails1( string html, DataClass data )
      {
         Match match1 = Regex.Match( html, "<h1 property=\"auction:Title\">(.*?)</h1>" );
         data.Title = HttpUtility.HtmlDecode( match1.Groups[1].Value );

         // Most fields are searched only inside the ITEMSUMMARY comment block, so matching text
         // elsewhere on the page cannot be picked up.
         Match match4 = Regex.Match( html, @"<!--\nITEMSUMMARY\n-->((?:.|\n)+?)<!--\n/ITEMSUMMARY\n-->");
         Match match12 = Regex.Match( match4.Groups[1].Value, "<p property=\"auction:Price\" class=\"decTxtAucPrice.*?\">\n*(.*?)</p>" );
         Match match13 = Regex.Match( match4.Groups[1].Value, "<p property=\"auction:BidOrBuyPrice\" class=\"decTxtBuyPrice.*?\">\n*(.*?)</p>" );
         Match match15 = Regex.Match( match4.Groups[1].Value, "<th >残り時間</th>\n<td>：&nbsp;</td>\n<td><b>(<font color=\"#ff0000\">)?(.*?)<" );
         Match match16 = Regex.Match( match4.Groups[1].Value, "<b property=\"auction:Bids\">(.*?)</b>" );
         // Spaces and the yen sign are trimmed and commas removed, so "1,500 円" becomes 1500. The
         // current and buy-now prices are only set when present.
         if( match12.Success ) data.NowPrice = Convert.ToInt32( match12.Groups[1].Value.Trim( new[] { ' ', '円' } ).Replace( ",", "" ) );
         if( match13.Success ) data.BidPrice = Convert.ToInt32( match13.Groups[1].Value.Trim( new[] { ' ', '円' } ).Replace( ",", "" ) );
         data.RemainTime = match15.Groups[2].Value;
         data.Bids = Convert.ToUInt16( match16.Groups[1].Value.Trim().Replace( ",", "" ) );

         Match match20 = Regex.Match( match4.Groups[1].Value, "<td property=\"auction:Quantity\".*?>(.*?)</td>" );
         Match match21 = Regex.Match( match4.Groups[1].Value, "<td property=\"auction:StartPrice\">(.*?)</td>" );
         Match match17 = Regex.Match( match4.Groups[1].Value, @"<th >最高額入札者</th>\n<td>：&nbsp;</td>\n<td>((?:.|\n)+?)</td>" );
         Match match18 = Regex.Match( match4.Groups[1].Value, @"<th >落札者</th>\n<td>：&nbsp;</td>\n<td>((?:.|\n)+?)</td>" );
         Match match22 = Regex.Match( match4.Groups[1].Value, "<td property=\"auction:StartTime\">((?:.|\n)+?)</td>" );
         Match match23 = Regex.Match( match4.Groups[1].Value, "<td property=\"auction:EndTime\">((?:.|\n)+?)<br>" );
         Match match28 = Regex.Match( match4.Groups[1].Value, "<td property=\"auction:AuctionID\">(.*?)</td>" );
         data.ItemNumber = Convert.ToUInt16( match20.Groups[1].Value.Trim().Replace( ",", "" ) );
         data.StartPrice = Convert.ToInt32( match21.Groups[1].Value.Trim( new[] { ' ', '円' } ).Replace( ",", "" ) );
         if( match17.Success )
         {
            data.Bidder = DataClass.GetBidderText( match17.Groups[1].Value );
            Match match = Regex.Match( match17.Groups[1].Value, "<a href=\"(.*?)\".*?>" );
            data.BidderURL = match.Groups[1].Value;
         }
         // The winner field is applied after the highest-bidder field, so on an ended auction the
         // winner overrides the top bidder.
         if( match18.Success )
         {
            data.Bidder = DataClass.GetBidderText( match18.Groups[1].Value );
            Match match = Regex.Match( match18.Groups[1].Value, "<a href=\"(.*?)\".*?>" );
            data.BidderURL = match.Groups[1].Value;
         }
         // The date cell reads as date, parenthesised weekday, line break, time. This rewrite
         // drops the weekday and joins date and time with a space so that TryParseEx can read it.
         var startDate = Regex.Replace(match22.Groups[1].Value, @"(?<date>.+?)\(.+?\)\n(?<time>.+?)", "${date} ${time}");
         var endDate = Regex.Replace(match23.Groups[1].Value, @"(?<date>.+?)\(.+?\)\n(?<time>.+?)", "${date} ${time}");
         NtpDateTime.TryParseEx( startDate, out data.StartDate );
         NtpDateTime.TryParseEx( endDate, out data.EndDate );
         data.AuctionID = match28.Groups[1].Value;

         // Bidder rows are found in either the LISTTABLE or the SELLERINFORMATION block. Each
         // captures partner name, optional rating URL, quantity and price.
         var bidderinfo = Regex.Match(html, "<!--\n(LISTTABLE|SELLERINFORMATION)\n-->(?<info>(?:.|\n)+?)<!--\n/(LISTTABLE|SELLERINFORMATION)\n-->");
         var matches = Regex.Matches(bidderinfo.Groups["info"].Value, "<td class=\"decBg01 decBg05\">(?<partner>(?:.|\n)+?)（(?:.|\n)+?(href=\"(?<url>.*?)\"(?:.|\n)+?)?<td class=\"decBg01 decBg05\">(?<num>[\\d]+)</td>(?:.|\n)+?<td class=\"decBg01 decBg05\">(?<price>[\\d,]+) 円</td>(?:.|\n)+?</div>.*?[\n\\s]*</td>[\n\\s]*</tr>");
         data.Bidders.Clear();
         foreach (Match match in matches)
         {
            var value = new[]
            {
               match.Groups["partner"].Value, 
               match.Groups["url"].Value, 
               match.Groups["num"].Value, 
               match.Groups["price"].Value
            };

            data.Bidders.Add(value);

            // When the remaining-time cell reads 終了, each bidder's quantity is subtracted from
            // ItemNumber. For example, 5 items won by rows of 2 and 1 leave 3 in ItemNumber; this
            // shows how many are still unsold.
            var close = "<th.*?>残り時間</th>[\\n\\s]*<td.*?>：&nbsp;</td>[\\n\\s]*<td.*?><b.*?>終了</b>";
            if (Regex.Match(html, close).Success)
            {
               int num = 0;
               int.TryParse(value[2], out num);
               data.ItemNumber -= (ushort)num;
            }
         }

         var note = "<li class=\"ProductNote__item\"><span.*?>※</span>この商品は<a.*?>取引ナビ（メッセージ版）</a>でのお取引になります。</li>";
         data.BetaFlag = !Regex.Match(html, note).Success;

         // Style 0 means no buy-now price, 1 means a buy-now price plus a current price, and 2
         // means buy-now only, in which case NowPrice is copied from BidPrice. The negotiation
         // check below may still raise it to 3.
         data.Style = 0;
         if (data.BidPrice != 0)
         {
            data.Style = 1;
            if (data.NowPrice == 0)
            {
               data.NowPrice = data.BidPrice;
               data.Style = 2;
            }
         }

         // Question counts, negotiation counts and the access and watch numbers come from the
         // STATISTICS comment block.
         var stat = Regex.Match(html, @"<!--\nSTATISTICS\n-->((?:.|\n)+?)<!--\n/STATISTICS\n-->");
         var match72 = Regex.Match( stat.Groups[1].Value, "<a href=.*?>値下げ交渉</a>" );
         var match73 = Regex.Match(stat.Groups[1].Value, "未対応の交渉が<a href=.*?>(.*?)件</a>あります。");
         var match74 = Regex.Match(stat.Groups[1].Value, "未回答の質問が<a href=.*?>(.*?)件</a>あります。");
         if( match72.Success ) data.Style = 3;
         if( match73.Success ) data.Negotiation = Convert.ToUInt16( match73.Groups[1].Value.Replace( ",", "" ) );
         if( match74.Success ) data.Question = Convert.ToUInt16( match74.Groups[1].Value.Replace( ",", "" ) );

         MatchCollection match75 = Regex.Matches( stat.Groups[1].Value, "<td>(.*?)</td>" );
         // The first two plain td cells of that block are taken as access count and watch count,
         // trimmed of the full-width colon and spaces. Fewer than two cells throws.
         data.Access = Convert.ToUInt16( match75[0].Groups[1].Value.Trim( new[] { '：', ' ' } ) );
         data.Watchlist = Convert.ToUInt16( match75[1].Groups[1].Value.Trim( new[] { '：', ' ' } ) );

         Match match76 = Regex.Match( html, "<img src=\"(.*?)\".*?id=\"imgsrc1\".*?>" );
         Match match77 = Regex.Match( html, "<img src=\"(.*?)\".*?id=\"img1\".*?>" );
         if( match76.Success ) data.ImageURL = match76.Groups[1].Value;
         // When both image ids are present, img1 wins because it is assigned last.
         if( match77.Success ) data.ImageURL = match77.Groups[1].Value;

         var path = Regex.Match(html, @"<!--\nTopicPath\n-->((?:.|\n)+?)<!--\n/TopicPath\n-->");
         // Breadcrumb link texts are joined with " > ", so links A, B and C give "A > B > C". With
         // no links, Category keeps its previous value.
         MatchCollection match80 = Regex.Matches( path.Groups[1].Value, @"<a.+?\s>[\n|\s|<b>]*(.*?)</[ab]>" );
         string[] categories = new string[match80.Count];
         for( int i = 0; i < match80.Count; i++ )
            categories[i] = match80[i].Groups[1].Value;

         if( categories.Length != 0 )
            data.Category = string.Join( " > ", categories );

         return data;
      }

      /// <summary>
      /// Parses the newer item page layout. Most fields use TryParse, so a missing field leaves its
      /// default value instead of throwing.
      /// </summary>
      private DataClass GetAuctionDetails2( string html, DataClass data )
      {
         var title = Regex.Match(html, @"<h1 class=""ProductTitle__text"">(.*?)(<.+?>)?\n").Groups[1].Value;
         data.Title = HttpUtility.HtmlDecode(title);

         // The detail fields are searched between the DETAIL comment and the ProductDetail closing
         // comment.
         var info = Regex.Match(html, @"<!--\nDETAIL\n-->((?:.|\n)+?)<!-- /.ProductDetail -->");

         var item = Regex.Match(info.Value, @"<dt class=""ProductDetail__title"">個数</dt>\n.*?</span>(.*?)</dd>");
         var stardt = Regex.Match(info.Value, @"<dt class=""ProductDetail__title"">開始日時</dt>\n.*?</span>(.*?)</dd>");
         var enddt = Regex.Match(info.Value, @"<dt class=""ProductDetail__title"">終了日時</dt>\n.*?</span>(.*?)</dd>");
         // The label matches either the highest bidder or the winner; group 2 holds the name
         // passed to SetBidderText.
         var buyer = Regex.Match(info.Value, @"<dt class=""ProductDetail__title"">(最高額入札者|落札者)</dt>\n.*?</span>(.*?)</dd>");
         var start = Regex.Match(info.Value, @"<dt class=""ProductDetail__title"">開始価格</dt>\n.*?</span>(.*?)</dd>");
         var auctnm = Regex.Match(info.Value, @"<dt class=""ProductDetail__title"">オークションID</dt>\n.*?</span>(.*?)</dd>");

         ushort.TryParse(Regex.Replace(item.Groups[1].Value, @"\s|,", ""), out data.ItemNumber);
         // Dotted dates with a full-width weekday in parentheses are rewritten as year/month/day
         // followed by the time before parsing.
         DateTime.TryParse(Regex.Replace(stardt.Groups[1].Value, @"(?<year>[\d]+)\.(?<month>[\d]+)\.(?<day>[\d]+)（.*?）(?<time>[\d:]+)", "${year}/${month}/${day} ${time}"), out data.StartDate);
         DateTime.TryParse(Regex.Replace(enddt.Groups[1].Value, @"(?<year>[\d]+)\.(?<month>[\d]+)\.(?<day>[\d]+)（.*?）(?<time>[\d:]+)", "${year}/${month}/${day} ${time}"), out data.EndDate);
         data.SetBidderText(buyer.Groups[2].Value);

         var bidderinfo = Regex.Match(html, @"<div class=""Partner.*?"">(?<info>(?:.|\n)+?)<!-- /serviceInfomation -->");
         // Each match captures partner name, optional rating URL, quantity and price from one
         // PartnerTable row.
         var bidders = Regex.Matches(bidderinfo.Groups["info"].Value, @"<td class=""PartnerTable__data"">(?<partner>.*?) /(?:.|\n)+?(（<[aA] href=""(?<url>.+?)"".*?>評価の詳細</[aA]>）(?:.|\n)+?)?<td class=""PartnerTable__data"">(?<num>[\d,]+)</td>(?:.|\n)+?<td class=""PartnerTable__data"">(?<price>[\d,]+) 円.*?</td>");
         data.Bidders.Clear();
         foreach (Match bidder in bidders)
         {
            var value = new[]
            {
               bidder.Groups["partner"].Value, 
               bidder.Groups["url"].Value, 
               bidder.Groups["num"].Value, 
               bidder.Groups["price"].Value
            };

            data.Bidders.Add(value);

            // As in the older parser, quantities are only subtracted when the remaining-time entry
            // reads 終了.
            var close = @"<dt.*?>残り時間</dt>[\n\r\s]*<dd.*?>終了";
            if (Regex.Match(html, close).Success)
            {
               int num = 0;
               int.TryParse(value[2], out num);
               data.ItemNumber -= (ushort)num;
            }
         }

         // If SetBidderText left Bidder empty, the first bidder row supplies the name and URL. The
         // cast to object[] works on the string[] rows because arrays are covariant.
         if (string.IsNullOrEmpty(data.Bidder) && data.Bidders.Count > 0)
         {
            var value = data.Bidders[0] as object[];
            data.Bidder = value[0].ToString();
            data.BidderURL = value[1].ToString();
         }

         // A tax note in full-width parentheses is removed first so its digits are not merged into
         // the start price.
         var startp = Regex.Replace(start.Groups[1].Value, @"（税.*?）", "");
         int.TryParse(Regex.Replace(startp, @"\s|,|円", ""), out data.StartPrice);
         data.AuctionID = auctnm.Groups[1].Value;

         var progress = Regex.Match(html, @"<!--\nBIDINFO\n-->((?:.|\n)+?)<!--\n/BIDINFO\n-->");
         var bidnum = Regex.Match(progress.Groups[1].Value, @"<dt class=""Count__title"">入札件数</dt>[\s\n]*<dd class=""Count__number"">(.*?)<.+?>");
         var rest = Regex.Match(progress.Groups[1].Value, @"<dt class=""Count__title"">残り時間</dt>[\s\n]*<dd class=""Count__number"">(.*?)</span>");
         var current = Regex.Match(progress.Groups[1].Value, @"<dt class=""Price__title"">[\s\r\n]*現在(?:.|\n)+?<dd.*?class=""Price__value.*?"".*?>[\s\r\n]*(.*?)<span.*?>");
         var buynow = Regex.Match(progress.Groups[1].Value, @"<dt class=""Price__title"">[\s\r\n]*即決(?:.|\n)+?<dd.*?class=""Price__value.*?"".*?>[\s\r\n]*(.*?)<span.*?>");

         ushort.TryParse(Regex.Replace(bidnum.Groups[1].Value, @"\s|,", ""), out data.Bids);
         data.RemainTime = Regex.Replace(rest.Groups[1].Value, @"<.*?>", " ").Trim();
         // An empty remaining time is shown as 終了 (ended).
         if (string.IsNullOrEmpty(data.RemainTime)) data.RemainTime = "終了";

         // Start and end dates are read a second time from the section table; when found they
         // replace the values parsed from the detail block above, and when not found those stay.
         var startraw = Regex.Match(Regex.Match(html, @"<th.*?class=""Section__tableHead"".*?>.*?開始日時.*?</th>((?:.|\n)+?)</td>").Groups[0].Value, @"<td.*?>\s*\n*\s*(.+?)\s*\n*\s*</td>");
         var endraw = Regex.Match(Regex.Match(html, @"<th.*?class=""Section__tableHead"".*?>.*?終了日時.*?</th>((?:.|\n)+?)</td>").Groups[0].Value, @"<td.*?>\s*\n*\s*(.+?)\s*\n*\s*</td>");
         var startRawText = Regex.Replace(startraw.Groups[1].Value, @"\（.*?\）", " ");
         var endRawText = Regex.Replace(endraw.Groups[1].Value, @"\（.*?\）", " ");
         startRawText = Regex.Replace(startRawText, @"\.", "/").Trim();
         endRawText = Regex.Replace(endRawText, @"\.", "/").Trim();
         if (startraw.Success) DateTime.TryParse(startRawText, out data.StartDate);
         if (endraw.Success) DateTime.TryParse(endRawText, out data.EndDate);

         // This later read of the Count__count item replaces the RemainTime set above. If that
         // item is missing or empty, the result is again 終了.
         var rest2 = Regex.Replace(Regex.Match(html, @"</li>\s*\n*\s*<li.*?class=""Count__count"".*?>((?:.|\n)+?)詳細</a>").Groups[1].Value, @"<(?:.|\n)+?>", "").Trim();
         data.RemainTime = string.IsNullOrEmpty(rest2) ? "終了" : rest2;

         var auctionID = Regex.Match(Regex.Match(html, @"<th.*?class=""Section__tableHead"".*?>.*?オークションID.*?</th>((?:.|\n)+?)</td>").Groups[0].Value, @"<td.*?>\s*\n*\s*(.+?)\s*\n*\s*</td>");
         // A section-table auction ID, when found, replaces the one read from the detail block.
         if (auctionID.Success) data.AuctionID = auctionID.Groups[1].Value.Trim();

         int.TryParse(Regex.Replace(current.Groups[1].Value, @"\s|,|円", ""), out data.NowPrice);
         int.TryParse(Regex.Replace(buynow.Groups[1].Value, @"\s|,|円", ""), out data.BidPrice);

         // Without a current price, NowPrice takes the buy-now price, or 0 if neither was found.
         if (!current.Success) data.NowPrice = data.BidPrice;

         var view = Regex.Match(html, @"<span class=""StatisticsInfo__term StatisticsInfo__term--access"">(?:.|\n)+?<span.*?>(?<access>.+?)</span>");
         var watch = Regex.Match(html, @"<span class=""StatisticsInfo__term StatisticsInfo__term--watch"">(?:.|\n)+?<span.*?>(?<watch>.+?)</span>");
         ushort.TryParse(Regex.Replace(view.Groups["access"].Value, @"\s|,", ""), out data.Access);
         ushort.TryParse(Regex.Replace(watch.Groups["watch"].Value, @"\s|,", ""), out data.Watchlist);

         // Unanswered questions and pending negotiations are counted from the Management block,
         // with "件" and commas stripped before parsing.
         var manage = Regex.Match(html, @"<div class=""Management"">((?:.|\n)+?)<!-- /.Management -->");
         var match73 = Regex.Match(manage.Groups[1].Value, @"未回答の質問が<a.*?>(.*?)</a>あります。");
         var match72 = Regex.Match(manage.Groups[1].Value, @"未対応の交渉が<a.*?>(.*?)</a>あります。");
         var match71 = Regex.Match(manage.Groups[1].Value, @"<dt class=""Management__name""><a.*?>値下げ交渉</a>（交渉件数：.*?件）</dt>");
         ushort.TryParse(Regex.Replace(match73.Groups[1].Value, @"\s|,|件", ""), out data.Question);
         ushort.TryParse(Regex.Replace(match72.Groups[1].Value, @"\s|,|件", ""), out data.Negotiation);

         MatchCollection images = Regex.Matches(Regex.Match(html, @"<ul class=""ProductImage__images"">((?:.|\n)+?)<!-- /.ProductImage -->").Groups[1].Value, "<img src=\"(.*?)\".*?>");
         // Only the first image in the ProductImage list is kept.
         if (images.Count != 0) data.ImageURL = images[0].Groups[1].Value;

         var path = Regex.Match(html, @"<!--\nTopicPath\n-->((?:.|\n)+?)<!--\n/TopicPath\n-->");
         MatchCollection categories = Regex.Matches(path.Groups[1].Value, @"<a.+?\s>[\n|\s|<b>]*(.*?)</[ab]>");
         // Parts are appended to Category directly, with " > " before every part except the first.
         for(int i = 0, length = categories.Count; i < length; i++)
         {
            if (i != 0) data.Category += " > ";

            data.Category += categories[i].Groups[1].Value;
         }

         var note = @"<li class=""ProductNote__item""><span.*?>※</span>この商品は<a.*?>取引ナビ（メッセージ版）</a>でのお取引になります。</li>";
         data.BetaFlag = !Regex.Match(html, note).Success;

         // others
         data.BetaFlag = true;

         // Style priority: a price-negotiation entry gives 3, no current price gives 2, a buy-now
         // price gives 1, and otherwise 0.
         if (match71.Success) data.Style = 3;
         else if (!current.Success) data.Style = 2;
         else if (buynow.Success) data.Style = 1;
         else data.Style = 0;

         return data;
      }

      private ArrayList GetMailList(  )
      {
         var list = new ArrayList(  );

         return list;
      }

      private void アプリケーションの終了ToolStripMenuItem_Click( object sender, EventArgs e )
      {
         // While an update runs, lockFlag is set and exitFlag counts exit attempts. At 1, the user
         // is told to stop the update first. From 2 on, a forced exit is offered, and declining
         // increments the count again.
         if( lockFlag )
         {
            if( exitFlag == 1 )
            {
               MessageBox.Show( this, "データ更新処理を中止してから終了してください。      ", "アプリケーションの終了", MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
               exitFlag++;
               return;
            }
            else if( exitFlag >= 2 )
            {
               DialogResult dlg = MessageBox.Show( this, "強制終了しますか？                              ", "アプリケーションの終了", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2 );
               if( dlg != DialogResult.Yes )
               {
                  exitFlag++;
                  return;
               }
            }

            // Exiting while an update runs sets suspendFlag so the running work can stop.
            suspendFlag = true;
         }

         // -1 tells Form1_FormClosing that this close is an intentional exit rather than a window
         // close to hide.
         this.exitFlag = -1;
         this.timer1.Enabled = this.timer3.Enabled = this.timer5.Enabled = false;
         this.Close(  );
      }

      private void Form1_FormClosing( object sender, FormClosingEventArgs e )
      {
         // Only an intentional exit, an exitFlag above 1, Task Manager, Windows shutdown or an
         // Application.Exit call really closes the form. Any other close is cancelled and the
         // window is hidden.
         if( exitFlag == -1 || exitFlag > 1 || e.CloseReason == CloseReason.TaskManagerClosing || e.CloseReason == CloseReason.WindowsShutDown || e.CloseReason == CloseReason.ApplicationExitCall )
         {
            if( lockFlag )
            {
               suspendFlag = true;
            }

            if( evaForm != null && !evaForm.IsDisposed ) evaForm.FormClose();

            // The queue is saved only when license_level is at least 2, the SaveFile setting is
            // on, the queue is not empty and Backups returns true.
            if( license_level >= 2 && Settings.Default.SaveFile && queueList.Count != 0 )
            {
               // バックアップ保存
               if ( Backups())
               {
                  Serialize();
               }
            }
         }
         else
         {
            e.Cancel = true;
            this.Visible = false;
         }

      }

      private void Form1_FormClosed( object sender, FormClosedEventArgs e )
      {
         // The TimeChanged handler is removed before NtpDateTime is disposed.
         NtpDateTime.TimeChanged -= NtpDateTime_TimeChanged;
         NtpDateTime.Dispose(  );
         monitorStatus.Dispose(  );

         // The stored user list is rebuilt from scratch as one JSON string per combo box entry, so
         // removed users do not remain in settings.
         Settings.Default.Users = new System.Collections.Specialized.StringCollection();
         foreach( var item in exComboBox1.Items )
         {
            string str = ( (UserData)item ).GetJsonText();
            Settings.Default.Users.Add( str );
         }

         Settings.Default.Trial = true;
         Settings.Default.Save();

         // Hiding the tray icon here removes it when the form closes.
         this.notifyIcon1.Visible = false;
      }

      private void notifyIcon1_DoubleClick( object sender, EventArgs e )
      {
         this.Visible = true;
         // A minimized window is restored before Activate, so showing it from the tray brings it
         // to the front.
         if ( WindowState == FormWindowState.Minimized )
         {
            WindowState = FormWindowState.Normal;
         }
         Activate();
      }

      private void Form1_Resize( object sender, EventArgs e )
      {
         if ( WindowState == FormWindowState.Minimized )
         {
            // When minimized, the taskbar button is shown only if the ShowInTaskbar setting is
            // off; restoring the window always shows it again.
            ShowInTaskbar = !Settings.Default.ShowInTaskbar;
         }
         else
         {
            ShowInTaskbar = true;
         }
      }

      private void 表示ToolStripMenuItem_Click( object sender, EventArgs e )
      {
         // Shares the tray double-click behaviour, so the menu item and double-click act the same
         // way.
         notifyIcon1_DoubleClick(sender, e);
      }

      private void 更新ToolStripMenuItem_Click( object sender, EventArgs e )
      {
         // Runs the same update as button3.
         button3_Click(sender, e);
      }
   }
}
