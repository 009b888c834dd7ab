/*
 * Keeps a process-wide offset between the local clock and the time from NtpClient.GetNow, and
 * serves Now and Today as local time plus that offset. The static constructor subscribes to
 * network-availability and system-clock changes, and either one starts the System.Timers timer,
 * whose Elapsed handler calls GetTimeSpan(true). GetDateTime records success or failure in status,
 * and GetTimeSpan uses it to store the offset and raise TimeChanged, to report failure, or to
 * reschedule the timer. Date-text parsing fills in a missing year using the synced clock.
 */
using System;
using System.Net.Sockets;
using System.Timers;
using System.Text.RegularExpressions;

using Timer = System.Timers.Timer;

namespace Utilities {
	public static class NtpDateTime {
		public static DateTime Today { get { return NtpDateTime.Now.Date; } }
		public static DateTime Now { get { return DateTime.Now + NtpDateTime.Span; } }
		public static TimeSpan Span { get { return NtpDateTime.span; } }

		private static TimeSpan span = default(TimeSpan);
		private static Timer timer = new Timer();
		/// <summary>
		/// Starting from 1, each failed fetch adds one, so four consecutive failures reach
		/// retry_max and stop the retries.
		/// </summary>
		private static int status = 1; // 0: successed. 1: failed. 2-x failed x times.
		private const int retry_max = 5;

		public delegate void TimeChangedEventHandler(object sender, TimeChangedEventArgs e);
		public static event TimeChangedEventHandler TimeChanged;
		internal static void OnTimeChanged(TimeChangedEventArgs e) {
			if (TimeChanged != null) TimeChanged(null, e);
		}

		static NtpDateTime() {
			System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;
			Microsoft.Win32.SystemEvents.TimeChanged += SystemEvents_TimeChanged;
			timer.Elapsed += timer_Elapsed;
		}

		public static void Dispose() {
			System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged -= NetworkChange_NetworkAvailabilityChanged;
			Microsoft.Win32.SystemEvents.TimeChanged -= SystemEvents_TimeChanged;
			timer.Elapsed -= timer_Elapsed;
		}

		private static void NetworkChange_NetworkAvailabilityChanged(object sender, System.Net.NetworkInformation.NetworkAvailabilityEventArgs e) {
			// Dealing with status conflict.
			if (e.IsAvailable && !NtpDateTime.timer.Enabled && NtpDateTime.status != 0) {
				// A first attempt is scheduled 2.5 s later, and only when none is pending and the
				// last one did not succeed.
				NtpDateTime.status = 1;
				NtpDateTime.timer.Interval = 2500;
				NtpDateTime.timer.Start();
			} else if (!e.IsAvailable) {
				NtpDateTime.timer.Stop();
			}
		}

		private static void SystemEvents_TimeChanged(object sender, EventArgs e) {
			// A changed system clock makes the stored offset stale, so a resync starts whatever
			// the last status was.
			if (!NtpDateTime.timer.Enabled && System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()) {
				NtpDateTime.status = 1;
				NtpDateTime.timer.Interval = 2500;
				NtpDateTime.timer.Start();
			}
		}

		private static void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
			// Disabling the timer makes each tick a single attempt; GetTimeSpan restarts it only
			// when a retry is needed.
			NtpDateTime.timer.Enabled = false;
			GetTimeSpan(true);
		}

		public static TimeSpan GetTimeSpan() {
			return GetTimeSpan(false);
		}

		public static TimeSpan GetTimeSpan(bool retry) {
			// On failure GetDateTime returns the local time, so newSpan is near zero, but it is
			// then never stored because status is not 0.
			TimeSpan oldSpan, newSpan = GetDateTime() - DateTime.Now;
			if (NtpDateTime.status == 0 || NtpDateTime.status >= NtpDateTime.retry_max) {
				oldSpan = NtpDateTime.Span;
				TimeChangedEventArgs e = new TimeChangedEventArgs(oldSpan);
				if (NtpDateTime.status == 0) e.NewSpan = NtpDateTime.span = newSpan;
				e.Succeed = NtpDateTime.status == 0;
				OnTimeChanged(e);
			} else if (retry) {
				// Retries are scheduled only on the timer path; the parameterless overload makes
				// one attempt.
				NtpDateTime.timer.Interval = 5000;
				NtpDateTime.timer.Start();
			}

			return NtpDateTime.Span;
		}

