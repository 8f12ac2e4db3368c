/*
 * Attribute access and text helpers for the XmlNode documents that the grid controls exchange with
 * the host. Numbers are read and written in the invariant culture; bools are written as 1/0 and
 * enums as their integer value, the form the host's own XML uses (TypeID, flags); on reading, bools
 * also accept true/false and enums also accept their names.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace OBBEBEX.Shared
{
    public static class XMLUtils
    {
        private static readonly Regex s_regexDeclaration = new Regex(@"^\s*<\?xml[^?]*\?>");
        private static readonly Regex s_regexEncoding = new Regex(@"\s+encoding\s*=\s*(""[^""]*""|'[^']*')");

        /// <summary>
        /// Reads the attribute into value. When the attribute is missing, or its text does not
        /// convert to T, value becomes defaultValue and false is returned.
        /// </summary>
        public static bool GetAttributeValue<T>(XmlNode node, string strName, ref T value, T defaultValue)
        {
            if (GetAttributeValue(node, strName, ref value))
            {
                return true;
            }
            value = defaultValue;
            return false;
        }

        /// <summary>
        /// Reads the attribute into value; value is left as it was when the attribute is missing or
        /// its text does not convert to T.
        /// </summary>
        public static bool GetAttributeValue<T>(XmlNode node, string strName, ref T value)
        {
            XmlAttribute attr = (node != null && node.Attributes != null) ? node.Attributes[strName] : null;
            if (attr == null)
            {
                return false;
            }
            object converted;
            if (!TryConvert(attr.Value, typeof(T), out converted))
            {
                return false;
            }
            value = (T)converted;
            return true;
        }

        /// <summary>
        /// Creates the attribute or overwrites its value.
        /// </summary>
        public static void SetAttributeValue(XmlNode node, string strName, object value)
        {
            XmlAttribute attr = node.Attributes[strName];
            if (attr == null)
            {
                attr = node.Attributes.Append(node.OwnerDocument.CreateAttribute(strName));
            }
            attr.Value = ToXMLString(value);
        }

        /// <summary>
        /// The text of the document. The XML declaration is written as the document holds it,
        /// unless bOmitXmlDeclaration is set.
        /// </summary>
        public static string GetXMLFromDocument(XmlDocument doc, bool bIndent, bool bOmitXmlDeclaration = false)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = bIndent;
            settings.OmitXmlDeclaration = true;
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            StringBuilder sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb, settings))
            {
                foreach (XmlNode child in doc.ChildNodes)
                {
                    XmlDeclaration decl = child as XmlDeclaration;
                    if (decl == null)
                    {
                        child.WriteTo(writer);
                    }
                    else if (!bOmitXmlDeclaration)
                    {
                        writer.WriteRaw(decl.OuterXml + (bIndent ? Environment.NewLine : ""));
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Makes the text's declaration say encoding="UTF-16", the encoding of a .NET string, so
        /// that it loads through a StringReader. A declaration is added when there is none.
        /// </summary>
        public static string AddUTF16Encoding(string strXML)
        {
            strXML = RemoveEncoding(strXML ?? "");
            Match match = s_regexDeclaration.Match(strXML);
            if (!match.Success)
            {
                return "<?xml version=\"1.0\" encoding=\"UTF-16\"?>" + strXML;
            }
            string strDecl = match.Value.TrimEnd();
            strDecl = strDecl.Substring(0, strDecl.Length - 2).TrimEnd() + " encoding=\"UTF-16\"?>";
            return strXML.Substring(0, match.Index) + strDecl + strXML.Substring(match.Index + match.Length);
        }

        /// <summary>
        /// Drops the encoding from the text's leading XML declaration; the rest is unchanged.
        /// </summary>
        public static string RemoveEncoding(string strXML)
        {
            if (string.IsNullOrEmpty(strXML))
            {
                return strXML;
            }
            Match match = s_regexDeclaration.Match(strXML);
            if (!match.Success)
            {
                return strXML;
            }
            string strDecl = s_regexEncoding.Replace(match.Value, "");
            return strXML.Substring(0, match.Index) + strDecl + strXML.Substring(match.Index + match.Length);
        }

        /// <summary>
        /// Turns the XML escapes in text taken straight from XML source (&amp;amp; &amp;lt; &amp;gt;
        /// &amp;quot; &amp;apos; and character references) back into their characters.
        /// </summary>
        public static void ConvertXMLControlCharacters(ref string strText)
        {
            if (!string.IsNullOrEmpty(strText) && strText.IndexOf('&') != -1)
            {
                strText = Regex.Replace(strText, @"&(amp|lt|gt|quot|apos|#x[0-9a-fA-F]+|#[0-9]+);", m =>
                {
                    string strEntity = m.Groups[1].Value;
                    switch (strEntity)
                    {
                        case "amp": return "&";
                        case "lt": return "<";
                        case "gt": return ">";
                        case "quot": return "\"";
                        case "apos": return "'";
                    }
                    int nCode = strEntity.StartsWith("#x")
                        ? int.Parse(strEntity.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)
                        : int.Parse(strEntity.Substring(1), CultureInfo.InvariantCulture);
                    return char.ConvertFromUtf32(nCode);
                });
            }
        }

        private static string ToXMLString(object value)
        {
            if (value == null)
            {
                return "";
            }
            if (value is bool)
            {
                return (bool)value ? "1" : "0";
            }
            if (value is Enum)
            {
                return Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }
            if (value is double)
            {
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            }
            if (value is float)
            {
                return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            }
            IFormattable formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        private static bool TryConvert(string strValue, Type type, out object converted)
        {
            converted = null;
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                if (string.IsNullOrWhiteSpace(strValue))
                {
                    return true;
                }
                type = underlying;
            }
            if (type == typeof(string) || type == typeof(object))
            {
                converted = strValue;
                return true;
            }
            try
            {
                string strTrimmed = strValue.Trim();
                if (type == typeof(bool))
                {
                    bool bValue;
                    double fValue;
                    if (bool.TryParse(strTrimmed, out bValue))
                    {
                        converted = bValue;
                    }
                    else if (double.TryParse(strTrimmed, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
                    {
                        converted = (fValue != 0);
                    }
                    return converted != null;
                }
                if (type.IsEnum)
                {
                    converted = Enum.Parse(type, strTrimmed, true);
                    return true;
                }
                if (type == typeof(DateTime))
                {
                    // Day first, the en-GB form the controls write; the invariant form as a fallback.
                    DateTime dt;
                    if (DateTime.TryParse(strTrimmed, CultureInfo.GetCultureInfo("en-GB"), DateTimeStyles.None, out dt)
                        || DateTime.TryParse(strTrimmed, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                    {
                        converted = dt;
                    }
                    return converted != null;
                }
                if (type == typeof(Guid))
                {
                    converted = new Guid(strTrimmed);
                    return true;
                }
                if (type == typeof(double) || type == typeof(float))
                {
                    converted = Convert.ChangeType(double.Parse(strTrimmed, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
                    return true;
                }
                converted = Convert.ChangeType(strTrimmed, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                converted = null;
                return false;
            }
        }
    }
}
