/*
 * Holds the older per-account record, stored as one comma-separated line: ID in clear, then Pass
 * and ten string fields encrypted with CipherClass, then the login date. The text constructor
 * parses that line and GetText writes it. JsonData.GetUserData(UserInfo) copies ID, Name, Pass and
 * LoginDate into a UserData. CheckCookies empties the ten fields when the password differs or the
 * login is older than span.
 */
using System;
using System.Collections.Generic;

namespace Utilities
{
	public class UserInfo
	{
		/// <summary>
		/// This is 3650 days, about ten years without leap days.
		/// </summary>
		private static TimeSpan span = new TimeSpan( 365 * 10, 0, 0, 0 );

		public string   Name = string.Empty;

		public string   ID = string.Empty;

		public string   Pass = string.Empty;

		public DateTime LoginDate = DateTime.MinValue;

		public string B;

		public string F;

		public string Y;

		public string T;

		public string SSL;

		public string _n;

		public string XB;

		public string XC;

		public string YLF;

		public string YLS;

		public string fbp;

		public Dictionary<string, string> WorkDict = new Dictionary<string, string>();


		// 初期化。
		public UserInfo( string id, string pass )
		{
			ID   = id.Trim();
			Pass = pass.Trim();

			B = F = Y = T = SSL = _n = XB = XC = YLF = YLS = string.Empty;
		}

		// 初期化。
		public UserInfo( string text )
		{
			// Field 0 is the ID, 1 the password, 2 to 11 the ten fields in declaration order, and
			// 12 the date. For example, "abc,K" sets ID and Pass and leaves the rest empty, and
			// text with no comma becomes the ID alone.
			String[] value = text.Split( ',' );

			ID = value[0];

			if( value.Length > 1 )
				Pass = CipherClass.Decrypt( value[1] );


			B = F = Y = T = SSL = _n = XB = XC = YLF = YLS = string.Empty;

			if( value.Length > 2 )
				B = CipherClass.Decrypt( value[2] );

			if( value.Length > 3 )
				F = CipherClass.Decrypt( value[3] );

			if( value.Length > 4 )
				Y = CipherClass.Decrypt( value[4] );

			if( value.Length > 5 )
				T = CipherClass.Decrypt( value[5] );

			if( value.Length > 6 )
				SSL = CipherClass.Decrypt( value[6] );

			if( value.Length > 7 )
				_n = CipherClass.Decrypt( value[7] );

			if( value.Length > 8 )
				XB = CipherClass.Decrypt( value[8] );

			if( value.Length > 9 )
				XC = CipherClass.Decrypt( value[9] );

			if( value.Length > 10 )
				YLF = CipherClass.Decrypt( value[10] );

			if( value.Length > 11 )
				YLS = CipherClass.Decrypt( value[11] );

			// If parsing fails, TryParse leaves LoginDate at DateTime.MinValue.
			if( value.Length > 12 )
				DateTime.TryParse( value[12], out LoginDate );
		}

		public bool ClearCookies()
		{
			B = F = Y = T = SSL = _n = XB = XC = YLF = YLS = string.Empty;
			return true;
		}

		public bool CheckCookies( string pass )
		{
			// A never-set LoginDate of DateTime.MinValue is always older than span, so in that
			// case the fields are emptied too.
			if( !string.Equals( Pass, pass ) || DateTime.Now - LoginDate > span )
			{
				B = F = Y = T = SSL = _n = XB = XC = YLF = YLS = string.Empty;
				Pass = pass;
				return false;
			}

			return true;
		}

		/// <summary>
		/// データをテキストで取得。
		/// </summary>
		public string GetText()
		{
			// The date is written with the current culture's "G" pattern and read back by TryParse
			// in the current culture, so writing and reading need the same culture.
			string text = 
				ID + "," + 
				CipherClass.Encrypt( Pass ) + "," +
				CipherClass.Encrypt( B ) + "," +
				CipherClass.Encrypt( F ) + "," +
				CipherClass.Encrypt( Y ) + "," +
				CipherClass.Encrypt( T ) + "," +
				CipherClass.Encrypt( SSL ) + "," +
				CipherClass.Encrypt( _n ) + "," +
				CipherClass.Encrypt( XB ) + "," +
				CipherClass.Encrypt( XC ) + "," +
				CipherClass.Encrypt( YLF ) + "," +
				CipherClass.Encrypt( YLS ) + "," +
				LoginDate.ToString( "G" );

			return text;
		}


		public override string ToString()
		{
			return ID;
		}

		public override bool Equals( object obj )
		{
			// The comparison is against obj.ToString(), ignoring case, so a string holding the ID
			// also matches.
			return ID.Equals( obj.ToString(), StringComparison.CurrentCultureIgnoreCase );
		}


		public override int GetHashCode()
		{
			return StringComparer.CurrentCultureIgnoreCase.GetHashCode( ID );
		}

	}//end of UserInfo
}
