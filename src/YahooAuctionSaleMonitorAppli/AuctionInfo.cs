/*
 * Turns an auction item page into two HTML fragments built from embedded templates: Table, a
 * summary table, and Explain, the item description. DoWork downloads the page, keeps the ItemData
 * in item, and picks one of two parsers by whether the page has the newer product-title heading.
 * Each parser reloads the templates and then fills their <&...> placeholders with values cut out
 * of the page by regular expressions. Sections without data are hidden by turning paired marker
 * comments into comment open and close tags. Both parsers pass the description through
 * GetNoImageExp, which strips large images and may make a network request to size an image.
 */
using System;
using System.Text.RegularExpressions;
using System.Net;
using System.Web;

namespace YahooAuctionSaleMonitorAppli
{
public class AuctionInfo
{

  /// <summary>
  /// Summary table HTML. Each conversion starts by overwriting it with a fresh template copy, so it
  /// only ever holds the output for the last page passed to DoWork.
  /// </summary>
  public string Table = string.Empty;
  /// <summary>
  /// Description HTML, set from its own template near the end of each conversion.
  /// </summary>
  public string Explain = string.Empty;

  /// <summary>
  /// ItemData from the current DoWork call. The old-page parser reads Partner, Type, DirHtml and
  /// FileName from it.
  /// </summary>
  private ItemData item;

  /// <summary>
  /// Returns the size the server reports for an image URL. GetNoImageExp uses it only for img tags
  /// that give no usable width or height.
  /// </summary>
  private int GetContentLength(string url)
  {
    try
    {
      // The Referer is set to the auction site's address, and the short 500 ms timeout keeps the
      // check from holding up a page that has many images.
      WebRequest req = WebRequest.Create(url);
      ((HttpWebRequest) req).Referer = "https://auctions.yahoo.co.jp/";
      req.Timeout = 500;

      WebResponse res = req.GetResponse();
      // A missing or non-numeric header leaves len at 0. That counts as small, so the image is
      // kept.
      string strLen = res.Headers["Content-Length"];
      res.Close();
      int len = 0;
      int.TryParse(strLen, out len);

      return len;
    }
    catch
    {
      // Any failure, such as a timeout or a bad URL, reports the largest int. The caller's size
      // test then treats the image as too large and removes it.
      return int.MaxValue;
    }
  }

  /// <summary>
  /// Removes large img tags from description HTML and returns the rest. A tag is removed when its
  /// width or height attribute is over the limit. When neither attribute gives a number, it is
  /// removed if GetContentLength reports more than 10 KB.
  /// </summary>
  private string GetNoImageExp(string explain)
  {
    // The tag group captures the whole img element, which is later removed as literal text. The
    // src group captures the URL with or without quotes.
    MatchCollection mc = Regex.Matches(explain, "(?<tag><img.*?src\\s*=\\s*(\")?(?<src>.+?)(\")?(\\s[^>]*)?>)", RegexOptions.IgnoreCase);
    foreach (Match m in mc)
    {
      Match mWidth = Regex.Match(m.Groups["tag"].Value, "width\\s*=\\s*\"(?<value>.*?)(?<per>%)?\\s*\"", RegexOptions.IgnoreCase);
      Match mHeight = Regex.Match(m.Groups["tag"].Value, "height\\s*=\\s*\"(?<value>.*?)(?<per>%)?\\s*\"", RegexOptions.IgnoreCase);
      int width, height;
      // A missing attribute or a non-numeric value leaves the number at 0, so that side never
      // exceeds its limit.
      int.TryParse(mWidth.Groups["value"].Value.Trim(), out width);
      int.TryParse(mHeight.Groups["value"].Value.Trim(), out height);

      // A plain number is taken as pixels, with limits of 200 wide and 150 high. A percentage uses
      // 20 for both. For example, width="300" gives 300 > 200 and the tag is removed, while
      // width="15%" gives 15 ≤ 20 and the tag is kept.
      int widthPer = string.IsNullOrEmpty(mWidth.Groups["per"].Value) ? 200 : 20;
      int heightPer = string.IsNullOrEmpty(mHeight.Groups["per"].Value) ? 150 : 20;

      if (width > widthPer || height > heightPer
          || (width == 0 && height == 0 && GetContentLength(m.Groups["src"].Value) > 10 * 1024))
      {
        // The tag text is escaped so it is matched literally. Every identical copy of the tag is
        // removed in one pass.
        explain = Regex.Replace(explain, Regex.Escape(m.Groups["tag"].Value), "");
      }
    }
    return explain;
  }

  /// <summary>
  /// ダウンロードの実行
  /// </summary>
  public void DoWork(Utilities.ExWebClient client, ItemData data)
  {
    // The page is downloaded before item is set, so a download that throws leaves the previous
    // item in place.
    string html = client.DownloadText(data.UrlPage);
    item = data;

    //new
    if (Regex.Match(html, @"<h1 class=""ProductTitle__text"">(.*?)\n").Success)
    {
      // A product-title h1 heading marks the newer page layout. Any other page, including an empty
      // one, goes to the older parser with local set to false.
      ConvertNewPage(html);
    }
    else
    {
      ConvertOldPage(html, false);
    }
  }

