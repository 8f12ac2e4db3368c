/*
 * Converts between hierarchy object types and their display labels, and holds the enum and
 * constants those conversions use. GetHierTypeFromString and GetHierTypeLabel are two separate
 * switch tables over the same label text, so a label added or changed in one must be matched in
 * the other for a type to round-trip. Both are static and keep no state, so they can be called in
 * any order. Any input that is not recognised gives a neutral result: kHIERTYPE_INVALID from the
 * parser and an empty string from the labeller.
 */
using System;
using System.Windows.Forms;

namespace DeliveryScheduleCtrl
{
    /// <summary>
    /// Holds only nested types, static methods and a constant, so it has no instance state and
    /// nothing needs to be constructed before use.
    /// </summary>
    public class GUI32
    {
        /// <summary>
        /// The enum mixes explicit and implicit values. A member without "=" takes the previous
        /// value plus one, so the number of an unmarked member depends on its position within the
        /// run that starts at the last explicit value.
        /// </summary>
        public enum HierTypeConstants
        {
            /// <summary>
            /// Zero is the default of any enum field, so an unset or unparsed type reads as
            /// INVALID. GetHierTypeFromString returns it for unmatched names, and GetHierTypeLabel
            /// gives it an empty label because it has no case.
            /// </summary>
            kHIERTYPE_INVALID = 0,
            /// <summary>
            /// ROOT through SFMOD are implicit and run from 1 to 11. Inserting a member anywhere in
            /// this run renumbers every member after it in the run.
            /// </summary>
            kHIERTYPE_ROOT,
            kHIERTYPE_BRANCH,
            kHIERTYPE_BUFFER,
            kHIERTYPE_GROUP,
            kHIERTYPE_PBLOCK,
            kHIERTYPE_PUNIT,
            kHIERTYPE_UELMT,
            kHIERTYPE_CELMT,
            kHIERTYPE_SELMT,
            kHIERTYPE_UFMOD,
            /// <summary>
            /// SFMOD ends the implicit run at 11. Values 12 to 15 are not used before the explicit
            /// 16 below.
            /// </summary>
            kHIERTYPE_SFMOD,
            kHIERTYPE_BLACKBOX = 16,
            kHIERTYPE_RESOURCEROOT = 17,
            kHIERTYPE_RESOURCEPROFROOT = 18,
            kHIERTYPE_RESOURCEPROF = 19,
            /// <summary>
            /// This explicit run covers 27 to 33. Values 20 to 26 are unused, and 34 continues
            /// straight on from it.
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
            /// Value 42 has no case in either method below, so its label is empty and no string
            /// parses to it.
            /// </summary>
            kHIERTYPE_TAROINSTALLATIONDATA = 42,
            kHIERTYPE_SFACT = 46,
            kHIERTYPE_SUBNET = 47,
            /// <summary>
            /// The implicit run starting here goes from 53 for this member to 67 for
            /// kHIERTYPE_MAROSWORKZONE. Adding four or more members inside the run would push the
            /// last one onto 71, which is FLARINGLIMIT. The switches below would then have
            /// duplicate case values and would not compile.
            /// </summary>
            kHIERTYPE_MAROSRESVESSELFOLDER = 53,
            kHIERTYPE_MAROSRESMANPOWERFOLDER,
            kHIERTYPE_MAROSRESTOOLFOLDER,
            kHIERTYPE_MAROSRESSPAREFOLDER,
            kHIERTYPE_MAROSRESGROUPFOLDER,
            kHIERTYPE_MAROSRESMISCFOLDER,
            kHIERTYPE_MAROSRESVESSEL,
            kHIERTYPE_MAROSRESMANPOWER,
            kHIERTYPE_MAROSRESTOOL,
            kHIERTYPE_MAROSRESSPARE,
            kHIERTYPE_MAROSRESGROUP,
            kHIERTYPE_MAROSRESMISC,
            kHIERTYPE_MAROSRESOURCEPROF,
            kHIERTYPE_MAROSWORKZONEROOT,
            kHIERTYPE_MAROSWORKZONE,
            kHIERTYPE_FLARINGLIMIT = 71,
            kHIERTYPE_BYPASSOP = 81,
            kHIERTYPE_REFBERTH = 99,
            kHIERTYPE_REFTRANSPORT = 101,
            kHIERTYPE_REFTRANSPORTCARRIER = 102,
            kHIERTYPE_REFALTERNATEFEED = 105,
            kHIERTYPE_REFRESOURCESUBNET = 110,
            /// <summary>
            /// This and the next five members are all explicit, with gaps between them. Their
            /// values do not depend on the members listed before them.
            /// </summary>
            kHIERTYPE_SUMMING_SUBNET = 113,
            /// <summary>
            /// The transport members run 114 to 118. Only this first one has a label and a reverse
            /// mapping. The other four get empty labels and cannot be parsed from a string.
            /// </summary>
            kHIERTYPE_REF_TRANSPORT_ROOT = 114,
            kHIERTYPE_REF_TRANSPORT_ROUTE = 115,
            kHIERTYPE_REF_TRANSPORT_LEG = 116,
            kHIERTYPE_REF_TRANSPORT_EVENT = 117,
            kHIERTYPE_REF_TRANSPORT_IMPACT = 118
        };

