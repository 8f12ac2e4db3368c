/*
 * Abstract base for hierarchy items that describe a resource. It holds stock counts, a
 * mobilization time range and cost, and two availability modes: a daily hourly shift or a seasonal
 * date range. Each value is a nullable property that raises a change notification when set.
 * LoadFromXML and SaveToXML map these properties to attributes of the item's XML element after the
 * base class handles its own, with -1 written for unset values. The two availability modes share
 * the SpanLow and SpanHigh attributes, so on load the mode whose dates are present decides which
 * properties get those numbers. Location walks the parent chain, GetMobilizationTimeString formats
 * a range for display, and ValidateAvailabilityFields rejects items that set both availability
 * modes.
 */
using DocumentModel.Interfaces.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Extensions;
using System.ComponentModel;
using DocumentModel.Interfaces;
using Caliburn.Micro;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using Syvenor.DocumentModel.Interfaces;
using DocumentModelPCL.Services;
using System.Globalization;

namespace Syvenor.DocumentModel
{
    // This is a specialization of the HierObject class. It is
    // designed to hold item related to a resource.

    public abstract class ResourceItem : HierObject, IResourceItem
    {
        // Constants
        public const int kNotSet = -1;
        /// <summary>
        /// Attribute names used on the item's XML element by LoadFromXML and SaveToXML. Renaming
        /// one changes the stored format, so elements saved earlier would no longer supply that
        /// value under the new name.
        /// </summary>
        public const string kstrAttributeNumberInStock = "AmountInStock";
        public const string kstrAttributeNumAvailable = "NumAvailable";
        public const string kstrAttributeMobilizationTimeLow = "MobRangeLow";    // Mobilization time in days
        public const string kstrAttributeMobilizationTimeHigh = "MobRangeHigh";   // Mobilization time in days
        public const string kstrAttributeMobDemob = "MobDemob";
        public const string kstrAttributeAvailShiftStartHour = "ShiftStartHour";
        public const string kstrAttributeAvailShiftStartMin = "ShiftStartMin";
        public const string kstrAttributeAvailShiftEndHour = "ShiftEndHour";
        public const string kstrAttributeAvailShiftEndMin = "ShiftEndMin";
        public const string kstrAttributeAvailShiftHours = "ShiftHours";
        public const string kstrAttributeAvailStartMonth = "AvailStartMonth";
        public const string kstrAttributeAvailStartDay = "AvailStartDay";
        public const string kstrAttributeAvailEndMonth = "AvailEndMonth";
        public const string kstrAttributeAvailEndDay = "AvailEndDay";
        /// <summary>
        /// SpanLow and SpanHigh are shared. They carry the hourly shift's day limit and out-of
        /// count when a shift is stored, and otherwise the seasonal years-from and years-to.
        /// </summary>
        public const string kstrAttributeAvailSpanLow = "SpanLow";
        public const string kstrAttributeAvailSpanHigh = "SpanHigh";
        // Private Data
        private int? _nNumberInStock;
        private int? _nNumAvailable;
        private double? _fMobilizationTimeLow;
        private double? _fMobilizationTimeHigh;
        /// <summary>
        /// Shift start and end. Hourly-shift availability counts as defined when either one is
        /// non-null.
        /// </summary>
        private DateTime? _dtAvailabilityHourlyShiftStart;
        private DateTime? _dtAvailabilityHourlyShiftEnd;
        private float? _availabilityHourlyShiftHours;
        /// <summary>
        /// Shift-mode span values. On load they are filled only when a shift is defined.
        /// </summary>
        private double? _availability_HourlyShift_NumDaysLimit;
        private double? _availability_HourlyShift_NumDaysOutOf;
        /// <summary>
        /// Seasonal start and end. Seasonal availability counts as defined when either one is
        /// non-null.
        /// </summary>
        private DateTime? _dtAvailabilitySeasonalStart;
        private DateTime? _dtAvailabilitySeasonalEnd;
        private double? _availability_Seasonal_YearsFrom;
        private double? _availability_Seasonal_YearsTo;
        /// <summary>
        /// Mobilization/demobilization cost, written as -1 when null.
        /// </summary>
        private double? _fCostMobDemob;

