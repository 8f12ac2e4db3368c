/*
 * Turns a three-letter failure mode code into its display text. The static GetCodeDescription does
 * the work with a case-insensitive switch. The Description property calls it on every read, so the
 * text always follows the current Code and nothing is cached. Codes that aren't listed give an
 * empty string rather than an error. Code must hold a non-null value before Description is read.
 */
using System;
using Syvenor.DocumentModel.Extensions;
using Syvenor.DocumentModel.Interfaces;
using DocumentModel.Interfaces.Enums;

namespace Syvenor.DocumentModel
{
    public class FailureModeCode : IFailureModeCode
    {
        #region Properties
        /// <summary>
        /// Plain auto-property with no change notification, so views bound to Description are not
        /// told when Code is reassigned.
        /// </summary>
        public string Code { get; set; }

        public string Description
        {
            // Recomputed through the switch each time; for a Code of "ftc" this returns "Fail To
            // Close".
            get { return GetCodeDescription(Code); }
        }
        #endregion

        public static string GetCodeDescription(string strCode)
        {
            string strDescription;

            // ToUpper uses the current culture, so lower- and mixed-case input such as "Sel"
            // matches the upper-case labels; a null strCode throws NullReferenceException here.
            switch (strCode.ToUpper())
            {
                case "CRT":
                    strDescription = "Critical";
                    break;
                case "DEG":
                    strDescription = "Degraded";
                    break;
                case "DOP":
                    strDescription = "Delayed Operation";
                    break;
                case "ERO":
                    strDescription = "Erosion";
                    break;
                case "EXL":
                    strDescription = "External Leakage";
                    break;
                case "FID":
                    strDescription = "Faulty Indication";
                    break;
                case "FIV":
                    strDescription = "New Description";
                    break;
                case "FOR":
                    strDescription = "New Description";
                    break;
                case "FTC":
                    strDescription = "Fail To Close";
                    break;
                case "FTO":
                    strDescription = "Fail To Open";
                    break;
                case "FTS":
                    strDescription = "Fail To Start";
                    break;
                case "FTT":
                    strDescription = "Fails To Trip";
                    break;
                case "FWR":
                    strDescription = "Failed while running";
                    break;
                case "INC":
                    strDescription = "Incipient";
                    break;
                case "INL":
                    strDescription = "Internal Leakage";
                    break;
                case "LKG":
                    strDescription = "Leaking";
                    break;
                case "OTH":
                    strDescription = "Other";
                    break;
                case "OVH":
                    strDescription = "Overhaul";
                    break;
                case "PLC":
                    strDescription = "Plugged/Clogged";
                    break;
                case "PLU":
                    strDescription = "Plugged";
                    break;
                case "SCH":
                    strDescription = "Scheduled";
                    break;
                case "SEL":
                    strDescription = "Significant External Leak";
                    break;
                case "SEP":
                    strDescription = "Seepage";
                    break;
                case "SIL":
                    strDescription = "Significant Internal Leak";
                    break;
                case "SPO":
                    strDescription = "Spurious Operation";
                    break;
                case "SPT":
                    strDescription = "Spurious Trip";
                    break;
                case "UNK":
                    strDescription = "Unknown";
                    break;
                // Unlisted codes, whitespace and empty input all land here and produce an empty
                // description, which callers can test with string.IsNullOrEmpty.
                default:
                    strDescription = "";
                    break;
            }

            return strDescription;
        }
    }
}
