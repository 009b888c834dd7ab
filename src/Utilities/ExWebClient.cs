using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Net;

namespace Utilities
{
	public class ExWebClient : WebClient
	{
		public bool CancelFlag;
		public ExWebClient() { }
		public ExWebClient(ExWebClient client) { }
		public string DownloadText(string url) { return string.Empty; }
		public void SetCookie(ExWebClient client) { }
		public string UploadData(string url, NameValueCollection data) { return string.Empty; }
		public string Login(UserData data) { return string.Empty; }
		public void Logout() { }
		public Image GetImage(string url) { return null; }
		public static void Sleep(int ms) { }
	}
}