        public int? NumberInStock
        {
            get { return _nNumberInStock; }
            set
            {
                _nNumberInStock = value;
                NotifyOfPropertyChange(() => NumberInStock);
            }
        }
        public int? NumAvailable
        {
            get { return _nNumAvailable; }
            set
            {
                _nNumAvailable = value;
                NotifyOfPropertyChange(() => NumAvailable);
            }
        }
        /// <summary>
        /// True when either end of the range holds a value other than null or -1. For example, Low
        /// = -1 with High = 4 gives true, and both null gives false.
        /// </summary>
        public bool HasMobilizationTime
        {
            get
            {
                if (MobilizationTimeLow != kNotSet && MobilizationTimeLow != null) return true;
                if (MobilizationTimeHigh != kNotSet && MobilizationTimeHigh != null) return true;
                return false;
            }
        }
        public double? MobilizationTimeLow
        {
            get { return _fMobilizationTimeLow; }
            set
            {
                // Both ends are notified so listeners on either end of the range hear when its
                // partner changes.
                _fMobilizationTimeLow = value;
                NotifyOfPropertyChange(() => MobilizationTimeLow);
                NotifyOfPropertyChange(() => MobilizationTimeHigh);
            }
        }
        public double? MobilizationTimeHigh
        {
            get { return _fMobilizationTimeHigh; }
            set
            {
                _fMobilizationTimeHigh = value;
                NotifyOfPropertyChange(() => MobilizationTimeHigh);
                NotifyOfPropertyChange(() => MobilizationTimeLow);
            }
        }

        /// <summary>
        /// Recomputed on every read by walking the parent chain. Nothing is cached, so moving the
        /// item under a different ancestor changes the result at once.
        /// </summary>
        public string Location => DetermineLocation();

        /// <summary>
        /// True when at least one of start and end is set, so a half-filled shift counts.
        /// LoadFromXML uses this to decide where the shared span values go.
        /// </summary>
        public bool Availability_HourlyShift_Defined
        {
            get
            {
                if (Availability_HourlyShift_Start != null) return true;
                if (Availability_HourlyShift_End != null) return true;
                return false;
            }
        }
        /// <summary>
        /// True when at least one seasonal date is set. LoadFromXML routes spans to the season only
        /// if this is true and no shift is defined.
        /// </summary>
        public bool Availability_Seasonal_Defined
        {
            get
            {
                if (Availability_Seasonal_StartDate != null) return true;
                if (Availability_Seasonal_EndDate != null) return true;
                return false;
            }
        }
        public DateTime? Availability_HourlyShift_Start
        {
            get => _dtAvailabilityHourlyShiftStart;
            set
            {
                // Both shift ends are notified whenever either one changes.
                _dtAvailabilityHourlyShiftStart = value;
                NotifyOfPropertyChange(() => Availability_HourlyShift_Start);
                NotifyOfPropertyChange(() => Availability_HourlyShift_End);
            }
        }
        public DateTime? Availability_HourlyShift_End
        {
            get => _dtAvailabilityHourlyShiftEnd;
            set
            {
                _dtAvailabilityHourlyShiftEnd = value;
                NotifyOfPropertyChange(() => Availability_HourlyShift_End);
                NotifyOfPropertyChange(() => Availability_HourlyShift_Start);
            }
        }
        /// <summary>
        /// Not part of the defined test. SaveToXML never writes this property: it writes -1 when a
        /// shift is stored and 24 when none is.
        /// </summary>
        public float? Availability_HourlyShift_Hours
        {
            get => _availabilityHourlyShiftHours;
            set
            {
                _availabilityHourlyShiftHours = value;
                NotifyOfPropertyChange(() => Availability_HourlyShift_Hours);
            }
        }
        public double? Availability_HourlyShift_NumDaysLimit
        {
            get => _availability_HourlyShift_NumDaysLimit;
            set
            {
                _availability_HourlyShift_NumDaysLimit = value;
                NotifyOfPropertyChange(() => Availability_HourlyShift_NumDaysLimit);
            }
        }
        public double? Availability_HourlyShift_NumDaysOutOf
        {
            get => _availability_HourlyShift_NumDaysOutOf;
            set
            {
                _availability_HourlyShift_NumDaysOutOf = value;
                NotifyOfPropertyChange(() => Availability_HourlyShift_NumDaysOutOf);
            }
        }
        public DateTime? Availability_Seasonal_StartDate
        {
            get => _dtAvailabilitySeasonalStart;

            set
            {
                _dtAvailabilitySeasonalStart = value;
                NotifyOfPropertyChange(() => Availability_Seasonal_StartDate);
                NotifyOfPropertyChange(() => Availability_Seasonal_EndDate);
            }
        }

