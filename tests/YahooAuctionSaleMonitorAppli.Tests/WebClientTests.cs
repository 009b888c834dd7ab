/*
 * Exercises ExWebClient and NtpDateTime against loopback sockets: a TCP listener answers as an
 * HTTP proxy, and a UDP socket sends NTP replies. Each test stores an answer function before it
 * makes requests. The accept thread hands every connection to Serve on the thread pool. Serve
 * reads the request line, headers and body, appends the whole text to log under a lock and writes
 * back what answer returns. Dispose stops the listener so that the next test can bind the port
 * again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Utilities;
using Xunit;

namespace YahooAuctionSaleMonitorAppli.Tests
{
	// A fake proxy on the YahooServer address and an SNTP answer on the NtpServer address of App.config.
	[Collection("YahooServer")]
	public class WebClientTests : IDisposable
	{
		readonly List<string> log = new List<string>();
		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 28380);
		/// <summary>
		/// Gets the whole request text and must return a complete raw HTTP response, which is what
		/// Page builds.
		/// </summary>
		Func<string, string> answer;

		public WebClientTests()
		{
			// Set before Start so that the next test's listener can bind port 28380 again just
			// after this one stopped.
			listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			listener.Start();
			// Stop in Dispose makes AcceptTcpClient throw SocketException, which ends this loop;
			// serving on the thread pool lets a delayed answer run beside later requests.
			new Thread(() => { try { while (true) { TcpClient c = listener.AcceptTcpClient(); Task.Run(() => Serve(c)); } } catch (SocketException) { } }) { IsBackground = true }.Start();
		}

		public void Dispose() { listener.Stop(); }

		void Serve(TcpClient client)
		{
			using (client) {
				StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII);
				StringBuilder request = new StringBuilder();
				int length = 0;
				// Headers end at the first empty line; int.Parse accepts the space left after the
				// 15-character Content-Length: prefix.
				for (string line; !string.IsNullOrEmpty(line = reader.ReadLine());) {
					request.AppendLine(line);
					if (line.StartsWith("Content-Length:")) length = int.Parse(line.Substring(15));
				}
				char[] body = new char[length];
				// Read can return fewer characters than asked, so it loops until the body is
				// complete.
				for (int n = 0; n < length;) n += reader.Read(body, n, length - n);
				string text = request.ToString() + new string(body);
				lock (log) log.Add(text);
				byte[] bytes = Encoding.UTF8.GetBytes(answer(text));
				client.GetStream().Write(bytes, 0, bytes.Length);
			}
		}

		static string Page(string body, string head = "200 OK\r\n")
		{
			// Content-Length counts UTF-8 bytes, so a body of 一 gives 3; the close headers match
			// Serve, which answers one request per connection.
			return "HTTP/1.1 " + head + "Content-Type: text/html; charset=utf-8\r\nContent-Length: "
				+ Encoding.UTF8.GetByteCount(body) + "\r\nConnection: close\r\nProxy-Connection: close\r\n\r\n" + body;
		}

		// Form1 cancels worker 2's request and at once starts the refresh on the same client.
		[Fact]
		public async Task CancelFlagEndsTheRunningRequestWhileTheClientIsShared()
		{
			// Only /slow is held 3 s; the flag set 500 ms in must end it with an empty string
			// while the second request on the same client still gets its answer.
			answer = r => { if (r.Contains("/slow")) Thread.Sleep(3000); return Page("ok"); };
			using (ExWebClient client = new ExWebClient()) {
				Task<string> slow = Task.Run(() => client.DownloadText("https://auctions.yahoo.co.jp/slow"));
				await Task.Delay(500);
				client.CancelFlag = true;
				Assert.Equal("ok", await Task.Run(() => client.DownloadText("https://auctions.yahoo.co.jp/fast")));
				Assert.Equal("", await slow);
			}
		}

		[Fact]
		public void NtpOffsetComesFromTheServerAnswer()
		{
			using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 28123))) {
				Task.Run(() => {
					foreach (int hours in new[] { 1, 0 }) {
						IPEndPoint ep = null;
						byte[] q = udp.Receive(ref ep), a = new byte[48];
						a[0] = 0x1C;
						// Seconds since 1900 fill the upper 32 bits of the 64-bit NTP timestamp,
						// fraction zero; the loop copies it big-endian into the receive (bytes 32
						// to 39) and transmit (40 to 47) fields.
						ulong stamp = (ulong)((DateTime.UtcNow.AddHours(hours) - new DateTime(1900, 1, 1)).Ticks / TimeSpan.TicksPerSecond) << 32;
						for (int i = 0; i < 8; i++) a[32 + i] = a[40 + i] = (byte)(stamp >> (56 - 8 * i));
						udp.Send(a, 48, ep);
					}
				});
				// The first reply runs one hour ahead; the dropped fraction puts the server
				// slightly behind, hence a range ending at 3600 s.
				Assert.InRange(NtpDateTime.GetTimeSpan().TotalSeconds, 3598, 3600);
				Assert.InRange(NtpDateTime.GetTimeSpan().TotalSeconds, -2, 0);
			}
		}

		[Fact]
		public void HttpsGoesThroughTheProxyAsHttpAndCopiesKeepTheCookies()
		{
			// Only the absolute http request line for /a sets the cookie, so getting 一 back shows
			// the https URL reached the proxy as http.
			answer = r => r.StartsWith("GET http://auctions.yahoo.co.jp/a HTTP/1.1")
				? Page("一", "200 OK\r\nSet-Cookie: T=abc; Domain=.yahoo.co.jp; Path=/\r\n") : Page("二");
			using (ExWebClient a = new ExWebClient()) {
				Assert.Equal("一", a.DownloadText("https://auctions.yahoo.co.jp/a"));
				using (ExWebClient b = new ExWebClient(a)) {
					Assert.Equal("二", b.DownloadText("https://page.auctions.yahoo.co.jp/b"));
				}
			}
			// The last request is the copy's, sent to another host within the cookie's domain.
			Assert.Contains("Host: page.auctions.yahoo.co.jp", log[log.Count - 1]);
			Assert.Contains("Cookie: T=abc", log[log.Count - 1]);
		}

		// Fake Yahoo after yahoo-pages.md §2.2: the password chooses the answer to the login POST.
		static string Yahoo(string r)
		{
			if (r.StartsWith("GET http://auctions.yahoo.co.jp/"))
				return r.Contains("T=ok") ? Page("ようこそ、<strong class=\"myauc-user\">seller01</strong>さん")
					: Page("<!-- Refresh login page every 15 minutes -->");
			if (r.StartsWith("GET http://login.yahoo.co.jp/config/login?.src=auc&.done=https%3A%2F%2Fauctions.yahoo.co.jp%2F"))
				return Page("<!-- Refresh login page every 15 minutes -->\n<form method=\"post\" name=\"login_form\" action=\"https://login.yahoo.co.jp/config/login?\">\n"
					+ "<input type=\"hidden\" name=\".done\" value=\"https://auctions.yahoo.co.jp/\">\n<input type=\"hidden\" name=\".albatross\" value=\"a1b2\">\n<input type=\"text\" name=\"login\" value=\"\">");
			// The form fields must come in the page's order with lower-case escapes; any other
			// request is answered 404.
			if (!r.StartsWith("POST http://login.yahoo.co.jp/config/login") || !r.Contains(".done=https%3a%2f%2fauctions.yahoo.co.jp%2f&.albatross=a1b2&login=Seller01&passwd="))
				return Page("?", "404 Not Found\r\n");
			if (r.EndsWith("passwd=good"))
				return Page("", "302 Found\r\nLocation: http://auctions.yahoo.co.jp/\r\nSet-Cookie: T=ok; Domain=.yahoo.co.jp; Path=/\r\n");
			return Page(r.EndsWith("passwd=bad") ? "IDまたはパスワードが正しくありません" : r.EndsWith("passwd=cap") ? "画像の文字認証" : "エラー");
		}

		[Theory]
		[InlineData("bad", "<&mistake>")]
		[InlineData("cap", "<&char_aut>")]
		[InlineData("stale", "<&error>")]
		public void LoginMapsTheErrorPages(string pass, string code)
		{
			answer = Yahoo;
			using (ExWebClient client = new ExWebClient()) {
				Assert.Equal(code, client.Login(new UserData("Seller01", pass)));
			}
		}

		[Fact]
		public void LoginSavesTheSessionAndReusesIt()
		{
			answer = Yahoo;
			UserData data = new UserData("Seller01", "good");
			using (ExWebClient client = new ExWebClient()) {
				Assert.Equal("seller01", client.Login(data));
			}
			// The name is taken from the page, seller01, not from the typed Seller01.
			Assert.Equal("seller01", data.Name);
			int count = log.Count;
			using (ExWebClient client = new ExWebClient()) {
				Assert.Equal("seller01", client.Login(data));
			}
			// The second login makes a single request, the top page check carrying the saved T=ok
			// cookie.
			Assert.Equal(count + 1, log.Count);
		}
	}
}
