/*
 * Holds shared constants and lookups for a tree of typed items: integer type codes, their display
 * labels, clipboard format names, and a reader that pulls an XML transfer package from a WPF data
 * object. GetHierTypeFromString and GetHierTypeLabel are two separate switch statements that
 * mirror each other. A label added or changed in one must therefore be matched in the other for
 * codes to round-trip. GetDataFromClipboard finds the text from the XML declaration through the
 * closing package tag, trying code page 1252 and then UTF-16, and hands it back through a ref
 * string. None of the methods keeps state between calls.
 */
using System;
namespace OBBEBEX.Shared
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;

    using Infragistics.Windows.DataPresenter;

    /// <summary>
    /// Holds only constants, nested enums and static methods, so it is used without an instance and
    /// keeps no state between calls.
    /// </summary>
    public class GUI32
    {
        #region INDICES

        /// <summary>
        /// An int constant of zero; it has the same number as kHIERTYPE_INVALID and both eUnknown
        /// members, though those are enum types and need a cast to compare with it.
        /// </summary>
        public const int kNULLTAG = 0;

        #endregion INDICES

        /// <summary>
        /// Clipboard formats are matched by their exact name, so any change to these strings,
        /// version text included, stops data moving between programs still using the old name; of
        /// these four, GetDataFromClipboard reads only the XML format.
        /// </summary>
        public const string kstrGUI32StandardClipboardFormat = @"CYLATRO GUI Clip Format V2.07";
        public const string kstrGUI32XMLClipboardFormat = @"CYLATRO XML Clip Format V1";
        public const string kstrToolBoxClipboardFormat = @"CYLATRO Toolbox Clip Format V1";
        public const string kstrToolBoxItemFormat = @"CYLATRO Toolbox Item Format V1";

        // ----------------------------------------------------------------------

        public enum HierTypeConstants
        {
            /// <summary>
            /// Zero is what GetHierTypeFromString returns for any name it does not know, null
            /// included, and GetHierTypeLabel gives an empty string for it.
            /// </summary>
            kHIERTYPE_INVALID = 0,
            /// <summary>
            /// Values are explicit and have gaps, for example nothing between 11 and 16, so
            /// inserting a member never shifts the others; an int cast from an unlisted number
            /// yields an unnamed value that GetHierTypeLabel turns into an empty string.
            /// </summary>
            kHIERTYPE_ROOT = 1, // Hierarchy 
            kHIERTYPE_BRANCH = 2,
            kHIERTYPE_BUFFER = 3, // Buffer
            kHIERTYPE_GROUP = 4, //System
            kHIERTYPE_PBLOCK = 5, // SystemRef Parallel Block
            kHIERTYPE_PUNIT = 6, // SystemRef Parallel Block Unit
            kHIERTYPE_UELMT = 7, // SystemRef Equipment Item
            kHIERTYPE_CELMT = 8, // SystemRef Conditional Element
            kHIERTYPE_SELMT = 9, // SystemRef Scheduled Element
            kHIERTYPE_UFMOD = 10, // SystemRef Unscheduled Failure Mode
            kHIERTYPE_SFMOD = 11, // SystemRef Scheduled Failure Mode
            /// <summary>
            /// The label for this code is Black-Box with a hyphen, and GetHierTypeFromString
            /// requires that exact spelling.
            /// </summary>
            kHIERTYPE_BLACKBOX = 16, // Black Box Activity
            kHIERTYPE_RESOURCEROOT = 17, // Available Resources
            kHIERTYPE_RESOURCEPROFROOT = 18, // Available Profiles
            kHIERTYPE_RESOURCEPROF = 19, // Maintenance Profile
            /// <summary>
            /// These seven resource types, 27 to 33, take one-word labels such as Skill and Crew in
            /// both lookups.
            /// </summary>
            kHIERTYPE_TARORESSKILL = 27,
            kHIERTYPE_TARORESCREW = 28,
            kHIERTYPE_TARORESCONSUMABLE = 29,
            kHIERTYPE_TARORESSPARE = 30,
            kHIERTYPE_TARORESSAFETY = 31,
            kHIERTYPE_TARORESTRANSPORT = 32,
            kHIERTYPE_TARORESACCESSORY = 33,
            kHIERTYPE_USERDEFFOLDER = 34,

            kHIERTYPE_OPPMAINTENANCEROOT = 35,
            kHIERTYPE_OPPMAINTENANCE = 36,
            kHIERTYPE_PLANNEDRENEWALROOT = 37,
            kHIERTYPE_PLANNEDRENEWAL = 38,
            kHIERTYPE_MUTUALEXCLUSIONROOT = 39,
            kHIERTYPE_MUTUALEXCLUSION = 40,
            /// <summary>
            /// Has no case in either lookup, so its label is empty and no name maps back to it.
            /// </summary>
            kHIERTYPE_TAROINSTALLATIONDATA = 42,
            kHIERTYPE_SFACT = 46,
            kHIERTYPE_SUBNET = 47,
            kHIERTYPE_MAROSRESVESSELFOLDER = 53, // Marine Operations
            kHIERTYPE_MAROSRESMANPOWERFOLDER = 54, // Marine Operations
            kHIERTYPE_MAROSRESTOOLFOLDER = 55, // Marine Operations
            kHIERTYPE_MAROSRESSPAREFOLDER = 56, // Marine Operations
            kHIERTYPE_MAROSRESGROUPFOLDER = 57, // Marine Operations
            kHIERTYPE_MAROSRESMISCFOLDER = 58, // Marine Operations
            kHIERTYPE_MAROSRESVESSEL = 59, // Marine Operations
            kHIERTYPE_MAROSRESMANPOWER = 60, // Marine Operations
            kHIERTYPE_MAROSRESTOOL = 61, // Marine Operations
            kHIERTYPE_MAROSRESSPARE = 62, // Marine Operations
            kHIERTYPE_MAROSRESGROUP = 63, // Marine Operations
            kHIERTYPE_MAROSRESMISC = 64, // Marine Operations
            kHIERTYPE_MAROSRESOURCEPROF = 65, // Marine Operations
            kHIERTYPE_MAROSWORKZONEROOT = 66, // Marine Operations
            kHIERTYPE_MAROSWORKZONE = 67, // Marine Operations
            kHIERTYPE_FLARINGLIMIT = 71,
            kHIERTYPE_BYPASSOP = 81,
            /// <summary>
            /// The railway members, 82 to 90, have no case in either lookup, so each shows an empty
            /// label and none can be reached from a name.
            /// </summary>
            kHIERTYPE_RAILAREA = 82, // Railway
            kHIERTYPE_RAILZONE = 83, // Railway
            kHIERTYPE_RAILSECTION = 84, // Railway
            kHIERTYPE_RAILTRAIN = 86, // Railway
            kHIERTYPE_RAILCONTROLLER = 88, // Railway
            kHIERTYPE_RAILSTATION = 89, // Railway
            kHIERTYPE_RAILPLATFORM = 90, // Railway
            kHIERTYPE_REFBERTH = 99,
            kHIERTYPE_REFTRANSPORT = 101, // Bulk Transport Link
            kHIERTYPE_REFTRANSPORTCARRIER = 102, // Bulk Transport Carrier
            kHIERTYPE_REFALTERNATEFEED = 105, // Alternate Feeds
            kHIERTYPE_REFRESOURCESUBNET = 110, // Resource Subnetwork (Alternate Feeds)
            kHIERTYPE_SUMMING_SUBNET = 113, // Summing Subnetwork
            /// <summary>
            /// Only the root of this group has a label; route, leg, event and impact are given
            /// empty labels explicitly, and no name leads to them.
            /// </summary>
            kHIERTYPE_REF_TRANSPORT_ROOT = 114,
            kHIERTYPE_REF_TRANSPORT_ROUTE = 115, // Transport Route
            kHIERTYPE_REF_TRANSPORT_LEG = 116, // Transport Leg
            kHIERTYPE_REF_TRANSPORT_EVENT = 117, // Transport Event
            kHIERTYPE_REF_TRANSPORT_IMPACT = 118, // Transport Impact

        }

        // ----------------------------------------------------------------------
        public enum BulkTransportMode
        {
            /// <summary>
            /// Only the first value is set; the rest count up by one, eBarge 1 to eMisc 4, so
            /// inserting or reordering members renumbers every member after the change.
            /// </summary>
            eRailCar = 0, // enum BulkTransportMode_tag::eRailCar
            eBarge, // enum BulkTransportMode_tag::eBarge
            eShip, // enum BulkTransportMode_tag::eShip
            eRoadTanker, // enum BulkTransportMode_tag::eRoadTanker
            eMisc, // enum BulkTransportMode_tag::eMisc

        }

        // ----------------------------------------------------------------------
        public enum AppFamily
        {
            /// <summary>
            /// Uses the same numbers as the matching AppFamilyIDCodes members, 0, 2, 4 and 7, so a
            /// cast between the two enums keeps these four names.
            /// </summary>
            eUnknown = 0, // enum AppFamily_tag::eUnknown
            eSyvenor = 2, // enum AppFamily_tag::eSyvenor
            eTrail = 4, // enum AppFamily_tag::eTrail
            eRefinery = 7, // enum AppFamily_tag::eRefinery
        }

        // ----------------------------------------------------------------------
        /// <summary>
        /// Application family codes the hosts pass to the controls (InitializeExternalSiting) and on
        /// command lines; the numbers cross into native code and must not be renumbered.
        /// </summary>
        public enum AppFamilyIDCodes
        {
            eUnknown = 0,
            eTaro = 1,
            eSyvenor = 2,
            eCLIB32 = 3,
            eTrail = 4,
            eOffOp = 5,
            eOldACE = 6,
            eRefinery = 7,
            eDefence = 8,
            eOldACEPlus = 9,
            e16BitFile = 999
        }

        /// <summary>
        /// Caption of the message box GetDataFromClipboard shows: the product name of its caller, the
        /// conditional grid's trigger tree.
        /// </summary>
        private const string kstrClipboardCaller = "Conditional Activity Grid";

        // ----------------------------------------------------------------------
        public static bool GetDataFromClipboard(IDataObject dataObject, ref string strXML)
        {
            // Returns true and sets strXML only when a complete package is found; on every other
            // path the result is false and strXML keeps the caller's value, except the one case
            // noted at the Substring call.
            bool functionReturnValue = false;
            long reqSize = 0;
            byte[] aB = null;
            int posStart;
            int posEnd;
            // Windows code page 1252 is tried first and UTF-16 little-endian second; whichever one
            // finds the XML declaration is then used for both the end-tag search and the decode.
            Encoding enc = Encoding.GetEncoding(1252);

            try
            {
                // GetData gives null when the format is absent, and the as cast gives null for any
                // other stream type; that null then throws on the Length read, which the catch
                // reports and turns into false.
                using (MemoryStream dataStreamBinary = dataObject.GetData(GUI32.kstrGUI32XMLClipboardFormat) as MemoryStream)
                {
                    // Length is a long; it is cast to int for the Read call below.
                    reqSize = dataStreamBinary.Length;
                    aB = new byte[reqSize];
                    // Read copies from the stream's current position and may return fewer bytes
                    // than asked; anything short of the whole length is treated as no data.
                    if (dataStreamBinary.Read(aB, 0, (int)reqSize) == reqSize)
                    {
                        // Bytes before the declaration are skipped; Utils.IndexOf reports not
                        // found as -1, which both tests below rely on.
                        posStart = Utils.IndexOf(aB, @"<?xml", enc);
                        if (posStart == -1)
                        {
                            // In UTF-16 each of these ASCII characters is followed by a zero byte,
                            // so the same tag has a different byte form under each encoding.
                            enc = Encoding.Unicode;
                            posStart = Utils.IndexOf(aB, "<?xml", enc);
                        }
                        if (posStart != -1)
                        {
                            // The closing package tag is looked for with the same encoding that
                            // found the declaration; without the tag the method returns false.
                            posEnd = Utils.IndexOf(aB, "</JTLOLETransferPkg>", enc);
                            if (posEnd != -1)
                            {
                                // The offset is moved past the 20-character end tag so the tag
                                // stays in the result; for example a declaration at 10 and a tag
                                // at 500 give posEnd 520 and a 510-character substring starting at
                                // 10.
                                posEnd += "</JTLOLETransferPkg>".Length;
                                // The whole buffer is decoded and then cut, so any text before the
                                // declaration and after the end tag is dropped.
                                strXML = enc.GetString(aB);
                                // An end tag found before the declaration gives a negative length;
                                // Substring then throws after strXML already holds the whole
                                // decoded buffer, and the method returns false.
                                strXML = strXML.Substring(posStart, (posEnd - posStart));
                                functionReturnValue = !string.IsNullOrEmpty(strXML);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing format, lands here: the message and stack go to
                // Trace, the user sees a box titled with kstrClipboardCaller, and false is
                // returned.
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, kstrClipboardCaller);
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Maps a label back to its type code by exact, case-sensitive match; anything else,
        /// including null or an empty string, gives kHIERTYPE_INVALID.
        /// </summary>
        public static HierTypeConstants GetHierTypeFromString(string strName)
        {
            HierTypeConstants nReturn = HierTypeConstants.kHIERTYPE_INVALID;
            // Keep these cases in step with GetHierTypeLabel: a label that is missing here, or
            // spelt differently, makes the round trip from code to label to code come back as
            // kHIERTYPE_INVALID.
            switch (strName)
            {
                case "Main Hierarchy":
                    nReturn = HierTypeConstants.kHIERTYPE_ROOT;
                    break;
                case "Branch":
                    nReturn = HierTypeConstants.kHIERTYPE_BRANCH;
                    break;
                case  "Buffer":
                    nReturn = HierTypeConstants.kHIERTYPE_BUFFER;
                    break;
                case  "System":
                    nReturn = HierTypeConstants.kHIERTYPE_GROUP;
                    break;
                case  "Parallel Block":
                    nReturn = HierTypeConstants.kHIERTYPE_PBLOCK;
                    break;
                case  "Parallel Block Unit":
                    nReturn = HierTypeConstants.kHIERTYPE_PUNIT;
                    break;
                case  "Equipment Item":
                    nReturn = HierTypeConstants.kHIERTYPE_UELMT;
                    break;
                case  "Conditional Event":
                    nReturn = HierTypeConstants.kHIERTYPE_CELMT;
                    break;
                case  "Scheduled Element":
                    nReturn = HierTypeConstants.kHIERTYPE_SELMT;
                    break;
                case "Unscheduled Failure Mode":
                    nReturn = HierTypeConstants.kHIERTYPE_UFMOD;
                    break;
                // Both kHIERTYPE_SFMOD and kHIERTYPE_SFACT are labelled Scheduled Activity, but
                // this name maps only to kHIERTYPE_SFACT, so an SFMOD label round-trips to SFACT.
                case "Scheduled Activity":
                    nReturn = HierTypeConstants.kHIERTYPE_SFACT;
                    break;
                case "Black-Box":
                    nReturn = HierTypeConstants.kHIERTYPE_BLACKBOX;
                    break;
                case "Available Resources":
                    nReturn = HierTypeConstants.kHIERTYPE_RESOURCEROOT;
                    break;
                case "Available Profiles":
                    nReturn = HierTypeConstants.kHIERTYPE_RESOURCEPROFROOT;
                    break;
                case "Maintenance Profile":
                    nReturn = HierTypeConstants.kHIERTYPE_RESOURCEPROF;
                    break;
                case "Folder":
                    nReturn = HierTypeConstants.kHIERTYPE_USERDEFFOLDER;
                    break;
                case "Opportunity Maintenance":
                    nReturn = HierTypeConstants.kHIERTYPE_OPPMAINTENANCEROOT;
                    break;
                case "Opportunity Maintenance Record":
                    nReturn = HierTypeConstants.kHIERTYPE_OPPMAINTENANCE;
                    break;
                case "Planned Renewal Items":
                    nReturn = HierTypeConstants.kHIERTYPE_PLANNEDRENEWALROOT;
                    break;
                case "Untitled Planned Renewal":
                    nReturn = HierTypeConstants.kHIERTYPE_PLANNEDRENEWAL;
                    break;
                case "Mutual Exclusion Items":
                    nReturn = HierTypeConstants.kHIERTYPE_MUTUALEXCLUSIONROOT;
                    break;
                case "Untitled Mutual Exclusion":
                    nReturn = HierTypeConstants.kHIERTYPE_MUTUALEXCLUSION;
                    break;
                case "Sub-Network":
                    nReturn = HierTypeConstants.kHIERTYPE_SUBNET;
                    break;
                // The Marine Operations folder labels, codes 53 to 58, are full phrases with
                // punctuation and must match character for character.
                case "Vessels (DSV, Rig etc.)":
                    nReturn = HierTypeConstants.kHIERTYPE_MAROSRESVESSELFOLDER; // Marine Operations
                    break;
                case "Manpower (Crews)":
                    nReturn = HierTypeConstants.kHIERTYPE_MAROSRESMANPOWERFOLDER; // Marine Operations
                    break;
                case "Tool Utilities":
                    nReturn = HierTypeConstants.kHIERTYPE_MAROSRESTOOLFOLDER; // Marine Operations
                    break;
                case "Spare Parts":
                    nReturn = HierTypeConstants.kHIERTYPE_MAROSRESSPAREFOLDER; // Marine Operations
                    break;
                case "Groups (Multi-skilled Teams)":
                    nReturn = HierTypeConstants.kHIERTYPE_MAROSRESGROUPFOLDER; // Marine Operations
                    break;
                // Miscellaneous alone means the folder, code 58; the single item is Miscellaneous
                // Utility, code 64.
                case "Miscellaneous":
                    nReturn = HierTypeConstants.kHIERTYPE_MAROSRESMISCFOLDER; // Marine Operations
                    break;
                // The Utility labels give the single items, codes 59 to 64, one for each folder
                // above.
                case "Vessel Utility":
                    nReturn = HierTypeConstants.kHIERTYPE_MAROSRESVESSEL;
                    break;
                case "Manpower Utility":
                    nReturn = HierTypeConstants.kHIERTYPE_MAROSRESMANPOWER; // Marine Operations
                    break;
                case "Tool Utility":
                    nReturn = HierTypeConstants.kHIERTYPE_MAROSRESTOOL; // Marine Operations
                    break;
                case "Spare Utility":
                    nReturn = HierTypeConstants.kHIERTYPE_MAROSRESSPARE; // Marine Operations
                    break;
                case "Group Utility":
                    nReturn = HierTypeConstants.kHIERTYPE_MAROSRESGROUP; // Marine Operations
                    break;
                case "Miscellaneous Utility":
                    nReturn = HierTypeConstants.kHIERTYPE_MAROSRESMISC; // Marine Operations
                    break;
                case "Resource Profile":
                    nReturn = HierTypeConstants.kHIERTYPE_MAROSRESOURCEPROF; // Marine Operations
                    break;
                // Workzones gives the root, code 66, and Workzone gives the item, code 67; the two
                // labels differ only by the final s.
                case "Workzones":
                    nReturn = HierTypeConstants.kHIERTYPE_MAROSWORKZONEROOT; // Marine Operations
                    break;
                case "Workzone":
                    nReturn = HierTypeConstants.kHIERTYPE_MAROSWORKZONE; // Marine Operations
                    break;
                case "Flaring Limit":
                    nReturn = HierTypeConstants.kHIERTYPE_FLARINGLIMIT;
                    break;
                case "Bypass Operation":
                    nReturn = HierTypeConstants.kHIERTYPE_BYPASSOP;
                    break;
                case "Skill":
                    nReturn = HierTypeConstants.kHIERTYPE_TARORESSKILL;
                    break;
                case "Crew":
                    nReturn = HierTypeConstants.kHIERTYPE_TARORESCREW;
                    break;
                case "Consumable":
                    nReturn = HierTypeConstants.kHIERTYPE_TARORESCONSUMABLE;
                    break;
                // Spare here gives the resource code 30, while Spare Utility gives the Marine
                // Operations code 62 and Spare Parts gives its folder, 56.
                case "Spare":
                    nReturn = HierTypeConstants.kHIERTYPE_TARORESSPARE;
                    break;
                case "Safety":
                    nReturn = HierTypeConstants.kHIERTYPE_TARORESSAFETY;
                    break;
                // Transport gives code 32; Bulk Transport and Transport Root are separate labels
                // for 101 and 114.
                case "Transport":
                    nReturn = HierTypeConstants.kHIERTYPE_TARORESTRANSPORT;
                    break;
                case "Accessory":
                    nReturn = HierTypeConstants.kHIERTYPE_TARORESACCESSORY;
                    break;
                case "Berth":
                    nReturn = HierTypeConstants.kHIERTYPE_REFBERTH;
                    break;
                case "Bulk Transport":
                    nReturn = HierTypeConstants.kHIERTYPE_REFTRANSPORT;
                    break;
                case "Bulk Transport Carrier":
                    nReturn = HierTypeConstants.kHIERTYPE_REFTRANSPORTCARRIER;
                    break;
                case "Alternate Feed":
                    nReturn = HierTypeConstants.kHIERTYPE_REFALTERNATEFEED;
                    break;
                case "Resource Subnet":
                    nReturn = HierTypeConstants.kHIERTYPE_REFRESOURCESUBNET;
                    break;
                case "Summing Subnet":
                    nReturn = HierTypeConstants.kHIERTYPE_SUMMING_SUBNET;
                    break;
                // This is the last case: no name leads to kHIERTYPE_SFMOD,
                // kHIERTYPE_TAROINSTALLATIONDATA, the railway codes, or the transport route, leg,
                // event and impact codes.
                case "Transport Root":
                    nReturn = HierTypeConstants.kHIERTYPE_REF_TRANSPORT_ROOT;
                    break;

            }
            return nReturn;
        }

        /// <summary>
        /// Turns a type code into its display label; any code without a case, including
        /// kHIERTYPE_INVALID and ints cast from unlisted numbers, gives an empty string.
        /// </summary>
        public static string GetHierTypeLabel(HierTypeConstants nTypeID)
        {
            // The empty string is the fallback for every unmatched code, since the switch has no
            // default.
            string strReturn = "";
            switch (nTypeID)
            {
                case HierTypeConstants.kHIERTYPE_ROOT:
                    strReturn = "Main Hierarchy";
                    break;
                case HierTypeConstants.kHIERTYPE_BRANCH:
                    strReturn = "Branch";
                    break;
                case HierTypeConstants.kHIERTYPE_BUFFER:
                    strReturn = "Buffer";
                    break;
                case HierTypeConstants.kHIERTYPE_GROUP:
                    strReturn = "System";
                    break;
                case HierTypeConstants.kHIERTYPE_PBLOCK:
                    strReturn = "Parallel Block";
                    break;
                case HierTypeConstants.kHIERTYPE_PUNIT:
                    strReturn = "Parallel Block Unit";
                    break;
                case HierTypeConstants.kHIERTYPE_UELMT:
                    strReturn = "Equipment Item";
                    break;
                case HierTypeConstants.kHIERTYPE_CELMT:
                    strReturn = "Conditional Event";
                    break;
                case HierTypeConstants.kHIERTYPE_SELMT:
                    strReturn = "Scheduled Element";
                    break;
                case HierTypeConstants.kHIERTYPE_UFMOD:
                    strReturn = "Unscheduled Failure Mode";
                    break;
                // kHIERTYPE_SFMOD and kHIERTYPE_SFACT share this label, so the label alone cannot
                // tell them apart.
                case HierTypeConstants.kHIERTYPE_SFMOD:
                    strReturn = "Scheduled Activity";
                    break;
                case HierTypeConstants.kHIERTYPE_SFACT:
                    strReturn = "Scheduled Activity";
                    break;
                case HierTypeConstants.kHIERTYPE_BLACKBOX:
                    strReturn = "Black-Box";
                    break;
                case HierTypeConstants.kHIERTYPE_RESOURCEROOT:
                    strReturn = "Available Resources";
                    break;
                case HierTypeConstants.kHIERTYPE_RESOURCEPROFROOT:
                    strReturn = "Available Profiles";
                    break;
                case HierTypeConstants.kHIERTYPE_RESOURCEPROF:
                    strReturn = "Maintenance Profile";
                    break;
                case HierTypeConstants.kHIERTYPE_USERDEFFOLDER:
                    strReturn = "Folder";
                    break;
                case HierTypeConstants.kHIERTYPE_OPPMAINTENANCEROOT:
                    strReturn = "Opportunity Maintenance";
                    break;
                case HierTypeConstants.kHIERTYPE_OPPMAINTENANCE:
                    strReturn = "Opportunity Maintenance Record";
                    break;
                case HierTypeConstants.kHIERTYPE_PLANNEDRENEWALROOT:
                    strReturn = "Planned Renewal Items";
                    break;
                case HierTypeConstants.kHIERTYPE_PLANNEDRENEWAL:
                    strReturn = "Untitled Planned Renewal";
                    break;
                case HierTypeConstants.kHIERTYPE_MUTUALEXCLUSIONROOT:
                    strReturn = "Mutual Exclusion Items";
                    break;
                case HierTypeConstants.kHIERTYPE_MUTUALEXCLUSION:
                    strReturn = "Untitled Mutual Exclusion";
                    break;
                case HierTypeConstants.kHIERTYPE_SUBNET:
                    strReturn = "Sub-Network";
                    break;
                case HierTypeConstants.kHIERTYPE_MAROSRESVESSELFOLDER:
                    strReturn = "Vessels (DSV, Rig etc.)"; // Marine Operations
                    break;
                case HierTypeConstants.kHIERTYPE_MAROSRESMANPOWERFOLDER:
                    strReturn = "Manpower (Crews)"; // Marine Operations
                    break;
                case HierTypeConstants.kHIERTYPE_MAROSRESTOOLFOLDER:
                    strReturn = "Tool Utilities"; // Marine Operations
                    break;
                case HierTypeConstants.kHIERTYPE_MAROSRESSPAREFOLDER:
                    strReturn = "Spare Parts"; // Marine Operations
                    break;
                case HierTypeConstants.kHIERTYPE_MAROSRESGROUPFOLDER:
                    strReturn = "Groups (Multi-skilled Teams)"; // Marine Operations
                    break;
                case HierTypeConstants.kHIERTYPE_MAROSRESMISCFOLDER:
                    strReturn = "Miscellaneous"; // Marine Operations
                    break;
                case HierTypeConstants.kHIERTYPE_MAROSRESVESSEL:
                    strReturn = "Vessel Utility";
                    break;
                case HierTypeConstants.kHIERTYPE_MAROSRESMANPOWER:
                    strReturn = "Manpower Utility"; // Marine Operations
                    break;
                case HierTypeConstants.kHIERTYPE_MAROSRESTOOL:
                    strReturn = "Tool Utility"; // Marine Operations
                    break;
                case HierTypeConstants.kHIERTYPE_MAROSRESSPARE:
                    strReturn = "Spare Utility"; // Marine Operations
                    break;
                case HierTypeConstants.kHIERTYPE_MAROSRESGROUP:
                    strReturn = "Group Utility"; // Marine Operations
                    break;
                case HierTypeConstants.kHIERTYPE_MAROSRESMISC:
                    strReturn = "Miscellaneous Utility"; // Marine Operations
                    break;
                case HierTypeConstants.kHIERTYPE_MAROSRESOURCEPROF:
                    strReturn = "Resource Profile"; // Marine Operations
                    break;
                case HierTypeConstants.kHIERTYPE_MAROSWORKZONEROOT:
                    strReturn = "Workzones"; // Marine Operations
                    break;
                case HierTypeConstants.kHIERTYPE_MAROSWORKZONE:
                    strReturn = "Workzone"; // Marine Operations
                    break;
                case HierTypeConstants.kHIERTYPE_FLARINGLIMIT:
                    strReturn = "Flaring Limit";
                    break;
                case HierTypeConstants.kHIERTYPE_BYPASSOP:
                    strReturn = "Bypass Operation";
                    break;
                case HierTypeConstants.kHIERTYPE_TARORESSKILL:
                    strReturn = "Skill";
                    break;
                case HierTypeConstants.kHIERTYPE_TARORESCREW:
                    strReturn = "Crew";
                    break;
                case HierTypeConstants.kHIERTYPE_TARORESCONSUMABLE:
                    strReturn = "Consumable";
                    break;
                case HierTypeConstants.kHIERTYPE_TARORESSPARE:
                    strReturn = "Spare";
                    break;
                case HierTypeConstants.kHIERTYPE_TARORESSAFETY:
                    strReturn = "Safety";
                    break;
                case HierTypeConstants.kHIERTYPE_TARORESTRANSPORT:
                    strReturn = "Transport";
                    break;
                case HierTypeConstants.kHIERTYPE_TARORESACCESSORY:
                    strReturn = "Accessory";
                    break;
                case HierTypeConstants.kHIERTYPE_REFBERTH:
                    strReturn = "Berth";
                    break;
                case HierTypeConstants.kHIERTYPE_REFTRANSPORT:
                    strReturn = "Bulk Transport";
                    break;
                case HierTypeConstants.kHIERTYPE_REFTRANSPORTCARRIER:
                    strReturn = "Bulk Transport Carrier";
                    break;
                case HierTypeConstants.kHIERTYPE_REFALTERNATEFEED:
                    strReturn = "Alternate Feed";
                    break;
                case HierTypeConstants.kHIERTYPE_REFRESOURCESUBNET:
                    strReturn = "Resource Subnet";
                    break;
                case HierTypeConstants.kHIERTYPE_SUMMING_SUBNET:
                    strReturn = "Summing Subnet";
                    break;
                case HierTypeConstants.kHIERTYPE_REF_TRANSPORT_ROOT:
                    strReturn = "Transport Root";
                    break;
                // These four codes are listed but still give an empty label, the same result as
                // having no case at all.
                case HierTypeConstants.kHIERTYPE_REF_TRANSPORT_ROUTE:
                    strReturn = "";
                    break;
                case HierTypeConstants.kHIERTYPE_REF_TRANSPORT_LEG:
                    strReturn = "";
                    break;
                case HierTypeConstants.kHIERTYPE_REF_TRANSPORT_EVENT:
                    strReturn = "";
                    break;
                case HierTypeConstants.kHIERTYPE_REF_TRANSPORT_IMPACT:
                    strReturn = "";
                    break;
            }
            return strReturn;
        }
    }
}