        public string Availability_Seasonal_StartDateString
        {
            // Formats with the invariant culture as full month name and two-digit day, so 5 March
            // becomes "March 05". A null date gives an empty string.
            get { return Availability_Seasonal_StartDate?.ToString("MMMM dd", CultureInfo.InvariantCulture) ?? ""; }
            set
            {
                // Blank or whitespace text clears the date instead of being parsed.
                if (String.IsNullOrWhiteSpace(value))
                {
                    Availability_Seasonal_StartDate = null;
                }
                else
                {
                    var format = "yyyy MMMM dd"; // year doesn't matter; using a leap year just in case person deliberately or by accident enters valid Feb 29 value
                    // A fixed year is prepended so the month-day text parses exactly: "March 05"
                    // becomes "2032 March 05" and yields 5 March 2032. Text that does not match
                    // the format makes ParseExact throw FormatException before the date is
                    // assigned, leaving it unchanged.
                    Availability_Seasonal_StartDate =
                        DateTime.ParseExact($"2032 {value}", format, CultureInfo.InvariantCulture);
                }

                // Assigning Availability_Seasonal_StartDate above already notified both seasonal
                // DateTime properties; this adds the string property itself.
                NotifyOfPropertyChange(() => Availability_Seasonal_StartDateString);
            }
        }
        public DateTime? Availability_Seasonal_EndDate
        {
            get => _dtAvailabilitySeasonalEnd;
            set
            {
                // Both seasonal DateTime properties are notified. Each string property is notified
                // only by its own setter.
                _dtAvailabilitySeasonalEnd = value;
                NotifyOfPropertyChange(() => Availability_Seasonal_StartDate);
                NotifyOfPropertyChange(() => Availability_Seasonal_EndDate);
            }
        }

