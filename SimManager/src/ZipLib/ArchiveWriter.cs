using System;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksums;

namespace ZipLib
{
    #region ArchiveWriter
    /// <summary>
    /// A Simple summary of Advanced Zip Operations
    /// </summary>
    public class ArchiveWriter
    {
        #region Defines
        /// <summary>
        /// Compression levels range from 0 (stored) to 9 (smallest).
        /// </summary>
        public const int clMinCompression = 0;
        public const int clMaxCompression = 9;
        public const int clNoCompression  = 0;
        #endregion

        #region Member Variables
        FileStream     m_zipFileStream = null;
        ZipOutputStream m_zipStream     = null;
        Crc32 m_CRC = new Crc32();
        #endregion

        public ArchiveWriter()
        {
        }

        /// <summary>
        /// Does not touch the streams, which may already be finalized; callers must call Close so
        /// the central directory gets written.
        /// </summary>
        ~ArchiveWriter()
        {
        }

        /// <summary>
        /// Create an archive file, validate it's existence on the
        /// hard drive and set the compression level to the system default
        /// which is 6 (range is 0 - 9)
        /// </summary>
        /// <param name="strPathToZip">path and name of the archive</param>
        /// <param name="nCompression">optional, compression level</param>
        public void Open(string strPathToZip, int nCompression = 6)
        {
            // Out-of-range levels are clamped, so -3 becomes 0 and 12 becomes 9.
            if ( nCompression < 0 )
            {
                nCompression = clMinCompression;
            }

            if ( nCompression > 9 )
            {
                nCompression = clMaxCompression;
            }

            // File.Create overwrites any existing archive at this path.
            m_zipFileStream = File.Create(strPathToZip);
            m_zipStream = new ZipOutputStream(m_zipFileStream);
            m_zipStream.SetLevel(nCompression);
        }

        /// <summary>
        /// finalize archive
        /// </summary>
        public void Close()
        {
            try
            {
                try
                {
                    if (null != m_zipStream)
                    {
                        // Finish writes the central directory; without it the archive cannot be read.
                        m_zipStream.Finish();
                        m_zipStream.Close();
                        m_zipStream = null;
                    }
                }
                finally
                {
                    if (null != m_zipFileStream)
                    {
                        m_zipFileStream.Close();
                        m_zipFileStream = null;
                    }
                }
            }
            catch (Exception excp)
            {
                MessageBox.Show(excp.Message, Application.ProductName);
            }
        }

        /// <summary>
        /// Adds a file to the zip archive from the local disk.
        /// </summary>
        /// <param name="strPathToFile">path to the file</param>
        /// <param name="strName">name to call file, includes "c:\versions\Versions.ini"</param>
        /// <returns>Success or Failure</returns>
        public bool Add(string strPathToFile, string strName)
        {
            // Errors here are shown and rethrown, so the method returns true or throws, never
            // false.
            bool bRetVal = false;

            try
            {
                //first load this file
                FileStream streamReader = File.Open(strPathToFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                //get the file size
                long size = streamReader.Length;

                //create a zip entry for the file
                ZipEntry entry = new ZipEntry(strName);

                //use the lastwritetime as the common date time indicator for the file.
                entry.DateTime = File.GetLastWriteTime(strPathToFile);

                //write the attributes that are writable back to disk when the archive is
                //extracted. Note: The archive only stores attributes that are literally 
                //writtable to the hard drive. Readonly is not preserved. System, Temporary
                //and a whole other slew of attributes are also not preserved.
                ArchiveExtra archiveExtraData = new ArchiveExtra();
                // If attributes cannot be read or encoded, the entry is still added, just without
                // extra data.
                if ( archiveExtraData.GetFileData(strPathToFile) &&
                     archiveExtraData.CreateBlock() )
                {
                    entry.ExtraData = archiveExtraData.Data;
                }

                //assign the file size to the entry.
                entry.Size = size;

                //write the header
                m_zipStream.PutNextEntry(entry);

                //reset the CRC
                m_CRC.Reset();

                //stream the file to disk
                byte[] data = new byte[4096];
                // The CRC is computed from the same bytes that are written, so it matches the
                // stored data.
                int read = 0;
                while ((read = streamReader.Read(data, 0, 4096)) > 0)
                {
                    m_CRC.Update(data, 0, read);
                    m_zipStream.Write(data, 0, read);
                }

                //store the file CRC in the entry
                entry.Crc = m_CRC.Value;

                //ERM.. close the current streams? C'mon do I have to remember everything?
                streamReader.Close();

                bRetVal = true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + e.StackTrace);
                throw;
            }

            return bRetVal;
        }

        /// <summary>
        /// convenient overload that uses the full file name and path for both
        /// parameters.
        /// </summary>
        /// <param name="strPathToFile">name and path to the file</param>
        /// <returns>Success or Failure</returns>
        public bool Add(string strPathToFile)
        {
            // The disk path becomes the entry name, so a full path like "c:\dir\a.txt" is stored
            // as is; Extract(string) strips its root when unpacking.
            return Add(strPathToFile, strPathToFile);
        }

        /// <summary>
        /// add a temporary file to the zip stream. this is a handy little API over all.
        /// </summary>
        /// <param name="memStream">stream containing the file</param>
        /// <param name="strName">name of the file, eg ABC.TMP</param>
        /// <returns>Success or Failure</returns>
        public bool Add(System.IO.MemoryStream memStream, string strName)
        {
            // Unlike the disk overload, failures here are shown and swallowed, returning false.
            bool bRetVal = false;

            try
            {
                if (null == memStream)
                {
                    throw new ArgumentNullException();
                }

                // ToArray copies the whole buffer regardless of the stream's position.
                byte[] buffer = memStream.ToArray();

                long size = buffer.Length;

                ZipEntry entry = new ZipEntry(strName);
                // Memory streams have no file times, so the entry is stamped with the current time
                // and gets no attribute block.
                entry.DateTime = DateTime.Now;

                //assign the file size to the entry.
                entry.Size = size;

                //reset the CRC
                m_CRC.Reset();
                // Size and CRC are set before PutNextEntry, so the header holds them up front.
                m_CRC.Update(buffer);

                //store the file CRC in the entry
                entry.Crc = m_CRC.Value;

                //write the header
                m_zipStream.PutNextEntry(entry);
                m_zipStream.Write(buffer, 0, buffer.Length);

                bRetVal = true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Application.ProductName);
            }

            return bRetVal;
        }
    }
    #endregion
}
