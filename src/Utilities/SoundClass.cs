// SoundClass.cs
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Media;
using System.Windows.Forms;

namespace Utilities
{
	/// <summary>
	/// Play media in formats supported by the Windows Media Player,
	/// including .mp3 and .wav, as well as system notifications.
	/// </summary>
	public class SoundClass
	{
		/// <summary>
		/// Constants, as defined as values of the fdwSound parameter in the
		/// PlaySound Windows API function.
		/// Not all flags are imported or supported by this class.
		/// </summary>
		public enum PlaySoundFlags : int
		{
			SND_SYNC = 0x0000,
			SND_ASYNC = 0x0001,
			SND_NODEFAULT = 0x0002,
			SND_MEMORY = 0x0004,
			SND_LOOP = 0x0008,
			SND_NOSTOP = 0x0010,
			SND_NOWAIT = 0x00002000,
			SND_ALIAS = 0x00010000,
			/// <summary>
			/// SND_ALIAS_ID contains the SND_ALIAS bit (0x00110000 includes 0x00010000), and
			/// SND_RESOURCE contains SND_MEMORY (0x00040004 includes 0x0004).
			/// </summary>
			SND_ALIAS_ID = 0x00110000,
			SND_FILENAME = 0x00020000,
			SND_RESOURCE = 0x00040004,
			SND_PURGE = 0x40,
			SND_APPLICATION = 0x80,
		}
		
		/// <summary>
		/// 音声ファイルを MCI で開く際に使用するエイリアス。
		/// </summary>
		private const string _alias = "MediaFile";
		/// <summary>
		/// A single Windows Forms timer is shared by every PlayFileSound call. Its Tick is raised
		/// on the thread running the message loop, and it serves as a one-shot stop for the file
		/// now playing.
		/// </summary>
		private static System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		
		/// <summary>
		/// 指定された音声ファイルを、指定されたサウンド カードで再生することを Windows に指示します。
		/// </summary>
		[DllImport( "winmm.dll", CharSet = CharSet.Auto )]
		private static extern bool PlaySound(
			[MarshalAs( UnmanagedType.LPTStr )] String pszSound,
			IntPtr hmod,
			PlaySoundFlags fdwSound
			);

		/// <summary>
		/// Plays the system sound registered under the given alias asynchronously.
		/// </summary>
		/// <param name="alias">エイリアス</param>
		public static void PlayAliasSound( string alias )
		{
			// SND_ASYNC makes the call return at once. SND_ALIAS reads the string as a registered
			// sound name, such as "SystemStart", rather than as a file path.
			PlaySound(
				alias,
				System.IntPtr.Zero, 
				PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_ALIAS
				);

		}//end of PlayAliasSound()

		
		/// <summary>
		/// システム サウンドを再生します。
		/// </summary>
		/// <param name="num">番号。</param>
		public static void PlaySystemSound( int num )
		{
			// Numbers 0 to 4 each select a SystemSounds entry. Any other number plays nothing.
			switch( num )
			{
				case( 0 ):
					System.Media.SystemSounds.Asterisk.Play();
					break;

				case( 1 ):
					System.Media.SystemSounds.Beep.Play();
					break;

				case( 2 ):
					System.Media.SystemSounds.Exclamation.Play();
					break;

				case( 3 ):
					System.Media.SystemSounds.Hand.Play();
					break;

				case( 4 ):
					System.Media.SystemSounds.Question.Play();
					break;
			}//end of switch
		}//end of PlaySystemSound()


		/// <summary>
		/// ファイル・サウンドを再生します。
		/// </summary>
		/// <param name="file">ファイル</param>
		/// <param name="milliseconds">ミリ秒</param>
		public static void PlayFileSound( string file, int milliseconds )
		{
			// The timer is stopped before the new sound starts, so a tick left over from an
			// earlier call cannot cut the new sound short.
			timer.Stop();

			// Every file shares the one MCI alias, so whatever is playing under it must be stopped
			// and closed before the alias can be opened again.
			StopFileSound();

			// Zero or less plays the file to its end with no timer, e.g. when a profile's stop
			// flag is set.
			if( milliseconds > 0 )
			{
				// Removing the handler before adding it keeps exactly one handler attached,
				// however many times this runs.
				timer.Tick      -= new EventHandler( timer_Tick );
				timer.Tick      += new EventHandler( timer_Tick );

				timer.Interval = milliseconds;
				timer.Start();
			}

			PlayFileSound( file );

		}//end of PlayFileSound()


