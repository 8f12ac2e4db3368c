using System;

namespace ToolBoxCtrl
{
	/// <summary>
	/// Summary description for TextBox.
	/// </summary>
	public class CustomTextBox : System.Windows.Forms.TextBox
	{
		private const int WM_CHAR = 0x0102;
		protected string m_strFieldName = "";
		protected string m_strAcceptedChars = "";	// Default - accept all chars.
		protected bool m_bValidationEnabled = true;	// Check the input fields.
		protected CaseHandling m_AutoCase;

		public enum CaseHandling
		{
			None = 0,
			Title_Case,
			Sentence_Case
		}

		/// <summary>
		/// Returns the name of the field that this datamember represents. This name 
		/// will appear in the validation error if the validation fails.
		/// </summary>
		[System.ComponentModel.Category("CYLATRO")]
		public string FieldName {
			get { return m_strFieldName; }
			set	{ m_strFieldName = value; }
		}	// End of Property

		/// <summary>
		/// Sets and gets the accepted chars member
		/// </summary>
		[System.ComponentModel.Category("CYLATRO"),
		System.ComponentModel.Description("Sets the characters that the edit box will accept")]
		public string AcceptedChars {
			get	{ return m_strAcceptedChars; }
			set	{ m_strAcceptedChars = value; }
		}	// End of Property

		/// <summary>
		/// Sets and gets the validation enabled member at design time
		/// </summary>
		[System.ComponentModel.Category("CYLATRO"),
		System.ComponentModel.DefaultValue(true)]
		public bool ValidationEnabled {
			get {
				return m_bValidationEnabled;
			}
			set	{ m_bValidationEnabled = value; }
		}	// End of Property

		[System.ComponentModel.Category("CYLATRO"),
		 System.ComponentModel.DefaultValue(CaseHandling.None),
		 System.ComponentModel.Description("Coerces the text to adopt the specified case.")]
		public CaseHandling AutoCase
		{
			get	{ return m_AutoCase; }
			set	{ m_AutoCase = value; }
		}

		public CustomTextBox()		
		{
			KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HandleKeyPress);
			TextChanged += new System.EventHandler(this.OnTextChanged);
		}

		

		private bool m_bOnTextChangedReentrancyPreventer = false;
		private void OnTextChanged(object sender, EventArgs e)
		{
			///<Note>
			/// I'm trying to use SelectionStart and ScrollToCaret() to prevent what appears to be a scrolling
			/// bug in the CustomTextBoxClass. This is necessary. It seems that after an event handler has
			/// finished executing, The textbox base class scrolls to some other position within the control,
			/// leaving the cursor offscreen.
			///</Note>

			///<NOTE>
			/// This code also introduces a reentrancy issue. We detect it with the member
			/// m_bOnTextChangedReentrancyPreventer.
			///</NOTE>
			
			if (m_bOnTextChangedReentrancyPreventer)
				return;
			
			// Remember the cursor position
			int nSelectionStart = SelectionStart;
			// Title_Case upper-cases the whole text rather than capitalising each word.
			switch(m_AutoCase)
			{
				case CaseHandling.None:
				break;

				case CaseHandling.Title_Case:
					// Setting Text here raises TextChanged again without the reentrancy flag; the
					// second pass re-uppercases text that no longer changes, so it ends there.
					this.Text = this.Text.ToUpper();
					if (-1 == nSelectionStart)
						return;

					SelectionStart = nSelectionStart;
					ScrollToCaret();
					return;
					 
					
				case CaseHandling.Sentence_Case:
					string strSentCase = Text;
					
					// Remove leading and trailing spaces first.
					strSentCase = strSentCase.Trim();
				
				
					// Splitting on single spaces gives empty entries for runs of spaces; those are
					// skipped below, so repeated spaces collapse to one.
					string[] rgWords = strSentCase.Split( new char[]{' '});
					strSentCase = "";
				
					for(int i=0; i<rgWords.GetLength(0); i++)
					{
						if (0 < rgWords[i].Length)
						{
							// A word starts a sentence when it is the first word or the previous
							// word ends with a period, e.g. "ok. then" becomes "Ok. Then".
							if (0 == strSentCase.Length || strSentCase.TrimEnd().EndsWith("."))
							{
								if (0 < rgWords[i].Length)
								{
									// Only the first letter is raised and only the second is
									// lowered; the rest of the word keeps its case, so "hELLO"
									// becomes "HeLLO".
									strSentCase += rgWords[i][0].ToString().ToUpper();
									if (1 < rgWords[i].Length)
										strSentCase += rgWords[i][1].ToString().ToLower();							
									if (2 < rgWords[i].Length)
										strSentCase += rgWords[i].Substring(2, rgWords[i].Length-2);
								}
							}
							else
							{
								strSentCase += rgWords[i];
							}
							// Every kept word is followed by a space; the last one stays only where
							// the typed text ends with a space, so the next word can follow it.
							strSentCase +=' ';
						}
					}
					if (!Text.EndsWith(" "))
						strSentCase = strSentCase.TrimEnd(new char[]{});
				
					// The flag stops the Text assignment below from re-entering this handler and
					// reprocessing the rebuilt string.
					m_bOnTextChangedReentrancyPreventer = true;
					Text = strSentCase;
					m_bOnTextChangedReentrancyPreventer = false;
				
					// Restore the cursor position
					if (-1 != nSelectionStart)
					{
						// The caret goes back to its old index in the rebuilt text, which may be
						// shorter or longer after trimming and space collapsing.
						SelectionStart = nSelectionStart;
						ScrollToCaret();
					}
				break;
			}
		}	// End of OnTextChanged handler

	
		private void HandleKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// An empty AcceptedChars accepts every key; control characters such as backspace
			// always pass so editing keys keep working.
			if (m_strAcceptedChars.Length > 0 && m_strAcceptedChars.IndexOf(e.KeyChar) < 0 && !char.IsControl(e.KeyChar))
				e.Handled = true;
		}

		/// <summary>
		/// Validate method. Check for a valid value.
		/// </summary>
		/// <param name="strError"></param>
		/// <returns></returns>
		public virtual bool Validate(ref string strError) 
		{
			bool bOK = true;
			strError = "";

			// Disabled, hidden or validation-off boxes always pass; the base box checks nothing
			// and returns true with an empty error.
			if (m_bValidationEnabled && Enabled && Visible == true)
			{

			}

			return bOK;
		}	// End of Validate
		
	}	// End of Class
} // End of Namespace
