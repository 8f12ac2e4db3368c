/*
 * Supplies display and arithmetic helpers for failure distributions, keyed on the FailureType
 * enum. Instances only hold one type and a flag, and Description is derived from the type on each
 * read. GetDescription builds a one-line summary in three steps: GetFailureTypeText gives the type
 * name, GetNumFailureParamsRequired gives how many parameters to show, and the three
 * GetFailureParamNType wrappers over GetFailureParamTypes supply their labels. The model is needed
 * only for the Exponential label setting and for Table lookups. FactorFailureDistribution
 * separately rescales a distribution's parameters in place by a factor, each distribution shape in
 * its own way.
 */
using System;
using System.Linq;
using Syvenor.DocumentModel.Interfaces;

namespace Syvenor.DocumentModel.ViewModels
{
    /// <summary>
    /// Holds no parameter values, only the distribution type and whether it is the base default.
    /// </summary>
    public class FailureDistribution : IFailureDistribution
    {
        public FailureType FailureDistType { get; set; }

        /// <summary>
        /// Computed on every read from FailureDistType, so changing the type changes the text, but
        /// nothing is notified.
        /// </summary>
        public string Description { get { return GetFailureTypeText(FailureDistType); } }

        private bool _bIsTheBaseDefaultValue;
        public bool IsTheBaseDefaultValue
        {
            get
            {
                return _bIsTheBaseDefaultValue;
            }
            set
            {
                // Assigns only when the value differs; no change notification is raised either
                // way.
                if (value != _bIsTheBaseDefaultValue)
                {
                    _bIsTheBaseDefaultValue = value;
                }
            }
        }

        public FailureDistribution(FailureType failureType)
        {
            FailureDistType = failureType;
        }

        /// <summary>
        /// Each of the three wrappers runs the full GetFailureParamTypes lookup and keeps one of
        /// its outputs; the empty initial values are always overwritten there, since it assigns all
        /// three first.
        /// </summary>
        public static string GetFailureParam1Type(IDocumentModel model, FailureType failureType)
        {
            string strType1 = "";
            string strType2 = "";
            string strType3 = "";

            GetFailureParamTypes(model, failureType, ref strType1, ref strType2, ref strType3);

            return strType1;
        }

        public static string GetFailureParam2Type(IDocumentModel model, FailureType failureType)
        {
            string strType1 = "";
            string strType2 = "";
            string strType3 = "";
            
            GetFailureParamTypes(model, failureType, ref strType1, ref strType2, ref strType3);

            return strType2;
        }

        public static string GetFailureParam3Type(IDocumentModel model, FailureType failureType)
        {
            string strType1 = "";
            string strType2 = "";
            string strType3 = "";
            
            GetFailureParamTypes(model, failureType, ref strType1, ref strType2, ref strType3);

            return strType3;
        }

        /// <summary>
        /// Drives which format GetDescription uses; any type not listed keeps the initial count of
        /// 0.
        /// </summary>
        public static int GetNumFailureParamsRequired(FailureType failureType)
        {
            int iParams = 0;

            switch (failureType)
            {
                case FailureType.Rod: iParams = 1; break;
                case FailureType.RodExponential: iParams = 2; break;
                case FailureType.Exponential: iParams = 1; break;
                case FailureType.Normal: iParams = 2; break;
                case FailureType.RandomFixed: iParams = 1; break;
                case FailureType.Random: iParams = 1; break;
                case FailureType.Rectangular: iParams = 2; break;
                case FailureType.Triangular: iParams = 3; break;
                case FailureType.Weibull: iParams = 2; break;
                case FailureType.WeibullTimeDelay: iParams = 3; break;
                case FailureType.WeibullAgeAtStartup: iParams = 3; break;
                case FailureType.WeibullFor1stFailure: iParams = 3; break;
                case FailureType.Unused: iParams = 0; break;
                case FailureType.Table: iParams = 2; break;
                case FailureType.ConstantProbabilityForOperationalCheck:
                case FailureType.ConstantProbabilityAtPlatformArrival:
                case FailureType.ConstantProbabilityAtPlatformDeparture:
                case FailureType.ConstantProbabilityAtAllStationsArrival:
                case FailureType.ConstantProbabilityAtAllStationsDeparture:
                case FailureType.ConstantProbabilityAtStartStations:
                // All the ConstantProbability variants share one parameter and fall through to
                // this assignment.
                case FailureType.ConstantProbabilityEnRoute: iParams = 1; break;
                case FailureType.BufferTrigger: iParams = 0; break;
                case FailureType.MilesBased: iParams = 2; break;
                case FailureType.MilesBasedExponential: iParams = 2; break;
            }

            return iParams;
        }
        
