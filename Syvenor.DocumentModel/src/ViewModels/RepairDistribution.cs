/*
 * Provides the repair-distribution choices for the WPF UI, with static tables that map each
 * RepairType to a display name, a parameter count and parameter labels. GetDescription combines
 * these three lookups with formatted parameter values into a one-line summary. It calls the three
 * label getters, which all go through GetRepairParamTypes. FactorRepairDistribution scales a
 * distribution's parameters by a constant, and its scaling rule depends on the type.
 * RepairDistributionCollection builds the fixed list of types offered to the UI, one
 * RepairDistribution per type.
 */
namespace Syvenor.DocumentModel.ViewModels
{
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Linq;
	using Syvenor.DocumentModel.Interfaces;
	using Syvenor.DocumentModel.Extensions;

	/// <summary>
	/// Each instance only wraps one RepairType; all the distribution logic is static and keyed on
	/// that type.
	/// </summary>
	public class RepairDistribution : IRepairDistribution, IHasBaseDefaultValue
	{

		// *********  begin of Methods used by UI WpF

		public RepairType RepairDistType { get; set; }
		/// <summary>
		/// Computed on each read from RepairDistType, so changing the type also changes the
		/// displayed name. An unknown type gives an empty string.
		/// </summary>
		public string Description => GetRepairTypeText(RepairDistType);

		private bool _bIsTheBaseDefaultValue;
		public bool IsTheBaseDefaultValue
		{
			get { return _bIsTheBaseDefaultValue; }
			set
			{
				// A plain field assignment with no change notification, so bindings are not told
				// when the value changes.
				if (value != _bIsTheBaseDefaultValue) _bIsTheBaseDefaultValue = value;
			}
		}

		public RepairDistribution(RepairType RepairType)
		{
			RepairDistType = RepairType;
		}

		//--------------- debut : rend publics les fonctions de dtermination des types de paramtres pour les extractions dans les UDFS des calculs et des enregistrements

		public static string GetRepairParam1Type(IDocumentModel model, RepairType RepairType)
		{
			string strParam1Type = "";
			string strParam2Type = "";
			string strParam3Type = "";
			// Each getter runs the full lookup and keeps one of the three outputs. The initial
			// values are always overwritten, because GetRepairParamTypes first sets all three to
			// "N/A".
			GetRepairParamTypes(model, RepairType, ref strParam1Type, ref strParam2Type, ref strParam3Type);
			return strParam1Type;
		}
		public static string GetRepairParam2Type(IDocumentModel model, RepairType RepairType)
		{
			string strParam1Type = "";
			string strParam2Type = "";
			string strParam3Type = "";
			GetRepairParamTypes(model, RepairType, ref strParam1Type, ref strParam2Type, ref strParam3Type);
			return strParam2Type;
		}
		public static string GetRepairParam3Type(IDocumentModel model, RepairType RepairType)
		{
			string strParam1Type = "";
			string strParam2Type = "";
			string strParam3Type = "";
			GetRepairParamTypes(model, RepairType, ref strParam1Type, ref strParam2Type, ref strParam3Type);
			return strParam3Type;
		}
		// fin

		public static int GetNumRepairParamsRequired(RepairType repairType)
		{
			// Starts at 0, so any type without a case (the default branch) is treated as needing
			// no parameters, like NONE or RENEWAL.
			int iNumParams = 0;

			switch (repairType)
			{
				case RepairType.Conditional:
					iNumParams = 3;
					break;
				case RepairType.CONSTANT_TIME:
					iNumParams = 1;
					break;
				case RepairType.EXPONENTIAL:
					iNumParams = 1;
					break;
				case RepairType.LOGNORMAL:
					iNumParams = 2; // mean of log values & standard deviation of log values
					break;
				case RepairType.NORMAL_RBD:
					iNumParams = 2;
					break;
				case RepairType.RECTANGULAR:
					iNumParams = 2;
					break;
				case RepairType.RENEWAL:
					iNumParams = 0;
					break;
				case RepairType.NONE:
					iNumParams = 0;
					break;
				case RepairType.TRIANGULAR:
					iNumParams = 3; // Triangular should require 3 parameters when being entered - not 2
					break;
				case RepairType.WEIBULL:
					iNumParams = 2;
					break;
				case RepairType.TIMEDELAY_WEIBULL:
					iNumParams = 3; // Weibull TD should require 3 parameters when being entered - not 2
					break;
				case RepairType.MULTI_LIFE:
					iNumParams = 3;  // ajouter le 26-07-10 pour les remplacement afin de leur attribuer trois paramtres
					break;
				case RepairType.CDF_TABLE:
					iNumParams = 0;
					break;
				case RepairType.SEASONAL:
					iNumParams = 0;
					break;
				default:
					break;
			}

			return iNumParams;
		}


