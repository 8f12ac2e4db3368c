using System;
using ToolBoxCtrl.Properties;

namespace ToolBoxCtrl
{
	/// <summary>
	/// Summary description for IntegerTextBoxgerTextBox.
	/// </summary>
	public class IntegerTextBox : CustomTextBox
	{
		bool m_bMinimumSpecified;
		bool m_bMinimumCheckStrict;	// "<" Vs "<="
		int	m_nMinVal;
		bool m_bMaximumSpecified;
		bool m_bMaximumCheckStrict;	// ">" Vs ">="
		int	m_nMaxVal;
		bool m_bAllowNegatives = true;	// leading - sign
		/// <summary>
		/// Changing this rebuilds AcceptedChars, overwriting any value set directly through
		/// AcceptedChars.
		/// </summary>
		public bool AllowNegatives 
		{
			get
			{ 
				return m_bAllowNegatives;
			}
			set
			{
				m_bAllowNegatives = value;
				// The minus sign is accepted anywhere in the text, not only first; a misplaced one
				// fails parsing in Validate.
				SetAcceptedChars();	// Rebuild the accepted characters
			}
		}

		// Designer properties
		public int MinValStrict			// Set only
		{
			set 
			{
				m_bMinimumSpecified = true;
				m_bMinimumCheckStrict = true;
				m_nMinVal = value;
			}
		}
		/// <summary>
		/// Min and max are write-only; the last setter used decides both the bound and whether the
		/// check is strict.
		/// </summary>
		public int MinVal				// Set only
		{
			set 
			{
				m_bMinimumSpecified = true;
				m_bMinimumCheckStrict = false;
				m_nMinVal = value;
			}
		}
		public int MaxValStrict			// Set only
		{
			set 
			{
				m_bMaximumSpecified = true;
				m_bMaximumCheckStrict = true;
				m_nMaxVal = value;
			}
		}
		public int MaxVal				// Set only
		{
			set 
			{
				m_bMaximumSpecified = true;
				m_bMaximumCheckStrict = false;
				m_nMaxVal = value;
			}
		}

		public IntegerTextBox()
		{
			SetAcceptedChars();			
		}
		
		// Only accept numbers
		protected void SetAcceptedChars()
		{
			m_strAcceptedChars = "0123456789";
			if (m_bAllowNegatives)
				m_strAcceptedChars += "-";
		}	// End of SetAcceptedChars

		// Validate min & max limits.
		public override bool Validate(ref string strError)
		{
			bool bOK = true;
			int nVal;
			string strDescription = "";
			try
			{
				if (m_bValidationEnabled && Enabled && Visible == true)
				{
					// Empty, malformed or out-of-Int32-range text throws here and is reported as
					// the general error in the catch.
					nVal = Convert.ToInt32(Text);
					if (m_bMinimumSpecified)
					{
						if (m_bMinimumCheckStrict)
							bOK = (nVal > m_nMinVal) ? true : false;
						else
							bOK = (nVal >= m_nMinVal) ? true : false;
					}

					// The maximum is tested only if the minimum passed, so one failure is reported
					// at a time.
					if (bOK && m_bMaximumSpecified)
					{
						if (m_bMaximumCheckStrict)
							bOK = (nVal < m_nMaxVal) ? true : false;
						else
							bOK = (nVal <= m_nMaxVal) ? true : false;
					}

					// If we have a number outside the range, build strError.
					if (!bOK)
					{
						if (m_bMinimumSpecified)
						{
							strDescription += m_nMinVal.ToString();
							strDescription += m_bMinimumCheckStrict ? " < " : " <= ";
						}
						// The message shows the whole allowed range with x as the value, e.g. "0
						// <= x < 100"; a missing bound is left out.
						strDescription += "x";
						if (m_bMaximumSpecified)
						{
							strDescription += m_bMaximumCheckStrict ? " < " : " <= ";
							strDescription += m_nMaxVal.ToString();
						}

						// Resource format arguments: {0} is the field name, {1} is the range
						// description.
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
