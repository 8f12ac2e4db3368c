using System;
using System.Collections;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using Syvenor;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Base of the stream interpreters: each one takes the lines of its stream and writes rows
	/// to the results database through the manager's connection and transaction. The lookups
	/// turn the simulator's reference numbers and descriptions into model tags.
	/// </summary>
	public abstract class ResultsBase : IDisposable
	{
		protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eUnknown;
		protected OleDbCommand m_dbCommand;
		protected ResultsManager m_Manager;

		public ResultsManager Manager
		{
			get { return m_Manager; }
			set { m_Manager = value; }
		}

		protected bool IsUpstreamModel
		{
			get { return m_Manager.IsUpstreamModel; }
		}

		public virtual void Dispose()
		{
			if (m_dbCommand != null)
			{
				m_dbCommand.Dispose();
				m_dbCommand = null;
			}
		}

		/// <summary>
		/// A new command on the manager's connection and transaction; the subclass adds its text
		/// and parameters.
		/// </summary>
		protected virtual void PrepareDBCommand()
		{
			m_dbCommand = new OleDbCommand();
			m_dbCommand.Connection = m_Manager.DBConnection;
			m_dbCommand.Transaction = m_Manager.DBTransaction;
		}

		/// <summary>
		/// Interprets one line of the stream (without its "NNNN:" prefix).
		/// </summary>
		public virtual bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
		{
			return false;
		}

		/// <summary>
		/// Called once all lines have been read, to write what the interpreter has gathered.
		/// </summary>
		public virtual void SimulatorFinishedCleanUp()
		{
		}

		#region Lookups
		public bool RetrieveTagFromReference(int nReference, HierTypeConstants type, ref int tag, bool bIgnoreCase = false)
		{
			return RetrieveTagFromReference(nReference.ToString(), new ArrayList { type }, ref tag, bIgnoreCase);
		}

		public bool RetrieveTagFromReference(int nReference, ArrayList types, ref int tag, bool bIgnoreCase = false)
		{
			return RetrieveTagFromReference(nReference.ToString(), types, ref tag, bIgnoreCase);
		}

		public bool RetrieveTagFromReference(string strReference, HierTypeConstants type, ref int tag, bool bIgnoreCase = false)
		{
			return RetrieveTagFromReference(strReference, new ArrayList { type }, ref tag, bIgnoreCase);
		}

		/// <summary>
		/// The tag of the first item of one of the types whose reference is strReference.
		/// </summary>
		public bool RetrieveTagFromReference(string strReference, ArrayList types, ref int tag, bool bIgnoreCase = false)
		{
			foreach (DocHierTypeCollectionItem item in FindItems(types))
			{
				if (string.Compare(item.Reference, strReference.Trim(), bIgnoreCase) == 0)
				{
					tag = item.Tag;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The tags of all items of the type whose reference is strReference.
		/// </summary>
		public bool RetrieveTagsFromReference(string strReference, HierTypeConstants type, ref ArrayList tags)
		{
			foreach (DocHierTypeCollectionItem item in FindItems(new ArrayList { type }))
			{
				if (item.Reference == strReference.Trim())
				{
					tags.Add(item.Tag);
				}
			}
			return tags.Count > 0;
		}

		public bool RetrieveSubnetTagFromReference(int nReference, ref int tag)
		{
			return RetrieveTagFromReference(nReference, HierTypeConstants.kHIERTYPE_SUBNET, ref tag);
		}

		public bool RetrieveSubnetTagFromDescription(string strDescription, ref int tag)
		{
			return RetrieveTagFromDescription(HierTypeConstants.kHIERTYPE_SUBNET, strDescription, ref tag);
		}

		public bool RetrieveTagFromDescription(HierTypeConstants type, string strDescription, ref int tag)
		{
			return RetrieveTagFromDescription(new ArrayList { type }, strDescription, ref tag);
		}

		public bool RetrieveTagFromDescription(ArrayList types, string strDescription, ref int tag)
		{
			foreach (DocHierTypeCollectionItem item in FindItems(types))
			{
				if (item.Description.Trim() == strDescription.Trim())
				{
					tag = item.Tag;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Matches the first nLength characters of the description, for descriptions the simulator
		/// cut short.
		/// </summary>
		public bool RetrieveTagFromPartialDescription(HierTypeConstants type, string strDescription, int nLength, ref int tag)
		{
			string strPart = strDescription.Trim();
			strPart = strPart.Substring(0, Math.Min(nLength, strPart.Length));
			foreach (DocHierTypeCollectionItem item in FindItems(new ArrayList { type }))
			{
				if (strPart.Length > 0 && item.Description.StartsWith(strPart))
				{
					tag = item.Tag;
					return true;
				}
			}
			return false;
		}

		public bool GetItemDescription(int tag, ref string strDescription)
		{
			DocHierTypeCollectionItem item = null;
			if (!m_Manager.HierTypeCollection.FindItem(tag, ref item))
			{
				return false;
			}
			strDescription = item.Description;
			return true;
		}

		public bool GetItemDetails(int tag, ref string strDescription, ref HierTypeConstants type)
		{
			DocHierTypeCollectionItem item = null;
			if (!m_Manager.HierTypeCollection.FindItem(tag, ref item))
			{
				return false;
			}
			strDescription = item.Description;
			type = item.TypeID;
			return true;
		}

		public bool GetParentDetails(int tag, ref int tagParent, ref string strDescription)
		{
			DocHierTypeCollectionItem item = null;
			if (!m_Manager.HierTypeCollection.FindItem(tag, ref item) || !GetItemDescription(item.TagParent, ref strDescription))
			{
				return false;
			}
			tagParent = item.TagParent;
			return true;
		}

		public bool GetReferenceFromTag(int tag, HierTypeConstants type, ref int nReference)
		{
			DocHierTypeCollectionItem item = null;
			if (!m_Manager.HierTypeCollection.FindItem(tag, ref item) || item.TypeID != type)
			{
				return false;
			}
			nReference = Utils.FastParseInt(item.Reference);
			return true;
		}

		/// <summary>
		/// Reads a sub-network reference in the simulator's form "&lt;SN 12&gt;" and finds its tag.
		/// </summary>
		public bool ExtractBracketedNodeTagAndRef(string strText, out int tag, out int nReference)
		{
			return ExtractBracketedTagAndRef(strText, "SN", HierTypeConstants.kHIERTYPE_SUBNET, out tag, out nReference);
		}

		/// <summary>
		/// Reads a branch (stream) reference in the simulator's form "&lt;BR 7&gt;" and finds its tag.
		/// </summary>
		public bool ExtractBracketedStreamTagAndRef(string strText, out int tag, out int nReference)
		{
			return ExtractBracketedTagAndRef(strText, "BR", HierTypeConstants.kHIERTYPE_BRANCH, out tag, out nReference);
		}

		private bool ExtractBracketedTagAndRef(string strText, string strIdentifier, HierTypeConstants type, out int tag, out int nReference)
		{
			tag = 0;
			nReference = 0;
			Match match = Regex.Match(strText, "<" + strIdentifier + @"\s*(\d+)\s*>");
			if (!match.Success)
			{
				return false;
			}
			nReference = Utils.FastParseInt(match.Groups[1].Value);
			return RetrieveTagFromReference(nReference, type, ref tag);
		}

		/// <summary>
		/// The activity code of a scheduled activity is kept in its Misc text.
		/// </summary>
		public bool GetSchedActivityActCode(int tag, ref string strActivityCode)
		{
			DocHierTypeCollectionItem item = null;
			if (!m_Manager.HierTypeCollection.FindItem(tag, ref item) || item.Misc.Length == 0)
			{
				return false;
			}
			strActivityCode = item.Misc;
			return true;
		}

		/// <summary>
		/// The start and end of the system; true when the model gives a system life.
		/// </summary>
		public bool GetSystemTimes(out DateTime dtSystemStart, out DateTime dtSystemEnd)
		{
			dtSystemStart = m_Manager.ModelDetails.SystemStart;
			dtSystemEnd = m_Manager.ModelDetails.SystemEnd;
			return m_Manager.ModelDetails.SystemLife > 0;
		}

		private IEnumerable FindItems(ArrayList types)
		{
			foreach (DocHierTypeCollectionItem item in m_Manager.HierTypeCollection.Items)
			{
				if (types.Contains(item.TypeID))
				{
					yield return item;
				}
			}
		}
		#endregion
	}
}