        public static void GetFailureParamTypes(IDocumentModel model, FailureType failureType, ref string strType1, ref string strType2, ref string strType3)
        {
            // Slots a type does not use stay "N/A"; some types, such as Random, explicitly blank
            // slot 1 to an empty string instead.
            strType1 = "N/A";
            strType2 = "N/A";
            strType3 = "N/A";

            switch (failureType)
            {
                case FailureType.Rod: strType1 = "Reliability on Demand"; break;
                case FailureType.RodExponential: { strType1 = "Reliability on Demand"; strType2 = "MTTF Exponential"; } break;
                // The only case that reads the model, so model is dereferenced just for
                // Exponential; the label follows the model's CalcDisplayFailExponential setting.
                case FailureType.Exponential: strType1 = model.CalcDisplayFailExponential ? "Failures (per 10^6 hours)" : "MTTF"; break;
                case FailureType.Normal: { strType1 = "Expected Value"; strType2 = "Standard Deviation"; } break;
                case FailureType.RandomFixed: strType1 = ""; break; 
                case FailureType.Random: strType1 = ""; break; 
                case FailureType.Rectangular: { strType1 = "Min.TTF"; strType2 = "Max.TTF"; } break;
                case FailureType.Triangular: { strType1 = "Min.TTF"; strType2 = "Most Likely TTF"; strType3 = "Max.TTF"; } break; 
                case FailureType.Weibull: { strType1 = "Characteristic Life"; strType2 = "Shape Factor"; } break;
                case FailureType.WeibullTimeDelay: { strType1 = "Characteristic Life"; strType2 = "Shape Factor"; strType3 = "Time Delay"; } break;
                case FailureType.WeibullAgeAtStartup: { strType1 = "Characteristic Life"; strType2 = "Shape Factor"; strType3 = "Age at start of sim."; } break;
                case FailureType.WeibullFor1stFailure: { strType1 = "Characteristic Life"; strType2 = "Shape Factor"; strType3 = "Time delay to start 1st Fail Dist."; } break;
                case FailureType.Table: { strType1 = "Table"; strType2 = "Age at Startup"; } break;
                case FailureType.ConstantProbabilityForOperationalCheck:
                case FailureType.ConstantProbabilityAtPlatformArrival:
                case FailureType.ConstantProbabilityAtPlatformDeparture:
                case FailureType.ConstantProbabilityAtAllStationsArrival:
                case FailureType.ConstantProbabilityAtAllStationsDeparture:
                case FailureType.ConstantProbabilityAtStartStations:
                case FailureType.ConstantProbabilityEnRoute: strType1 = "Reliability on Demand"; break;
                case FailureType.MilesBasedExponential: { strType1 = ""; strType2 = ""; } break;
                case FailureType.MilesBased: { strType1 = "Miles (between events)"; strType2 = "MTTF (current usage)"; } break;
                default: break;
            }
        }

        /// <summary>
        /// Any type without a case here, such as MilesBasedExponential, returns the empty string.
        /// </summary>
        public static string GetFailureTypeText(FailureType failureType)
        {
            string strDescription = "";

            switch (failureType)
            {
                case FailureType.Rod:
                    strDescription = "Demand Load";
                    break; 
                case FailureType.RodExponential:
                    strDescription = "Demand Load (exp)";
                    break; 
                case FailureType.Exponential:
                    strDescription = "Exponential";
                    break;
                case FailureType.Normal :
                    strDescription = "Normal";
                    break;
                case FailureType.RandomFixed:
                    strDescription = "Random Fixed Prob";
                    break;
                case FailureType.Random:
                    strDescription = "Random";
                    break;
                case FailureType.Rectangular:
                    strDescription = "Rectangular";
                    break;
                case FailureType.Triangular:
                    strDescription = "Triangular";
                    break;
                case FailureType.Weibull:
                    strDescription = "Weibull (no delay)";
                    break;
                case FailureType.WeibullTimeDelay :
                    strDescription = "Weibull (time delay)";
                    break;
                case FailureType.WeibullAgeAtStartup:
                    strDescription = "Weibull (age at startup)";
                    break;
                case FailureType.WeibullFor1stFailure:
                    strDescription = "Weibull (time delay on 1st failure)";
                    break;
                case FailureType.Unused:
                    strDescription = "None";
                    break;
                case FailureType.Table:
                    strDescription = "CDF Table";
                    break;
                case FailureType.ConstantProbabilityForOperationalCheck:
                    strDescription = "Failure on Demand (op.checks)";
                    break;
                case FailureType.ConstantProbabilityAtPlatformArrival:
                    strDescription = "Failure on Demand (Platform Arrival)";
                    break;
                case FailureType.ConstantProbabilityAtPlatformDeparture:
                    strDescription = "Failure on Demand (Platform Departure)";
                    break;
                case FailureType.ConstantProbabilityAtAllStationsArrival:
                    strDescription = "Failure on Demand (All Stations Arrival)";
                    break;
                case FailureType.ConstantProbabilityAtAllStationsDeparture:
                    strDescription = "Failure on Demand (All Stations Departure)";
                    break;
                case FailureType.ConstantProbabilityAtStartStations:
                    strDescription = "Failure on Demand (Start Stations)";
                    break;
                case FailureType.ConstantProbabilityEnRoute:
                    strDescription = "Failure on Demand (En-Route)";
                    break;
                case FailureType.BufferTrigger:
                    strDescription = "Buffer Level Trigger";
                    break;
                case FailureType.MilesBased:
                    strDescription = "Mean Miles to Event";
                    break;
            }
            return strDescription;
        }

