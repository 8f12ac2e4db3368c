/*
 * Restricts typing to digits, '.', and '-' when negatives are allowed, and on Validate parses the
 * text with the invariant culture and checks it against optional lower and upper bounds, each
 * either strict or inclusive. When a bound fails it builds a range description for the resource
 * error message, and any exception gives the general error instead.
 */
using System;
using System.Globalization;
using ToolBoxCtrl.Properties;

namespace ToolBoxCtrl
{
	/// <summary>
	/// Summary description for DoubleTextBoxgerTextBox.
	/// </summary>
	public class DoubleTextBox : CustomTextBox
	{
		bool m_bMinimumSpecified;
		bool m_bMinimumCheckStrict;	// "<" Vs "<="
		double m_fMinVal;
		bool m_bMaximumSpecified;
		bool m_bMaximumCheckStrict;	// ">" Vs ">="
		double m_fMaxVal;
		bool m_bAllowNegatives = true;	// leading - sign
		public bool AllowNegatives 
		{
			get { return m_bAllowNegatives; }
			set
			{
				m_bAllowNegatives = value;
				// SetAcceptedChars rebuilds the whole string, so any value assigned earlier
				// through AcceptedChars is replaced.
				SetAcceptedChars();	// Rebuild the accepted characters
			}
		}

		// Designer properties
		public double MinValStrict			// Set only
		{
			set 
			{
				// MinVal and MinValStrict write the same fields, so whichever is set last decides
				// the bound and its strictness.
				m_bMinimumSpecified = true;
				m_bMinimumCheckStrict = true;
				m_fMinVal = value;
			}
		}
		public double MinVal				// Set only
		{
			set 
			{
				m_bMinimumSpecified = true;
				m_bMinimumCheckStrict = false;
				m_fMinVal = value;
			}
		}
		public double MaxValStrict			// Set only
		{
			set 
			{
				m_bMaximumSpecified = true;
				m_bMaximumCheckStrict = true;
				m_fMaxVal = value;
			}
		}
		public double MaxVal				// Set only
		{
			set 
			{
				m_bMaximumSpecified = true;
				m_bMaximumCheckStrict = false;
				m_fMaxVal = value;
			}
		}

		public DoubleTextBox()
		{
			SetAcceptedChars();			
		}
		
		// Only accept numbers
		protected void SetAcceptedChars()
		{
			// The filter only checks single keystrokes, so text such as "1.2.3" can still be
			// typed; Validate rejects it through the exception path.
			m_strAcceptedChars = "0123456789.";
			if (m_bAllowNegatives)
				m_strAcceptedChars += "-";
		}	// End of SetAcceptedChars

		// Validate min & max limits.
		public override bool Validate(ref string strError)
		{
			bool bOK = true;
			double fVal;
			string strDescription = "";
			try
			{
				if (m_bValidationEnabled && Enabled && Visible == true)
				{
					// Empty text makes this conversion throw, so a blank field ends up with the
					// general error.
					fVal = Convert.ToDouble(Text, CultureInfo.InvariantCulture);
					if (m_bMinimumSpecified)
					{
						if (m_bMinimumCheckStrict)
							bOK = (fVal > m_fMinVal) ? true : false;
						else
							bOK = (fVal >= m_fMinVal) ? true : false;
					}

					// The maximum is tested only if the minimum passed, so a failed minimum stays
					// false.
					if (bOK && m_bMaximumSpecified)
					{
						if (m_bMaximumCheckStrict)
							bOK = (fVal < m_fMaxVal) ? true : false;
						else
							bOK = (fVal <= m_fMaxVal) ? true : false;
					}

					// If we have a number outside the range, build strError.
					if (!bOK)
					{
						if (m_bMinimumSpecified)
						{
							// The "#.###" format writes zero as an empty string, hence the
							// explicit "0"; with MinVal 0 and MaxValStrict 10 the description
							// reads "0 <= x < 10".
							if (m_fMinVal == 0.0)
								strDescription += "0";
							else
								strDescription += m_fMinVal.ToString("#.###");
							
							strDescription += m_bMinimumCheckStrict ? " < " : " <= ";
						}
						strDescription += "x";
						if (m_bMaximumSpecified)
						{
							strDescription += m_bMaximumCheckStrict ? " < " : " <= ";
							if (m_fMaxVal == 0.0)
								strDescription += "0";
							else
								strDescription += m_fMaxVal.ToString("#.###");
						}

						strError = String.Format(Resources.IDS_NUMERICFIELD_ERR, m_strFieldName, strDescription);
					}
				}
			}
			catch(Exception)
			{
				bOK = false;
				strError = String.Format(Resources.IDS_NUMERICFIELD_GEN_ERROR, m_strFieldName);
			}		
			return bOK;
		}	// End of Validate
		
	}	// End of Class
}	// End of namespace