  /// <summary>
  /// タイプ2用テンプレートへ変換
  /// </summary>
  private void ConvertOldPage(string html, bool local)
  {
    #region 基本情報置換

    //テンプレートの取得
    Table     = Properties.Resources.auc_table;

    //削除されているかのチェック
    if (Regex.Match(html, "<p><strong>\n指定されたドキュメントは存在しません。\n</strong></p>").Success || string.IsNullOrEmpty(html))
    {
      // This fills the title placeholder first, so the title replace further down finds nothing to
      // replace and the notice stays in place.
      Table = Table.Replace("<&タイトル>", "<font color=orange>指定されたドキュメントは存在しません。</font>");
    }

    //本体価格と税込み価格
    Match mPrice                  = Regex.Match(html, @"<p property=""auction:.*?Price"">(?<price1>[\d,]+)円</p><p class=.*?>（税込(?<price2>[\d,]+)円）</p>");
    int priceExTax, priceInTax;
    int.TryParse(mPrice.Groups["price1"].Value.Replace(",", ""), out priceExTax);
    int.TryParse(mPrice.Groups["price2"].Value.Replace(",", ""), out priceInTax);

    // Computes the tax multiplier from the two prices, with 1 meaning no tax display. For example,
    // 1,000 and 1,100 give 110, which rounds up to 110 and becomes 1.10. When the prices are
    // equal, 100 becomes 1.0, so no tax text is added. A missing price match leaves priceExTax at
    // 0, which selects 1.
    float percent = priceExTax == 0 ? 1 : (priceInTax * 100f) / priceExTax;
    if (percent != 1)
    {
      percent = (float) Math.Ceiling(percent);
      percent /= 100;
    }

    #endregion

    #region 入札者系

    //落札情報を取得
    Match mBit = Regex.Match(html, @"<!--\n(LISTTABLE|SELLERINFORMATION)\n-->(?<info>(?:.|\n)+?)<!--\n/(LISTTABLE|SELLERINFORMATION)\n-->");

    //落札情報があれば
    if (mBit.Success)
    {
      // Each match is one winner row, giving the winner name, the quantity and the unit price, in
      // that order within the matched section.
      MatchCollection mcBitInfo = Regex.Matches(mBit.Groups["info"].Value, @"<td class=""decBg01 decBg05"">(?<partner>.*?) /(?:.|\n)+?" +
                                                                           @"<td class=""decBg01 decBg05"">(?<num>[\d]+)</td>(?:.|\n)+?" +
                                                                           @"<td class=""decBg01 decBg05"">(?<price>[\d,]+) 円</td>");
      int valuePrice  = 0;
      int valueNumber = 0;
      int price;
      int number;
      string strN    = string.Empty;
      for (int i = 0; i < mcBitInfo.Count; i++)
      {
        int.TryParse(mcBitInfo[i].Groups["price"].Value.Replace(",", ""), out price);
        int.TryParse(mcBitInfo[i].Groups["num"].Value.Replace(",", ""), out number);
        // For example, a unit price of 1,200 and a quantity of 3 give a subtotal of 3,600. With a
        // multiplier of 1.10, the tax-inclusive unit price shown is floor(1320.0…) = 1,320.
        int subtotal = price * number;
        valuePrice += subtotal;
        valueNumber += number;

        string p = "&nbsp;" + mcBitInfo[i].Groups["partner"].Value;
        // The row whose winner name equals item.Partner is shown in bold.
        if (string.Equals(mcBitInfo[i].Groups["partner"].Value, item.Partner))
        {
          p = "<B>" + p + "</B>";
        }
        string n = string.Format("{0:#,0} 円 × {1:#,0} 個 = {2:#,0} 円", price, number, subtotal);
        if (percent != 1)
        {
          n += string.Format("&nbsp;&nbsp;<SMALL>(税込 @{0:#,0} 円)</SMALL>", Math.Floor(price * percent));
        }

        // The first winner fills the template's single-row placeholders. Each later winner becomes
        // an extra table row, collected in strN.
        if (i == 0)
        {
          Table = Table.Replace("<&落札者>", p);
          Table = Table.Replace("<&落札金額>", n);
        }
        else
        {
          strN += @"<TR BGCOLOR=""#ffffff""><TD VALIGN=""middle"" BGCOLOR=""#DCDCDC"" HEIGHT=""21px"" NOWRAP><SMALL>";
          strN += p;
          strN += @"</SMALL></TD><TD VALIGN=""middle"" BGCOLOR=""#EEEEEE""><SMALL>";
          strN += n;
          strN += @"</SMALL></TD>" + "\r\n";
        }
      }

      // Extra rows, plus a closing spacer row, are inserted only when there was more than one
      // winner. With one winner, the marker stays as an HTML comment.
      if (mcBitInfo.Count > 1)
      {
        strN += @"<TR><TD ALIGN=""CENTER"" BGCOLOR=""#ffffff""><IMG SRC=""data:image/gif;base64,R0lGODlhAQABAID/AMDAwAAAACH5BAEAAAAALAAAAAABAAEAAAICRAEAOw=="" WIDTH=""1"" HEIGHT=""1"" ALT=""""></TD></TR>" + "\r\n";
        Table = Table.Replace("<!--<&落札情報>-->", strN);
      }

      string total = string.Format("{0:#,0} 円（{1:#,0} 個）", valuePrice, valueNumber);
      if (percent != 1)
      {
        total += string.Format("&nbsp;&nbsp;<small>（税込 {0:#,0} 円）</small>", Math.Floor(valuePrice * percent));
      }

      Table = Table.Replace("<&合計金額>", total);
      // The section heading depends on item.Type: type 2 gets one label and every other type gets
      // the other.
      Table = Table.Replace("<&落札情報>", item.Type != 2 ? "落札者一覧" : "落札結果");
    }
    else
    {
      // With no winner data, the type-3 markers become comment open and close tags, which hides
      // the template region between them.
      Table = Table.Replace("<!--&タイプ3a-->", "<!--");
      Table = Table.Replace("<!--&タイプ3b-->", "-->");
      Table = Table.Replace("<!--<&落札情報>-->", "");
    }

    #endregion

    #region カテゴリ

    // The breadcrumb section is cut out first, and then the text of each link is taken from it.
    // The texts are joined with " > ". No breadcrumb gives an empty category.
    MatchCollection mcCat = Regex.Matches(Regex.Match(html, "<!--\nTopicPath\n-->(?<category>(?:.|\n)+?)<!--\n/TopicPath\n-->").Groups["category"].Value,
                                          "<a.+?\\s>[\n|\\s|<b>]*(.*?)</[ab]>");
    string[] cat = new string[mcCat.Count];
    for (int i = 0; i < mcCat.Count; i++)
    {
      cat[i] = mcCat[i].Groups[1].Value;
    }
    Table = Table.Replace("<&カテゴリ>", string.Join(" > ", cat));
    #endregion

    #region 商品情報

    // One pattern reads the whole item summary in page order. The current price, the buy-now price
    // and the winner parts are optional groups. If any required part is missing, the whole match
    // fails and every group below reads as an empty string.
    Match m1 = Regex.Match(html, @"<h1.*?property=""auction:Title"".*?>" +                // <タイトル>
                                 @"(?<タイトル>.*?)" +
                                 @"</h1>(?:.|\n)+?" +
                                 @"<!--\n" +
                                 @"ITEMSUMMARY\n" +
                                 @"-->(?:.|\n)+?" +
                                 @"(<p property=""auction:Price"" class=""decTxtAucPrice"">" + // 現在の価格
                                 @"(?<現在の価格>.*?)" +
                                 @"円</p>(?:.|\n)+?" +
                                 @")?" +
                                 @"(<p property=""auction:BidOrBuyPrice"" class=""decTxtBuyPrice"">" + // 即決価格
                                 @"(?<即決価格>.*?)" +
                                 @"円</p>(?:.|\n)+?" +
                                 @")?" +
                                 @"<b property=""auction:Bids"">" + // 入札件数
                                 @"(?<入札件数>.*?)" +
                                 @"</b>(?:.|\n)+?" +
                                 @"<td property=""auction:Quantity"".*?>" + // 個数
                                 @"(?<個数>.*?)" +
                                 @"</td>(?:.|\n)+?" +
                                 @"<td property=""auction:StartPrice"">" + // 開始時の価格
                                 @"(?<開始時の価格>.*?)" +
                                 @" 円</td>(?:.|\n)+?" +
                                 @"(<th >落札者</th>\n" + // 落札者
                                 @"<td>：&nbsp;</td>\n" +
                                 @"<td>\n\n" +
                                 @"(?<落札者>.*?)" +
                                 @" /\n" +
                                 @"(?:.|\n)+?" +
                                 @")?" +

                                 @"<td property=""auction:StartTime"">" +
                                 @"(?<開始日>.*?)" +
                                 @"\n" +
                                 @"(?<開始時間>.*?)" +
                                 @"</td>(?:.|\n)+?" +

                                 @"<td property=""auction:EndTime"">" +
                                 @"(?<終了日>.*?)" +
                                 @"\n" +
                                 @"(?<終了時間>.*?)" +
                                 @"<br>(?:.|\n)+?" +

                                 @"<td property=""auction:AuctionID"">" +
                                 @"(?<オークションID>.*?)" +
                                 @"</td>(?:.|\n)+?" +

                                 @"<td property=""auction:ItemStatus"".*?>\n" +
                                 @"(?<商品の状態>.*?)(\n)?" +
                                 @"</td>(?:.|\n)+?" +

                                 @"<td property=""auction:ReturnPolicy"".*?>\n" +
                                 @"(?<返品の可否>.*?)" +
                                 @"</td>(?:.|\n)+?" +
                                 @"<!--\n" +
                                 @"/ITEMSUMMARY\n" +
                                 @"-->");

    //状態（変数に入れておく：後処理のため）
    string status = Regex.Replace(m1.Groups["商品の状態"].Value, "<span>|</span>", "");
    //値のセット
    Table                   = Table.Replace("<&タイトル>", m1.Groups["タイトル"].Value);

    #region 終了日時と開始日時の設定
    // Removes the parenthesised weekday that follows the date and appends the time, so the text
    // can be parsed as a date and time.
    string start            = Regex.Replace(m1.Groups["開始日"].Value, @"(?<date>.+?)\(.+?\)", "${date}") + " " + m1.Groups["開始時間"].Value;
    string end              = Regex.Replace(m1.Groups["終了日"].Value, @"(?<date>.+?)\(.+?\)", "${date}") + " " + m1.Groups["終了時間"].Value;
    DateTime dStart, dEnd;
    // Local input uses plain DateTime parsing. Otherwise the NtpDateTime helper is used, and the
    // end time is parsed with the start time as an extra argument. A failed parse leaves the
    // default DateTime value, which is then formatted below.
    if (local)
    {
      DateTime.TryParse(start, out dStart);
      DateTime.TryParse(end, out dEnd);
    }
    else
    {
      Utilities.NtpDateTime.TryParseEx(start, out dStart);
      Utilities.NtpDateTime.TryParseEx(end, dStart, out dEnd);
    }
    #endregion

    // The current-price and buy-now rows are inserted only when found. Otherwise their markers
    // stay as HTML comments.
    if (!string.IsNullOrEmpty(m1.Groups["現在の価格"].Value))
    {
      Table = Table.Replace("<!--&現在の価格-->", @"<TR BGCOLOR=""#ffffff""><TD VALIGN=""middle"" BGCOLOR=""#DCDCDC"" HEIGHT=""21px"" NOWRAP><SMALL><B>現在の価格</B></SMALL></TD><TD VALIGN=""middle"" BGCOLOR=""#EEEEEE""><SMALL>" + m1.Groups["現在の価格"].Value + " 円</SMALL></TD></TR>");
    }

    if (!string.IsNullOrEmpty(m1.Groups["即決価格"].Value))
    {
      Table = Table.Replace("<!--&即決価格-->", @"<TR BGCOLOR=""#ffffff""><TD VALIGN=""middle"" BGCOLOR=""#DCDCDC"" HEIGHT=""21px"" NOWRAP><SMALL><B>即決価格</B></SMALL></TD><TD VALIGN=""middle"" BGCOLOR=""#EEEEEE""><SMALL>" + m1.Groups["即決価格"].Value + " 円</SMALL></TD></TR>");
    }

    // Parsed remote pages always show the year. Local input shows the year only when the start
    // text contains a four-digit year.
    bool useFullDateFormat     = !local || Regex.Match(start, @"\d{4}年.+?").Success;
    string dateTimeFormat      = useFullDateFormat ? "yyyy年M月d日(ddd) H時m分" : "M月d日 H時m分";

    Table = Table.Replace("<&入札件数>", m1.Groups["入札件数"].Value + " 件");
    Table = Table.Replace("<&個数>", m1.Groups["個数"].Value + " 個");
    Table = Table.Replace("<&開始時の価格>", m1.Groups["開始時の価格"].Value + " 円");
    Table = Table.Replace("<&開始日時>", dStart.ToString(dateTimeFormat));
    Table = Table.Replace("<&終了日時>", dEnd.ToString(dateTimeFormat));
    Table = Table.Replace("<&オークションID>", m1.Groups["オークションID"].Value);
    Table = Table.Replace("<&商品の状態>", status);
    Table = Table.Replace("<&返品の可否>", m1.Groups["返品の可否"].Value);

    #endregion

    #region 統計情報

    // The mail-to-friend count is optional within the statistics block. When it is absent, its
    // placeholder is filled with an empty string.
    Match mS = Regex.Match(html, @"<!--\n" +
                                 @"STATISTICS\n" +
                                 @"-->(?:.|\n)+?" +
                                 @"アクセス総数</th>\n" +
                                 @"<td>： (?<アクセス総数>.*?)</td>(?:.|\n)+?" +
                                 @"ウォッチリストに追加された数</th>\n" +
                                 @"<td>： (?<ウォッチリスト>.*?)</td>(?:.|\n)+?" +
                                 @"(友だちにメールを送られた数</a></th>\n" +
                                 @"<td>： (?<友だちにメール>.*?)</td>(?:.|\n)+?" +
                                 @")?" +
                                 @"<!--\n" +
                                 @"/STATISTICS\n" +
                                 @"-->");
    if (mS.Success)
    {
      Table = Table.Replace("<&アクセス総数>", mS.Groups["アクセス総数"].Value);
      Table = Table.Replace("<&ウォッチリスト>", mS.Groups["ウォッチリスト"].Value);
      Table = Table.Replace("<&友だちにメール>", mS.Groups["友だちにメール"].Value);
    }
    else
    {
      // With no statistics block, the type-1 markers become comment open and close tags, which
      // hides that part of the template.
      Table = Table.Replace("<!--&タイプ1a-->", "<!--");
      Table = Table.Replace("<!--&タイプ1b-->", "-->");
    }

    #endregion

    #region 出品者情報

    Match ms = Regex.Match(html, @"<!--\n" +
                                 @"SELLERSUMMARY\n" +
                                 @"-->(?:.|\n)+?" +
                                 @"<b property=""auction:SellerID"">(?<出品者>.*?)</b>(?:.|\n)+?" +
                                 @"<b property=""auction:SellerRating"">(?<評価>.*?)</b>(?:.|\n)+?" +
                                 @"margin-right:3px;"">(?<良い>.*?)&nbsp(?:.|\n)+?" +
                                 @"margin-right:3px;"">(?<悪い>.*?)） <br>(?:.|\n)+?" +
                                 @"<!--\n" +
                                 @"/SELLERSUMMARY\n" +
                                 @"-->");
    if (ms.Success)
    {
      Table = Table.Replace("<&出品者>", ms.Groups["出品者"].Value);
      Table = Table.Replace("<&評価>", ms.Groups["評価"].Value);
      Table = Table.Replace("<&良い>", ms.Groups["良い"].Value);
      Table = Table.Replace("<&悪い>", ms.Groups["悪い"].Value);
    }
    else
    {
      // With no seller summary, the type-2 markers hide the seller section in the same way.
      Table = Table.Replace("<!--&タイプ2a-->", "<!--");
      Table = Table.Replace("<!--&タイプ2b-->", "-->");
    }
    #endregion

    #region 決済情報
    Match mr = Regex.Match(html, @"<!--\n" +
                                 @"PAYMENT\n" +
                                 @"-->((?:.|\n)+?)" +
                                 @"(?<方法種類>(?:.|\n)+?)" +
                                 @"<!--\n" +
                                 @"/PAYMENT\n" +
                                 @"-->");

    MatchCollection mrMethod = Regex.Matches(mr.Groups["方法種類"].Value, @"<td.*?property=""auction:PaymentMethod"".*?>(?<支払い方法>.*?)<.*?>");

    //PayPayかんたん決済
    MatchCollection mrEasyPay = Regex.Matches(mr.Groups["方法種類"].Value, @"-&nbsp;(?<支払い種類>.*?)(?=-&nbsp|\n)");

    //銀行振込
    MatchCollection mrBank = Regex.Matches(mr.Groups["方法種類"].Value, @"<td.*?property=""auction:PaymentBankName"".*?>(?<支払い種類>.*?)</td>");

    // The pattern above has no group with this name, so this placeholder is always replaced with
    // an empty string.
    Table = Table.Replace("<&先後払い>", mr.Groups["先後払い"].Value);

    // The template row span counts one row per payment method. Each sub-list adds its entries
    // beyond the first, because the first entry shares the method's own row. For example, 2
    // methods with 3 easy-payment types and 1 bank give 2 + 2 + 0 = 4.
    int paymentCount = mrMethod.Count;
    if (mrEasyPay.Count != 0)
    {
      paymentCount += mrEasyPay.Count - 1;
    }
    if (mrBank.Count != 0)
    {
      paymentCount += mrBank.Count - 1;
    }
    Table = Table.Replace("<&決済数>", string.Format("ROWSPAN=\"{0}\"", paymentCount));

    string replacePaymentTable = string.Empty;
    if (mrEasyPay.Count != 0)
    {
      // The group cell spans its sub-rows. The first sub-row continues the row the template
      // already opened, and later sub-rows start with <TR>.
      replacePaymentTable += "<TD VALIGN=\"middle\" BGCOLOR=\"#EEEEEE\" WIDTH=\"1%\" ROWSPAN=\"" + mrEasyPay.Count + "\"><SMALL>Yahoo!かんたん決済</SMALL><BR>\n";
      replacePaymentTable += "<IMG SRC=\"data:image/gif;base64,R0lGODlhAQABAID/AMDAwAAAACH5BAEAAAAALAAAAAABAAEAAAICRAEAOw==\" BORDER=\"0\" WIDTH=\"175\" HEIGHT=\"1\" ALT=\"\"></TD>\n";

      for (int i = 0; i < mrEasyPay.Count; i++)
      {
        Match m = mrEasyPay[i];
        if (i != 0)
        {
          replacePaymentTable += "<TR>";
        }
        replacePaymentTable += "<TD VALIGN=\"middle\" BGCOLOR=\"#EEEEEE\" WIDTH=\"98%\"><SMALL>" + m.Groups["支払い種類"].Value + "</SMALL></TD></TR>\n";
      }
    }

    if (mrBank.Count != 0)
    {
      replacePaymentTable += "<TD VALIGN=\"middle\" BGCOLOR=\"#EEEEEE\" WIDTH=\"1%\" ROWSPAN=\"" + mrBank.Count + "\"><SMALL>銀行振込</SMALL><BR>\n";
      replacePaymentTable += "<IMG SRC=\"data:image/gif;base64,R0lGODlhAQABAID/AMDAwAAAACH5BAEAAAAALAAAAAABAAEAAAICRAEAOw==\" BORDER=\"0\" WIDTH=\"175\" HEIGHT=\"1\" ALT=\"\"></TD>\n";

      for (int i = 0; i < mrBank.Count; i++)
      {
        Match m = mrBank[i];
        if (i != 0)
        {
          replacePaymentTable += "<TR>";
        }
        replacePaymentTable += "<TD VALIGN=\"middle\" BGCOLOR=\"#EEEEEE\" WIDTH=\"98%\"><SMALL>" + m.Groups["支払い種類"].Value + "</SMALL></TD></TR>\n";
      }
    }
    Table = Table.Replace("<!--&決済方法-->", replacePaymentTable);
    #endregion

    #region 配送方法
    Match ma = Regex.Match(html, @"<!--\n" +
                                 @"SHIPPING&HANDLING\n" +
                                 @"-->(?:.|\n)+?" +
                                 @"<tr><th>送料負担</th><td.*?>(?<送料負担>.*?)</td></tr>(?:.|\n)+?" +
                                 @"<tr><th>商品発送元地域</th><td.*?>(?<商品発送元地域>.*?)</td></tr>(?:.|\n)+?" +
                                 @"<tr><th>海外発送</th><td.*?>\n" +
                                 @"(?<海外発送>.*?)</td></tr>(?:.|\n)+?" +
                                 @"<th width=""1%"".*?>配送方法</th>" +
                                 @"(?<配送方法>(?:.|\n)+?)" +
                                 @"(</table>|<tr><td colspan=.*?class=""decBg06""></td></tr>)" +
                                 @"(?:.|\n)+?" +
                                 @"(縦、横、高さの合計</td>\n" +
                                 @"<td class=""decBg07"">： " +
                                 @"(?<寸法>.*?)</td>\n</tr>(?:.|\n)+?" +
                                 @"重さ</td>\n" +
                                 @"<td class=""decBg07"">： " +
                                 @"(?<重さ>.*?)</td>\n</tr>(?:.|\n)+?" +
                                 @")?" +
                                 @"<!--\n" +
                                 @"/SHIPPING&HANDLING\n" +
                                 @"-->");
    string shipRows = string.Empty;

    // Newlines are removed so each cell matches on one line. The cells come in name/fee pairs, so
    // the loop steps by 2. An unpaired last cell gets an empty fee.
    MatchCollection shipCells = Regex.Matches(Regex.Replace(ma.Groups["配送方法"].Value, "\n", ""), @"<td.*?>.*?</td>");
    for (int i = 0; i < shipCells.Count; i += 2)
    {
      // The name is HTML-decoded and then stripped of tags and the external-link note. The fee is
      // stripped of tags, colons, whitespace, &nbsp; and link labels.
      string tag1 = Regex.Replace(HttpUtility.HtmlDecode(shipCells[i].Value), @"<.*?>|（外部リンク）", "");
      string tag2 = (i + 1) >= shipCells.Count ? string.Empty : Regex.Replace(shipCells[i + 1].Value, @"<.*?>|：|\s|&nbsp;|料金表ページ|（外部リンク）", "");

      if (i == 0)
      {
        Table = Table.Replace("<&配送方法1a>", tag1);
        Table = Table.Replace("<&配送方法1b>", tag2);
      }
      else
      {
        shipRows += "<TD VALIGN=\"middle\" BGCOLOR=\"#EEEEEE\" WIDTH=\"1%\"><SMALL>" + tag1 + "</SMALL>\n";
        shipRows += "<TD VALIGN=\"middle\" BGCOLOR=\"#EEEEEE\" WIDTH=\"98%\"><SMALL>" + tag2 + "</SMALL></TD></TR>\n";
      }
    }

    // Image tags in the postage text are replaced by their alt text in parentheses.
    Table         = Table.Replace("<&送料負担>", Regex.Replace(ma.Groups["送料負担"].Value, @"<.*?alt=""(?<alt>.*?)"".*?>", "(${alt})"));
    Table         = Table.Replace("<&商品発送元地域>", ma.Groups["商品発送元地域"].Value);
    Table         = Table.Replace("<&海外発送>", ma.Groups["海外発送"].Value);
    Table         = Table.Replace("<&寸法>", ma.Groups["寸法"].Value);
    Table         = Table.Replace("<&重さ>", ma.Groups["重さ"].Value);

    // The row span is the number of pairs. For example, 6 cells give ROWSPAN="3": the first pair
    // fills the placeholders and the other two become rows in shipRows.
    Table         = Table.Replace("<&配送数>", string.Format("ROWSPAN=\"{0}\"", shipCells.Count / 2));
    // With no cells, the first row shows dashes. The extra rows are inserted only when there are
    // at least two pairs (four cells).
    if (shipCells.Count == 0)
    {
      Table = Table.Replace("<&配送方法1a>", " - ");
      Table = Table.Replace("<&配送方法1b>", " - ");
    }
    else if (shipCells.Count >= 4)
    {
      Table = Table.Replace("<!--&配送方法2-->", shipRows);
    }

    #endregion

    #region 商品説明

    // This block runs whether or not the match succeeded. An unmatched page gives an empty
    // description, which is still filtered and placed in the template.
    Match t = Regex.Match(html, @"" +
                            @"<div id=""acMdUsrPrv"" class=""modUsrPrv"">\n\n" +
                            @"<table width=""100%"" border=""0"" cellspacing=""0"" cellpadding=""0""><tr><td>\n" +
                            @"<p>\n" +
                            @"(?<商品説明>(?:.|\n)+?)\n" +
                            @"</p>\n" +
                            @"</td></tr></table>\n" +
                            @"</div>\n\n" +
                            @"<div class=""untFoot"">");
    {
      Explain       = Properties.Resources.auc_exp;
      string setExp = t.Groups["商品説明"].Value;
      setExp        = GetNoImageExp(setExp);

      if (local)
      {
        // For local input, img sources that start with "./" followed by the item's FileName are
        // rewritten to point into DirHtml. Doubled backslashes in DirHtml become slashes, and
        // parentheses in FileName are escaped so they match literally.
        string d = item.DirHtml.Replace("\\\\", "/");
        string f = item.FileName.Replace("(", "\\(").Replace(")", "\\)");
        setExp   = Regex.Replace(setExp, "(?<tag1><img.*?src=)\"?./" + f + "(?<img>.*?)\"?(?<tag2>[\\s>])", "${tag1}\"" + d + "/${img}\"${tag2}", RegexOptions.IgnoreCase);
      }
      Explain            = Explain.Replace("<&商品説明>", setExp);
    }

    #endregion
  }

  /// <summary>
  /// タイプ1用テンプレートへ変換
  /// </summary>
  private void ConvertNewPage(string html)
  {
    #region 基本情報置換

    //テンプレートの取得
    Table      = Properties.Resources.auc_table;

    //削除されているかのチェック
    if (Regex.Match(html, "<p><strong>\n指定されたドキュメントは存在しません。\n</strong></p>").Success || string.IsNullOrEmpty(html))
    {
      Table = Table.Replace("<&タイトル>", "<font color=orange>指定されたドキュメントは存在しません。</font>");
    }
    #endregion

    #region 商品情報
    // The same heading pattern that DoWork tested is used again to get the title. A title already
    // filled by the not-found check is not overwritten.
    Match title     = Regex.Match(html, @"<h1 class=""ProductTitle__text"">(.*?)\n");
    Table           = Table.Replace("<&タイトル>", title.Groups[1].Value);

    // Most item fields are read from the detail section only. The condition is read from the whole
    // page.
    Match mItem     = Regex.Match(html, @"<!--\n" +
                                        @"DETAIL\n" +
                                        @"-->((?:.|\n)+?)" + //商品詳細
                                        @"<!-- /.ProductDetail -->");

    #region Item

    Match quantity  = Regex.Match(mItem.Groups[1].Value, @"<dt class=""ProductDetail__title"">個数</dt>\n.*?</span>(.*?)</dd>");
    Match start     = Regex.Match(mItem.Groups[1].Value, @"<dt class=""ProductDetail__title"">開始日時</dt>\n.*?</span>(.*?)</dd>");
    Match end       = Regex.Match(mItem.Groups[1].Value, @"<dt class=""ProductDetail__title"">終了日時</dt>\n.*?</span>(.*?)</dd>");
    Match price     = Regex.Match(mItem.Groups[1].Value, @"<dt class=""ProductDetail__title"">開始価格</dt>\n.*?</span>(.*?)</dd>");
    Match id        = Regex.Match(mItem.Groups[1].Value, @"<dt class=""ProductDetail__title"">オークションID</dt>\n.*?</span>(.*?)</dd>");
    string status   = Regex.Match(html, @"<th.*?>状態</th>(?<value>(?:.|\n)+?)</li>").Groups["value"].Value;
    // Tags and line breaks are removed from the condition text, leaving plain text.
    status          = Regex.Replace(status, "(<.+?>|\r|\n)", "").Trim();
    Match returnPolicy = Regex.Match(mItem.Groups[1].Value, @"<dt class=""ProductDetail__title"">返品</dt>\n.*?</span>(.*?)</dd>");

    #endregion

    Table           = Table.Replace("<&個数>", quantity.Groups[1].Value + " 個");
    Table           = Table.Replace("<&開始時の価格>", price.Groups[1].Value);

    DateTime dStart, dEnd;
    string format = "yyyy年M月d日(ddd) H時m分";
    // Rewrites the page's dotted "year.month.day（weekday）time" form into "year/month/day time"
    // before parsing. A failed parse leaves the default DateTime value, which is formatted anyway.
    DateTime.TryParse(Regex.Replace(start.Groups[1].Value, @"(?<year>[\d]+)\.(?<month>[\d]+)\.(?<day>[\d]+)（.*?）(?<time>[\d:]+)", "${year}/${month}/${day} ${time}"), out dStart);
    DateTime.TryParse(Regex.Replace(end.Groups[1].Value, @"(?<year>[\d]+)\.(?<month>[\d]+)\.(?<day>[\d]+)（.*?）(?<time>[\d:]+)", "${year}/${month}/${day} ${time}"), out dEnd);
    Table = Table.Replace("<&開始日時>", dStart.ToString(format));
    Table = Table.Replace("<&終了日時>", dEnd.ToString(format));

    Table = Table.Replace("<&オークションID>", id.Groups[1].Value);
    Table = Table.Replace("<&商品の状態>", status);
    Table = Table.Replace("<&返品の可否>", returnPolicy.Groups[1].Value);

    Match mBit      = Regex.Match(html, @"<!--\n" +
                                        @"BIDINFO\n" +
                                        @"-->((?:.|\n)+?)" + //入札状況
                                        @"<!--\n" +
                                        @"/BIDINFO\n" +
                                        @"-->");
    Match bit       = Regex.Match(mBit.Groups[1].Value, @"<dt class=""Count__title"">入札件数</dt>\n<dd class=""Count__number"">(.*?)<.+?>");
    // The current and buy-now prices are found by their labels. A trailing yen sign is trimmed
    // before the suffix is added, so the unit is not doubled.
    Match now       = Regex.Match(mBit.Groups[1].Value, @"<dt class=""Price__title"">[\s\r\n]*現在(?:.|\n)+?<dd.*?class=""Price__value.*?"".*?>[\s\r\n]*(.*?)<span.*?>");
    Match immediate = Regex.Match(mBit.Groups[1].Value, @"<dt class=""Price__title"">[\s\r\n]*即決(?:.|\n)+?<dd.*?class=""Price__value.*?"".*?>[\s\r\n]*(.*?)<span.*?>");
    if (now.Success)
    {
      Table = Table.Replace("<!--&現在の価格-->", @"<TR BGCOLOR=""#ffffff""><TD VALIGN=""middle"" BGCOLOR=""#DCDCDC"" HEIGHT=""21px"" NOWRAP><SMALL><B>現在の価格</B></SMALL></TD><TD VALIGN=""middle"" BGCOLOR=""#EEEEEE""><SMALL>" + now.Groups[1].Value.TrimEnd('円') + " 円</SMALL></TD></TR>");
    }
    if (immediate.Success)
    {
      Table = Table.Replace("<!--&即決価格-->", @"<TR BGCOLOR=""#ffffff""><TD VALIGN=""middle"" BGCOLOR=""#DCDCDC"" HEIGHT=""21px"" NOWRAP><SMALL><B>即決価格</B></SMALL></TD><TD VALIGN=""middle"" BGCOLOR=""#EEEEEE""><SMALL>" + immediate.Groups[1].Value.TrimEnd('円') + " 円</SMALL></TD></TR>");
    }
    Table = Table.Replace("<&入札件数>", bit.Groups[1].Value + " 件");
    #endregion

    #region 統計情報
    Match mS       = Regex.Match(html, @"<dl class=""StatisticsInfo"">((?:.|\n)+?)</dl>");
    Match access   = Regex.Match(mS.Groups[1].Value, @"<span.*?>アクセス</span>\r?\n\s*<span.*?>(.*?)</span>");
    Match watching = Regex.Match(mS.Groups[1].Value, @"<span.*?>ウォッチ</span>\r?\n\s*<span.*?>(.*?)</span>");
    // The statistics values are filled when the list exists. The mail count is set to "-".
    // Otherwise the type-1 region is hidden as in the old parser.
    if (mS.Success)
    {
      Table = Table.Replace("<&アクセス総数>", access.Groups[1].Value);
      Table = Table.Replace("<&ウォッチリスト>", watching.Groups[1].Value);
      Table = Table.Replace("<&友だちにメール>", "-");
    }
    else
    {
      Table = Table.Replace("<!--&タイプ1a-->", "<!--");
      Table = Table.Replace("<!--&タイプ1b-->", "-->");
    }
    #endregion

    #region 出品者情報
    Match sel      = Regex.Match(html, @"<!--\n" +
                                       @"SELLERINFO\n" +
                                       @"-->((?:.|\n)+?)" +
                                       @"<!--\n" +
                                       @"/SELLERINFO\n" +
                                       @"-->");
    Match seller   = Regex.Match(sel.Groups[1].Value, @"<span class=""Seller__name"">.*?<a.*?>[\r\n\s]*(.*?)[\r\n\s]*</a><span.*?>");
    Match feedback = Regex.Match(sel.Groups[1].Value, @"<span class=""Seller__ratingSum"">.*?<a.*?>[\r\n\s]*(.*?)[\r\n\s]*</a></span>");
    Match good     = Regex.Match(sel.Groups[1].Value, @"<span class=""Seller__ratingGood"">.*?<a.*?>[\r\n\s]*(.*?)[\r\n\s]*</a></span>");

    // The seller section is filled only when no statistics list was found and the seller block
    // exists. In any other case the type-2 region is hidden.
    if (!mS.Success && sel.Success)
    {
      Table = Table.Replace("<&出品者>", seller.Groups[1].Value);
      Table = Table.Replace("<&評価>", feedback.Groups[1].Value);
      Table = Table.Replace("<&良い>", good.Groups[1].Value);

      double goodPercent;
      // The negative rating is derived from the positive percentage. For example, "99.5%" gives
      // 99.5, and the text shown is "0.5%".
      double.TryParse(Regex.Replace(good.Groups[1].Value, "[%]", string.Empty), out goodPercent);
      Table = Table.Replace("<&悪い>", string.Format("{0:f1}%", 100 - goodPercent));
    }
    else
    {
      Table = Table.Replace("<!--&タイプ2a-->", "<!--");
      Table = Table.Replace("<!--&タイプ2b-->", "-->");
    }
    #endregion

    #region 落札情報

    // This layout has no winner data, so the type-3 region is always hidden and the extra-rows
    // marker is cleared.
    Table = Table.Replace("<!--&タイプ3a-->", "<!--");
    Table = Table.Replace("<!--&タイプ3b-->", "-->");
    Table = Table.Replace("<!--<&落札情報>-->", "");
    #endregion

    #region 決済情報

    Match mr       = Regex.Match(html, @"<!--\n" +
                                       @"PAYMENT\n" +
                                       @"-->((?:.|\n)+?)" +
                                       @"<!--\n" +
                                       @"/PAYMENT\n" +
                                       @"-->");

    // Each match is one top-level payment method, cut from the bullet to the next item or to the
    // end of the list.
    MatchCollection mrMethods = Regex.Matches(Regex.Match(mr.Groups[1].Value, @"<div class=""ProductProcedure__items"">\n((?:.|\n)+?)\n</div><!-- /.ProductProcedure.ProductProcedure__payment -->").Groups[1].Value, @"<span class=""ProductProcedure__bullet"">・</span>(?<value>(?:.|\n)+?)(<li class=""ProductProcedure__item"">|</ul>\n</div>\n</div>)");
    string payment     = string.Empty;
    int paymentcount = 0;
    for (int j = 0; j < mrMethods.Count; j++)
    {
      Match match2     = Regex.Match(mrMethods[j].Groups["value"].Value, @"(?<name>(?:.|\n)+?)(<ul class=""ProductProcedure__subItems"">(?<items>(?:.|\n)+?)</ul>|</li>)");

      MatchCollection items = Regex.Matches(match2.Groups["items"].Value, @"</span>(?<item>.+?)<.*?>");
      string name      = Regex.Replace(match2.Groups["name"].Value, @"(<.*?>|\n)", "");
      // A method with no sub-items fills both columns and counts as one row. A method with
      // sub-items gets a cell spanning them and adds their count. For example, one plain method
      // and one with 3 sub-items give ROWSPAN="4".
      if (items.Count == 0)
      {
        payment += "<TD VALIGN=\"middle\" BGCOLOR=\"#EEEEEE\" WIDTH=\"1%\" COLSPAN=\"2\"><SMALL>" + name + "</SMALL></TD></TR>\n";
        paymentcount++;
      }
      else
      {
        payment += "<TD VALIGN=\"middle\" BGCOLOR=\"#EEEEEE\" WIDTH=\"1%\" ROWSPAN=\"" + items.Count + "\"><SMALL>" + name + "</SMALL><BR>\n";
        payment += "<IMG SRC=\"data:image/gif;base64,R0lGODlhAQABAID/AMDAwAAAACH5BAEAAAAALAAAAAABAAEAAAICRAEAOw==\" BORDER=\"0\" WIDTH=\"175\" HEIGHT=\"1\" ALT=\"\"></TD>\n";
        paymentcount += items.Count;
      }

      for (int k = 0; k < items.Count; k++)
      {
        // The first sub-item continues the row holding the method cell. Each later one starts a
        // new <TR>.
        if (k != 0)
        {
          payment += "<TR>";
        }
        payment += "<TD VALIGN=\"middle\" BGCOLOR=\"#EEEEEE\" WIDTH=\"98%\"><SMALL>" + items[k].Groups["item"].Value + "</SMALL></TD></TR>\n";
      }
    }
    Table = Table.Replace("<&決済数>", string.Format("ROWSPAN=\"{0}\"", paymentcount));
    Table = Table.Replace("<!--&決済方法-->", payment);

    #endregion

    #region 配送方法

    // The shipping fields come from the same payment and shipping block matched above, not from a
    // separate section.
    Match postage = Regex.Match(mr.Groups[1].Value, @"<li class=""ProductProcedure__item"">送料負担：(.*?)</li>\n");
    Match place = Regex.Match(mr.Groups[1].Value, @"<li class=""ProductProcedure__item"">発送元：(.*?)</li>\n");
    Match overseas = Regex.Match(mr.Groups[1].Value, @"<li class=""ProductProcedure__item"">海外発送：(.*?)</li>\n");
    Match way   = Regex.Match(mr.Groups[1].Value, @"<li class=""ProductProcedure__item"">発送方法(.*?)</li>\n");
    Match size  = Regex.Match(mr.Groups[1].Value, @"<span class=""ProductProcedure__bullet"">：</span>縦、横、高さの合計：(.*?)</li>\n");
    Match weight= Regex.Match(mr.Groups[1].Value, @"<span class=""ProductProcedure__bullet"">：</span>重さ：(.*?)</li>\n");

    MatchCollection methods = Regex.Matches(way.Groups[1].Value, @"<span class=""ProductProcedure__bullet"">：</span>((?:.|\n)+?)(</li>|</ul>|<li.*?>)");
    string shipRows         = string.Empty;
    for (int i = 0; i < methods.Count; i++)
    {
      // Splits one shipping entry into a name, an optional head/body pair that becomes the fee
      // text, and any remaining text.
      Match match3 = Regex.Match(methods[i].Groups[1].Value, @"^(?<name>.+?)(<.+?>|：)(<dt class=""ProductProcedure__rowHead"">(?<head>.+?)</dt><dd class=""ProductProcedure__rowBody"">(?<body>.+?)</dd>)?(?<etc>.*?)$");
      string tag1   = Regex.Replace(match3.Groups["name"].Value, @"<.*?>", "");
      string tag2   = match3.Groups["head"].Value + match3.Groups["body"].Value;
      string extend = Regex.Replace(match3.Groups["etc"].Value, @"(.+?：)?<.*?>", "");

      // When the name pattern yields nothing, the whole entry with tags removed is used as the
      // name.
      if (string.IsNullOrEmpty(tag1))
      {
        tag1 = Regex.Replace(methods[i].Groups[1].Value, @"<.*?>", "");
      }
      // When both a fee and extra text exist, the fee gets a trailing marker showing there is
      // more. When there is no fee, the extra text is shown instead.
      if (!string.IsNullOrEmpty(tag2) && !string.IsNullOrEmpty(extend))
      {
        tag2 += " 他...";
      }
      else if (string.IsNullOrEmpty(tag2))
      {
        tag2 = extend;
      }

      if (i == 0)
      {
        Table = Table.Replace("<&配送方法1a>", tag1);
        Table = Table.Replace("<&配送方法1b>", tag2);
      }
      else
      {
        shipRows += "<TD VALIGN=\"middle\" BGCOLOR=\"#EEEEEE\" WIDTH=\"1%\"><SMALL>" + tag1 + "</SMALL>\n";
        shipRows += "<TD VALIGN=\"middle\" BGCOLOR=\"#EEEEEE\" WIDTH=\"98%\"><SMALL>" + tag2 + "</SMALL></TD></TR>\n";
      }
    }
    // The row span equals the number of methods. Extra rows are inserted only with two or more
    // methods, and with none the first row shows dashes.
    Table = Table.Replace("<&配送数>", string.Format("ROWSPAN=\"{0}\"", methods.Count));
    if (methods.Count == 0)
    {
      Table = Table.Replace("<&配送方法1a>", " - ");
      Table = Table.Replace("<&配送方法1b>", " - ");
    }
    else if (methods.Count >= 2)
    {
      Table = Table.Replace("<!--&配送方法2-->", shipRows);
    }

    Table = Table.Replace("<&送料負担>", Regex.Replace(postage.Groups[1].Value, @"<.*?alt=""(?<alt>.*?)"".*?>", "(${alt})"));
    Table = Table.Replace("<&商品発送元地域>", place.Groups[1].Value);
    Table = Table.Replace("<&海外発送>", overseas.Groups[1].Value);
    Table = Table.Replace("<&寸法>", size.Groups[1].Value);
    Table = Table.Replace("<&重さ>", weight.Groups[1].Value);
    #endregion

    #region カテゴリ
    // This is the same breadcrumb extraction as the old parser, joined with " > " by hand.
    MatchCollection mc = Regex.Matches(Regex.Match(html, "<!--\nTopicPath\n-->((?:.|\n)+?)<!--\n/TopicPath\n-->").Groups[1].Value,
                                       "<a.+?\\s>[\n|\\s|<b>]*(.*?)</[ab]>");
    string c           = string.Empty;
    for (int i = 0; i < mc.Count; i++)
    {
      if (i != 0)
      {
        c += " > ";
      }
      c  += mc[i].Groups[1].Value;
    }
    Table = Table.Replace("<&カテゴリ>", c);

    #endregion

    #region 商品説明
    // As in the old parser, this block runs even when the description pattern fails, which leaves
    // an empty, image-filtered description in the template.
    Match description = Regex.Match(html, @"<div class=""ProductExplanation__commentBody.*?"">\n" +
                                          @"((?:.|\n)+?)\n" +
                                          @"</div>\n" +
                                          @"</div>\n" +
                                          @"</div>\n" +
                                          @"</div><!-- /adoc -->\n" +
                                          @"</div><!-- /.ProductExplanation -->");
    {
      Explain              = Properties.Resources.auc_exp;
      string setDescription = description.Groups[1].Value;
      setDescription        = GetNoImageExp(setDescription);

      Explain               = Explain.Replace("<&商品説明>", setDescription);
    }
    #endregion
  }
}
}