		private static void timer_Tick( object sender, EventArgs e )
		{
			// Stopping first makes the timer fire once per PlayFileSound call instead of repeating
			// every interval.
			timer.Stop();

			StopFileSound();
		}
		
		
		/// <summary>
		/// PlayFileSound()
		/// </summary>
		/// <param name="file">file</param>
		private static void PlayFileSound( string file )
		{
			string cmd;

			// The path is quoted so that spaces survive, and type mpegvideo lets MCI open .mp3 as
			// well as .wav.
			cmd = "open \"" + file + "\" type mpegvideo alias " + _alias;
			// A nonzero MCI error code, e.g. for a missing file, means the alias did not open, so
			// play is skipped.
			if( mciSendString( cmd, null, 0, IntPtr.Zero ) != 0 ) return;
			
			mciSendString( "play "  + _alias, null, 0, IntPtr.Zero );
		}

		
		/// <summary>
		/// StopFileSound()
		/// </summary>
		private static void StopFileSound()
		{
			// Return codes are ignored, so this also runs when nothing is open under the alias.
			mciSendString( "stop "  + _alias, null, 0, IntPtr.Zero );
			mciSendString( "close " + _alias, null, 0, IntPtr.Zero );
		}
		
		
		/// <summary>
		/// 指定された MCI コマンド文字列を送信し、追加情報をあらかじめ指定されたバッファーに返します (使用可能な場合)。MCI コマンドの追加情報を受け取るために、呼び出し元のウィンドウを指定することもできます。
		/// </summary>
		[DllImport( "winmm.dll" )]
		private static extern int mciSendString(
			string command, StringBuilder buffer, int bufferSize, IntPtr hwndCallback
			);


		// エイリアスの一覧
		public static string[] Aliases = GetAliases();


		/// <summary>
		/// SoundProfileの音を再生。
		/// </summary>
		/// <param name="profile">プロファイル</param>
		public static void PlaySound( int profile )
		{
			// Exceptions from the settings lookup or from playback are discarded, so a sound
			// problem never reaches the caller.
			try
			{
				PlaySoundThrowError( profile );
			}
			catch
			{
			}
		}


		/// <summary>
		/// SoundProfileの音を再生。
		/// </summary>
		/// <param name="profile">プロファイル</param>
		private static void PlaySoundThrowError( int profile )
		{
			// Profiles 1 to 4 each read their own settings group, and other values play nothing.
			// When the stop flag is set, the time is 0 and the sound is not cut off. Otherwise the
			// setting is multiplied by 1000, e.g. 2.5 gives 2500 ms, and the cast drops any
			// fraction of a millisecond.
			switch( profile )
			{
				case 1:
					int index = YahooAuctionSaleMonitorAppli.Properties.Settings.Default.s_index1;
					string file = YahooAuctionSaleMonitorAppli.Properties.Settings.Default.s_file1;
					int time =
						YahooAuctionSaleMonitorAppli.Properties.Settings.Default.s_stop1 ? 0 :
						(int)( YahooAuctionSaleMonitorAppli.Properties.Settings.Default.s_time1 * 1000 );

					PlaySound( index, file, time );
					break;

				case 2:
					index = YahooAuctionSaleMonitorAppli.Properties.Settings.Default.s_index2;
					file = YahooAuctionSaleMonitorAppli.Properties.Settings.Default.s_file2;
					time =
						YahooAuctionSaleMonitorAppli.Properties.Settings.Default.s_stop2 ? 0 :
						(int)( YahooAuctionSaleMonitorAppli.Properties.Settings.Default.s_time2 * 1000 );

					PlaySound( index, file, time );
					break;

				case 3:
					index = YahooAuctionSaleMonitorAppli.Properties.Settings.Default.s_index3;
					file = YahooAuctionSaleMonitorAppli.Properties.Settings.Default.s_file3;
					time =
						YahooAuctionSaleMonitorAppli.Properties.Settings.Default.s_stop3 ? 0 :
						(int)( YahooAuctionSaleMonitorAppli.Properties.Settings.Default.s_time3 * 1000 );

					PlaySound( index, file, time );
					break;

				case 4:
					index = YahooAuctionSaleMonitorAppli.Properties.Settings.Default.s_index4;
					file = YahooAuctionSaleMonitorAppli.Properties.Settings.Default.s_file4;
					time =
						YahooAuctionSaleMonitorAppli.Properties.Settings.Default.s_stop4 ? 0 :
						(int)( YahooAuctionSaleMonitorAppli.Properties.Settings.Default.s_time4 * 1000 );

					PlaySound( index, file, time );
					break;
			}
		}
		