		public static DateTime GetDateTime() {
			try {
				DateTime dt = NtpClient.GetNow();
				NtpDateTime.status = 0;
				return dt;
			} catch {
				NtpDateTime.status++;
				return DateTime.Now;
			}
		}

		public static bool TryParseEx(string text, out DateTime s_date) {
			try {
				// The parsed date is kept within about 180 days before tomorrow. For example, with
				// today on January 2, the text 12/28 parses as December 28 of the current year,
				// which lies after tomorrow, so it moves back one year.
				DateTime e_date = NtpDateTime.Now.AddDays(1);
				if (!TryParse(text, out s_date)) {
					throw new Exception(string.Empty);
				}
				// Check year end.
				if (e_date - s_date < TimeSpan.Zero) {
					s_date = s_date.AddYears(-1);
				}
				// Check year begining.
				if (e_date - s_date > new TimeSpan(180, 0, 0, 0))
				{
					s_date = s_date.AddYears(1);
				}
				return true;
			} catch {
				s_date = DateTime.MinValue;
				return false;
			}
		}

		/// <summary>
		/// The end date is kept within 180 days after s_date. With s_date on December 20, the text
		/// 1/3 parses as January 3 of that year, which is before the start, so it becomes January 3
		/// of the next year.
		/// </summary>
		public static bool TryParseEx(string text, DateTime s_date, out DateTime e_date) {
			try {
				if (!TryParse(text, out e_date)) {
					throw new Exception(string.Empty);
				}
				// Check year end.
				if (e_date - s_date < TimeSpan.Zero) {
					e_date = e_date.AddYears(1);
				}
				// Check year begining.
				if (e_date - s_date > new TimeSpan(180, 0, 0, 0)) {
					e_date = e_date.AddYears(-1);
				}
				return true;
			} catch {
				e_date = DateTime.MinValue;
				return false;
			}		
		}

		#region Workaround Regex Functions
		// Workaround for parsing data to Yahoo server.
		public static bool TryParse(string text, out DateTime date) {
			// A parenthesised day-of-week, in either half- or full-width brackets, is removed
			// between the date and the time, so 3/15 (Fri) 10:00 keeps only the date and time
			// parts.
			Regex regex = new Regex(@"(?<date>([\s\d]+[年/])?[\s\d]+[月/][\s\d]+日?)\s*(?<dow>[\(（].+?[\)）])?\s*(?<time>.*)?");
			if (regex.Match(text).Success) {
				text = regex.Replace(text, "${date} ${time}");
			}
			// Append the Year digit on Finished Date.
			if (!Regex.Match(text, @"[\s\d]+[年/][\s\d]+[月/][\s\d]+日?.*?").Success) {
				if (Regex.Match(text, @"[\s\d]+[月/][\s\d]+日.*?").Success) {
					text = string.Format("{0}年{1}", NtpDateTime.Now.Year, text);
				} else if (Regex.Match(text, @"[\s\d]+/[\s\d]+.*?").Success) {
					text = string.Format("{0}/{1}", NtpDateTime.Now.Year, text);
				}
			}

			// When the text still has no year, the synced current year is put in front of it by
			// the checks above.
			return DateTime.TryParse(text, out date);
		}
		#endregion
	}

	public class TimeChangedEventArgs : EventArgs {
		public bool Succeed;
		public TimeSpan OldSpan;
		/// <summary>
		/// NewSpan stays zero unless the attempt succeeded.
		/// </summary>
		public TimeSpan NewSpan = TimeSpan.Zero;
		public TimeChangedEventArgs(TimeSpan span) {
			OldSpan = span;
		}
	}
}
