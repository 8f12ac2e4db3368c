/*
 * Keeps component version records (name, version, modified date) both in memory and in the
 * VersionInfo table, reached through the ResultsManager's connection and transaction. Two caches
 * hold the same items: an ArrayList in read order and a Hashtable keyed by ComponentName.
 * LoadFromDatabase rebuilds both caches from the table. SetData replaces an entry by calling
 * RemoveData and then inserting, and SetDataGivenComponentPath builds an item from a file on disk
 * and hands it to SetData. GetData reads only the Hashtable, and caught exceptions are traced and
 * turned into a false return.
 */
using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Summary description for VersionInfo.
	/// </summary>
	public class VersionInfo
	{
	#region " Member Declarations "

		/// <summary>
		/// Supplies DBConnection and DBTransaction for every command, so it must be set before any
		/// database method runs.
		/// </summary>
		protected	ResultsManager				m_Manager;
		/// <summary>
		/// Holds every loaded or set item in order, including items that share a ComponentName.
		/// </summary>
		protected	ArrayList					m_dataArray = new ArrayList();
		/// <summary>
		/// Maps each ComponentName to one item; when rows share a name, only the first one read is
		/// kept.
		/// </summary>
		protected	Hashtable					m_dictionary = new Hashtable();

	#endregion

	#region " Constructor & Destructor "

		public VersionInfo(ResultsManager manager)
		{
			// Copy params
			m_Manager = manager;
		}


		public void Dispose()
		{
		}

	#endregion

	#region " Properties "
		public ResultsManager Manager
		{
			set{m_Manager = value;}
			get{return m_Manager;}
		}

		#endregion
		
	#region " Public methods "

		/// <summary>
		/// Returns true only when at least one row was read and no exception occurred; an empty
		/// table yields false with both caches empty.
		/// </summary>
		public bool	LoadFromDatabase()
		{
			bool				ret = false;
			OleDbCommand		pCmd = null;
			OleDbDataReader		pDataReader = null;
			VersionInfoItem		item = null;


			try
			{
				if(MainForm.GetTraceSwitch().TraceVerbose == true)
				{
					Trace.WriteLine ("In VersionInfo.LoadFromDatabase");
				}

				// Clear the current data container
				m_dataArray = new ArrayList();
                // The caches are replaced before the query runs, so a failure mid-read leaves them
                // partly filled while the method returns false.
                m_dictionary = new Hashtable();

				// Create and execute our reverse SQL query
				pCmd = new OleDbCommand("SELECT * FROM VersionInfo", m_Manager.DBConnection, m_Manager.DBTransaction);
				pDataReader = pCmd.ExecuteReader();

				while( pDataReader.Read() )
				{
					item = new VersionInfoItem();
					item.ComponentName = DataUtils.GetFieldValueString(pDataReader, 0); 
					item.Version = DataUtils.GetFieldValueString(pDataReader, 1); 
					item.DateModified = DataUtils.GetFieldValueString(pDataReader, 2);

					// Example: two rows with the same name give two array entries but one
					// dictionary entry (the first), plus an error trace.
					if(m_dictionary.ContainsKey(item.ComponentName))
					{
						if(MainForm.GetTraceSwitch().TraceError == true)
						{
							Trace.WriteLine(string.Format("VersionInfo data contain 2 entries for ComponentName={0}", item.ComponentName));
						}
					}
					else
					{
						m_dictionary.Add(item.ComponentName, item);
					}

					m_dataArray.Add(item);
			
					// ret == true, if there is 1 or more records
					ret = true;
				}

				pDataReader.Close();
				pCmd.Dispose();
			}
			catch(Exception e)
			{
				if(MainForm.GetTraceSwitch().TraceError == true)
				{
					Trace.WriteLine(e.Message + e.StackTrace);
				}
				ret = false;
			}
			finally
			{
				if(pDataReader != null)
				{
					pDataReader.Close();
				}
			}
			
			return ret;
		}


		public bool SetData(VersionInfoItem versionInfoItem)
		{
			bool				ret = true;
			OleDbCommand		pCmd = null;


			try
			{
				// Call RemoveData() just to be sure the orginal data was removed
				RemoveData(versionInfoItem);

				// Now always add the data
				m_dictionary.Add(versionInfoItem.ComponentName, versionInfoItem);
				// RemoveData's result is ignored; its cache removals run before its delete, so
				// these Adds still succeed when the delete throws.
				m_dataArray.Add(versionInfoItem);

				using(pCmd = new OleDbCommand())
				{
					// Create and execute our transaction insert query
					pCmd.Connection = m_Manager.DBConnection;
					pCmd.Transaction = m_Manager.DBTransaction;
					// OleDb binds parameters by position, so the three Add calls must stay in the
					// order of the VALUES list.
					pCmd.CommandText = "INSERT INTO VersionInfo (ComponentName, Version, DateModified) " + 
						"VALUES (@ComponentName, @Version, @DateModified)";
					// parameters now need to names of the source columns of the table
					pCmd.Parameters.Add("@ComponentName", OleDbType.BSTR);
					pCmd.Parameters.Add("@Version", OleDbType.BSTR);
					pCmd.Parameters.Add("@DateModified", OleDbType.BSTR);
					pCmd.Parameters[0].Value = versionInfoItem.ComponentName;
					pCmd.Parameters[1].Value = versionInfoItem.Version;
					pCmd.Parameters[2].Value = versionInfoItem.DateModified;
					pCmd.ExecuteNonQuery();
				}
			}
			catch(Exception e)
			{
				if(MainForm.GetTraceSwitch().TraceError == true)
				{
					Trace.WriteLine("Problem at VersionInfo.SetData(" + versionInfoItem.ComponentName 
						+ ")\n"
						+ e.Message + e.StackTrace);
				}
				// Even when this returns false, the item may already be in both caches although
				// the insert did not complete.
				ret = false;
			}
			
			return ret;
		}


		public bool SetDataGivenComponentPath(string strPath)
		{
			bool							ret = false;
			FileVersionInfo					fi = null;
			VersionInfoItem					versionInfoItem = null;


			try
			{
				// When Utils.GetVersion reports failure, nothing is changed and false is returned.
				if(Utils.GetVersion(strPath, out fi) == true)
				{
					// Utils.GetVersion(..) must have been successful
					string			strFileName = Path.GetFileName(strPath);
					// Only the file name, not its directory, becomes ComponentName; the current
					// culture formats the write time, so MMM gives a localized month abbreviation.
					DateTime		dt = File.GetLastWriteTime(strPath);

					// Create and set the new item
					versionInfoItem = new VersionInfoItem(strFileName, fi.FileVersion, dt.ToString("dd MMM yyyy HH:mm:ss"));
					ret = SetData(versionInfoItem);
				}
			}
			catch(Exception e)
			{
				if(MainForm.GetTraceSwitch().TraceError == true)
				{
					Trace.WriteLine("Problem at VersionInfo.SetDataGivenComponentPath(" + strPath 
						+ ")\n"
						+ e.Message + e.StackTrace);
				}
				ret = false;
			}
			
			return ret;
		}


		/// <summary>
		/// Returns true unless an exception occurs, even when no cached item or row matched.
		/// </summary>
		public bool RemoveData(VersionInfoItem versionInfoItem)
		{
			bool					ret = true;
			OleDbCommand			pCmd = null;
			VersionInfoItem			fileItem = null;

			try
			{
				// The order of these removes is very important!!!  (Could get null exceptions)
                //
                
				// 1a. Remove from Hashtable
				if(m_dictionary.ContainsKey(versionInfoItem.ComponentName))
				{
					m_dictionary.Remove(versionInfoItem.ComponentName);
				}
				

				// 1b. Remove from ArrayList
				for(int i=0;i<m_dataArray.Count;i++)
				{
					fileItem = (VersionInfoItem)m_dataArray[i];
					if(fileItem != null && fileItem.ComponentName == versionInfoItem.ComponentName)
					{
						// The item has been found, remove it!!!
						m_dataArray.RemoveAt(i);
						break;
					}
				}

				// 2. Remove from database
				using(pCmd = new OleDbCommand("DELETE * FROM VersionInfo WHERE ComponentName = @ComponentName", 
					m_Manager.DBConnection, 
					m_Manager.DBTransaction))
				{
					pCmd.Parameters.Add("@ComponentName", OleDbType.BSTR);
					pCmd.Parameters[0].Value = versionInfoItem.ComponentName;
					// The DELETE removes every row with this ComponentName, unlike the single
					// array removal above.
					pCmd.ExecuteNonQuery();
				}
			}
			catch(Exception e)
			{
				if(MainForm.GetTraceSwitch().TraceError == true)
				{
					Trace.WriteLine("Problem at VersionInfo.RemoveData(" + versionInfoItem.ComponentName 
						+ ")\n"
						+ e.Message + e.StackTrace);
				}
				ret = false;
			}
			
			return ret;
		}

		
		/// <summary>
		/// Reads only the dictionary, so the result reflects the last LoadFromDatabase or SetData
		/// rather than the table; on a miss or error the ref argument is set to null.
		/// </summary>
		public bool GetData(string strComponentName, ref VersionInfoItem versionInfoItem)
		{
			bool					ret = false;


			try
			{
				if(m_dictionary.ContainsKey(strComponentName))
				{
					versionInfoItem = (VersionInfoItem)m_dictionary[strComponentName];
					ret = true;
				}
				else
				{
					versionInfoItem = null;
				}

			}
			catch(Exception e)
			{
				if(MainForm.GetTraceSwitch().TraceError == true)
				{
					Trace.WriteLine(e.Message + e.StackTrace);
				}
				ret = false;
				versionInfoItem = null;
			}
			
			return ret;
		}

	#endregion
	}
}
