using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Threading;

namespace Utilities
{
	/// <summary>
	/// WebBrowserコントロールを拡張したクラス
	/// </summary>
	/// <remarks>
	/// WebBrowserコントロールから使用可能になった主な機能はここに集約する。
	/// </remarks>
	public class ExWebBrowser : WebBrowser
	{
		/// <summary>
		/// RefreshやCloseを個別押下したときに飛びうるイベントメッセージ
		/// </summary>
		private enum APPCOMMAND
		{
			BROWSER_BACKWARD  = 1,
			BROWSER_FORWARD,
			BROWSER_REFRESH,
			BROWSER_STOP,
			BROWSER_SEARCH,
			BROWSER_FAVORITES,
			BROWSER_HOME,
		}
		// リンクのターゲットが[_blank]でもWebBrowser内で開く場合はfalseにする
		private bool newWindow;
		public bool NewWindowEnabled
		{
			get
			{
				return this.newWindow;
			}
			set
			{
				this.newWindow = value;
			}
		}
		// リンクのターゲットが[_blank]のとき、newWindowがfalseならnewProcessにより別プロセスで新しいページを開く。
		// newWindowがtrueであるならnewProcessは無視される。
		private bool newProcess;
		public bool NewProcessEnabled
		{
			get
			{
				return this.newProcess;
			}
			set
			{
				this.newProcess = value;
			}
		}
		// NavigateAndWaitメソッドで画面遷移の待機をする場合のタイムアウト値(デフォルト10秒)
		public TimeSpan Timeout = new TimeSpan(0,0,10);

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ExWebBrowser() : base() {
            // Keeps script errors on loaded pages from showing dialogs.
            ScriptErrorsSuppressed = true;
		}

		// doneFlagがtrueであれば画面遷移完了とする
		private bool doneFlag;

		private string newUrl = string.Empty;

		/// <summary>
		/// 遷移を実施し、遷移が完了するまで待機するメソッド
		/// </summary>
		/// <param name="url">遷移先URL</param>
		/// <returns>ページがロードされればtrueを返す。タイムアウトならfalse</returns>
		public bool NavigateAndWait(Uri url)
		{
			return this.NavigateAndWait(url.ToString());
		}

		/// <summary>
		/// 遷移を実施し、遷移が完了するまで待機するメソッド
		/// </summary>
		/// <param name="url">遷移先URL文字列</param>
		/// <returns>ページがロードされればtrueを返す。タイムアウトならfalse</returns>
		public bool NavigateAndWait(string url)
		{
			Navigate(url);

			return this.NavigateAndWait();
		}

		/// <summary>
		/// 遷移が完了するまで待機するメソッド
		/// </summary>
		/// <returns>ページがロードされればtrueを返す。タイムアウトならfalse</returns>
		public bool NavigateAndWait()
		{
			// 画面遷移の完了を判定するフラグ初期化
			doneFlag = false;
			var start = DateTime.Now;
			// 画面遷移が終わるか、タイムアウトするまで待つ
			while(!doneFlag) {

				if ( ( DateTime.Now - start ) > Timeout ) {
					// タイムアウトした
					return false;
				}

				// スリープの代わりをするメソッド。
				Application.DoEvents();
			}
			return true;
		}

		/// <summary>
		/// 画面遷移が発生したときに呼ばれるイベント
		/// </summary>
		/// <param name="e">イベント</param>
		protected override void OnNavigating(WebBrowserNavigatingEventArgs e)
		{
			base.OnNavigating(e);
		}

		/// <summary>
		/// 画面遷移終了したときに呼ばれるイベント
		/// </summary>
		/// <param name="e">イベント</param>
		protected override void OnNavigated(WebBrowserNavigatedEventArgs e)
		{
			base.OnNavigated(e);
		}

