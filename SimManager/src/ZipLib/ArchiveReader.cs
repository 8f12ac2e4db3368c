using System;
using System.IO;
using System.Collections;
using ICSharpCode.SharpZipLib.Zip;

namespace ZipLib
{
    /// <summary>
    /// A Simple summary of Advanced Zip Operations
    /// </summary>
    public class ArchiveReader
    {
        /// <summary>
        /// Return codes defined for extract calls
        /// </summary>
        public const int m_cnExtractSuccess      = 0;
        /// <summary>
        /// Returned when the target exists and OverwriteAll is off; the archive is not searched in
        /// that case.
        /// </summary>
        public const int m_cnExtractFileExists   = 1;
        public const int m_cnExtractFileNotFound = 2;

        /// <summary>
        /// The file stream is owned here and closed by Close or by closing the zip stream wrapped
        /// around it.
        /// </summary>
        FileStream     m_zipFileStream = null;
        ZipInputStream m_zipStream     = null;

        private bool m_bOverwriteAll = false;
        /// <summary>
        /// When true, the disk extract calls replace existing files; when false they skip them.
        /// </summary>
        public  bool OverwriteAll
        {
            get
            {
                return m_bOverwriteAll;
            }

            set
            {
                m_bOverwriteAll = value;
            }
        }

        private string m_strPathToZip = "";

        public ArchiveReader()
        {
        }

        /// <summary>
        /// Use to open a zip file for extraction through any of the Extract()
        /// methods provided.
        /// ref: Extract() calls below
        /// </summary>
        public void Open(string strPathToZip)
        {
            Close();
            m_strPathToZip = strPathToZip;
            // Only opens the file; each Extract or GetFileList call builds its own ZipInputStream
            // on top of it.
            m_zipFileStream = File.OpenRead(m_strPathToZip);
        }