		public static void GetRepairParamTypes(IDocumentModel model, RepairType RepairType,
												ref string strType1,
												ref string strType2,
												ref string strType3)
		{
			// Every label is reset to "N/A" first, so a type sets only the labels it uses and
			// leaves the rest as "N/A".
			strType1 = "N/A";
			strType2 = "N/A";
			strType3 = "N/A";

			switch (RepairType)
			{
				case RepairType.Conditional:
					strType1 = "Min.Time";
					strType2 = "Max.Time";
					strType3 = "Failure Period";
					break;
				case RepairType.CONSTANT_TIME:
					// Constant time needs one parameter but gets an empty label, so its
					// description reads like "Constant Repair Time =5".
					strType1 = "";
					break;
				case RepairType.EXPONENTIAL:
					strType1 = "MTTR";
					break;
				case RepairType.LOGNORMAL:
					// Only this case reads the model, so a null model throws here for LOGNORMAL.
					// The flag switches both labels together between log-space parameters and
					// Mode/MTTR.
					strType1 = model.CalcDisplayRepLogNormal ? "Mean of Log values" : "Mode";
					strType2 = model.CalcDisplayRepLogNormal ? "St.Dev. of Log values" : "MTTR";

					break;
				case RepairType.NORMAL_RBD:
					strType1 = "Expected Value";
					strType2 = "Standard Deviation";
					break;
				case RepairType.RECTANGULAR:
					strType1 = "Min.Time";
					strType2 = "Max.Time";
					break;
				case RepairType.TRIANGULAR:
					strType1 = "Min.Time";
					strType2 = "Most Likely TTR";
					strType3 = "Max.Time";
					break;
				case RepairType.WEIBULL:
					strType1 = "Characteristic Repair Time";
					strType2 = "Shape Factor";
					break;
				case RepairType.TIMEDELAY_WEIBULL:
					strType1 = "Characteristic Repair Time";
					strType2 = "Shape Factor";
					strType3 = "Min.Completion Time";
					break;
				case RepairType.MULTI_LIFE: // ajouter le 26-07-10 pour les remplacements afin de leur attribuer trois paramtres
					strType1 = "Min Time";
					strType2 = "Max Time";
					strType3 = "Sequential Lives Available";
					break;
				case RepairType.NONE:
				case RepairType.RENEWAL:
				case RepairType.CDF_TABLE:
					// do nothing - all remain "N/A"
					break;
				case RepairType.SEASONAL:
					// All three labels are set even though GetNumRepairParamsRequired reports 0
					// parameters for SEASONAL, so none of them appears in a description.
					strType1 = "Not Editable";
					strType2 = "Not Editable";
					strType3 = "Not Editable";
					break;
				default:
					// do nothing - all remain "N/A"
					break;
			}
		}

		public static string GetRepairTypeText(RepairType repairType)
		{
			string strTypeText = "";

			switch (repairType)
			{
				case RepairType.Conditional:
					strTypeText = "Conditional";
					break;
				case RepairType.CONSTANT_TIME:
					strTypeText = "Constant Repair Time";
					break;
				case RepairType.EXPONENTIAL:
					strTypeText = "Exponential";
					break;
				case RepairType.LOGNORMAL:
					strTypeText = "Log-Normal";
					break;
				case RepairType.NORMAL_RBD:
					strTypeText = "Normal";
					break;
				case RepairType.RECTANGULAR:
					strTypeText = "Rectangular";
					break;
				case RepairType.TRIANGULAR:
					strTypeText = "Triangular";
					break;
				case RepairType.WEIBULL:
					strTypeText = "Weibull (no delay)";
					break;
				case RepairType.TIMEDELAY_WEIBULL:
					strTypeText = "Weibull (time delay)";
					break;
				case RepairType.NONE:
					strTypeText = "None";
					break;
				case RepairType.MULTI_LIFE:
					strTypeText = "Multi-Shot Life";
					break;
				case RepairType.CDF_TABLE:
					strTypeText = "CDF Table";
					break;
				case RepairType.SEASONAL:
					strTypeText = "Seasonal";
					break;
				default:
					break;
			}

			return strTypeText;
		}

