/*
 * Maps hierarchy item types between numeric codes, display labels and toolbox icons, and pulls an
 * XML package out of a clipboard or drag-and-drop data object. GetHierTypeFromString and
 * GetHierTypeLabel convert in opposite directions over the same set of labels, so a label added or
 * changed in one switch has to be mirrored in the other. GetHierTypeImage picks a resource icon
 * for each type and returns a new half-transparent copy, which the caller then owns.
 * GetDataFromClipboard reads one named format as raw bytes and guesses the text encoding by
 * looking for the XML declaration. It then cuts out the text up to and including the closing
 * package tag. All members are static and share no state beyond the constant format names and the
 * enums.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Drawing;

namespace ToolBoxCtrl
{
	/*
	===============================================================================
	Helper class to contain constants, enumerations...
	===============================================================================
	*/
	public class GUI32
	{
		/// <summary>
		/// The format name GetDataFromClipboard asks the data object for; the data under it has to
		/// be a MemoryStream of XML text for the read to succeed.
		/// </summary>
		public const string kstrGUI32ClipboardFormat = "CYLATRO XML Clip Format V1";
		public const string kstrToolBoxClipboardFormat = "CYLATRO Toolbox Clip Format V1";
		public const string kstrToolBoxItemFormat = "CYLATRO Toolbox Item Format V1";
		public const string kstrVisio11Format = "Visio 11.0 Masters";
		public const string kstrEMFFormat = "EnhancedMetafile";

		/*
		-------------------------------------------------------------------------------
		GetDataFromClipboard method
		-------------------------------------------------------------------------------
		*/

		public static bool GetDataFromClipboard(IDataObject dataObject, ref string strXML)
		{
			// Stays false unless every step below succeeds, so a missing format, a short read, a
			// missing marker or any exception all give false.
			bool bRetVal = false;

			long lCount = 0;
			byte[] itemData = null;
			int nStartIndex = 0;
			int nEndIndex = 0;
			// Code page 1252 is tried first because it maps each byte to exactly one character, so
			// single-byte XML text is found directly; UTF-16 is the fallback below.
			Encoding enc = Encoding.GetEncoding(1252);

			try
			{
				// The as-cast yields null when the format is absent or isn't a MemoryStream; the
				// Length access below then throws, and the catch block reports it and the method
				// returns false.
				using (System.IO.MemoryStream memStreamCB = dataObject.GetData(GUI32.kstrGUI32ClipboardFormat) as MemoryStream)
				{
					lCount = memStreamCB.Length;
					itemData = new byte[lCount];

					// The buffer is filled in one call from the stream's current position; if
					// fewer bytes come back than the stream's length, nothing is parsed and the
					// result stays false.
					if (memStreamCB.Read(itemData, 0, (int)lCount) == lCount)
					{
						// The XML declaration marks where the returned text starts; any bytes
						// before it are left out of the result.
						nStartIndex = Utils.IndexOf(itemData, "<?xml", enc);

						if (nStartIndex == -1)
						{
							// If the declaration isn't found as single-byte text, the same bytes
							// are searched as UTF-16 little-endian. The encoding that matched is
							// then kept for finding the end marker and for decoding.
							enc = System.Text.Encoding.Unicode;
							nStartIndex = Utils.IndexOf(itemData, "<?xml", enc);
						}

						// Reached with whichever encoding found the declaration; if neither found
						// it, the method returns false.
						if (nStartIndex != -1)
						{
							// The closing tag is searched for in the same encoding as the
							// declaration; if it is missing, the method returns false.
							nEndIndex = Utils.IndexOf(itemData, "</JTLOLETransferPkg>", enc);

							if (nEndIndex != -1)
							{
								// The found index points at the start of the tag, so its
								// 20-character length is added to include the whole tag. Example
								// with code page 1252: declaration at 4 and tag at 120 give an end
								// of 140, and the substring takes 136 characters, from 4 through
								// the tag's final '>'.
								nEndIndex += "</JTLOLETransferPkg>".Length;

								// The whole buffer is decoded first, and the indices are then used
								// as character offsets into that text; with code page 1252, one
								// byte is one character, so byte and character positions agree.
								strXML = enc.GetString(itemData);
								strXML = strXML.Substring(nStartIndex, (nEndIndex - nStartIndex));
								// Succeeds only when the cut-out text is non-empty.
								bRetVal = !string.IsNullOrEmpty(strXML);
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				// Errors are traced with their stack and also shown to the user, captioned with
				// the toolbox product name; the method then returns false.
				Trace.WriteLine(e.Message + e.StackTrace);
				MessageBox.Show(e.Message, ToolBox.ProductName);
			}

			return bRetVal;
		}

		/*
		-------------------------------------------------------------------------------
		Item types enum
		-------------------------------------------------------------------------------
		*/
		public enum HierTypeConstants
		{
			/// <summary>
			/// Zero is what GetHierTypeFromString returns for any label it doesn't know, and
			/// GetHierTypeLabel has no case for it, so its label is the empty string.
			/// </summary>
			kHIERTYPE_INVALID = 0,

			// MPT hierarchical types ----------------------------------------------------
			kHIERTYPE_ROOT = 1,
			kHIERTYPE_BRANCH = 2,
			kHIERTYPE_BUFFER = 3,
			kHIERTYPE_GROUP = 4,
			kHIERTYPE_PBLOCK = 5,
			kHIERTYPE_PUNIT = 6,
			kHIERTYPE_UELMT = 7,
			kHIERTYPE_CELMT = 8,
			kHIERTYPE_SELMT = 9,
			kHIERTYPE_UFMOD = 10,
			kHIERTYPE_SFMOD = 11,
			kHIERTYPE_BLACKBOX = 16,
			kHIERTYPE_RESOURCEROOT = 17,
			kHIERTYPE_RESOURCEPROFROOT = 18,
			kHIERTYPE_RESOURCEPROF = 19,
			kHIERTYPE_TARORESSKILL = 27,
			kHIERTYPE_TARORESCREW = 28,
			kHIERTYPE_TARORESCONSUMABLE = 29,
			kHIERTYPE_TARORESSPARE = 30,
			kHIERTYPE_TARORESSAFETY = 31,
			kHIERTYPE_TARORESTRANSPORT = 32,
			kHIERTYPE_TARORESACCESSORY = 33,
			kHIERTYPE_REFBERTH = 99,
			kHIERTYPE_REFTRANSPORT = 101,
			kHIERTYPE_REFTRANSPORTCARRIER = 102,
			kHIERTYPE_REFALTERNATEFEED = 105,
			kHIERTYPE_REFRESOURCESUBNET = 110,
			kHIERTYPE_SUMMING_SUBNET = 113,
			kHIERTYPE_REF_TRANSPORT_ROOT = 114,
			/// <summary>
			/// Route, leg, event and impact get empty labels in GetHierTypeLabel, and an empty
			/// label converts back to kHIERTYPE_INVALID, so these four types don't survive a round
			/// trip through their labels.
			/// </summary>
			kHIERTYPE_REF_TRANSPORT_ROUTE = 115,
			kHIERTYPE_REF_TRANSPORT_LEG = 116,
			kHIERTYPE_REF_TRANSPORT_EVENT = 117,
			kHIERTYPE_REF_TRANSPORT_IMPACT = 118,
			// Aliases of the reference types that the type labels map "Berth" and "Bulk Transport" to.
			kHIERTYPE_BERTH = kHIERTYPE_REFBERTH,
			/// <summary>
			/// Because aliases share their value with a reference type, a switch case on
			/// kHIERTYPE_REFTRANSPORT also matches kHIERTYPE_BULKTRANSPORT, and one switch can't
			/// list both as separate cases.
			/// </summary>
			kHIERTYPE_BULKTRANSPORT = kHIERTYPE_REFTRANSPORT,
			// The shadow tank type's code is not known; 119 is a value no other type here uses.
			kHIERTYPE_SVGTNK = 119,

			// Non-MPT hierarchical types ------------------------------------------------
			kHIERTYPE_USERDEFFOLDER = 34,
			kHIERTYPE_OPPMAINTENANCEROOT = 35,
			kHIERTYPE_OPPMAINTENANCE = 36,
			kHIERTYPE_PLANNEDRENEWALROOT = 37,
			kHIERTYPE_PLANNEDRENEWAL = 38,
			kHIERTYPE_MUTUALEXCLUSIONROOT = 39,
			kHIERTYPE_MUTUALEXCLUSION = 40,
			kHIERTYPE_TAROINSTALLATIONDATA = 42,
			kHIERTYPE_SFACT = 46,
			kHIERTYPE_SUBNET = 47,
			kHIERTYPE_MAROSRESVESSELFOLDER = 53,
			kHIERTYPE_MAROSRESMANPOWERFOLDER = 54,
			kHIERTYPE_MAROSRESTOOLFOLDER = 55,
			kHIERTYPE_MAROSRESSPAREFOLDER = 56,
			kHIERTYPE_MAROSRESGROUPFOLDER = 57,
			kHIERTYPE_MAROSRESMISCFOLDER = 58,
			kHIERTYPE_MAROSRESVESSEL = 59,
			kHIERTYPE_MAROSRESMANPOWER = 60,
			kHIERTYPE_MAROSRESTOOL = 61,
			kHIERTYPE_MAROSRESSPARE = 62,
			kHIERTYPE_MAROSRESGROUP = 63,
			kHIERTYPE_MAROSRESMISC = 64,
			kHIERTYPE_MAROSRESOURCEPROF = 65,
			kHIERTYPE_MAROSWORKZONEROOT = 66,
			kHIERTYPE_MAROSWORKZONE = 67,
			kHIERTYPE_FLARINGLIMIT = 71,
			kHIERTYPE_BYPASSOP = 81
		}

		/*
		-------------------------------------------------------------------------------
		Subnet type enum (the SubTypeID a subnet item stores)
		-------------------------------------------------------------------------------
		*/
		public enum SubnetTypeConstants
		{
			kMATERIALPROCESSING = 0,
			kSTORAGEBUFFER = 1
		}

		/*
		-------------------------------------------------------------------------------
		Bulk transport mode enum
		-------------------------------------------------------------------------------
		*/
		public enum BulkTransportMode
		{
			eRailCar = 0,
			eBarge = 1,
			eShip = 2,
			eRoadTanker = 3,
			eMisc = 4
		}

		/*
		===============================================================================
		The member functions
		===============================================================================
		*/

		/*
		-------------------------------------------------------------------------------
		GetHierTypeFromString method
		-------------------------------------------------------------------------------
		*/
		public static GUI32.HierTypeConstants
			GetHierTypeFromString(string strName)
		{
			// Starts as kHIERTYPE_INVALID, so any label without a case below returns zero.
			GUI32.HierTypeConstants eHierType =
				GUI32.HierTypeConstants.kHIERTYPE_INVALID;

			// A string switch compares ordinally, so a label must match exactly, including case,
			// spacing and punctuation; a null name matches no case and also gives
			// kHIERTYPE_INVALID.
			switch (strName)
			{
				case "Main Hierarchy":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_ROOT;
					break;

				case "Branch":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_BRANCH;
					break;

				case "Buffer":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_BUFFER;
					break;

				case "System":				// HierModel & HierModel2 compatible
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_GROUP;
					break;

				case "Parallel Block":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_PBLOCK;
					break;

				case "Parallel Block Unit":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_PUNIT;
					break;

				case "Equipment Item":		// HierModel & HierModel2 compatible
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_UELMT;
					break;

				case "Conditional Event":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_CELMT;
					break;

				case "Scheduled Element":	// HierModel & HierModel2 compatible
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_SELMT;
					break;

				case "Unscheduled Failure Mode":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_UFMOD;
					break;

				// GetHierTypeLabel gives this same label to both kHIERTYPE_SFACT and
				// kHIERTYPE_SFMOD, so converting either one back always yields kHIERTYPE_SFACT.
				case "Scheduled Activity":	// HierEquipmentModel & HierEquipmentModel2
											// compatible
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_SFACT;
					break;

				case "Black-Box":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_BLACKBOX;
					break;

				case "Available Resources":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_RESOURCEROOT;
					break;

				case "Available Profiles":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_RESOURCEPROFROOT;
					break;

				case "Maintenance Profile":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_RESOURCEPROF;
					break;

				case "Folder":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_USERDEFFOLDER;
					break;

				case "Opportunity Maintenance":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_OPPMAINTENANCEROOT;
					break;

				case "Opportunity Maintenance Record":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_OPPMAINTENANCE;
					break;

				case "Planned Renewal Items":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_PLANNEDRENEWALROOT;
					break;

				case "Untitled Planned Renewal":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_PLANNEDRENEWAL;
					break;

				case "Mutual Exclusion Items":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_MUTUALEXCLUSIONROOT;
					break;

				case "Untitled Mutual Exclusion":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_MUTUALEXCLUSION;
					break;

				case "Sub-Network":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_SUBNET;
					break;

				case "Vessels (DSV, Rig etc.)":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_MAROSRESVESSELFOLDER;
					break;

				case "Manpower (Crews)":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_MAROSRESMANPOWERFOLDER;
					break;

				case "Tool Utilities":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_MAROSRESTOOLFOLDER;
					break;

				case "Spare Parts":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_MAROSRESSPAREFOLDER;
					break;

				case "Groups (Multi-skilled Teams)":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_MAROSRESGROUPFOLDER;
					break;

				case "Miscellaneous":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_MAROSRESMISCFOLDER;
					break;

				case "Vessel Utility":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_MAROSRESVESSEL;
					break;

				case "Manpower Utility":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_MAROSRESMANPOWER;
					break;

				case "Tool Utility":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_MAROSRESTOOL;
					break;

				case "Spare Utility":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_MAROSRESSPARE;
					break;

				case "Group Utility":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_MAROSRESGROUP;
					break;

				case "Miscellaneous Utility":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_MAROSRESMISC;
					break;

				case "Resource Profile":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_MAROSRESOURCEPROF;
					break;

				case "Workzones":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_MAROSWORKZONEROOT;
					break;

				case "Workzone":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_MAROSWORKZONE;
					break;

				case "Flaring Limit":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_FLARINGLIMIT;
					break;

				case "Bypass Operation": // Added for additional hydrocarbon prod. typeIDs
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_BYPASSOP;
					break;

				case "Skill":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_TARORESSKILL;
					break;

				case "Crew":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_TARORESCREW;
					break;

				case "Consumable":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_TARORESCONSUMABLE;
					break;

				case "Spare":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_TARORESSPARE;
					break;

				case "Safety":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_TARORESSAFETY;
					break;

				case "Transport":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_TARORESTRANSPORT;
					break;

				case "Accessory":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_TARORESACCESSORY;
					break;

				case "Berth":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_REFBERTH;
					break;

				case "Bulk Transport":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_REFTRANSPORT;
					break;

				case "Bulk Transport Carrier":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_REFTRANSPORTCARRIER;
					break;

				case "Alternate Feed":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_REFALTERNATEFEED;
					break;

				case "Resource Subnet":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_REFRESOURCESUBNET;
					break;

				case "Summing Subnet":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_SUMMING_SUBNET;
					break;

				case "Transport Root":
					eHierType = GUI32.HierTypeConstants.kHIERTYPE_REF_TRANSPORT_ROOT;
					break;
			}

			return eHierType;
		}

		/*
		-------------------------------------------------------------------------------
		GetHierTypeLabel method
		-------------------------------------------------------------------------------
		*/
		public static string GetHierTypeLabel(HierTypeConstants nTypeID)
		{
			// Types with no case below, such as kHIERTYPE_INVALID and kHIERTYPE_SVGTNK, keep this
			// empty default.
			string strRetVal = "";

			switch (nTypeID)
			{
				// Each labelled case mirrors a case in GetHierTypeFromString; a new type needs a
				// case in both switches so that its label converts back to the same value.
				case GUI32.HierTypeConstants.kHIERTYPE_ROOT:
					strRetVal = "Main Hierarchy";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_BRANCH:
					strRetVal = "Branch";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_BUFFER:
					strRetVal = "Buffer";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_GROUP:
					strRetVal = "System";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_PBLOCK:
					strRetVal = "Parallel Block";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_PUNIT:
					strRetVal = "Parallel Block Unit";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_UELMT:
					strRetVal = "Equipment Item";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_CELMT:
					strRetVal = "Conditional Event";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_SELMT:
					strRetVal = "Scheduled Element";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_UFMOD:
					strRetVal = "Unscheduled Failure Mode";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_SFMOD:
					strRetVal = "Scheduled Activity";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_SFACT:
					strRetVal = "Scheduled Activity";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_BLACKBOX:
					strRetVal = "Black-Box";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_RESOURCEROOT:
					strRetVal = "Available Resources";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_RESOURCEPROFROOT:
					strRetVal = "Available Profiles";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_RESOURCEPROF:
					strRetVal = "Maintenance Profile";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_USERDEFFOLDER:
					strRetVal = "Folder";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_OPPMAINTENANCEROOT:
					strRetVal = "Opportunity Maintenance";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_OPPMAINTENANCE:
					strRetVal = "Opportunity Maintenance Record";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_PLANNEDRENEWALROOT:
					strRetVal = "Planned Renewal Items";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_PLANNEDRENEWAL:
					strRetVal = "Untitled Planned Renewal";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_MUTUALEXCLUSIONROOT:
					strRetVal = "Mutual Exclusion Items";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_MUTUALEXCLUSION:
					strRetVal = "Untitled Mutual Exclusion";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_SUBNET:
					strRetVal = "Sub-Network";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_MAROSRESVESSELFOLDER:
					strRetVal = "Vessels (DSV, Rig etc.)";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_MAROSRESMANPOWERFOLDER:
					strRetVal = "Manpower (Crews)";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_MAROSRESTOOLFOLDER:
					strRetVal = "Tool Utilities";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_MAROSRESSPAREFOLDER:
					strRetVal = "Spare Parts";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_MAROSRESGROUPFOLDER:
					strRetVal = "Groups (Multi-skilled Teams)";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_MAROSRESMISCFOLDER:
					strRetVal = "Miscellaneous";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_MAROSRESVESSEL:
					strRetVal = "Vessel Utility";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_MAROSRESMANPOWER:
					strRetVal = "Manpower Utility";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_MAROSRESTOOL:
					strRetVal = "Tool Utility";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_MAROSRESSPARE:
					strRetVal = "Spare Utility";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_MAROSRESGROUP:
					strRetVal = "Group Utility";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_MAROSRESMISC:
					strRetVal = "Miscellaneous Utility";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_MAROSRESOURCEPROF:
					strRetVal = "Resource Profile";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_MAROSWORKZONEROOT:
					strRetVal = "Workzones";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_MAROSWORKZONE:
					strRetVal = "Workzone";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_FLARINGLIMIT:
					strRetVal = "Flaring Limit";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_BYPASSOP:
					strRetVal = "Bypass Operation";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_TARORESSKILL:
					strRetVal = "Skill";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_TARORESCREW:
					strRetVal = "Crew";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_TARORESCONSUMABLE:
					strRetVal = "Consumable";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_TARORESSPARE:
					strRetVal = "Spare";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_TARORESSAFETY:
					strRetVal = "Safety";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_TARORESTRANSPORT:
					strRetVal = "Transport";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_TARORESACCESSORY:
					strRetVal = "Accessory";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_REFBERTH:
					strRetVal = "Berth";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_REFTRANSPORT:
					strRetVal = "Bulk Transport";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_REFTRANSPORTCARRIER:
					strRetVal = "Bulk Transport Carrier";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_REFALTERNATEFEED:
					strRetVal = "Alternate Feed";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_REFRESOURCESUBNET:
					strRetVal = "Resource Subnet";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_SUMMING_SUBNET:
					strRetVal = "Summing Subnet";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_REF_TRANSPORT_ROOT:
					strRetVal = "Transport Root";
					break;
				// These four transport types deliberately get an empty label, the same result as
				// an unknown type, and an empty label converts back to kHIERTYPE_INVALID.
				case GUI32.HierTypeConstants.kHIERTYPE_REF_TRANSPORT_ROUTE:
					strRetVal = "";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_REF_TRANSPORT_LEG:
					strRetVal = "";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_REF_TRANSPORT_EVENT:
					strRetVal = "";
					break;
				case GUI32.HierTypeConstants.kHIERTYPE_REF_TRANSPORT_IMPACT:
					strRetVal = "";
					break;
			}

			return strRetVal;
		}


		/*
		-------------------------------------------------------------------------------
		GetHierTypeImage method
		-------------------------------------------------------------------------------
		*/
		public static System.Drawing.Image GetHierTypeImage(HierTypeConstants nTypeID)
		{
			// Returned to the caller, who owns and disposes it; it stays null if anything fails
			// before it is created.
			System.Drawing.Bitmap imgBitmap = null;
			System.Drawing.Image imgDefaultSrc = null;
			System.Drawing.Imaging.ImageAttributes imgAttr = null;
			System.Drawing.Imaging.ColorMatrix imgColorMatrix = null;

			try
			{
				// Several types share an icon: subnets, alternate feeds and resource subnets use
				// one; equipment items and unscheduled failure modes use another; and scheduled
				// elements, modes and activities use a third. Every other type, including
				// kHIERTYPE_ROOT and kHIERTYPE_INVALID, falls to the default icon.
				switch (nTypeID)
				{
					case GUI32.HierTypeConstants.kHIERTYPE_SUBNET:
					case GUI32.HierTypeConstants.kHIERTYPE_REFALTERNATEFEED:
					case GUI32.HierTypeConstants.kHIERTYPE_REFRESOURCESUBNET:
						imgDefaultSrc = ToolBoxCtrl.Properties.Resources.TypeSubnet;
						break;
					case GUI32.HierTypeConstants.kHIERTYPE_SUMMING_SUBNET:
						imgDefaultSrc = ToolBoxCtrl.Properties.Resources.TypeSummSubnet;
						break;
					case GUI32.HierTypeConstants.kHIERTYPE_BRANCH:
						imgDefaultSrc = ToolBoxCtrl.Properties.Resources.TypeBranch;
						break;
					case GUI32.HierTypeConstants.kHIERTYPE_PBLOCK:
						imgDefaultSrc = ToolBoxCtrl.Properties.Resources.TypePBlock;
						break;
					case GUI32.HierTypeConstants.kHIERTYPE_PUNIT:
						imgDefaultSrc = ToolBoxCtrl.Properties.Resources.TypePUnit;
						break;
					case GUI32.HierTypeConstants.kHIERTYPE_UELMT:
					case GUI32.HierTypeConstants.kHIERTYPE_UFMOD:
						imgDefaultSrc = ToolBoxCtrl.Properties.Resources.TypeUnschedEvent;
						break;
					case GUI32.HierTypeConstants.kHIERTYPE_CELMT:
						imgDefaultSrc = ToolBoxCtrl.Properties.Resources.TypeCondEvent;
						break;
					case GUI32.HierTypeConstants.kHIERTYPE_SELMT:
					case GUI32.HierTypeConstants.kHIERTYPE_SFMOD:
					case GUI32.HierTypeConstants.kHIERTYPE_SFACT:
						imgDefaultSrc = ToolBoxCtrl.Properties.Resources.TypeSchedEvent;
						break;
					case GUI32.HierTypeConstants.kHIERTYPE_BLACKBOX:
						imgDefaultSrc = ToolBoxCtrl.Properties.Resources.TypeBlackBox;
						break;
					case GUI32.HierTypeConstants.kHIERTYPE_REFBERTH:
						imgDefaultSrc = ToolBoxCtrl.Properties.Resources.TypeRefBerth;
						break;
					case GUI32.HierTypeConstants.kHIERTYPE_REFTRANSPORT:
						imgDefaultSrc = ToolBoxCtrl.Properties.Resources.TypeRefTransport;
						break;
					default:
						imgDefaultSrc = ToolBoxCtrl.Properties.Resources.TypeDefault;
						break;
				}

				// Load the source and create a new image of the
				// same height and width.
				imgBitmap = new System.Drawing.Bitmap(imgDefaultSrc.Width, imgDefaultSrc.Height);

				// Create the image attributes and set the color matrix.
				imgAttr = new System.Drawing.Imaging.ImageAttributes();

				// A new ColorMatrix is the identity, so colors pass through unchanged, while
				// Matrix33 scales alpha. Setting it to 0.5 halves alpha: an opaque pixel at 255 is
				// drawn at about 128, and a transparent one stays 0.
				imgColorMatrix = new System.Drawing.Imaging.ColorMatrix();
				imgColorMatrix.Matrix33 = 0.50f;
				imgAttr.SetColorMatrix(imgColorMatrix);

				// Copy the source image into the destination bitmap.
				using (Graphics g = Graphics.FromImage(imgBitmap))
				{
					// Source and destination rectangles are the same size, so there is no scaling.
					// The new bitmap starts fully transparent, so the result is the icon alone at
					// half opacity.
					g.DrawImage(imgDefaultSrc,
							new System.Drawing.Rectangle(
								0, 0,
								imgDefaultSrc.Width, imgDefaultSrc.Height),
								0, 0, imgDefaultSrc.Width, imgDefaultSrc.Height,
								System.Drawing.GraphicsUnit.Pixel,
								imgAttr);
				}
			}
			catch (Exception e)
			{
				// After a failure the error is traced and shown, and the method returns null or a
				// bitmap that was created but not drawn into.
				Trace.WriteLine(e.Message + e.StackTrace);
				MessageBox.Show(e.Message, ToolBox.ProductName);
			}
			finally
			{
				// The source image and the attributes are needed only for drawing, so both are
				// released here whether or not drawing succeeded; the pixels already drawn into
				// imgBitmap don't depend on them.
				if (imgDefaultSrc != null)
				{
					imgDefaultSrc.Dispose();
				}
				if (imgAttr != null)
				{
					imgAttr.Dispose();
				}
			}

			return imgBitmap;
		}
	}
}
