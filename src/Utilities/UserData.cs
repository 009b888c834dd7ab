/*
 * Keeps one account's ID, name, password and date together with its cookies, serialized through
 * JsonData. Cookies are dropped when the password changes, merged in by name from a
 * CookieContainer, and rebuilt into a container on demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Utilities
{
	public class UserData : JsonData, IComparable
	{
		public string ID { get; set; } = string.Empty;

		public string Name { get; set; } = string.Empty;

		public string Pass { get; set; } = string.Empty;

		public DateTime Date { get; set; } = DateTime.MinValue;

		/// <summary>
		/// This is a field rather than a property, so GetJsonText skips it and writes the list
		/// through Cookies instead.
		/// </summary>
		public List<CookieData> CookieList = new List<CookieData>();

		/// <summary>
		/// Cookie。
		/// </summary>
		public string Cookies
		{
			// There is no setter, because GetUserData(string) cuts the array out before GetObject
			// runs. An empty list gives [].
			get
			{
				var list = CookieList.Select( x => x.GetJsonText() ).ToList();
				return string.Format( @"[{0}]", string.Join( ",", list.ToArray() ) );
			}
		}

		public UserData()
		{
		}

		
		public UserData( string id, string pass )
		{
			ID   = id.Trim();
			Pass = pass.Trim();
		}
		
		
		public bool CheckCookies( string pass )
		{
			if( string.Equals( Pass, pass ) ) return true;

			CookieList.Clear();
			Pass = pass;
			return false;
		}

		
		public void SetCookies( System.Net.CookieContainer container, Uri uri )
		{
			var cookies = container.GetCookies( uri );

			foreach( Cookie value in cookies )
			{
				var cookie = new CookieData( value );

				// Matching uses CookieData.Equals, i.e. Name only, so a cookie replaces a stored
				// one of the same name even if its Domain or Path differ.
				var i = CookieList.IndexOf( cookie );

				if( i == -1 )
				{
					CookieList.Add( cookie );
				}
				else
				{
					CookieList[ i ] = cookie;
				}
			}

		}//end of SetCookies()


		public System.Net.CookieContainer GetCookies()
		{
			var container = new System.Net.CookieContainer();

			foreach( var data in CookieList )
			{
				var cookie = data.GetCookie();
				container.Add( cookie );
			}

			return container;

		}//end of GetCookies()


		public int CompareTo( object obj )
		{
			var data = obj as UserData;
			// Anything that is not a UserData gives -1. Otherwise the earlier Date sorts first.
			if( data == null ) return -1;
			return Date.CompareTo( data.Date );
		}


		public override bool Equals( object obj )
		{
			// The comparison is against obj.ToString(), ignoring case, so a plain string equal to
			// Name also matches.
			return Name.Equals( obj.ToString(), StringComparison.CurrentCultureIgnoreCase );
		}


		public override int GetHashCode()
		{
			return StringComparer.CurrentCultureIgnoreCase.GetHashCode( Name );
		}


		public override string ToString()
		{
			return Name;
		}

	}
}
