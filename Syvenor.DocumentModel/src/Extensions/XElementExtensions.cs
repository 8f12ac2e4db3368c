/*
 * Extension and helper methods that read typed values from XML attributes and write date and time
 * attributes. Each getter returns a default or null when the attribute is missing or does not
 * parse, so loaders never throw on bad values. Floating-point and date values are read and written
 * with the invariant culture, so a file saved under one locale loads under another. Month/day and
 * hour/minute pairs are stored as separate integer attributes and rebuilt into a DateTime in the
 * current year. The folder helpers add a fixed-name child element under which complex values are
 * nested.
 */
using System;
using System.Xml.Linq;
using System.Globalization;

namespace Extensions
{
    public static class XElementExtensions
    {
        /// <summary>
        /// Day before month and a 24-hour clock; used for both writing and exact parsing, so the
        /// two must stay in step.
        /// </summary>
        private const string kstrDateFormat = "dd/MM/yyyy HH:mm:ss";

        #region GetAttributeIntValue
        public static int GetAttributeIntValue(this XElement element, string strAttribute, int nDefaultVal = 0)
        {
            int nRetVal = nDefaultVal;
            if (element.Attribute(strAttribute) != null)
            {
                int nParsed = 0;
                // int.TryParse here uses the current culture; a value such as "12.5" or "abc"
                // leaves the default in place.
                if (int.TryParse(element.Attribute(strAttribute).Value, out nParsed))
                    nRetVal = nParsed;
            }
            return nRetVal;
        }
        #endregion

        #region GetAttributeIntNullableValue
        public static int? GetAttributeIntNullableValue(this XElement element, string strAttribute)
        {
            int? nRetVal = null;
            if (element.Attribute(strAttribute) != null)
            {
                int nParsed = 0;
                if (int.TryParse(element.Attribute(strAttribute).Value, out nParsed))
                    nRetVal = nParsed;
            }
            return nRetVal;
        }
        #endregion
        
        #region GetAttributeBoolValue
        public static bool GetAttributeBoolValue(this XElement element, string strAttribute, bool bDefaultVal = false)
        {
            bool bRetVal = bDefaultVal;
            if (element.Attribute(strAttribute) != null)
            {
                bool bParsed = false;
                // bool.TryParse accepts "true" or "false" in any letter case; anything else keeps
                // the default.
                if (bool.TryParse(element.Attribute(strAttribute).Value, out bParsed))
                    bRetVal = bParsed;
            }
            return bRetVal;
        }
        #endregion
        #region GetAttributeBoolNullableValue
        public static bool? GetAttributeBoolNullableValue(this XElement element, string strAttribute)
        {
            bool? bRetVal = null;
            if (element.Attribute(strAttribute) != null)
            {
                bool bParsed = false;
                if (bool.TryParse(element.Attribute(strAttribute).Value, out bParsed))
                    bRetVal = bParsed;
            }
            return bRetVal;
        }
        #endregion

        #region GetAttributeDateTimeNullableFromMonthDayValue
        public static DateTime? GetAttributeDateTimeNullableFromMonthDayValue(this XElement element, string strAttributeMonths, string strAttributeDays)
        {
            DateTime? dtRetVal = null;

            int? nMonth = element.GetAttributeIntNullableValue(strAttributeMonths);
            int? nDay = element.GetAttributeIntNullableValue(strAttributeDays);

            // The month range check comes before DaysInMonth, which throws for a month outside 1
            // to 12, so the short-circuit order matters. Day 29 of month 2 is rejected whenever
            // the current year is not a leap year.
            if ((nMonth != null) && (nDay != null) && (nMonth >= 1) && (nMonth <= 12) && (nDay >= 1) && (nDay <= 31)
                && (nDay <= DateTime.DaysInMonth(DateTime.Today.Year, nMonth.Value)))
                dtRetVal = new DateTime(DateTime.Today.Year, nMonth.Value, nDay.Value, 0, 0, 0);

            return dtRetVal;
        }

