/*
 * Holds one cookie's fields as plain properties so JsonData can write and read them, and converts
 * to and from System.Net.Cookie. Equality and hashing use Name alone, which lets
 * UserData.SetCookies replace a stored cookie by name.
 */
using System;
using System.Net;

namespace Utilities
{
	public class CookieData : JsonData
	{
		public string Name { get; set; } = string.Empty;

		public string Value { get; set; } = string.Empty;

		public string Domain { get; set; } = string.Empty;

		public string Path { get; set; } = string.Empty;

		public DateTime Expires { get; set; } = DateTime.MaxValue;

		public bool HttpOnly { get; set; }

		public bool Secure { get; set; }


		/// <summary>
		/// 新しいインスタンスを作成します。
		/// </summary>
		public CookieData()
		{
			// Overrides the DateTime.MaxValue initializer, so a new instance expires one year
			// after it is constructed.
			Expires = DateTime.Now.AddYears( 1 );
		}

		
		/// <summary>
		/// Cookieから新しいインスタンスを作成します。
		/// </summary>
		public CookieData( Cookie cookie ) : this()
		{
			// Expires is not copied from the cookie, so it keeps the value set by this().
			Name     = cookie.Name;
			Value    = cookie.Value;
			Domain   = cookie.Domain;
			Path     = cookie.Path;
			HttpOnly = cookie.HttpOnly;
			Secure   = cookie.Secure;
		}


		/// <summary>
		/// Cookieを取得します。
		/// </summary>
		public System.Net.Cookie GetCookie()
		{
			var cookie = new Cookie( Name, Value, Path, Domain )
			{
				Expires  = DateTime.Now.AddYears( 1 ),
				HttpOnly = HttpOnly,
				Secure   = Secure,
			};

			return cookie;
		}


		public override bool Equals( object obj )
		{
			var cookie = obj as CookieData;
			if( cookie == null ) return false;
			// Only Name is compared, ordinally and case-sensitively, so Domain and Path play no
			// part in equality.
			return string.Equals( Name, cookie.Name );
		}


		public override int GetHashCode()
		{
			return Name.GetHashCode();
		}


		public override string ToString()
		{
			return Name;
		}
	}
}
