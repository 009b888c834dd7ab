using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Utilities
{
	/// <summary>
	/// WebClient with its own cookies. With appSettings "YahooServer" set, every request goes
	/// through that HTTP proxy and https:// is sent as http://.
	/// </summary>
	public class ExWebClient : WebClient
	{
		private const string LoginUrl = "https://login.yahoo.co.jp/config/login?.src=auc&.done=";
		private const string LogoutUrl = "https://login.yahoo.co.jp/config/login?logout=1&.src=auc&.done=https://auctions.yahoo.co.jp/";
		// Auth-only page: without a session it answers with the login page and its marker.
		private const string CheckUrl = "https://auctions.yahoo.co.jp/openuser/jp/show/mystatus?select=selling&picsnum=50&apg=1";
		private const string Marker = "<!-- Refresh login page every 15 minutes -->";
		private static readonly Uri[] Hosts = {
			new Uri("https://login.yahoo.co.jp/"), new Uri("https://auctions.yahoo.co.jp/"),
			new Uri("https://page.auctions.yahoo.co.jp/"), new Uri("https://contact.auctions.yahoo.co.jp/") };

		private static readonly string Server = Setting("YahooServer");

		private CookieContainer cookies = new CookieContainer();
		private WebRequest request, cancelled;

		/// <summary>
		/// Setting true aborts the running request, which then gives an empty result.
		/// </summary>
		public bool CancelFlag {
			get { return cancelled != null && cancelled == request; }
			set { if (value && (cancelled = request) != null) cancelled.Abort(); }
		}

		public ExWebClient() { }

		public ExWebClient(ExWebClient client) { SetCookie(client); }

		protected override WebRequest GetWebRequest(Uri address)
		{
			if (!string.IsNullOrEmpty(Server) && address.Scheme == Uri.UriSchemeHttps) {
				address = new Uri("http://" + address.AbsoluteUri.Substring(8));
			}
			WebRequest r = base.GetWebRequest(address);
			if (!string.IsNullOrEmpty(Server)) {
				r.Proxy = new WebProxy(Server.Contains("://") ? Server : "http://" + Server);
			}
			HttpWebRequest http = r as HttpWebRequest;
			if (http != null) http.CookieContainer = cookies;
			return request = r;
		}

		// appSettings value read from the config file itself: on Mono the first use of System.Web
		// (HttpUtility) empties ConfigurationManager.AppSettings in a secondary AppDomain, as in tests.
		internal static string Setting(string key)
		{
			KeyValueConfigurationElement e = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings[key];
			return e == null ? null : e.Value;
		}

		/// <summary>
		/// Copies the cookies of another client into this one.
		/// </summary>
		public void SetCookie(ExWebClient client)
		{
			foreach (Uri uri in Hosts) cookies.Add(client.cookies.GetCookies(uri));
		}

		public string DownloadText(string url) { return Encoding.UTF8.GetString(Send(url, null)); }

		public string UploadData(string url, NameValueCollection data) { return Encoding.UTF8.GetString(UploadValues(url, data)); }

		// Form POSTs through Send: WebClient.UploadValues leaves its method and length on the client,
		// and the next Send would reuse them for a request without a body (Mono waits for it).
		public new byte[] UploadValues(string url, string method, NameValueCollection data) { return UploadValues(url, data); }

		public new byte[] UploadValues(string url, NameValueCollection data)
		{
			string body = string.Join("&", data.AllKeys.Select(key => HttpUtility.UrlEncode(key) + "=" + HttpUtility.UrlEncode(data[key])));
			return Send(url, Encoding.ASCII.GetBytes(body));
		}

		// Sends a GET, or a form POST when body is given. Unlike the WebClient methods this lets
		// several threads share the client, as Form1's workers do.
		private byte[] Send(string url, byte[] body)
		{
			WebRequest r = GetWebRequest(new Uri(url));
			try {
				if (body != null) {
					r.Method = "POST";
					r.ContentType = "application/x-www-form-urlencoded";
					using (Stream stream = r.GetRequestStream()) stream.Write(body, 0, body.Length);
				}
				using (WebResponse response = r.GetResponse())
				using (MemoryStream memory = new MemoryStream()) {
					response.GetResponseStream().CopyTo(memory);
					return memory.ToArray();
				}
			} catch (Exception) when (cancelled == r) {
				return new byte[0];
			}
		}

		public Image GetImage(string url)
		{
			try {
				return Image.FromStream(new MemoryStream(Send(url, null)));
			} catch {
				return null;
			}
		}

		public static void Sleep(int ms) { System.Threading.Thread.Sleep(ms); }

		// Signs in with the saved cookies of data, else with its ID and password. Returns the
		// signed-in ID or a "<&...>" code, and stores the session cookies in data.
		public string Login(UserData data)
		{
			try {
				cookies = data.GetCookies();
				string id = data.CookieList.Count > 0 ? SignedInID(data) : null;
				if (id == null) {
					string html = DownloadText(LoginUrl + Uri.EscapeDataString(CheckUrl));
					NameValueCollection form = new NameValueCollection();
					foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"(.*?)\" value=\"(.*?)\"")) {
						form[WebUtility.HtmlDecode(m.Groups[1].Value)] = WebUtility.HtmlDecode(m.Groups[2].Value);
					}
					form["login"] = data.ID;
					form["passwd"] = data.Pass;
					html = UploadData(WebUtility.HtmlDecode(Regex.Match(html, "<form[^>]*action=\"(.*?)\"").Groups[1].Value), form);
					if (html.Contains("IDまたはパスワードが正しくありません")) return "<&mistake>";
					if (html.Contains("文字認証")) return "<&char_aut>";
					id = SignedInID(data);
					if (id == null) return "<&error>";
				}
				data.SetCookies(cookies, Hosts[1]);
				data.Name = id;
				data.Date = DateTime.Now;
				return id;
			} catch (Exception) {
				return "<&error>";
			}
		}

		// The ID shown on the auth-only page, data.ID when it shows none, or null without a session.
		private string SignedInID(UserData data)
		{
			string html = DownloadText(CheckUrl);
			if (html.Contains(Marker)) return null;
			Match m = Regex.Match(html, "<strong class=\"myauc-user\">(.+?)</strong>");
			return m.Success ? m.Groups[1].Value : data.ID;
		}

		public void Logout()
		{
			try {
				Send(LogoutUrl, null);
			} catch (WebException) {
			}
			cookies = new CookieContainer();
		}
	}
}
