using System;

namespace Utilities
{
	public static class NtpClient
	{
		public static DateTime GetNow() { throw new NotImplementedException(); }
	}
}