        public string Availability_Seasonal_EndDateString
        {
            // Mirrors the start-date string: invariant full month name and two-digit day, or empty
            // when the date is null.
            get { return Availability_Seasonal_EndDate?.ToString("MMMM dd", CultureInfo.InvariantCulture) ?? ""; }
            set
            {
                if (String.IsNullOrWhiteSpace(value))
                {
                    Availability_Seasonal_EndDate = null;
                }
                else
                {
                    var format = "yyyy MMMM dd"; // year doesn't matter; using a leap year just in case user deliberately or by accident enters valid Feb 29 value
                    // Same fixed-year parsing as the start date, so "June 30" becomes 30 June
                    // 2032. Unmatched text throws before the date changes.
                    Availability_Seasonal_EndDate =
                        DateTime.ParseExact($"2032 {value}", format, CultureInfo.InvariantCulture);
                }

                NotifyOfPropertyChange(() => Availability_Seasonal_EndDateString);
            }
        }
        public double? Availability_Seasonal_YearsFrom
        {
            get => _availability_Seasonal_YearsFrom;
            set
            {
                _availability_Seasonal_YearsFrom = value;
                NotifyOfPropertyChange(() => Availability_Seasonal_YearsFrom);
            }
        }
        public double? Availability_Seasonal_YearsTo
        {
            get => _availability_Seasonal_YearsTo;
            set
            {
                _availability_Seasonal_YearsTo = value;
                NotifyOfPropertyChange(() => Availability_Seasonal_YearsTo);
            }
        }
        public bool HasMobilizationCost
        {
            // True only when the cost is neither null nor -1, so a stored -1 reads as no cost
            // while 0 still counts as a cost.
            get { return CostMobDemob != kNotSet && CostMobDemob != null; }
        }
        public double? CostMobDemob
        {
            get { return _fCostMobDemob; }
            set
            {
                _fCostMobDemob = value;
                NotifyOfPropertyChange(() => CostMobDemob);
            }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="doc"></param>
        public ResourceItem(IDocumentModel doc)
            : base(doc)
        {
        }
        /// <summary>
        /// Populates member variables from the XML element in the document XML.
        /// </summary>
        /// <param name="xmlElement">XML element with which to populate member variables</param>
        public override void LoadFromXML(XElement xmlElement)
        {
            // The base class reads its own attributes first; the resource attributes follow.
            base.LoadFromXML(xmlElement);
            NumberInStock = xmlElement.GetAttributeIntNullableValue(kstrAttributeNumberInStock);
            NumAvailable = xmlElement.GetAttributeIntNullableValue(kstrAttributeNumAvailable);
            MobilizationTimeLow = xmlElement.GetAttributeDoubleNullableWithNoSetValue(kstrAttributeMobilizationTimeLow); // Mobilization time in days
            MobilizationTimeHigh = xmlElement.GetAttributeDoubleNullableWithNoSetValue(kstrAttributeMobilizationTimeHigh); // Mobilization time in days
            
            // Start and end must be assigned before the span values below. The spans are routed by
            // Availability_HourlyShift_Defined and Availability_Seasonal_Defined, which read these
            // properties.
            Availability_HourlyShift_Start = xmlElement.GetAttributeDateTimeNullableFromHoursMinsValue(kstrAttributeAvailShiftStartHour, kstrAttributeAvailShiftStartMin);
            Availability_HourlyShift_End = xmlElement.GetAttributeDateTimeNullableFromHoursMinsValue(kstrAttributeAvailShiftEndHour, kstrAttributeAvailShiftEndMin);
            Availability_HourlyShift_Hours = xmlElement.GetAttributeFloatNullableValue(kstrAttributeAvailShiftHours);
            Availability_Seasonal_StartDate = xmlElement.GetAttributeDateTimeNullableFromMonthDayValue(kstrAttributeAvailStartMonth, kstrAttributeAvailStartDay);
            Availability_Seasonal_EndDate = xmlElement.GetAttributeDateTimeNullableFromMonthDayValue(kstrAttributeAvailEndMonth, kstrAttributeAvailEndDay);

            // Both modes share these two attributes, so they are read once and handed to at most
            // one mode.
            double? spanLow = xmlElement.GetAttributeDoubleNullableWithNoSetValue(kstrAttributeAvailSpanLow);
            double? spanHigh = xmlElement.GetAttributeDoubleNullableWithNoSetValue(kstrAttributeAvailSpanHigh);
            // Shift spans take the values whenever a shift is defined and are cleared otherwise.
            Availability_HourlyShift_NumDaysLimit = !Availability_HourlyShift_Defined ? (double?) null : spanLow;
            Availability_HourlyShift_NumDaysOutOf = !Availability_HourlyShift_Defined ? (double?) null : spanHigh;
            // Seasonal years take the values only when no shift is defined and a season is, so a
            // shift wins when both are present. Example: no shift, season March 01 to June 30,
            // SpanLow 1 and SpanHigh 3 give YearsFrom 1, YearsTo 3 and both shift spans null.
            Availability_Seasonal_YearsFrom = Availability_HourlyShift_Defined || !Availability_Seasonal_Defined ? (double?) null : spanLow;
            Availability_Seasonal_YearsTo = Availability_HourlyShift_Defined || !Availability_Seasonal_Defined ? (double?) null : spanHigh;

            CostMobDemob = xmlElement.GetAttributeDoubleNullableWithNoSetValue(kstrAttributeMobDemob);
        }
        /// <summary>
        /// Populate passed in XML element from Member Variables 
        /// </summary>
        /// <param name="xmlElement"></param>
        public override void SaveToXML(ref XElement xmlElement)
        {
            // The base attributes are added first; the resource attributes are appended to the
            // same element.
            base.SaveToXML(ref xmlElement);

            // Stock counts are left out when null instead of being written as -1.
            if (NumberInStock != null)
                xmlElement.Add(new XAttribute(kstrAttributeNumberInStock, NumberInStock));
            if (NumAvailable != null)
                xmlElement.Add(new XAttribute(kstrAttributeNumAvailable, NumAvailable));

            // Mobilization times are always written, with null written as -1.
            xmlElement.Add(new XAttribute(kstrAttributeMobilizationTimeLow, MobilizationTimeLow ?? kNotSet));
            xmlElement.Add(new XAttribute(kstrAttributeMobilizationTimeHigh, MobilizationTimeHigh ?? kNotSet));

            // Default span values, kept when neither mode supplies both of its span numbers.
            var spanLow = -1.0;
            var spanHigh = -1.0;

            bool availShiftExists = false;
            // A shift is written only when both ends are set. A shift with just one end is saved
            // as unset, so it loads back as undefined.
            if (Availability_HourlyShift_Start != null && Availability_HourlyShift_End != null)
            {
                availShiftExists = true;
                xmlElement.SetAttributeDateTimeNullableFromHoursMinsValue(kstrAttributeAvailShiftStartHour, kstrAttributeAvailShiftStartMin, Availability_HourlyShift_Start);
                xmlElement.SetAttributeDateTimeNullableFromHoursMinsValue(kstrAttributeAvailShiftEndHour, kstrAttributeAvailShiftEndMin, Availability_HourlyShift_End);
                // Shift hours is written as -1 whenever a shift is stored;
                // Availability_HourlyShift_Hours is not used.
                xmlElement.Add(new XAttribute(kstrAttributeAvailShiftHours, -1f));
                // The shift spans are used only when both are set; otherwise the -1 defaults stay.
                if (Availability_HourlyShift_NumDaysLimit != null && Availability_HourlyShift_NumDaysOutOf != null)
                {
                    spanLow = (double) Availability_HourlyShift_NumDaysLimit;
                    spanHigh = (double)Availability_HourlyShift_NumDaysOutOf;
                }
            }
            else
            {
                // With no shift, all four hour and minute attributes get -1 and the shift length
                // is written as 24.
                xmlElement.Add(new XAttribute(kstrAttributeAvailShiftStartHour, kNotSet));
                xmlElement.Add(new XAttribute(kstrAttributeAvailShiftStartMin, kNotSet));
                xmlElement.Add(new XAttribute(kstrAttributeAvailShiftEndHour, kNotSet));
                xmlElement.Add(new XAttribute(kstrAttributeAvailShiftEndMin, kNotSet));
                xmlElement.Add(new XAttribute(kstrAttributeAvailShiftHours, 24f));
            }
            // The season is written only when both dates are set.
            if (Availability_Seasonal_StartDate != null && Availability_Seasonal_EndDate != null)
            {
                xmlElement.SetAttributeDateTimeNullableFromMonthDayValue(kstrAttributeAvailStartMonth, kstrAttributeAvailStartDay, Availability_Seasonal_StartDate);
                xmlElement.SetAttributeDateTimeNullableFromMonthDayValue(kstrAttributeAvailEndMonth, kstrAttributeAvailEndDay, Availability_Seasonal_EndDate);
                // Seasonal years fill the shared span attributes only if no shift was written.
                // This matches LoadFromXML, which gives the spans to the shift whenever one is
                // defined.
                if (!availShiftExists && Availability_Seasonal_YearsFrom != null && Availability_Seasonal_YearsTo != null)
                {
                    spanLow = (double) Availability_Seasonal_YearsFrom;
                    spanHigh = (double)Availability_Seasonal_YearsTo;
                }
            }
            else
            {
                // With no season, the month and day attributes get -1.
                xmlElement.Add(new XAttribute(kstrAttributeAvailStartMonth, kNotSet));
                xmlElement.Add(new XAttribute(kstrAttributeAvailStartDay, kNotSet));
                xmlElement.Add(new XAttribute(kstrAttributeAvailEndMonth, kNotSet));
                xmlElement.Add(new XAttribute(kstrAttributeAvailEndDay, kNotSet));
            }
            // Written in every case. A shift 08:00-17:00 with limit 5 out of 7 gives SpanLow 5 and
            // SpanHigh 7, and with neither mode complete both are -1.
            xmlElement.Add(new XAttribute(kstrAttributeAvailSpanLow, spanLow));
            xmlElement.Add(new XAttribute(kstrAttributeAvailSpanHigh, spanHigh));

            // Cost is always written, with null as -1. Either way HasMobilizationCost reads it as
            // no cost after reload.
            xmlElement.Add(new XAttribute(kstrAttributeMobDemob, CostMobDemob ?? kNotSet));
        }
        public static string GetMobilizationTimeString(bool? bHasMobilizationTime, double? fMobilizationTimeLow, double? fMobilizationTimeHigh)
        {
            string strMobilization = "";
            if (bHasMobilizationTime ?? false)
            {
                // A set flag with both ends null still reads as none.
                if (fMobilizationTimeLow == null && fMobilizationTimeHigh == null)
                {
                    strMobilization = "<none>";
                }
                else if (fMobilizationTimeLow != null && fMobilizationTimeHigh != null
                    && fMobilizationTimeLow != fMobilizationTimeHigh)
                {
                    // "0.###" keeps up to three decimals and drops trailing zeros, so 1.2500
                    // prints as "1.25". No format provider is passed, so the decimal separator
                    // follows the current culture.
                    strMobilization = $"{((double)fMobilizationTimeLow).ToString("0.###")}-{((double)fMobilizationTimeHigh).ToString("0.###")} days";
                }
                else
                {
                    // Reached when the ends are equal or only one is set. Low is preferred, so
                    // equal ends print once.
                    if (fMobilizationTimeLow != null)
                    {
                        strMobilization = $"{((double)fMobilizationTimeLow).ToString("0.###")} days";
                    }
                    else
                    {
                        strMobilization = $"{((double)fMobilizationTimeHigh).ToString("0.###")} days";
                    }
                }
            }
            else
            {
                strMobilization = "<none>";
            }

            return strMobilization;
        }

        private string DetermineLocation()
        {
            // Continue to look up the heirarchy until we find a LocationType - we'll use its name
            IHierObject hierParent = this.Parent;
            // Stays empty when no ancestor matches, and that empty string is the result.
            string strLocation = "";
            // The walk starts at the parent, so the item is never taken as its own location.
            // Reaching a null parent ends the loop.
            while (hierParent != null)
            {
                if (HierTypeConstants.Location == hierParent.TypeID)
                {
                    // The nearest matching ancestor wins, and its Description is what is returned.
                    strLocation = hierParent.Description;
                    break;
                }

                hierParent = hierParent.Parent;
            }

            return strLocation;
        }

        /// <summary>
        /// Called by derived validators. It only appends to validationResults and can only set
        /// isValid to false, so the caller must start isValid as true.
        /// </summary>
        protected void ValidateAvailabilityFields(
            ValidationContext validationContext,
            List<ValidationResult> validationResults,
            bool validateAllProperties,
            ref bool isValid)
        {
            // Names of the six availability properties, produced by Utils.PropertyName from lambda
            // selectors, are compared with validationContext.MemberName below.
            var availabilityHourlyShiftStartPropName =
                Utils.PropertyName<ResourceItem>(r => r.Availability_HourlyShift_Start);
            var availabilityHourlyShiftEndPropName = Utils.PropertyName<ResourceItem>(r => r.Availability_HourlyShift_End);
            var availabilitySeasonalStartDatePropName =
                Utils.PropertyName<ResourceItem>(r => r.Availability_Seasonal_StartDate);
            var availabilitySeasonalStartDateStringPropName =
                Utils.PropertyName<ResourceItem>(r => r.Availability_Seasonal_StartDateString);
            var availabilitySeasonalEndDatePropName =
                Utils.PropertyName<ResourceItem>(r => r.Availability_Seasonal_EndDate);
            var availabilitySeasonalEndDateStringPropName =
                Utils.PropertyName<ResourceItem>(r => r.Availability_Seasonal_EndDateString);

            // The check runs for a full validation, or when the member being validated is any of
            // the six availability properties, including the two seasonal string properties.
            if (validateAllProperties ||
                validationContext.MemberName == availabilityHourlyShiftStartPropName ||
                validationContext.MemberName == availabilityHourlyShiftEndPropName ||
                validationContext.MemberName == availabilitySeasonalStartDatePropName ||
                validationContext.MemberName == availabilitySeasonalEndDatePropName ||
                validationContext.MemberName == availabilitySeasonalStartDateStringPropName ||
                validationContext.MemberName == availabilitySeasonalEndDateStringPropName)
            {
                // Either end alone is enough to count a mode as in use, the same test the
                // *_Defined properties apply.
                var hourlyShiftDefined =
                    this.Availability_HourlyShift_Start != null
                    || this.Availability_HourlyShift_End != null;

                var seasonalDefined =
                    this.Availability_Seasonal_StartDate != null
                    || this.Availability_Seasonal_EndDate != null;

                // Example: a shift start of 08:00 together with a seasonal end of June 30 fails,
                // while a shift alone or a season alone passes.
                if (hourlyShiftDefined && seasonalDefined)
                {
                    var err =
                        "Seasonal Availability and Hourly Shift Availability are mutually exlusive.";

                    // The error is attached to the two shift properties and the two seasonal
                    // string properties, not the seasonal DateTime properties, so consumers see it
                    // under those four member names.
                    validationResults.Add(
                        new ValidationResult(err,
                            new[]
                            {
                                availabilityHourlyShiftStartPropName,
                                availabilityHourlyShiftEndPropName,
                                availabilitySeasonalStartDateStringPropName,
                                availabilitySeasonalEndDateStringPropName
                            }));
                    isValid = false;
                }
            }
        }
    }
}