        public static void SetAttributeDateTimeNullableFromMonthDayValue(this XElement element, string strAttributeMonths, string strAttributeDays, DateTime? dtVal)
        {
            // A null value writes neither attribute, which the getter reads back as null.
            if (dtVal.HasValue)
            {
                int? nMonth = (dtVal == null) ? null : (int?)dtVal.Value.Month;
                int? nDay = (dtVal == null) ? null : (int?)dtVal.Value.Day;
                element.Add(new XAttribute(strAttributeMonths, nMonth));
                element.Add(new XAttribute(strAttributeDays, nDay));
            }
        }
        #endregion
        #region GetAttributeDateTimeNullableFromHoursMinsValue
        public static DateTime? GetAttributeDateTimeNullableFromHoursMinsValue(this XElement element, string strAttributeHours, string strAttributeMins)
        {
            DateTime? dtRetVal = null;

            int? nHours = element.GetAttributeIntNullableValue(strAttributeHours);
            int? nMins = element.GetAttributeIntNullableValue(strAttributeMins);

            // Hours must be 0 to 23 and minutes 0 to 59; the date part is always the first of
            // January of the current year, so only the time carries meaning.
            if ((nHours != null) && (nMins != null) && (nHours >= 0) && (nHours < 24) && (nMins >= 0) && (nMins < 60))
                dtRetVal = new DateTime(DateTime.Today.Year, 1, 1, nHours.Value, nMins.Value, 0);

            return dtRetVal;
        }

        public static void SetAttributeDateTimeNullableFromHoursMinsValue(this XElement element, string strAttributeHours, string strAttributeMins, DateTime? dtVal)
        {
            if (dtVal.HasValue)
            {
                int? nHours = (dtVal == null) ? null : (int?)dtVal.Value.Hour;
                int? nMins = (dtVal == null) ? null : (int?)dtVal.Value.Minute;
                element.Add(new XAttribute(strAttributeHours, nHours));
                element.Add(new XAttribute(strAttributeMins, nMins));
            }
        }
        #endregion

        #region GetAttributeDateTimeNullableValue
        public static DateTime? GetAttributeDateTimeNullableValue(this XElement element, string strAttribute)
        {
            DateTime? dtRetVal = null;
            if (element.Attribute(strAttribute) != null)
            {
                DateTime dtParsed;

                // Make savefile format invariant for cultures
                string strVal = element.GetAttributeStringValue(strAttribute);
                // The invariant exact format is tried first; the fallback TryParse uses the
                // current culture, so values in other layouts may still load. The empty string
                // written for a null date fails both and gives null.
                if (DateTime.TryParseExact(strVal, kstrDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtParsed))
                    dtRetVal = dtParsed;
                else if (DateTime.TryParse(strVal, out dtParsed))
                    dtRetVal = dtParsed;
            }
            return dtRetVal;
        }

        public static XAttribute CreateDateTimeAttribute(string strAttribute, DateTime? dt)
        {
            // A null date is written as an empty attribute value, which the nullable getter reads
            // back as null.
            string strDateTime = (dt == null) ? "" : dt.Value.ToString(kstrDateFormat, CultureInfo.InvariantCulture);
            return new XAttribute(strAttribute, strDateTime);
        }

        public static XAttribute CreateDateTimeAttribute(string strAttribute, DateTime dt)
        {
            string strDateTime = dt.ToString(kstrDateFormat, CultureInfo.InvariantCulture);
            return new XAttribute(strAttribute, strDateTime);
        }

        public static DateTime GetAttributeDateTimeValue(this XElement element, string strAttribute, DateTime dtDefault)
        {
            DateTime dtRetVal = dtDefault;
            if (element.Attribute(strAttribute) != null)
            {
                DateTime dtParsed;
                // Make savefile format invariant for cultures
                if (DateTime.TryParseExact(element.GetAttributeStringValue(strAttribute), kstrDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtParsed))
                    dtRetVal = dtParsed;
            }
            return dtRetVal;
        }
        #endregion