        /// <summary>
        /// This routine packages up the description of an event for use in drop down boxes.
        /// </summary>
        /// <param name="failureType">The event type</param>
        /// <param name="fParam1">The time/distance/ROD/intensity param</param>
        /// <param name="fParam2">A STDDev, shape factor, or second ROD</param>
        /// <param name="fParam3">A time delay or 3rd ROP</param> 
        public static string GetDescription(IDocumentModel model, FailureType failureType, double? fParam1, double? fParam2, double? fParam3)
        {
            // Example: Weibull with 1000 and 1.5 gives "Weibull (no delay) Characteristic
            // Life=1000 & Shape Factor=1.5".
            string strDescription = "";

            string strFailType = GetFailureTypeText(failureType);

            int iParams = GetNumFailureParamsRequired(failureType);

            string strType1 = GetFailureParam1Type(model, failureType);
            string strType2 = GetFailureParam2Type(model, failureType);
            string strType3 = GetFailureParam3Type(model, failureType);

            // The "0.####" format drops trailing zeros and rounds to four decimals, so 2.50 shows
            // as "2.5" and 1.23456 as "1.2346"; a null parameter shows as an empty string after
            // the equals sign.
            string strParam1 = fParam1 != null ? ((double)fParam1).ToString("0.####") : ""; ;
            string strParam2 = fParam2 != null ? ((double)fParam2).ToString("0.####") : "";
            string strParam3 = fParam3 != null ? ((double)fParam3).ToString("0.####") : "";

            // Custom table description 
            if (FailureType.Table == failureType)
            {
                // For Table, the first parameter holds a table tag: the first table whose Tag
                // equals it supplies its Description in place of the number. If no tag matches, or
                // fParam1 is null, the numeric text stays.
                var tbl = model.DistributionTables.Where(t => t.Tag == fParam1).FirstOrDefault();
                if (tbl != null)
                {
                    strParam1 = tbl.Description;
                }
            }

            // A count of 0 shows only the type name; no count above 3 is produced, so every other
            // case is covered by the branches below.
            if (iParams == 0)
            {
                strDescription = strFailType;
            }
            else if (iParams == 1)
            {
                strDescription = string.Format("{0} {1}={2}", strFailType, strType1, strParam1);
            }
            else if (iParams == 2)
            {
                strDescription = string.Format("{0} {1}={2} & {3}={4}", strFailType, strType1, strParam1, strType2, strParam2);
            }
            else if (iParams == 3)
            {
                strDescription = string.Format("{0} {1}={2}, {3}={4} & {5}={6}", strFailType, strType1, strParam1, strType2, strParam2, strType3, strParam3);
            }

            return strDescription;
        }

        /// <summary>
        /// Rescales the parameters in place; types not matched by any branch, such as Random or
        /// Table, are left unchanged.
        /// </summary>
        public static void FactorFailureDistribution(FailureType failureType, double fFactor, ref double fParam1, ref double fParam2, ref double fParam3)
        {
            if (FailureType.Exponential == failureType || FailureType.Weibull == failureType ||
                FailureType.WeibullTimeDelay == failureType || FailureType.WeibullAgeAtStartup == failureType || 
                FailureType.WeibullFor1stFailure == failureType || FailureType.Normal == failureType)
            {
                // Scales only the first parameter, the characteristic life, MTTF or expected
                // value; for Normal the standard deviation and for Weibull the shape and delay
                // stay as they are.
                fParam1 *= fFactor;
            }
            else if (failureType == FailureType.Rod || FailureType.RodExponential == failureType)
            {
                // RodExponential also scales its exponential second parameter.
                if (FailureType.RodExponential == failureType)
                    fParam2 *= fFactor;

                // Divides the first parameter's complement by the factor: 0.9 with factor 2
                // becomes 1 - 0.1/2 = 0.95. A zero factor is skipped because 1/fFactor would be
                // infinite.
                if (0 != fFactor)
                    fParam1 = 1 - ((1 - fParam1) * (1 / fFactor));
            }
            else if (FailureType.Rectangular == failureType)
            {
                double min = fParam1;
                double max = fParam2;

                // Moves the midpoint by the factor but keeps the width: min 10, max 20, factor 2
                // gives midpoint 30 and half-width 5, so 25 and 35.
                double avg = (fParam1 + fParam2) / 2;
                fParam1 = avg * fFactor - (max - min) / 2;
                fParam2 = avg * fFactor + (max - min) / 2;
            }
            else if (FailureType.Triangular == failureType)
            {
                double fMin = fParam1;
                double fAvg = fParam2;
                double fMax = fParam3;

                // Scales the most likely value and keeps its distances to min and max: 10, 20, 40
                // with factor 1.5 gives 30 - 10 = 20, 30, and 30 + 20 = 50.
                fParam1 = fAvg * fFactor - (fAvg - fMin);
                fParam2 = fParam2 * fFactor;
                fParam3 = fAvg * fFactor + (fMax - fAvg);
            }
        }
    }
}