        /// <summary>
        /// Maps a display label back to its type with an exact string switch, starting from INVALID
        /// so that anything unmatched returns INVALID. The strings must match GetHierTypeLabel
        /// character for character for a type to survive a label round-trip. Some enum members,
        /// such as SFMOD, the value 42 member and the last four transport members, have no case
        /// here and can never be produced.
        /// </summary>
        public static HierTypeConstants GetHierTypeFromString(string strName)
        {
            HierTypeConstants nTypeID = HierTypeConstants.kHIERTYPE_INVALID;

            // A switch on a string uses ordinal, case-sensitive equality. "branch" or "Branch "
            // therefore gives INVALID, and a null strName matches no case and also gives INVALID.
            switch (strName)
            {
                case "Main Hierarchy":
                    nTypeID = HierTypeConstants.kHIERTYPE_ROOT;
                    break;
                case "Branch":
                    nTypeID = HierTypeConstants.kHIERTYPE_BRANCH;
                    break;
                case "Buffer":
                    nTypeID = HierTypeConstants.kHIERTYPE_BUFFER;
                    break;
                case "System":
                    nTypeID = HierTypeConstants.kHIERTYPE_GROUP;
                    break;
                case "Parallel Block":
                    nTypeID = HierTypeConstants.kHIERTYPE_PBLOCK;
                    break;
                case "Parallel Block Unit":
                    nTypeID = HierTypeConstants.kHIERTYPE_PUNIT;
                    break;
                case "Equipment Item":
                    nTypeID = HierTypeConstants.kHIERTYPE_UELMT;
                    break;
                case "Conditional Event":
                    nTypeID = HierTypeConstants.kHIERTYPE_CELMT;
                    break;
                case "Scheduled Element":
                    nTypeID = HierTypeConstants.kHIERTYPE_SELMT;
                    break;
                case "Unscheduled Failure Mode":
                    nTypeID = HierTypeConstants.kHIERTYPE_UFMOD;
                    break;
                // "Scheduled Activity" is also the label GetHierTypeLabel gives kHIERTYPE_SFMOD.
                // Parsing it always yields kHIERTYPE_SFACT, so an SFMOD label comes back as SFACT.
                case "Scheduled Activity":
                    nTypeID = HierTypeConstants.kHIERTYPE_SFACT;
                    break;
                case "Black-Box":
                    nTypeID = HierTypeConstants.kHIERTYPE_BLACKBOX;
                    break;
                case "Available Resources":
                    nTypeID = HierTypeConstants.kHIERTYPE_RESOURCEROOT;
                    break;
                case "Available Profiles":
                    nTypeID = HierTypeConstants.kHIERTYPE_RESOURCEPROFROOT;
                    break;
                case "Maintenance Profile":
                    nTypeID = HierTypeConstants.kHIERTYPE_RESOURCEPROF;
                    break;
                case "Folder":
                    nTypeID = HierTypeConstants.kHIERTYPE_USERDEFFOLDER;
                    break;
                case "Opportunity Maintenance":
                    nTypeID = HierTypeConstants.kHIERTYPE_OPPMAINTENANCEROOT;
                    break;
                case "Opportunity Maintenance Record":
                    nTypeID = HierTypeConstants.kHIERTYPE_OPPMAINTENANCE;
                    break;
                case "Planned Renewal Items":
                    nTypeID = HierTypeConstants.kHIERTYPE_PLANNEDRENEWALROOT;
                    break;
                case "Untitled Planned Renewal":
                    nTypeID = HierTypeConstants.kHIERTYPE_PLANNEDRENEWAL;
                    break;
                case "Mutual Exclusion Items":
                    nTypeID = HierTypeConstants.kHIERTYPE_MUTUALEXCLUSIONROOT;
                    break;
                case "Untitled Mutual Exclusion":
                    nTypeID = HierTypeConstants.kHIERTYPE_MUTUALEXCLUSION;
                    break;
                case "Sub-Network":
                    nTypeID = HierTypeConstants.kHIERTYPE_SUBNET;
                    break;
                // Punctuation and parentheses are part of the key. For example, "Vessels (DSV, Rig
                // etc)" without the final period does not match and returns INVALID.
                case "Vessels (DSV, Rig etc.)":
                    nTypeID = HierTypeConstants.kHIERTYPE_MAROSRESVESSELFOLDER;
                    break;
                case "Manpower (Crews)":
                    nTypeID = HierTypeConstants.kHIERTYPE_MAROSRESMANPOWERFOLDER;
                    break;
                case "Tool Utilities":
                    nTypeID = HierTypeConstants.kHIERTYPE_MAROSRESTOOLFOLDER;
                    break;
                case "Spare Parts":
                    nTypeID = HierTypeConstants.kHIERTYPE_MAROSRESSPAREFOLDER;
                    break;
                case "Groups (Multi-skilled Teams)":
                    nTypeID = HierTypeConstants.kHIERTYPE_MAROSRESGROUPFOLDER;
                    break;
                case "Miscellaneous":
                    nTypeID = HierTypeConstants.kHIERTYPE_MAROSRESMISCFOLDER;
                    break;
                case "Vessel Utility":
                    nTypeID = HierTypeConstants.kHIERTYPE_MAROSRESVESSEL;
                    break;
                case "Manpower Utility":
                    nTypeID = HierTypeConstants.kHIERTYPE_MAROSRESMANPOWER;
                    break;
                case "Tool Utility":
                    nTypeID = HierTypeConstants.kHIERTYPE_MAROSRESTOOL;
                    break;
                case "Spare Utility":
                    nTypeID = HierTypeConstants.kHIERTYPE_MAROSRESSPARE;
                    break;
                case "Group Utility":
                    nTypeID = HierTypeConstants.kHIERTYPE_MAROSRESGROUP;
                    break;
                case "Miscellaneous Utility":
                    nTypeID = HierTypeConstants.kHIERTYPE_MAROSRESMISC;
                    break;
                case "Resource Profile":
                    nTypeID = HierTypeConstants.kHIERTYPE_MAROSRESOURCEPROF;
                    break;
                case "Workzones":
                    nTypeID = HierTypeConstants.kHIERTYPE_MAROSWORKZONEROOT;
                    break;
                case "Workzone":
                    nTypeID = HierTypeConstants.kHIERTYPE_MAROSWORKZONE;
                    break;
                case "Flaring Limit":
                    nTypeID = HierTypeConstants.kHIERTYPE_FLARINGLIMIT;
                    break;
                case "Bypass Operation":
                    nTypeID = HierTypeConstants.kHIERTYPE_BYPASSOP;
                    break;
                // These short names are separate keys from the longer labels that share words with
                // them. "Spare" gives the value 30 member, "Spare Parts" gives 56 and "Spare
                // Utility" gives 62.
                case "Skill":
                    nTypeID = HierTypeConstants.kHIERTYPE_TARORESSKILL;
                    break;
                case "Crew":
                    nTypeID = HierTypeConstants.kHIERTYPE_TARORESCREW;
                    break;
                case "Consumable":
                    nTypeID = HierTypeConstants.kHIERTYPE_TARORESCONSUMABLE;
                    break;
                case "Spare":
                    nTypeID = HierTypeConstants.kHIERTYPE_TARORESSPARE;
                    break;
                case "Safety":
                    nTypeID = HierTypeConstants.kHIERTYPE_TARORESSAFETY;
                    break;
                case "Transport":
                    nTypeID = HierTypeConstants.kHIERTYPE_TARORESTRANSPORT;
                    break;
                case "Accessory":
                    nTypeID = HierTypeConstants.kHIERTYPE_TARORESACCESSORY;
                    break;
                case "Berth":
                    nTypeID = HierTypeConstants.kHIERTYPE_REFBERTH;
                    break;
                case "Bulk Transport":
                    nTypeID = HierTypeConstants.kHIERTYPE_REFTRANSPORT;
                    break;
                case "Bulk Transport Carrier":
                    nTypeID = HierTypeConstants.kHIERTYPE_REFTRANSPORTCARRIER;
                    break;
                case "Alternate Feed":
                    nTypeID = HierTypeConstants.kHIERTYPE_REFALTERNATEFEED;
                    break;
                case "Resource Subnet":
                    nTypeID = HierTypeConstants.kHIERTYPE_REFRESOURCESUBNET;
                    break;
                case "Summing Subnet":
                    nTypeID = HierTypeConstants.kHIERTYPE_SUMMING_SUBNET;
                    break;
                // This is the last mapped label. Route, leg, event and impact fall through to the
                // INVALID initial value.
                case "Transport Root":
                    nTypeID = HierTypeConstants.kHIERTYPE_REF_TRANSPORT_ROOT;
                    break;
            }

            // No case throws, so the caller always receives a value and must check for INVALID
            // itself.
            return nTypeID;
        }