		/// <summary>
		/// 音を再生。
		/// </summary>
		/// <param name="index">リスト・アイテムの番号</param>
		/// <param name="file">音声ファイル</param>
		/// <param name="milliseconds">ミリ秒</param>
		public static void PlaySound( int index, string file, int milliseconds )
		{
			// The index is the position chosen in the GetItems list. Indices 1 to 5 map to
			// SystemSounds 0 to 4, 7 plays the file, and 9 to 36 map to Aliases[0] through
			// Aliases[27], e.g. 9 plays "SystemStart". Indices 0, 6 and 8, and anything outside
			// these ranges, play nothing.
			if( 1 <= index && index <= 5 )
				PlaySystemSound( index - 1 );

			else if( index == 7 )
				PlayFileSound( file, milliseconds );

			else if( 9 <= index && index <= 36 )
				PlayAliasSound( Aliases[index - 9] );
		}


		/// <summary>
		/// リスト・アイテムを取得。
		/// </summary>
		/// <param name="num">優先順位</param>
		/// <returns>リスト・アイテム</returns>
		public static string[] GetItems( int num )
		{
			// The positions here are the indices that PlaySound(index, file, milliseconds)
			// dispatches on. Inserting or moving an entry therefore changes which sound each saved
			// index plays. num only appears in the prompt at item 0.
			string[] list = 
			{
			   "★優先順位" + num + "番の音を登録してください。",	// 0
			   "メッセージ（情報）",									// 1
			   "一般の警告音",										// 2
			   "メッセージ（警告）",									// 3
			   "システムエラー",										// 4
			   "メッセージ（問い合わせ）",							// 5
			   "--------------------------------------",			// 6 
			   "音声ファイルの読込み",								// 7
			   "--------------------------------------",			// 8 
			   "Windowsの起動",										// 9
			   "Windowsの終了",										// 10
			   "Windowsログオフ",									// 11
			   "Windowsログオン",									// 12
			   "システムエラー",										// 13
			   "システム通知",										// 14
			   "ツールバーバインドの表示",							// 15
			   "デバイスの切断",										// 16
			   "デバイスの接続",										// 17
			   "デバイスの接続の失敗",								// 18
			   "バッテリー切れアラーム",								// 19
			   "バッテリー低下アラーム",								// 20
			   "プログラムエラー",									// 21
			   "プログラムの起動",									// 22
			   "プログラムの終了",									// 23
			   "メッセージ（警告）",									// 24
			   "メッセージ（情報）",									// 25
			   "メッセージ（問い合わせ）",							// 26
			   "メニューコマンド",									// 27
			   "メニューポップアップ",								// 28
			   "一般の警告音",										// 29
			   "印刷完了",											// 30
			   "元に戻す（拡大）",									// 31
			   "元に戻す（縮小）",									// 32
			   "最小化",												// 33
			   "最大化",												// 34
			   "新着メールの通知"									// 35
			};

			return list;
		}


		/// <summary>
		/// エイリアスの一覧の取得。
		/// </summary>
		/// <returns>エイリアスの一覧</returns>
		public static string[] GetAliases()
		{
			// Order matters: entry i is played for list index i + 9, so the 28 entries cover
			// indices 9 to 36. A new array is built on each call, while the static Aliases field
			// keeps the one made at type initialization.
			string[] aliases = 
			{
				"SystemStart",
				"SystemExit",
				"WindowsLogoff",
				"WindowsLogon",
				"SystemHand",
				"SystemNotification",
				"ShowBand",
				"DeviceDisconnect",
				"DeviceConnect",
				"DeviceFail",
				"CriticalBatteryAlarm",
            	"LowBatteryAlarm",
				"AppGPFault",
				"Open",
				"Close",
				"SystemExclamation",
				"SystemAsterisk",
				"SystemQuestion",
				"MenuCommand",
				"MenuPopup",
				".Default",
				"PrintComplete",
				"RestoreUp",
				"RestoreDown",
				"Minimize",
				"Maximize",
				"MailBeep",
				"CCSelect",
			};

			return aliases;
		}

	}
}