        /// <summary>
        /// Use to call out the end of operations on the operating zip file
        /// </summary>
        public void Close()
        {
            try
            {
                // The zip stream is closed before the file stream it wraps, which it also closes.
                if (null != m_zipStream)
                {
                    m_zipStream.Close();
                    m_zipStream = null;
                }

                if (null != m_zipFileStream)
                {
                    m_zipFileStream.Close();
                    m_zipFileStream = null;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("ArchiveReader: Exception: {0}", e.ToString());
            }
        }

        /// <summary>
        /// Extract a file (strZipFileName) from a zip archive that has been opened
        /// use the Open() call.
        /// This API writes the data to the physical medium (hard drive).
        /// Returns:
        /// one of three values m_cnExtractSuccess, m_cnExtractFileNotFound, m_cnExtractFileExists
        /// </summary>
        /// <param name="strZipFileName">name of the zip file as appears in the archive</param>
        /// <param name="strExtractPathName">the final name and path of the file as it should appear on the hard drive</param>
        public int Extract(string strZipFileName, string strExtractPathName)
        {
            // Defaults to reporting a missing entry to the user.
            return Extract(strZipFileName, strExtractPathName, true);
        }

        /// <summary>
        /// Extract a file (strZipFileName) from a zip archive that has been opened
        /// use the Open() call, and specify the name of the archive file in the .Open call
        /// </summary>
        /// <param name="strZipFileName">name of the zip file as appears in the archive</param>
        /// <param name="strExtractPathName">the final name and path of the file as it should appear on the hard drive</param>
        /// <param name="bShowMissingError">flag to set whether to display the appropriate error message</param>
        public int Extract(string strZipFileName, string strExtractPathName, bool bShowMissingError)
        {
            // Stays at not-found unless a matching entry is written, which the check after the
            // loop depends on.
            int nReturnValue = m_cnExtractFileNotFound; //assume it does not exist in the archive

            ZipEntry zipEntry = null;
            try
            {
                //close the input stream and move back to head of archive to
                //prepare for Extract()ion of data.
                if (null != m_zipStream)
                {
                    m_zipStream.Close();
                    // Closing the previous zip stream also closes the file stream under it, so the
                    // archive is reopened to read again from its start.
                    m_zipFileStream = File.OpenRead(m_strPathToZip);
                }

                m_zipStream = new ZipInputStream(m_zipFileStream);

                //write new files if:
                //strExtractPathName does not exist -OR- (strExtractPathName exists -AND- (m_bOverwriteAll))
                if (!m_bOverwriteAll && File.Exists(strExtractPathName))
                {
                    // Returns before scanning the archive, so an existing file is reported even if
                    // the entry is absent.
                    return m_cnExtractFileExists;
                }

                while ((zipEntry = m_zipStream.GetNextEntry()) != null) //repeat as long as there are
                {                                                       //files in the archive
                    // Names are compared exactly and case-sensitively against the name stored in
                    // the archive.
                    bool bFound = zipEntry.Name == strZipFileName;
                    if (bFound)                                         //continue until we find the match
                                                                        //and then continue..below
                    {
                        string strDirectory = Path.GetDirectoryName(strExtractPathName);
                        String file = Path.GetFileName(strExtractPathName);
                        // An empty file name means the target is a directory path, so nothing is
                        // written and the result stays not-found.
                        if (file != String.Empty)
                        {
                            //validate the directory first
                            if (!String.IsNullOrEmpty(strDirectory))
                            {
                                Directory.CreateDirectory(strDirectory);
                            }

                            //we found a suitable candidate. commence copy to disk..
                            FileStream streamWriter = null;
                            using (streamWriter = File.Create(strExtractPathName))
                            {
                                // The buffer is capped at 4096 bytes; for a zero-size entry it is
                                // zero bytes long, Read returns 0 and an empty file is created.
                                long size = zipEntry.Size < 0 ? 4096 : Math.Min(4096, zipEntry.Size);
                                int readsize = 0;
                                int bytesRead = 0;
                                byte[] data = new byte[size];

                                while ((bytesRead = m_zipStream.Read(data, 0, data.Length)) > 0)
                                {
                                    //flip the write switch
                                    streamWriter.Write(data, 0, bytesRead);
                                    //flip the counter
                                    readsize += bytesRead;
                                }
                                streamWriter.Flush();
                                streamWriter.Close();
                            }

                            //err on the side of caution. If ExtraData was not encoded at the time of file storage, the
                            //extraction process can ignore the file attributes and assume defaults assigned by
                            //the system. Check first to avoid exceptions from .NET framework.
                            if (null != zipEntry.ExtraData && zipEntry.ExtraData.Length > 0)//retrieve file attributes if any
                            {                                                               //embedded with the archive
                                //initialize the extra data buffer in the archive
                                ArchiveExtra archiveExtraData = new ArchiveExtra();

                                //load the extra data buffer with data from the archive
                                if (archiveExtraData.ExtractFromBlock(zipEntry.ExtraData))
                                {
                                    //write the extra data if successfull - typically, this would not
                                    //fail since it succeeded earlier.
                                    archiveExtraData.SetFileData(strExtractPathName);
                                }
                            } //end of if first check for file attributes

                            //Indicator of success
                            nReturnValue = m_cnExtractSuccess;
                        } //end of final filename validation
                    }

                    // Nulled before CloseEntry so the finally block does not close the same entry
                    // a second time.
                    zipEntry = null;
                    m_zipStream.CloseEntry();
                    // Only the first matching entry is extracted; later duplicates are ignored.
                    if (bFound) //required to exit loop when .../Program Files/readme.xml is being Extract()ed. Else, .Net Framework
                    {           //throws an exception.
                        break;
                    }
                } //end of while

                //if the for loop ends without a find then nReturnValue is always the m_cnExtractFileNotFound value as initialized above
                if (ArchiveReader.m_cnExtractFileNotFound == nReturnValue)
                {
                    // With bShowMissingError false, a missing entry returns not-found silently
                    // instead of showing the message box.
                    if (bShowMissingError)
                    {
                        throw new ApplicationException(strZipFileName + " not found in archive");
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("ArchiveReader: Failed to extract the file {0}", strZipFileName);
                Console.WriteLine("ArchiveReader: Exception: {0}", e.ToString());
                // Every failure is shown in a modal box and swallowed, so callers learn of it only
                // through the return code.
                System.Windows.Forms.MessageBox.Show(e.Message, "Could not extract file", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                if (zipEntry != null)
                {
                    m_zipStream.CloseEntry();
                }
                Console.WriteLine();
                Console.WriteLine("ArchiveReader: Processing of the file {0} complete.", strZipFileName);
            }

            return nReturnValue;
        }

        /// <summary>
        /// Extract a file (strZipFileName) from a zip archive that has been opened
        /// use the Open() call, and specify the name of the archive file in that call.
        /// The files is NOT written to the physical medium(hard drive). Instead it is
        /// written to the supplied MemoryStream.
        /// This can be useful, to fetch program data, etc.
        /// Return Values:
        /// 0 for success
        /// 2 for not found
        /// </summary>
        /// <param name="strZipFileName">name of the file as it appears in the archive</param>
        /// <param name="memStream">MemoryStream into which data is to be written</param>
        public int Extract(string strZipFileName, MemoryStream memStream)
        {
            // Unlike the disk overload, a missing entry always raises the error box here.
            int nReturnValue = m_cnExtractFileNotFound;

            try
            {
                //close the input stream and move back to head of archive to
                //prepare for reading.
                if (null != m_zipStream)
                {
                    m_zipStream.Close();
                    m_zipFileStream = File.OpenRead(m_strPathToZip);
                }

                m_zipStream = new ZipInputStream(m_zipFileStream);

                ZipEntry zipEntry = null;
                while ((zipEntry = m_zipStream.GetNextEntry()) != null) //repeat as long as there are
                {                                                       //files in the archive
                    // Data is appended at the stream's current position; memStream is neither
                    // cleared nor rewound, so callers must seek to 0 before reading.
                    if (zipEntry.Name == strZipFileName)    //continue until we find the match
                                                            //and then continue..below
                    {
                        //we found a suitable candidate. commence copy to MemoryStream..
                        long size = zipEntry.Size < 0 ? 4096 : Math.Min(4096, zipEntry.Size);
                        int readsize = 0;
                        int bytesRead = 0;
                        byte[] data = new byte[size];

                        while ((bytesRead = m_zipStream.Read(data, 0, data.Length)) > 0)
                        {
                            //flip the write switch
                            memStream.Write(data, 0, bytesRead);
                            //flip the counter
                            readsize += bytesRead;
                        }

                        nReturnValue = m_cnExtractSuccess;
                    }
                    m_zipStream.CloseEntry();
                    if (zipEntry.Name == strZipFileName) //required to exit loop when .../Program Files/readme.xml is being Extract()ed. Else, .Net Framework
                    {                                    //throws an exception.
                        break;
                    }
                } //end of while

                //if the for loop ends without a find then nReturnValue is always the
                //m_cnExtractFileNotFound value as initialized above
                if (ArchiveReader.m_cnExtractFileNotFound == nReturnValue)
                {
                    throw new ApplicationException(strZipFileName + " not found in archive");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("ArchiveReader: Failed to extract the file {0}", strZipFileName);
                Console.WriteLine("ArchiveReader: Exception: {0}", e.ToString());
                System.Windows.Forms.MessageBox.Show(e.Message, "Could not extract file", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                // Tests the stream, not the entry, so CloseEntry is also called after the loop
                // finished or broke.
                if (m_zipStream != null)
                {
                    m_zipStream.CloseEntry();
                }
                Console.WriteLine();
                Console.WriteLine("ArchiveReader: Processing of the file {0} complete.", strZipFileName);
            }

            return nReturnValue;
        }

        /// <summary>
        /// Extract the entire file from the archive in to the base path specified (strBasePath).
        /// All folders in the archive maintain their position relative to the base folder (strBasePath) too.
        /// i.e. everything get placed in the folder specified by the fully qualified strBasePath parameter.
        /// The files are NOT written to the memorystream, they are written straight to disk.
        /// </summary>
        /// <param name="strBasePath">path to extract the archive into</param>
        public int Extract(string strBasePath)
        {
            // Success is reported only if the whole archive was walked without an exception;
            // skipped entries do not count as failures.
            int nReturnValue = m_cnExtractFileNotFound;

            string strExtractPathName = m_strPathToZip;

            ZipEntry zipEntry = null;
            try
            {
                //close the input stream and move back to head of archive to
                //prepare for Extract()ion of data.
                if (null != m_zipStream)
                {
                    m_zipStream.Close();
                    m_zipFileStream = File.OpenRead(m_strPathToZip);
                }

                m_zipStream = new ZipInputStream(m_zipFileStream); //zipEntry.Name

                while ((zipEntry = m_zipStream.GetNextEntry()) != null) //repeat file by file, as long as there are files in the archive
                {
                    // Entries whose resolved path would fall outside the base folder return null
                    // and are skipped silently.
                    strExtractPathName = GetPathInBase(strBasePath, zipEntry.Name);
                    if (null == strExtractPathName)
                    {
                        //the entry would land outside the base folder, leave it in the archive
                        continue;
                    }

                    //1. overwrite the files if the flag is set or,
                    //2. if the file does not exist
                    if (m_bOverwriteAll || !File.Exists(strExtractPathName))
                    {
                        string strDirectory = Path.GetDirectoryName(strExtractPathName);
                        String file = Path.GetFileName(strExtractPathName);
                        // Directory entries resolve to an empty file name; their folders are
                        // created only as parents of files.
                        if (file != String.Empty)
                        {
                            //validate the directory first
                            Directory.CreateDirectory(strDirectory);

                            //we found a suitable candidate. commence copy to disk..
                            FileStream streamWriter = null;
                            using (streamWriter = File.Create(strExtractPathName))
                            {
                                long size = zipEntry.Size < 0 ? 4096 : Math.Min(4096, zipEntry.Size);
                                int readsize = 0;
                                int bytesRead = 0;
                                byte[] data = new byte[size];

                                while ((bytesRead = m_zipStream.Read(data, 0, data.Length)) > 0)
                                {
                                    //flip the write switch
                                    streamWriter.Write(data, 0, bytesRead);
                                    //flip the counter
                                    readsize += bytesRead;
                                }

                                //to ensure the file is not locked (in use)..flush, followed by, close are highly recommended
                                streamWriter.Flush();
                                streamWriter.Close();
                            }

                            //err on the side of caution. If ExtraData was not encoded at the time of file storage, the
                            //extraction process can ignore the file attributes and assume defaults assigned by
                            //the system. Check first to avoid exceptions from .NET framework.
                            if (null != zipEntry.ExtraData && zipEntry.ExtraData.Length > 0)
                            {
                                //initialize the extra data buffer in the archive
                                ArchiveExtra archiveExtraData = new ArchiveExtra();

                                //load the extra data buffer with data from the archive
                                if (archiveExtraData.ExtractFromBlock(zipEntry.ExtraData))
                                {
                                    //write the extra data if successfull - typically, this would not
                                    //fail since it succeeded earlier.
                                    archiveExtraData.SetFileData(strExtractPathName);
                                }
                            } //end of if first check for file attributes
                        }
                    } //end of checking for overwrite-all or file directly exists
                } //end of while

                //success! at this point. weve successfully traversed the length of the file.
                nReturnValue = m_cnExtractSuccess; //0
            }
            catch (Exception e)
            {
                // Names the last path tried, so the message points at the entry that failed.
                Console.WriteLine("ArchiveReader: Failed to extract the file {0}", strExtractPathName);
                Console.WriteLine("ArchiveReader: Exception: {0}", e.ToString());
                System.Windows.Forms.MessageBox.Show(e.Message, "Could not extract file", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                if (zipEntry != null)
                {
                    m_zipStream.CloseEntry();
                }
                Console.WriteLine();
                Console.WriteLine("ArchiveReader: Processing of the file {0} complete.", m_strPathToZip);
            }

            return nReturnValue; //0
        }

        /// <summary>
        /// Resolve an archive entry name below the base folder. A leading root in the
        /// entry name is dropped, so the entry is placed relative to the base folder.
        /// Returns null if the resulting path does not stay inside the base folder.
        /// </summary>
        private static string GetPathInBase(string strBasePath, string strEntryName)
        {
            string strRelative = strEntryName;
            if (Path.IsPathRooted(strRelative))
            {
                // Drops a drive or leading separator, so "C:\a\b.txt" becomes "a\b.txt" under the
                // base folder.
                strRelative = strRelative.Substring(Path.GetPathRoot(strRelative).Length);
            }

            // An empty or null base means the current working folder.
            string strFullBase = Path.GetFullPath(String.IsNullOrEmpty(strBasePath) ? "." : strBasePath);
            string strFullPath = Path.GetFullPath(Path.Combine(strFullBase, strRelative));

            // A trailing separator is required so that base "C:\out" does not accept
            // "C:\outside\x" by prefix.
            if (!strFullBase.EndsWith(Path.DirectorySeparatorChar.ToString()) &&
                !strFullBase.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                strFullBase += Path.DirectorySeparatorChar;
            }

            // Compared ignoring case because Windows paths are case-insensitive; "..\" entries
            // resolve outside and are rejected.
            if (!strFullPath.StartsWith(strFullBase, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            return strFullPath;
        }

        /// <summary>
        /// load a list of files in the archive
        /// it simply adds file names to the passed arraylist reference
        /// </summary>
        public int GetFileList(ArrayList listOfFilenames)
        {
            // Returns success with the list filled, or not-found with the list possibly partly
            // filled if reading failed.
            int nReturnValue = m_cnExtractFileNotFound;

            string strExtractPathName = m_strPathToZip;

            ZipEntry zipEntry = null;
            try
            {
                // The caller's list is emptied first, so it holds only this archive's names.
                listOfFilenames.Clear();

                //close the input stream and move back to head of archive to
                //prepare for Extract()ion of data.
                if (null != m_zipStream)
                {
                    m_zipStream.Close();
                    m_zipFileStream = File.OpenRead(m_strPathToZip);
                }

                m_zipStream = new ZipInputStream(m_zipFileStream); //zipEntry.Name

                while ((zipEntry = m_zipStream.GetNextEntry()) != null) //repeat file by file, as long as there are files in the archive
                {
                    // Entries with empty names are left out; directory entries with names are
                    // listed.
                    if (zipEntry.Name != String.Empty)
                    {
                        listOfFilenames.Add(zipEntry.Name);
                    }
                } //end of while loop

                //success! at this point. weve successfully traversed the length of the file.
                nReturnValue = m_cnExtractSuccess; //0
            }
            catch (Exception e)
            {
                Console.WriteLine("ArchiveReader: Failed to extract the file {0}", strExtractPathName);
                Console.WriteLine("ArchiveReader: Exception: {0}", e.ToString());
                System.Windows.Forms.MessageBox.Show(e.Message, "Could not extract file", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                if (zipEntry != null)
                {
                    m_zipStream.CloseEntry();
                }
                Console.WriteLine();
                Console.WriteLine("ArchiveReader: Processing of the file {0} complete.", m_strPathToZip);
            }

            return nReturnValue; //0
        }
    }
}
