/*
 * Reads XML attribute values with fallbacks. The string overloads return the attribute text, and
 * the int overload builds on the ref-string one and parses its result, so the caller gets either a
 * number or its own default plus a false flag.
 */
using System;

namespace GarbeBex
{
	// This class contains some methods that make easier handling 
	// of XML elements
	public class UtilsXML
	{
		// If the attribute exists, return it's value
		public static string GetAttributeValue( System.Xml.Linq.XElement element, string strAttributeName )
		{
			string strValue = "";
			try
			{
				// A missing attribute casts to null here, so this overload returns null for it
				// rather than "".
				strValue = (string)element.Attribute((System.Xml.Linq.XName)strAttributeName);
			}
			catch( System.Exception )
			{
				strValue = "";
			}
			return( strValue );
		}


		// Overloaded version for C++ folks
		public static bool GetAttributeValue( System.Xml.Linq.XElement element, string strAttributeName, ref string strValue, string strDefault )
		{
			bool bRetVal = false;
			strValue = strDefault;
			if( element.Attribute( (System.Xml.Linq.XName)strAttributeName ) != null )
			{
				strValue = (string) element.Attribute( (System.Xml.Linq.XName)strAttributeName );
				bRetVal = true;
			}

			return bRetVal;
		}

		public static bool GetAttributeValue( System.Xml.Linq.XElement element, string strAttributeName, ref int nValue, int nDefault )
		{
			bool bRetVal = false;
			string strValue = "";
			int nTempValue = 0;
			nValue = nDefault;
			if( UtilsXML.GetAttributeValue(element, strAttributeName, ref strValue, "") )
			{
				// For "12abc" TryParse fails, so nValue keeps nDefault and false is returned.
				if( int.TryParse(strValue, out nTempValue) )
				{
					nValue = nTempValue;
					bRetVal = true;
				}
			}

			return bRetVal;
		}
	}
}
