using System;
using System.Net;
using System.Net.Sockets;

namespace Utilities
{
	/// <summary>
	/// SNTP client for the server in appSettings "NtpServer" (host or host:port).
	/// </summary>
	public static class NtpClient
	{
		private static readonly DateTime Epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Local time corrected by the server's clock. Throws on failure or after 3 seconds.
		/// </summary>
		public static DateTime GetNow()
		{
			string server = ExWebClient.Setting("NtpServer");
			string[] host = (string.IsNullOrEmpty(server) ? "ntp.nict.jp" : server).Split(':');
			byte[] packet = new byte[48];
			packet[0] = 0x1B; // LI 0, VN 3, Mode 3 (client)
			using (UdpClient udp = new UdpClient()) {
				udp.Client.ReceiveTimeout = 3000;
				udp.Connect(host[0], host.Length > 1 ? int.Parse(host[1]) : 123);
				DateTime t1 = DateTime.UtcNow;
				udp.Send(packet, packet.Length);
				IPEndPoint ep = null;
				byte[] answer = udp.Receive(ref ep);
				DateTime t4 = DateTime.UtcNow;
				if (answer.Length < 48 || (answer[0] & 7) != 4) throw new Exception("Invalid NTP answer.");
				// Offset = ((t2 - t1) + (t3 - t4)) / 2 with t2 received and t3 sent by the server.
				long offset = ((Stamp(answer, 32) - t1) + (Stamp(answer, 40) - t4)).Ticks / 2;
				return t4.AddTicks(offset).ToLocalTime();
			}
		}

		private static DateTime Stamp(byte[] data, int index)
		{
			ulong seconds = 0, fraction = 0;
			for (int i = 0; i < 4; i++) {
				seconds = seconds << 8 | data[index + i];
				fraction = fraction << 8 | data[index + 4 + i];
			}
			return Epoch.AddTicks((long)seconds * TimeSpan.TicksPerSecond + (long)(fraction * TimeSpan.TicksPerSecond >> 32));
		}
	}
}