		/// <summary>
		/// 画面遷移終了したときに呼ばれるイベント
		/// </summary>
		/// <param name="e">イベント</param>
		protected override void OnDocumentCompleted(WebBrowserDocumentCompletedEventArgs e)
		{
			if ( Document != null ) {
				// Removed before adding, so a page that completes several times (for example, with
				// frames) keeps one handler.
				Document.Click -= this.Document_Click;
				Document.Click += this.Document_Click;
			}

			// Frames raise their own DocumentCompleted; only the top page's URL ends the wait.
			if ( e.Url == this.Url ) {
				// 画面遷移完了したというフラグを立てる(NavigateAndWaitが終了する)
				doneFlag = true;
			}

			base.OnDocumentCompleted(e);
		}
		protected override void OnDocumentTitleChanged(EventArgs e)
		{
			base.OnDocumentTitleChanged(e);
		}
		protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
		{
			base.OnPreviewKeyDown(e);
		}

		/// <summary>
		/// 新しいブラウザを開く命令が命令が発行されたときに呼ばれるイベント
		/// </summary>
		/// <param name="e">キャンセルを引数で渡す</param>
		protected override void OnNewWindow(CancelEventArgs e)
		{
			// Cancels the new window when NewWindowEnabled is false, and then, when
			// NewProcessEnabled is set, opens the last clicked link outside the control. The link
			// is used by this new window only.
			if ( (e.Cancel = !this.newWindow) ) {
				if ( newProcess ) {
					if(!string.IsNullOrEmpty(newUrl) ) RunProcess(newUrl);
				}
			}
			newUrl = string.Empty;
			base.OnNewWindow(e);
		}

		void Document_Click(object sender, HtmlElementEventArgs e)
		{
			if ( Document == null ){
				newUrl = string.Empty;
				return;
			}
			var element = Document.GetElementFromPoint(e.ClientMousePosition);
			while ( element != null && !element.TagName.ToLower().Equals("a") ) {
				element = element.Parent;
			}
			if ( element != null ) {
				// The leading and trailing commas make an exact match. The empty entry covers
				// links with no target attribute, which then open in place and leave newUrl empty.
				const string targets = ",_self,_parent,_top,,";
				var target = element.GetAttribute("target");
				newUrl = targets.Contains("," + target + ",")
					? string.Empty
					: element.GetAttribute("href");
			}
		}

		const string EXFILE = @"";
		/// <summary>
		/// 指定したURLで新しいプロセスを開始します。
		/// </summary>
		/// <param name="url">start URL (http or https)</param>
		void RunProcess(string url)
		{
			try {
				// Only a web address is opened; anything else (a path, a program) is not started.
				var uri = new Uri(url);
				if ( uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps ) return;
				var process = new System.Diagnostics.Process{StartInfo = new System.Diagnostics.ProcessStartInfo{
					FileName = File.Exists(EXFILE) ? EXFILE : uri.AbsoluteUri,
					Arguments = File.Exists(EXFILE) ? uri.AbsoluteUri : string.Empty,
				}};
				process.Start();
			} catch {
			}
		}

		private short GET_APPCOMMAND_LPARAM(IntPtr lParam)
		{
			// Takes the high word of lParam and clears its device bits (0xF000), which leaves the
			// command number.
			return (short) ((((Int64) lParam) & 0xFFFF0000) >> 16 & ~0xF000);
		}

		protected override void WndProc(ref Message m)
		{
			const int WM_APPCOMMAND = 0x319;
			// check for WM_APPCOMMAND message
			if ( m.Msg == WM_APPCOMMAND )
			{
				// Commands are handled here and the message is still passed to the base class
				// afterwards.
				switch(GET_APPCOMMAND_LPARAM(m.LParam))
				{
					case (int)APPCOMMAND.BROWSER_BACKWARD:
						this.GoBack();
						break;
					case (int)APPCOMMAND.BROWSER_FORWARD:
						this.GoForward();
						break;
					case (int)APPCOMMAND.BROWSER_REFRESH:
						this.Refresh();
						break;
					case (int)APPCOMMAND.BROWSER_STOP:
						this.Stop();
						break;
					case (int)APPCOMMAND.BROWSER_SEARCH:
						this.GoSearch();
						break;
					case (int)APPCOMMAND.BROWSER_HOME:
						this.GoHome();
						break;
					case (int)APPCOMMAND.BROWSER_FAVORITES:
						break;
					default:
						break;
				}
			}
			base.WndProc(ref m);
		}

	}
}
