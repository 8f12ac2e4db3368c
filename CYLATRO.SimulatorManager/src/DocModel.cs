using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;
using System.Globalization;
using Syvenor;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// One item of the model hierarchy. Reference is the simulator's number or name for the item,
	/// by which the output refers to it.
	/// </summary>
	public class DocHierTypeCollectionItem
	{
		public int Tag;
		public int TagParent;
		public HierTypeConstants TypeID;
		public string Reference = "";
		public string Description = "";
		public string Misc = "";
	}

	/// <summary>
	/// The model hierarchy, read from the DocHierTypeCollection table of the results database.
	/// </summary>
	public class DocHierTypeCollection
	{
		protected ResultsManager m_Manager;
		protected Dictionary<int, DocHierTypeCollectionItem> m_items = new Dictionary<int, DocHierTypeCollectionItem>();

		public DocHierTypeCollection(ResultsManager manager)
		{
			m_Manager = manager;
		}

		public bool HaveData
		{
			get { return m_items.Count > 0; }
		}

		public ICollection<DocHierTypeCollectionItem> Items
		{
			get { return m_items.Values; }
		}

		public void Add(DocHierTypeCollectionItem item)
		{
			m_items[item.Tag] = item;
		}

		public bool LoadFromDatabase()
		{
			m_items.Clear();
			return m_Manager.ReadTable("SELECT Tag, TagParent, TypeID, Reference, Description, Misc FROM DocHierTypeCollection", delegate(OleDbDataReader reader)
			{
				DocHierTypeCollectionItem item = new DocHierTypeCollectionItem();
				item.Tag = DataUtils.GetFieldValueInt(reader, 0);
				item.TagParent = DataUtils.GetFieldValueInt(reader, 1);
				item.TypeID = (HierTypeConstants)DataUtils.GetFieldValueInt(reader, 2);
				item.Reference = DataUtils.GetFieldValueString(reader, 3);
				item.Description = DataUtils.GetFieldValueString(reader, 4);
				item.Misc = DataUtils.GetFieldValueString(reader, 5);
				Add(item);
			});
		}

		public bool FindItem(int tag, ref DocHierTypeCollectionItem item)
		{
			DocHierTypeCollectionItem found;
			if (m_items.TryGetValue(tag, out found))
			{
				item = found;
				return true;
			}
			return false;
		}

		/// <summary>
		/// The item itself or its nearest ancestor whose type is in types; null when there is none.
		/// </summary>
		public DocHierTypeCollectionItem GetFirstAncestor(int tag, ArrayList types, ref int tagAncestor)
		{
			DocHierTypeCollectionItem item = null;
			// The visited set stops the walk on a hierarchy that loops back on itself.
			HashSet<int> visited = new HashSet<int>();
			while (visited.Add(tag) && FindItem(tag, ref item))
			{
				if (types.Contains(item.TypeID))
				{
					tagAncestor = item.Tag;
					return item;
				}
				tag = item.TagParent;
			}
			return null;
		}

		/// <summary>
		/// Adds the tags of all items of the given types to tags and returns how many there are.
		/// </summary>
		public int FindAllItems(ArrayList types, ArrayList tags)
		{
			foreach (DocHierTypeCollectionItem item in m_items.Values)
			{
				if (types.Contains(item.TypeID))
				{
					tags.Add(item.Tag);
				}
			}
			return tags.Count;
		}
	}

	/// <summary>
	/// Phase-in and phase-out dates and descriptive text of hierarchy items.
	/// </summary>
	public class DocHierTypeInformationItem
	{
		public int Tag;
		public DateTime PhaseInTime = DateTime.MinValue;
		public DateTime PhaseOutTime = DateTime.MinValue;
		public string ElementInfo = "";
	}

	public class DocHierTypeInformation
	{
		protected ResultsManager m_Manager;
		protected Dictionary<int, DocHierTypeInformationItem> m_items = new Dictionary<int, DocHierTypeInformationItem>();

		public DocHierTypeInformation(ResultsManager manager)
		{
			m_Manager = manager;
		}

		public void Add(DocHierTypeInformationItem item)
		{
			m_items[item.Tag] = item;
		}

		public bool LoadFromDatabase()
		{
			m_items.Clear();
			return m_Manager.ReadTable("SELECT Tag, PhaseInTime, PhaseOutTime, ElementInfo FROM DocHierTypeInformation", delegate(OleDbDataReader reader)
			{
				DocHierTypeInformationItem item = new DocHierTypeInformationItem();
				item.Tag = DataUtils.GetFieldValueInt(reader, 0);
				item.PhaseInTime = reader.IsDBNull(1) ? DateTime.MinValue : reader.GetDateTime(1);
				item.PhaseOutTime = reader.IsDBNull(2) ? DateTime.MinValue : reader.GetDateTime(2);
				item.ElementInfo = DataUtils.GetFieldValueString(reader, 3);
				Add(item);
			});
		}

		public DocHierTypeInformationItem FindHierTypeInformation(int tag)
		{
			DocHierTypeInformationItem item;
			return m_items.TryGetValue(tag, out item) ? item : null;
		}

		/// <summary>
		/// Years the item is in service within the system life: from its phase-in (or the system
		/// start) to its phase-out (or the system end).
		/// </summary>
		public double GetOperationalLife(int tag)
		{
			DocModelDetails details = m_Manager.ModelDetails;
			DateTime dtStart = details.SystemStart;
			DateTime dtEnd = details.SystemEnd;
			DocHierTypeInformationItem item = FindHierTypeInformation(tag);
			if (item != null)
			{
				if (Utils.ValidDate(item.PhaseInTime) && item.PhaseInTime > dtStart)
				{
					dtStart = item.PhaseInTime;
				}
				if (Utils.ValidDate(item.PhaseOutTime) && item.PhaseOutTime < dtEnd)
				{
					dtEnd = item.PhaseOutTime;
				}
			}
			return Math.Max(0.0, (dtEnd - dtStart).TotalDays / 365.25);
		}
	}

	public class DocBranch
	{
		public int Tag;
		public string Description = "";
	}

	/// <summary>
	/// The branches of the model: the hierarchy items of branch type.
	/// </summary>
	public class DocBranchData : IEnumerable
	{
		protected ResultsManager m_Manager;

		public DocBranchData(ResultsManager manager)
		{
			m_Manager = manager;
		}

		public DocBranch GetBranch(int tag)
		{
			DocHierTypeCollectionItem item = null;
			if (m_Manager.HierTypeCollection.FindItem(tag, ref item) && item.TypeID == HierTypeConstants.kHIERTYPE_BRANCH)
			{
				return NewBranch(item);
			}
			return null;
		}

		public IEnumerator GetEnumerator()
		{
			foreach (DocHierTypeCollectionItem item in m_Manager.HierTypeCollection.Items)
			{
				if (item.TypeID == HierTypeConstants.kHIERTYPE_BRANCH)
				{
					yield return NewBranch(item);
				}
			}
		}

		/// <summary>
		/// The branch number of the focal branch, set in the system configuration; 0 when none.
		/// </summary>
		public short GetFocalBranchNum()
		{
			int nFocalBranch = 0;
			if (m_Manager.SystemConfigurationData != null)
			{
				m_Manager.SystemConfigurationData.GetDataValue(SystemConfigurationData.Key.eFocalBranchNum, 1, 0, ref nFocalBranch);
			}
			return (short)nFocalBranch;
		}

		/// <summary>
		/// Daily stream flow data is kept for the focal branch.
		/// </summary>
		public bool OutputSFADataForBranch(int tag)
		{
			DocHierTypeCollectionItem item = null;
			short nFocalBranch = GetFocalBranchNum();
			return nFocalBranch != 0 && m_Manager.HierTypeCollection.FindItem(tag, ref item) && Utils.FastParseInt(item.Reference) == nFocalBranch;
		}

		private static DocBranch NewBranch(DocHierTypeCollectionItem item)
		{
			DocBranch branch = new DocBranch();
			branch.Tag = item.Tag;
			branch.Description = item.Description;
			return branch;
		}
	}

	/// <summary>
	/// System life and start of the model, as the run's header (section 96) gives them.
	/// </summary>
	public class DocModelDetails
	{
		public double SystemLife;
		public int StartYear = DateTime.Today.Year;

		public DateTime SystemStart
		{
			get { return new DateTime(StartYear, 1, 1); }
		}

		public DateTime SystemEnd
		{
			get { return Utils.OffsetTime(SystemStart, (float)SystemLife, true); }
		}

		/// <summary>
		/// Reads "START YEAR : 2020" and "SYSTEM LIFE : 20.0 years" from a header line.
		/// </summary>
		public void InterpretHeaderLine(string strLine)
		{
			Utils.ExtractData(strLine, "START YEAR", ":", ref StartYear);
			Utils.ExtractData(strLine, "SYSTEM LIFE", ":", ref SystemLife);
		}
	}

	/// <summary>
	/// Which legacy text files the model asks for, by extension (DocLegacyFileOptions table).
	/// </summary>
	public class DocLegacyFileOptions
	{
		protected ResultsManager m_Manager;
		protected List<string> m_extensions = new List<string>();

		public DocLegacyFileOptions(ResultsManager manager)
		{
			m_Manager = manager;
		}

		public bool LoadFromDatabase()
		{
			m_extensions.Clear();
			return m_Manager.ReadTable("SELECT Extension FROM DocLegacyFileOptions WHERE Output <> 0", delegate(OleDbDataReader reader)
			{
				m_extensions.Add(DataUtils.GetFieldValueString(reader, 0).ToLower());
			});
		}

		public bool OutputFile(string strExtension)
		{
			return m_extensions.Contains(strExtension.ToLower());
		}
	}

	public class DocProduct
	{
		public int ProductNumber;
		public string ProductName = "";
	}

	public class DocProductsData
	{
		protected ResultsManager m_Manager;
		public List<DocProduct> ProductList = new List<DocProduct>();

		public DocProductsData(ResultsManager manager)
		{
			m_Manager = manager;
		}

		public bool LoadFromDatabase()
		{
			ProductList.Clear();
			return m_Manager.ReadTable("SELECT ProductNumber, ProductName FROM DocProducts", delegate(OleDbDataReader reader)
			{
				DocProduct product = new DocProduct();
				product.ProductNumber = DataUtils.GetFieldValueInt(reader, 0);
				product.ProductName = DataUtils.GetFieldValueString(reader, 1);
				ProductList.Add(product);
			});
		}
	}

	/// <summary>
	/// Model settings by key and index (DocSystemConfigurationData table).
	/// </summary>
	public class SystemConfigurationData
	{
		public enum Key
		{
			eBufferTopOutLevel,
			eBufferBottomOutLevel,
			eResultsStream94StoreNumCyclesDetail,
			eFocalBranchNum,
			eCurrency,
			eUpstreamModel,
			eDatabaseSchemaNumber,
		}

		protected ResultsManager m_Manager;
		protected Dictionary<string, string> m_values = new Dictionary<string, string>();

		public SystemConfigurationData(ResultsManager manager)
		{
			m_Manager = manager;
		}

		public bool LoadFromDatabase()
		{
			m_values.Clear();
			return m_Manager.ReadTable("SELECT [Key], [Index], [Value] FROM DocSystemConfigurationData", delegate(OleDbDataReader reader)
			{
				m_values[DataUtils.GetFieldValueInt(reader, 0) + "/" + DataUtils.GetFieldValueInt(reader, 1)] = DataUtils.GetFieldValueString(reader, 2);
			});
		}

		/// <summary>
		/// The value set for key and index, or defaultValue when none is; true when one is set.
		/// </summary>
		public bool GetDataValue<T>(Key key, int nIndex, T defaultValue, ref T value)
		{
			string strValue;
			value = defaultValue;
			if (!m_values.TryGetValue((int)key + "/" + nIndex, out strValue))
			{
				return false;
			}
			value = (T)Convert.ChangeType(strValue, typeof(T), CultureInfo.InvariantCulture);
			return true;
		}
	}
}
