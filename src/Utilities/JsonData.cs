/*
 * Writes the public properties of a derived object as a flat JSON-like string, and reads such
 * strings back with regular expressions and reflection. GetJsonText and GetObject both pass
 * properties named in encryptedNames through CipherClass, so those values are stored encrypted and
 * restored in clear. GetUserData(string) first cuts out the embedded cookie array and fills a
 * UserData from the rest. It then parses each cookie object in that array. Legacy comma-separated
 * text goes through UserInfo instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Utilities
{
	public class JsonData
	{
		private static string encryptedNames = "Pass,Value";

		public JsonData()
		{
		}


		public string GetJsonText()
		{
			var properties = GetType().GetProperties();

			var list = new List<string>();

			foreach( var info in properties )
			{
				var  name = info.Name;
				var value = info.GetValue( this ).ToString();
				// This is a substring test on "Pass,Value", so Pass and Value are both encrypted.
				if( encryptedNames.Contains( name ) )
				{
					value = CipherClass.Encrypt( value );
				}

				// Bools and the Cookies array stay unquoted, e.g. "Secure":true, so the array
				// nests as real JSON.
				var quote = info.PropertyType.Equals( typeof( bool ) ) || string.Equals( "Cookies", name ) ?
					string.Empty : @"""";

				value = string.Format( @"{0}{1}{0}", quote, value );

				list.Add( string.Format( @"""{0}"":{1}", name, value ) );
			}

			var json = string.Join( ",", list.ToArray() );

			return string.Format( @"{{{0}}}", json );

		}//end of GetJsonText()


		public static UserData GetUserData( string text, bool compatible )
		{
			try
			{
				// Text that does not open with { is read as the older comma-separated format. Any
				// failure returns null.
				if( compatible && !text.StartsWith( @"{" ) )
				{
					return GetUserData( new UserInfo( text ) );
				}

				return GetUserData( text );
			}
			catch
			{
				return null;
			}
		}

		public static UserData GetUserData( UserInfo info )
		{
			var data = new UserData()
			{
				ID   = info.ID,
				Name = string.IsNullOrEmpty( info.Name ) ? info.ID : info.Name,
				Pass = info.Pass,
				Date = info.LoginDate,
			};

			return data;
		}

		public static UserData GetUserData( string json )
		{
			var reg = new Regex( @",?""[^:""]+?"":\[.*\],?" );

			// Cookie
			var match = reg.Match( json );
			var part  = match.Value;

			// For example, in {"ID":"a","Cookies":[...],"Name":"b"} the match is ,"Cookies":[...],
			// and one comma is put back. When the array comes last, the match has no trailing
			// comma and is removed outright.
			var separator = part.StartsWith( @"," ) && part.EndsWith( @"," ) ? @"," : string.Empty;
			var newjson = reg.Replace( json, separator );

			var data = new UserData();

			GetObject( newjson, data );
			data.CookieList = GetCookieList( part );

			return data;

		}//end of GetUserData()

		public static List<CookieData> GetCookieList( string json )
		{
			var list = new List<CookieData>();
			foreach( Match match in Regex.Matches( json, @"\{.+?\}(?=[,\]])" ) )
			{
				CookieData cookie = new CookieData();
				GetObject( match.Value, cookie );
				list.Add( cookie );
			}

			return list;

		}//end of GetCookieList()


		public static object GetObject( string json, object obj )
		{
			var type = obj.GetType();
			// Each value runs lazily up to the next comma or }, and then has spaces and quotes
			// trimmed from both ends.
			var matches = Regex.Matches( json, @"""(?<name>.+?)"":(?<value>.*?)(?=[,\}])" );
			foreach( Match m in matches )
			{
				var name = m.Groups["name"].Value.Trim();
				var value = m.Groups["value"].Value.Trim( new char[] { ' ', '"' } );

				if( encryptedNames.Contains( name ) )
				{
					value = CipherClass.Decrypt( value );
				}

				var info = type.GetProperty( name );
				if( info == null ) continue;

				if( info.PropertyType.Equals( typeof( DateTime ) ) )
				{
					DateTime d;
					// If parsing fails, TryParse yields a default: DateTime.MinValue here, and
					// false for the bool case below.
					DateTime.TryParse( value, out d );
					info.SetValue( obj, d );
				}
				else if( info.PropertyType.Equals( typeof( bool ) ) )
				{
					bool b;
					bool.TryParse( value, out b );
					info.SetValue( obj, b );
				}
				else
				{
					info.SetValue( obj, value );
				}
			}

			return obj;
		}

	}
}