        #region GetAttributeFloatValue
        public static float GetAttributeFloatValue(this XElement element, string strAttribute, float fDefaultVal = 0f)
        {
            float fRetVal = fDefaultVal;
            if (element.Attribute(strAttribute) != null)
            {
                float fParsed = 0f;
                // The float and double getters parse with the invariant culture, like the date
                // getters.
                if (float.TryParse(element.Attribute(strAttribute).Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fParsed))
                    fRetVal = fParsed;
            }
            return fRetVal;
        }
        #endregion

        #region GetAttributeFloatNullableValue
        public static float? GetAttributeFloatNullableValue(this XElement element, string strAttribute)
        {
            float? fRetVal = null;
            if (element.Attribute(strAttribute) != null)
            {
                float fParsed = 0f;
                if (float.TryParse(element.Attribute(strAttribute).Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fParsed))
                    fRetVal = fParsed;
            }
            return fRetVal;
        }
        #endregion

        #region GetAttributeDoubleValue
        public static double GetAttributeDoubleValue(this XElement element, string strAttribute, double fDefaultVal = 0D)
        {
            double fRetVal = fDefaultVal;
            if (element.Attribute(strAttribute) != null)
            {
                double fParsed = 0D;
                if (double.TryParse(element.Attribute(strAttribute).Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fParsed))
                    fRetVal = fParsed;
            }
            return fRetVal;
        }
        #endregion

        #region GetAttributeDoubleNullableValue
        public static double? GetAttributeDoubleNullableValue(this XElement element, string strAttribute)
        {
            double? fRetVal = null;
            if (element.Attribute(strAttribute) != null)
            {
                double fParsed = 0D;
                if (double.TryParse(element.Attribute(strAttribute).Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fParsed))
                    fRetVal = fParsed;
            }
            return fRetVal;
        }

        /// <summary>
        /// Maps a stored sentinel back to null: with the default of -1, "-1" and "-1.0" both give
        /// null, "2.5" gives 2.5, and a missing or unparsable attribute gives null. The comparison
        /// is exact equality of doubles.
        /// </summary>
        public static double? GetAttributeDoubleNullableWithNoSetValue(this XElement element, string strAttribute, double fpNotSetVal = -1D)
        {
            double? fRetVal = null;
            if (element.Attribute(strAttribute) != null)
            {
                double fParsed = 0D;
                if (double.TryParse(element.Attribute(strAttribute).Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fParsed))
                {
                    // A parsed value equal to the sentinel is left as null.
                    if (fParsed != fpNotSetVal)
                        fRetVal = fParsed;
                }
            }
            return fRetVal;
        }
        #endregion

        #region GetAttributeStringValue
        public static string GetAttributeStringValue(this XElement element, string strAttribute, bool bTrim = true)
        {
            // A missing attribute gives an empty string, never null, so callers can use the result
            // directly.
            string strRetVal = "";
            XAttribute xa = element.Attribute(strAttribute);
            if (xa != null)
            {
                // The cast gives the attribute's value; trimming is on by default, so " abc "
                // reads as "abc".
                strRetVal = (string)xa;
                if (bTrim && strRetVal != null)
                    strRetVal = strRetVal.Trim();
            }
            return strRetVal;
        }
        #endregion

        #region CreateElementWithinComplexAttributeFolder
        /// <summary>
        /// Each call makes a new folder through CreateComplexAttributeFolder, so two calls on the
        /// same element give two folders with one child each, not one shared folder.
        /// </summary>
        public static XElement CreateElementWithinComplexAttributeFolder(this XElement element, string strElementName)
        {
            XElement ce = element.CreateComplexAttributeFolder();
            XElement e = new XElement(strElementName);
            ce.Add(e);
            return e;
        }
        #endregion

        #region CreateComplexAttributeFolder
        public static XElement CreateComplexAttributeFolder(this XElement element)
        {
            // Always appends a fresh child with this fixed name; an existing folder on the element
            // is neither looked for nor reused.
            XElement ce = new XElement("_ComplexAttribFolder");
            element.Add(ce);
            return ce;
        }
        #endregion
    }
}