        /// <summary>
        /// Maps a type to the label shown for it, starting from an empty string that unlisted
        /// values keep. This is the inverse of GetHierTypeFromString for most members. The
        /// exceptions are SFMOD, which shares SFACT's label, and the members that get an empty
        /// label, which cannot be told apart from unknown values.
        /// </summary>
        public static string GetHierTypeLabel(HierTypeConstants nTypeID)
        {
            // The empty string is returned for INVALID, for the value 42 member, and for any
            // integer cast to the enum that has no case, such as (HierTypeConstants)12.
            string strLabel = "";

            switch (nTypeID)
            {
                case HierTypeConstants.kHIERTYPE_ROOT: strLabel = "Main Hierarchy"; break;
                case HierTypeConstants.kHIERTYPE_BRANCH: strLabel = "Branch"; break;
                case HierTypeConstants.kHIERTYPE_BUFFER: strLabel = "Buffer"; break;
                case HierTypeConstants.kHIERTYPE_GROUP: strLabel = "System"; break;
                case HierTypeConstants.kHIERTYPE_PBLOCK: strLabel = "Parallel Block"; break;
                case HierTypeConstants.kHIERTYPE_PUNIT: strLabel = "Parallel Block Unit"; break;
                case HierTypeConstants.kHIERTYPE_UELMT: strLabel = "Equipment Item"; break;
                case HierTypeConstants.kHIERTYPE_CELMT: strLabel = "Conditional Event"; break;
                case HierTypeConstants.kHIERTYPE_SELMT: strLabel = "Scheduled Element"; break;
                case HierTypeConstants.kHIERTYPE_UFMOD: strLabel = "Unscheduled Failure Mode"; break;
                // Both SFMOD (11) and SFACT (46) produce "Scheduled Activity". Feeding this label
                // back through GetHierTypeFromString returns 46, not 11.
                case HierTypeConstants.kHIERTYPE_SFMOD: strLabel = "Scheduled Activity"; break;
                case HierTypeConstants.kHIERTYPE_SFACT: strLabel = "Scheduled Activity"; break;
                case HierTypeConstants.kHIERTYPE_BLACKBOX: strLabel = "Black-Box"; break;
                case HierTypeConstants.kHIERTYPE_RESOURCEROOT: strLabel = "Available Resources"; break;
                case HierTypeConstants.kHIERTYPE_RESOURCEPROFROOT: strLabel = "Available Profiles"; break;
                case HierTypeConstants.kHIERTYPE_RESOURCEPROF: strLabel = "Maintenance Profile"; break;
                case HierTypeConstants.kHIERTYPE_USERDEFFOLDER: strLabel = "Folder"; break;
                case HierTypeConstants.kHIERTYPE_OPPMAINTENANCEROOT: strLabel = "Opportunity Maintenance"; break;
                case HierTypeConstants.kHIERTYPE_OPPMAINTENANCE: strLabel = "Opportunity Maintenance Record"; break;
                case HierTypeConstants.kHIERTYPE_PLANNEDRENEWALROOT: strLabel = "Planned Renewal Items"; break;
                case HierTypeConstants.kHIERTYPE_PLANNEDRENEWAL: strLabel = "Untitled Planned Renewal"; break;
                case HierTypeConstants.kHIERTYPE_MUTUALEXCLUSIONROOT: strLabel = "Mutual Exclusion Items"; break;
                case HierTypeConstants.kHIERTYPE_MUTUALEXCLUSION: strLabel = "Untitled Mutual Exclusion"; break;
                case HierTypeConstants.kHIERTYPE_SUBNET: strLabel = "Sub-Network"; break;
                case HierTypeConstants.kHIERTYPE_MAROSRESVESSELFOLDER: strLabel = "Vessels (DSV, Rig etc.)"; break;
                case HierTypeConstants.kHIERTYPE_MAROSRESMANPOWERFOLDER: strLabel = "Manpower (Crews)"; break;
                case HierTypeConstants.kHIERTYPE_MAROSRESTOOLFOLDER: strLabel = "Tool Utilities"; break;
                case HierTypeConstants.kHIERTYPE_MAROSRESSPAREFOLDER: strLabel = "Spare Parts"; break;
                case HierTypeConstants.kHIERTYPE_MAROSRESGROUPFOLDER: strLabel = "Groups (Multi-skilled Teams)"; break;
                case HierTypeConstants.kHIERTYPE_MAROSRESMISCFOLDER: strLabel = "Miscellaneous"; break;
                case HierTypeConstants.kHIERTYPE_MAROSRESVESSEL: strLabel = "Vessel Utility"; break;
                case HierTypeConstants.kHIERTYPE_MAROSRESMANPOWER: strLabel = "Manpower Utility"; break;
                case HierTypeConstants.kHIERTYPE_MAROSRESTOOL: strLabel = "Tool Utility"; break;
                case HierTypeConstants.kHIERTYPE_MAROSRESSPARE: strLabel = "Spare Utility"; break;
                case HierTypeConstants.kHIERTYPE_MAROSRESGROUP: strLabel = "Group Utility"; break;
                case HierTypeConstants.kHIERTYPE_MAROSRESMISC: strLabel = "Miscellaneous Utility"; break;
                case HierTypeConstants.kHIERTYPE_MAROSRESOURCEPROF: strLabel = "Resource Profile"; break;
                case HierTypeConstants.kHIERTYPE_MAROSWORKZONEROOT: strLabel = "Workzones"; break;
                case HierTypeConstants.kHIERTYPE_MAROSWORKZONE: strLabel = "Workzone"; break;
                case HierTypeConstants.kHIERTYPE_FLARINGLIMIT: strLabel = "Flaring Limit"; break;
                case HierTypeConstants.kHIERTYPE_BYPASSOP: strLabel = "Bypass Operation"; break;
                case HierTypeConstants.kHIERTYPE_TARORESSKILL: strLabel = "Skill"; break;
                case HierTypeConstants.kHIERTYPE_TARORESCREW: strLabel = "Crew"; break;
                case HierTypeConstants.kHIERTYPE_TARORESCONSUMABLE: strLabel = "Consumable"; break;
                case HierTypeConstants.kHIERTYPE_TARORESSPARE: strLabel = "Spare"; break;
                case HierTypeConstants.kHIERTYPE_TARORESSAFETY: strLabel = "Safety"; break;
                case HierTypeConstants.kHIERTYPE_TARORESTRANSPORT: strLabel = "Transport"; break;
                case HierTypeConstants.kHIERTYPE_TARORESACCESSORY: strLabel = "Accessory"; break;
                case HierTypeConstants.kHIERTYPE_REFBERTH: strLabel = "Berth"; break;
                case HierTypeConstants.kHIERTYPE_REFTRANSPORT: strLabel = "Bulk Transport"; break;
                case HierTypeConstants.kHIERTYPE_REFTRANSPORTCARRIER: strLabel = "Bulk Transport Carrier"; break;
                case HierTypeConstants.kHIERTYPE_REFALTERNATEFEED: strLabel = "Alternate Feed"; break;
                case HierTypeConstants.kHIERTYPE_REFRESOURCESUBNET: strLabel = "Resource Subnet"; break;
                case HierTypeConstants.kHIERTYPE_SUMMING_SUBNET: strLabel = "Summing Subnet"; break;
                case HierTypeConstants.kHIERTYPE_REF_TRANSPORT_ROOT: strLabel = "Transport Root"; break;
                // These four members are assigned an empty label on purpose. The result is the
                // same as for an unknown value, so callers cannot use the label to tell them apart
                // from INVALID.
                case HierTypeConstants.kHIERTYPE_REF_TRANSPORT_ROUTE: strLabel = ""; break;
                case HierTypeConstants.kHIERTYPE_REF_TRANSPORT_LEG: strLabel = ""; break;
                case HierTypeConstants.kHIERTYPE_REF_TRANSPORT_EVENT: strLabel = ""; break;
                case HierTypeConstants.kHIERTYPE_REF_TRANSPORT_IMPACT: strLabel = ""; break;
            }

            return strLabel;
        }

        /// <summary>
        /// The values are implicit from zero: eRailCar 0, eBarge 1, eShip 2, eRoadTanker 3 and
        /// eMisc 4. Reordering the members changes these numbers.
        /// </summary>
        public enum BulkTransportMode
        {
            eRailCar = 0,
            eBarge,
            eShip,
            eRoadTanker,
            eMisc
        };

        /// <summary>
        /// Because this is a public const, its value is copied into any assembly that uses it at
        /// compile time. Changing it only takes effect in those assemblies once they are rebuilt.
        /// </summary>
        public const int kNULLTAG = 0;
    }
}