		public static string GetDescription(
										IDocumentModel model, RepairType RepairType,
										double? fParam1, double? fParam2, double? fParam3)
		{
			string strDescription = "";

			// get display strings
			string strType = GetRepairTypeText(RepairType);
			// The parameter count chooses the format below; labels and values beyond that count
			// are computed but not shown.
			int iNum = GetNumRepairParamsRequired(RepairType);
			string strParam1 = GetRepairParam1Type(model, RepairType);
			string strParam2 = GetRepairParam2Type(model, RepairType);
			string strParam3 = GetRepairParam3Type(model, RepairType);
			// "0.####" keeps at most four decimals and drops trailing zeros. For example, 2.5
			// becomes "2.5" and 1.23456 becomes "1.2346". The decimal separator follows the
			// current culture. A null parameter shows as empty text.
			string strP1 = fParam1.HasValue ? fParam1.Value.ToString("0.####") : "";
			string strP2 = fParam2.HasValue ? fParam2.Value.ToString("0.####") : "";
			string strP3 = fParam3.HasValue ? fParam3.Value.ToString("0.####") : "";

			if (RepairType.CDF_TABLE == RepairType)
			{
				// For CDF tables, the first parameter holds a table tag rather than a number. The
				// first table whose Tag equals it supplies the display text. If none matches, the
				// formatted number is kept.
				IDistributionTable table = model.DistributionTables.Where(t => t.Tag == fParam1).FirstOrDefault();

				if (table != null)
					strP1 = table.Description;
			}

			// Example: LOGNORMAL with the flag off and values 2.5 and 1.23456 gives "Log-Normal
			// Mode=2.5 & MTTR=1.2346". A count outside 0–3 returns an empty string.
			switch (iNum)
			{
				case 0:
					strDescription = strType;
					break;
				case 1:
					strDescription = string.Format("{0} {1}={2}", strType, strParam1, strP1);
					break;
				case 2:
					strDescription = string.Format("{0} {1}={2} & {3}={4}", strType, strParam1, strP1, strParam2, strP2);
					break;
				case 3:
					strDescription = string.Format("{0} {1}={2}, {3}={4} & {5}={6}", strType,
													strParam1, strP1, strParam2, strP2, strParam3, strP3);
					break;

				default:
					break;
			}
			return strDescription;
		}
		// *********  end of Methods used by UI WpF

		/// <summary>
		/// Method to multiply a repair distribution by a constant.
		/// </summary>
		public static void FactorRepairDistribution(RepairType repairType,
			double fFactor, ref double fParam1, ref double fParam2, ref double fParam3)
		{
			// Types whose first parameter is a time scale or mean are scaled on that parameter
			// only. Shape factors and standard deviations are left as they are.
			if ((RepairType.CONSTANT_TIME == repairType) ||
				 (RepairType.EXPONENTIAL == repairType) ||
				 (RepairType.WEIBULL == repairType) ||
				 (RepairType.TIMEDELAY_WEIBULL == repairType) ||
				 (RepairType.NORMAL_RBD == repairType))
			{
				fParam1 = fParam1 * fFactor;
			}
			else if (RepairType.LOGNORMAL == repairType)
			{
				// For LOGNORMAL, both parameters are multiplied by the factor.
				fParam1 = fParam1 * fFactor;
				fParam2 = fParam2 * fFactor;
			}
			else if ((RepairType.RECTANGULAR == repairType) ||
						(RepairType.Conditional == repairType))
			{
				// The midpoint is scaled and the half-width is kept. Example: min 2, max 6, factor
				// 3 gives a midpoint of 4, so the new range is 12±2, or 10 to 14.
				double fMin = fParam1;
				double fMax = fParam2;
				double fAve = (fParam1 + fParam2) / 2;

				fParam1 = fAve * fFactor - (fMax - fMin) / 2;
				fParam2 = fAve * fFactor + (fMax - fMin) / 2;
			}
			else if (RepairType.TRIANGULAR == repairType)
			{
				double fMin = fParam1;
				double fMost = fParam2;
				double fMax = fParam3;
				// The mode is scaled and the distances from the mode to min and max are kept.
				// Example: 1, 2, 4 with factor 3 becomes 5, 6, 8.
				fParam1 = fMost * fFactor - (fMost - fMin);
				fParam2 = fParam2 * fFactor;
				fParam3 = fMost * fFactor + (fMax - fMost);
			}
			else if (RepairType.NONE == repairType)
			{
				// do nothing
			}
		}
	}

	public class RepairDistributionCollection : ObservableCollection<RepairDistribution>
	{
		public RepairDistributionCollection()
			: base()
		{
			// Items are added in this fixed sequence, so index positions in the list follow this
			// order. SEASONAL is handled by the static lookups but is not offered here.
			Add(new RepairDistribution(RepairType.Conditional));
			Add(new RepairDistribution(RepairType.CONSTANT_TIME));
			Add(new RepairDistribution(RepairType.EXPONENTIAL));
			Add(new RepairDistribution(RepairType.LOGNORMAL));
			Add(new RepairDistribution(RepairType.NORMAL_RBD));
			Add(new RepairDistribution(RepairType.RECTANGULAR));
			Add(new RepairDistribution(RepairType.TRIANGULAR));
			Add(new RepairDistribution(RepairType.WEIBULL));
			Add(new RepairDistribution(RepairType.TIMEDELAY_WEIBULL));
			Add(new RepairDistribution(RepairType.NONE));
			Add(new RepairDistribution(RepairType.MULTI_LIFE));

			// ajout table - 30/01/2009
			Add(new RepairDistribution(RepairType.CDF_TABLE));
			// fin ajout table - 30/01/2009
		}
	}



}
