/*
 * Keeps toolbox settings as binary blobs keyed by a small enum. SettingsTable loads every row of
 * the Settings table into an in-memory dictionary, and all reads are served from that cache, so
 * LoadFromDatabase must run before any GetData or HasData call returns stored values. Each typed
 * SetData overload converts its value to bytes and hands it to the byte-array SetData, which
 * deletes the old row and inserts the new one in one transaction. The typed GetData overloads
 * convert the cached bytes back. ToolBoxProperties is a property-grid wrapper whose properties
 * forward to ToolBox members and to the shared toolbox document rather than holding values of
 * their own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Diagnostics;

//----------------------------------------------------------------------------
//	File:		ToolBoxSettings.cs
//
//	Summary:	Implementation for ToolBoxSettings
//- Purpose ----------------------------------------------------------------
//
//  This file contains the implementation used to store settings within the toolbox file.
//
//----------------------------------------------------------------------------

namespace ToolBoxCtrl
{
    #region SettingsTable

    /// <summary>
    /// Errors in every public method are traced and reported as a false return rather than
    /// rethrown.
    /// </summary>
    public class SettingsTable
    {
        //--------------------------------------------------------------------------
        #region Data

        public enum ID
        {
            /// <summary>
            /// These numbers are written to the SmallInt SettingID column and cast back on load, so
            /// changing a value would make existing rows load under a different ID.
            /// </summary>
            eUnknown = 0,
            eDefaultIcon = 1,   
            eMaxSizeScaleWarning = 2, 
            eDisplayTypeIcon = 3, 
        }

        /// <summary>
        /// Cache of the Settings table. LoadFromDatabase replaces it wholesale, and the set and
        /// remove methods keep it in step with the database.
        /// </summary>
        private Dictionary<ID, byte[]> m_dictionary = new Dictionary<ID, byte[]>();

        // Transaction used by RemoveData while SetData replaces a row; null otherwise.
        private OleDbTransaction m_setTransaction = null;

        #endregion


        //--------------------------------------------------------------------------
        #region Construction

        public SettingsTable()
        {
        }

        /// <summary>
        /// The body is empty; neither the cache nor the transaction field is touched.
        /// </summary>
        public void Dispose()
        {

        }

        /// <summary>
        /// Returns true only when every row was read. On failure the cache keeps whichever rows
        /// were added before the exception.
        /// </summary>
        public bool LoadFromDatabase(OleDbConnection dbConnection, OleDbTransaction dbTransaction)
        {
            bool bRetVal = false;
            OleDbCommand dbCommand = null;
            OleDbDataReader dbReader = null;
            ID settingID = ID.eUnknown;
            byte[] blobData = null;

            try
            {
                // A fresh dictionary is made before querying, so any previously cached settings
                // are gone even if the load then fails.
                m_dictionary = new Dictionary<ID, byte[]>();

                //-----------------------------------------------------
                // Retrieve the settings stored in the document

                dbCommand = new OleDbCommand("SELECT * FROM Settings", dbConnection, dbTransaction);
                // SequentialAccess requires columns to be read in ascending order, which is why
                // column 0 (the ID) is read before column 1 (the blob).
                dbReader = dbCommand.ExecuteReader(CommandBehavior.SequentialAccess);
                while (dbReader.Read())
                {
                    // Any stored short becomes an ID, including numbers with no named member; such
                    // entries are cached like any other.
                    settingID = (ID)UtilsData.GetFieldValueShort(dbReader, 0);

                    blobData = UtilsData.GetFieldValueBlob(dbReader, 1);

                    // When two rows share an ID, the first one read wins and the later ones are
                    // only traced.
                    if (m_dictionary.ContainsKey(settingID))
                    {
                        Trace.WriteLine(string.Format("SettingsTable data contain 2 entries for ID={0}", settingID.ToString()));
                    }
                    else
                    {
                        m_dictionary.Add(settingID, blobData);
                    }
                }

                dbReader.Close();
                dbCommand.Dispose();
                bRetVal = true;
            }
            catch(Exception excep)
            {
                // Execution falls through to the finally block and then to the false return.
                Trace.WriteLine(excep.Message + excep.StackTrace);
                bRetVal = false;
            }
            finally
            {
                // Runs on both paths. On success the reader and command were already closed above,
                // so this mainly covers an exception thrown mid-read.
                if (dbReader != null)
                    dbReader.Close();
                if (dbCommand != null)
                    dbCommand.Dispose();
            }

            return bRetVal;
        }

        #endregion

        //--------------------------------------------------------------------------
        #region Public methods

        public bool SetData(OleDbConnection dbConnection, ID settingID, byte[] byteData)
        {
            bool bRetVal = true;
            OleDbCommand command = null;
            OleDbTransaction dbTransaction = null;
            byte[] oldData = null;
            // The previous cached value is captured now because RemoveData will drop it from the
            // cache; the catch block uses it to restore the cache.
            bool bHadOld = m_dictionary.TryGetValue(settingID, out oldData);

            try
            {
                // If the connection is not open, this throws. dbTransaction then stays null and
                // the method returns false with the cache unchanged.
                dbTransaction = dbConnection.BeginTransaction();
                // Publishing the transaction lets RemoveData's DELETE enlist in it. Under ADO.NET,
                // a command on a connection with a pending local transaction must carry that
                // transaction to execute.
                m_setTransaction = dbTransaction;

                // The return value is ignored, since RemoveData traces its own failures; the
                // insert still proceeds. RemoveData also drops the key from the cache, which keeps
                // the Add below from throwing on an existing key.
                RemoveData(dbConnection, settingID);

                // The cache is updated before the INSERT runs. If the insert throws, the
                // transaction is rolled back, the cache is restored, and the method returns false.
                m_dictionary.Add(settingID, byteData);

                // The delete and insert share one transaction, so both take effect or neither.
                using (command = new OleDbCommand())
                {
                    command.Connection = dbConnection;
                    command.Transaction = dbTransaction;
                    command.CommandText = "INSERT INTO Settings (SettingID, SettingValue) VALUES (@SettingID, @SettingValue)";
                    // OleDb binds parameters by position, not name, so the order of these Add
                    // calls must match the column order in the VALUES list.
                    command.Parameters.Add("@SettingID", OleDbType.SmallInt);
                    // The declared size of 1024 is only for Prepare; it is overwritten with the
                    // real length before execution, so longer blobs are not cut short.
                    command.Parameters.Add("@SettingValue", OleDbType.Binary, 1024);
                    command.Prepare();

                    // The enum is passed as int into a SmallInt parameter; every defined ID fits
                    // in 16 bits.
                    command.Parameters[0].Value = (int)settingID;
                    // A null byteData throws here and ends in the catch block. The typed overloads
                    // never pass null because they check first.
                    command.Parameters[1].Size = byteData.Length;
                    command.Parameters[1].Value = byteData;
                    command.ExecuteNonQuery();
                }
                // Commit happens only after the insert succeeds, so a failed insert leaves the old
                // row in place once rolled back.
                dbTransaction.Commit();
            }
            catch (Exception excep)
            {
                Trace.WriteLine("Problem at SettingsTable.SetData(" + settingID.ToString() + ")\n" + excep.Message + excep.StackTrace);
                bRetVal = false;
                // Null when BeginTransaction itself failed, in which case there is nothing to roll
                // back.
                if (dbTransaction != null)
                {
                    try
                    {
                        // A failing rollback is only traced, so the original failure still yields
                        // false.
                        dbTransaction.Rollback();
                    }
                    catch (Exception rollbackExcep)
                    {
                        Trace.WriteLine(rollbackExcep.Message + rollbackExcep.StackTrace);
                    }
                }
                // Restores the cache to its state before the call. For example, if ID 2 held A and
                // setting B fails, B (if added) is removed and A is put back. If the ID had no
                // value, it ends up absent.
                m_dictionary.Remove(settingID);
                if (bHadOld)
                    m_dictionary[settingID] = oldData;
            }
            finally
            {
                // Cleared so that RemoveData, when called directly, runs its DELETE without a
                // transaction.
                m_setTransaction = null;
                if (dbTransaction != null)
                    dbTransaction.Dispose();
            }
            return bRetVal;
        }

        /// <summary>
        /// The image is serialized through UtilsImage with a null second argument. A null result
        /// returns false without touching the database or cache.
        /// </summary>
        public bool SetData(OleDbConnection dbConnection, ID settingID, Image img)
        {

            bool bRetVal = false;
            byte[] byteData = null;

            try
            {
                byteData = UtilsImage.ConvertImageToByteArray(img, null);

                // Short-circuit evaluation keeps a null array from ever reaching the byte-array
                // overload.
                if ((byteData != null) && (this.SetData(dbConnection, settingID, byteData)))
                {
                    bRetVal = true;
                }
            }
            catch (Exception excep)
            {
                Trace.WriteLine("Problem at SettingsTable.SetData(" + settingID.ToString() + ")\n" + excep.Message + excep.StackTrace);
                bRetVal = false;
            }

            return bRetVal;
        }

        public bool SetData(OleDbConnection dbConnection, ID settingID, Size sz)
        {
            bool bRetVal = false;
            byte[] byteData = null;

            try
            {
                // The size is packed by UtilsByteArray; GetData for Size unpacks it with the
                // matching ConvertByteArrayToSize.
                byteData = UtilsByteArray.ConvertSizeToByteArray(sz);

                if ((byteData != null) && (this.SetData(dbConnection, settingID, byteData)))
                {
                    bRetVal = true;
                }
            }
            catch (Exception excep)
            {
                Trace.WriteLine("Problem at SettingsTable.SetData(" + settingID.ToString() + ")\n" + excep.Message + excep.StackTrace);
                bRetVal = false;
            }

            return bRetVal;
        }

        public bool SetData(OleDbConnection dbConnection, ID settingID, bool bVal)
        {
            bool bRetVal = false;
            byte[] byteData = null;

            try
            {
                // BitConverter gives one byte for a bool, e.g. true becomes {1}.
                byteData = BitConverter.GetBytes(bVal);

                if ((byteData != null) && (this.SetData(dbConnection, settingID, byteData)))
                {
                    bRetVal = true;
                }
            }
            catch (Exception excep)
            {
                Trace.WriteLine("Problem at SettingsTable.SetData(" + settingID.ToString() + ")\n" + excep.Message + excep.StackTrace);
                bRetVal = false;
            }

            return bRetVal;
        }

        public bool SetData(OleDbConnection dbConnection, ID settingID, int nVal)
        {
            bool bRetVal = false;
            byte[] byteData = null;

            try
            {
                // BitConverter gives four bytes in the machine's byte order. For example, 5
                // becomes {5,0,0,0} on little-endian hardware, and GetData reads it back with the
                // same order.
                byteData = BitConverter.GetBytes(nVal);

                if ((byteData != null) && (this.SetData(dbConnection, settingID, byteData)))
                {
                    bRetVal = true;
                }
            }
            catch (Exception excep)
            {
                Trace.WriteLine("Problem at SettingsTable.SetData(" + settingID.ToString() + ")\n" + excep.Message + excep.StackTrace);
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// The cache entry is removed before the DELETE runs, so if the DELETE fails the cache
        /// lacks the key while the row may remain, and false is returned.
        /// </summary>
        public bool RemoveData(OleDbConnection dbConnection, ID settingID)
        {
            bool bRetVal = true;
            OleDbCommand dbCommand = null;

            try
            {
                if (m_dictionary.ContainsKey(settingID))
                {
                    m_dictionary.Remove(settingID);
                }

                // The ID is formatted as its integer value into the SQL text. Every row with that
                // ID is deleted, including duplicate rows that LoadFromDatabase ignored.
                using (dbCommand = new OleDbCommand(string.Format("DELETE * FROM Settings WHERE SettingID = {0}", (int)settingID), dbConnection, m_setTransaction))
                {
                    dbCommand.ExecuteNonQuery();
                } 
            }
            catch (Exception excep)
            {
                Trace.WriteLine("Problem at SettingsTable.RemoveData(" + settingID.ToString() + ")\n" + excep.Message + excep.StackTrace);
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Checks the cache only, so it reflects the last load or set, not the live database.
        /// </summary>
        public bool HasData(ID settingID)
        {
            bool bRetVal = false;

            try
            {
                bRetVal = m_dictionary.ContainsKey(settingID); 
            }
            catch (Exception excep)
            {
                Trace.WriteLine(excep.Message + excep.StackTrace);
                bRetVal = false;
            }

            return bRetVal;

        }


        //--------------------------------------------------------------------------
        #region Get data

        public bool GetData(ID settingID, ref byte[] byteData)
        {
            bool bRetVal = false;

            try
            {
                if (m_dictionary.ContainsKey(settingID))
                {
                    byteData = m_dictionary[settingID];
                    bRetVal = true;
                }
            }
            catch (Exception excep)
            {
                Trace.WriteLine(excep.Message + excep.StackTrace);
                bRetVal = false;
            }
            return bRetVal;
        }

        public bool GetData(ID settingID, ref Image img)
        {
            bool bRetVal = false;
            byte[] byteData = null;

            try
            {
                if (this.GetData(settingID, ref byteData))
                {
                    // img is assigned before the null check, so a failed conversion sets the
                    // caller's variable to null even though false is returned.
                    img = UtilsImage.ConvertByteArrayToImage(byteData);

                    if (img != null)
                    {
                        bRetVal = true;
                    }
                }
            }
            catch (Exception excep)
            {
                Trace.WriteLine(excep.Message + excep.StackTrace);
                bRetVal = false;
            }

            return bRetVal;
        }

        public bool GetData(ID settingID, ref Size sz)
        {
            bool bRetVal = false;
            byte[] byteData = null;

            try
            {
                if (this.GetData(settingID, ref byteData))
                {
                    // A blob that does not decode as a Size throws inside the helper and is
                    // reported as false, leaving sz unchanged.
                    sz = UtilsByteArray.ConvertByteArrayToSize(byteData);
                    bRetVal = true;
                }
            }
            catch (Exception excep)
            {
                Trace.WriteLine(excep.Message + excep.StackTrace);
                bRetVal = false;
            }

            return bRetVal;
        }

        public bool GetData(ID settingID, ref bool bVal)
        {
            bool bRetVal = false;
            byte[] byteData = null;

            try
            {
                if (this.GetData(settingID, ref byteData))
                {
                    // Only byte 0 is examined; any nonzero value reads as true.
                    bVal = BitConverter.ToBoolean(byteData, 0);
                    bRetVal = true;
                }
            }
            catch (Exception excep)
            {
                Trace.WriteLine(excep.Message + excep.StackTrace);
                bRetVal = false;
            }

            return bRetVal;
        }

        public bool GetData(ID settingID, ref int nVal)
        {
            bool bRetVal = false;
            byte[] byteData = null;

            try
            {
                if (this.GetData(settingID, ref byteData))
                {
                    // Needs at least four bytes from index 0. A shorter blob, such as a one-byte
                    // bool stored under this ID, throws and is caught, so nVal is left unchanged
                    // and false is returned.
                    nVal = BitConverter.ToInt32(byteData,0);
                    bRetVal = true;
                }
            }
            catch (Exception excep)
            {
                Trace.WriteLine(excep.Message + excep.StackTrace);
                bRetVal = false;
            }

            return bRetVal;
        }

        #endregion

        #endregion
    }

    #endregion

    #region ToolBoxProperties

    /// <summary>
    /// Allows us to display a wrapper class in the property grid for the toolbox
    /// </summary>
    public class ToolBoxProperties
    {
        //--------------------------------------------------------------------------
        #region Data

        protected ToolBox m_toolbox;

        #endregion

        //--------------------------------------------------------------------------
        #region Public Methods and Properties

        [DisplayName("Compact Database")]
        [Description("Determines if the master database is compacted after each save in order to reduce it's file size.")]
        public bool CompactDatabase
        {
            get
            {
                // Reads and writes go through the ToolBox member rather than a field of this
                // wrapper, so the grid always shows the live value.
                return ToolBox.CompactMasterDatabase;
            }
            set
            {
                ToolBox.CompactMasterDatabase = value;
            }
        }

        [DisplayName("Switch Bitmap Transparency On")]
        [Description("Determines whether the bitmap's are made transparent based upon the top-left pixel colour.")]
        public bool BitmapTransparencyOn
        {
            get
            {
                return ToolBox.BitmapTransparencyOn;
            }
            set
            {
                ToolBox.BitmapTransparencyOn = value;
            }
        }

        /// <summary>
        /// Having only a getter makes the property grid show this value as read-only.
        /// </summary>
        [DisplayName("Master Database Path")]
        [Description("The path to the master database.")]
        public string MasterDatabasePath
        {
            get
            {
                return ToolBoxDocument.GetMasterDatabasePath();
            }
        }

        /// <summary>
        /// Hidden from the grid by Browsable(false). Assignments still route through
        /// SetDefaultIcon, which scales the image first.
        /// </summary>
        [DisplayName("Default Icon")]
        [Description("The default symbol for use in the equipment catalogue.")]
        [Browsable(false)]
        public Image DefaultSymbol
        {
            get
            {
                return ToolBoxCtrl.ToolBox.ToolBoxControl.Document.DefaultIcon;
            }
            set
            {
                SetDefaultIcon(value);
            }
        }

        [DisplayName("Max Icon Size Before Scaling Warning")]
        [Description("The max size of symbol the toolbox will take without warning user about scaling.")]
        public Size MaxIconSizeBeforeScalingWarning
        {
            get
            {
                // Reads and writes the document reached through ToolBoxControl, not through
                // m_toolbox.
                return ToolBoxCtrl.ToolBox.ToolBoxControl.Document.MaxScaleWarning;
            }
            set
            {
                ToolBoxCtrl.ToolBox.ToolBoxControl.Document.MaxScaleWarning = value;
            }
        }

        [DisplayName("Display Type Symbol Overlay")]
        [Description("Determines whether or not type symbol overlays should be displayed.")]
        public bool DisplayTypeSymbolOverlay
        {
            get
            {
                return ToolBoxCtrl.ToolBox.ToolBoxControl.Document.DisplayTypeIconOverlay;
            }
            set
            {
                ToolBoxCtrl.ToolBox.ToolBoxControl.Document.DisplayTypeIconOverlay = value;
            }
        }

        [Browsable(false)]
        public ToolBox ToolBox
        {
            get
            {
                return m_toolbox;
            }
        }
        #endregion

        //--------------------------------------------------------------------------
        #region Construction

        public ToolBoxProperties(ToolBox toolbox)
        {
            // The wrapper keeps no other state; all settings live in the toolbox and its document.
            m_toolbox = toolbox;
        }

        #endregion

        /// <summary>
        /// ScaleIconIfRequired takes the image by ref and may replace it, so the document receives
        /// the possibly scaled image. Failures are traced and shown in a message box captioned with
        /// ToolBox.ProductName instead of propagating to the grid.
        /// </summary>
        protected void SetDefaultIcon(Image image)
        {
            try
            {
                UtilsImage.ScaleIconIfRequired(ref image);
                ToolBoxCtrl.ToolBox.ToolBoxControl.Document.SetDefaultIcon(image);
            }
            catch (Exception excep)
            {
                Trace.WriteLine(excep.Message + excep.StackTrace);
                MessageBox.Show(excep.Message, ToolBox.ProductName);
            }
        }

  
    }

    #endregion

}
