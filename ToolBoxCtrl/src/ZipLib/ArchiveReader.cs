using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace ZipLib
{
	/// <summary>
	/// This class wraps the functionality of the ZipArhive into a simple object
	/// to unzip a given file.
	/// </summary>
	public class ArchiveReader
	{
		/// <summary>
		/// Return codes shared by all Extract overloads.
		/// </summary>
		public const int m_cnExtractSuccess			= 0;	// Success!
		public const int m_cnExtractFileExists		= 1;	// Stop because target file exists
		public const int m_cnExtractFileNotFound		= 2;	// Stop because source not found
		private ICSharpCode.SharpZipLib.Zip.ZipInputStream m_zipStream		= null;
    private FileStream m_zipFileStream = null;

		private bool m_bOverwriteAll = false;
		public bool OverwriteAll
		{
			get{return (m_bOverwriteAll);}
			set{m_bOverwriteAll=value;}
		}

    private string m_strPathToZip = "";
    /// <summary>Default constructor</summary>
    public ArchiveReader()
    {}

    /// <summary>
    /// Opens the zip archive
    /// </summary>
    /// <param name="strPathToZip">Path to the zip archive</param>
    public void Open(string strPathToZip)
    {
      m_strPathToZip = strPathToZip;
      // Only the raw file is opened here; each Extract or GetFileList wraps it in a new
      // ZipInputStream and reads from the first entry.
      m_zipFileStream = System.IO.File.OpenRead(m_strPathToZip);
    }

    /// <summary>
    /// Closes the archive
    /// </summary>
    public void Close()
    {
      try
      {
		if(m_zipStream != null)
		{
		  m_zipStream.Close();
		  m_zipStream = null;
		}

        if(m_zipFileStream != null)
        {
          m_zipFileStream.Close();
          m_zipFileStream = null;
        }
      }
      catch(System.Exception ex)
      {
        System.Console.WriteLine("ArchiveReader: Exception: {0}", ex.ToString());
      }
    }

    /// <summary>
    /// Overload to default bShowMissingError to true
    /// </summary>
    /// <param name="strZipFileName">The file inside the zip archive to extract</param>
    /// <param name="strExtractPathName">The path to the extracted file</param>
    /// <returns>0=>Success, 1=>File already exists, 2=>Zip file not found</returns>
		public int Extract(string strZipFileName, string strExtractPathName)
		{
		  return Extract(strZipFileName, strExtractPathName, true);
		}

    /// <summary>Extracts the specified file from the archive</summary>
    /// <param name="strZipFileName">The file in the zip archive to extract</param>
    /// <param name="strExtractPathName">The path to extract the zip file</param>
    /// <param name="bShowMissingError">bool to indicate if missing magic file should throw an exception</param>
    /// <returns>
    ///   - 0    : The file was successfully unzipped
    ///   - 1    : File already exists
    ///   - 2    : The files were not extracted
    /// </returns>
		public int Extract(string strZipFileName, string strExtractPathName, bool bShowMissingError)
		{
			// Stays at "not found" unless the named entry is found and written.
			int nResult = m_cnExtractFileNotFound;
      ZipEntry theEntry = null;
			try
			{
        // Closing the zip stream closes the file under it, so the file is reopened to restart from
        // the first entry.
        if(m_zipStream != null)
        {
          m_zipStream.Close();
          m_zipFileStream = System.IO.File.OpenRead(m_strPathToZip);
        }
        m_zipStream = new ZipInputStream(m_zipFileStream);

				// Checked before reading the archive, so an existing target stops the call even
				// when the entry is absent.
				if (! (OverwriteAll) && System.IO.File.Exists(strExtractPathName))
					return ArchiveReader.m_cnExtractFileExists;

				// Loop through all the files in the zip file 
				while ((theEntry = m_zipStream.GetNextEntry()) != null) 
				{
					// The match is exact and case-sensitive against the stored entry name.
					bool bFound = (theEntry.Name == strZipFileName);
					if (bFound)
					{
						string directoryName = Path.GetDirectoryName(strExtractPathName);
						string fileName		 = Path.GetFileName   (strExtractPathName);

						// create directory 
						if (fileName != String.Empty)
						{
							System.IO.Directory.CreateDirectory(directoryName);

							FileStream streamWriter = null;
							using(streamWriter = File.Create(strExtractPathName))
							{
  			                    // The chunk size will be either 4096 or the whole file (whichever is smaller); 4096 when the size is not known yet
								int size = (theEntry.Size < 0) ? 4096 : (int)System.Math.Min((long)4096, theEntry.Size);
								int fileSize = 0; // track the number of bytes actually written
								int writeSize;	// how bytes to write for each Write statement
								byte[] data = new byte[size]; // the actual data to write
								while ((writeSize = m_zipStream.Read(data, 0, data.Length)) > 0) 
								{
									streamWriter.Write(data, 0, writeSize);
									fileSize += writeSize;
								}
								streamWriter.Flush();
								streamWriter.Close();
							}

							// Extra file data contains archived file times and attributes
							if(theEntry.ExtraData != null && theEntry.ExtraData.Length > 0)
							{
							  ArchiveExtra ae = new ArchiveExtra();
							  if( ae.ExtractFromBlock(theEntry.ExtraData) )
								  ae.SetFileData( strExtractPathName );
							}

							// The attempted extraction was a success
							nResult = ArchiveReader.m_cnExtractSuccess;
						}
					}

					theEntry = null;
					m_zipStream.CloseEntry();

					//  Don't need to iterate through the rest.
					if (bFound)
						break;
				}
				
				// When bShowMissingError is false, a missing entry returns 2 quietly instead of
				// raising the message box.
				if( ArchiveReader.m_cnExtractFileNotFound == nResult && bShowMissingError )
				{
					throw(new ApplicationException(strZipFileName +" not found in archive"));
				}

			}
			catch (Exception ex) 
			{
			  System.Console.WriteLine("ArchiveReader: Failed to extract the file {0}", strZipFileName);
			  System.Console.WriteLine("ArchiveReader: Exception: {0}", ex.ToString());
			  System.Windows.Forms.MessageBox.Show(
				ex.Message, "Could not extract file",
				System.Windows.Forms.MessageBoxButtons.OK,
				System.Windows.Forms.MessageBoxIcon.Error);
			}
			finally 
			{
        if (theEntry != null) 
          m_zipStream.CloseEntry();
			}

      return nResult;
		}

    /// <summary>
    /// Extract a file from the zip archive and return the contents as a MemoryStream
    /// </summary>
    /// <param name="strZipFileName">The file to extract</param>
    /// <param name="memStream">The MemoryStream containing file contents</param>
    /// <returns>True if the zip file was extracted</returns>
    public int Extract(string strZipFileName, ref System.IO.MemoryStream memStream)
    {
      int nResult = m_cnExtractFileNotFound;
      
      try
      {
        if(m_zipStream != null)
        {
          m_zipStream.Close();
          m_zipFileStream = System.IO.File.OpenRead(m_strPathToZip);
        }
        m_zipStream = new ZipInputStream(m_zipFileStream);

        // Loop through all the files in the zip file
        ZipEntry theEntry = null;
        while ((theEntry = m_zipStream.GetNextEntry()) != null) 
        {
			if (theEntry.Name == strZipFileName)
			{
              // The chunk size will be either 4096 or the whole file (whichever is smaller); 4096 when the size is not known yet
			  int size = (theEntry.Size < 0) ? 4096 : (int)System.Math.Min((long)4096, theEntry.Size);
				int fileSize = 0; // track the number of bytes actually written
				int writeSize;	// how bytes to write for each Write statement
				byte[] data = new byte[size]; // the actual data to write
				while ((writeSize = m_zipStream.Read(data, 0, data.Length)) > 0) 
				{
				  memStream.Write(data, 0, writeSize);
				  fileSize += writeSize;
				}

				// The attempted extraction was a success
				nResult = ArchiveReader.m_cnExtractSuccess;
				m_zipStream.CloseEntry();
              
				//  Don't need to iterate through the rest.
				break;
			}
			m_zipStream.CloseEntry();
        }

        if(ArchiveReader.m_cnExtractFileNotFound == nResult)
          throw(new ApplicationException(strZipFileName +" not found in archive"));
      }
      catch (Exception ex) 
      {
        System.Console.WriteLine("ArchiveReader: Failed to extract the file {0}", strZipFileName);
        System.Console.WriteLine("ArchiveReader: Exception: {0}", ex.ToString());
	    System.Windows.Forms.MessageBox.Show(
		  ex.Message, "Could not extract file",
		  System.Windows.Forms.MessageBoxButtons.OK,
		  System.Windows.Forms.MessageBoxIcon.Error);
      }
      finally 
      {
        if (m_zipStream != null )
          // Must close entry when done with each entry
          m_zipStream.CloseEntry();

        // Add blank line for format purposes
        System.Console.WriteLine();
        System.Console.WriteLine("ArchiveReader: Processing of the file {0} complete.", strZipFileName);
      }
      return nResult;
    }

    /// <summary>
    /// Extract a byte array of zip data to a file
    /// </summary>
    /// <param name="strZipFileName">The file within the archive to extract</param>
    /// <param name="byteZip">The byte array containing the zip file</param>
    /// <param name="byteContents">The byte array for the uncompressed content</param>
    /// <param name="bSilentFail">True if error messages should not be displayed</param>
    /// <returns>0 if the extraction was succesful</returns>
    public int Extract(string strZipFileName, byte [] byteZip, ref byte [] byteContents, bool bSilentFail)
    {
      int nResult = m_cnExtractFileNotFound;
      System.IO.MemoryStream memContents = null;
      try
      {
        using(System.IO.MemoryStream memZip = new System.IO.MemoryStream(byteZip) )
        {
          memContents = new MemoryStream();
          // Delegates to the MemoryStream overload, which reads the zip from memZip instead of the
          // file given to Open.
          nResult = this.Extract(strZipFileName, memZip, 
            ref memContents, bSilentFail);

          // byteContents keeps its incoming value unless extraction returns 0.
          if(nResult == m_cnExtractSuccess)
          {
            byteContents = memContents.ToArray();
          }
        }
      }
      catch(Exception ex)
      {
        if(!bSilentFail)
		  System.Windows.Forms.MessageBox.Show(ex.Message);
      }
      finally
      {
        if(memContents != null)
          memContents.Dispose();
      }

      return nResult;
    }

    /// <summary>
    /// Stream that contains zip file to extract.
    /// </summary>
    /// <param name="strZipFileName">File to extract.</param>
    /// <param name="memZip">Compressed file.</param>
    /// <param name="memContents">The contents of strZipFileName from memZip.</param>
    /// <param name="bSilentFail">True if error messages are not to be displayed.</param>
    /// <returns>0 if the file is extracted successfully</returns>
    public int Extract(string strZipFileName, System.IO.MemoryStream memZip, 
      ref System.IO.MemoryStream memContents, bool bSilentFail)
    {
      int nResult = m_cnExtractFileNotFound;
      try
      {
        if(m_zipStream != null)
        {
          m_zipStream.Close();
        }
        // Reads from the caller's stream at its current position; Close at the end of the call
        // also closes the stream underneath.
        m_zipStream = new ZipInputStream(memZip);

        // Loop through all the files in the zip file
        ZipEntry theEntry = null;
        while ((theEntry = m_zipStream.GetNextEntry()) != null) 
        {
          if (theEntry.Name == strZipFileName)
          {
            // The chunk size will be either 4096 or the whole file (whichever is smaller); 4096 when the size is not known yet
            int size = (theEntry.Size < 0) ? 4096 : (int)System.Math.Min((long)4096, theEntry.Size);
            int fileSize = 0; // track the number of bytes actually written
            int writeSize;	// how bytes to write for each Write statement
            byte[] data = new byte[size]; // the actual data to write
            while ((writeSize = m_zipStream.Read(data, 0, data.Length)) > 0) 
            {
              memContents.Write(data, 0, writeSize);
              fileSize += writeSize;
            }

            // The attempted extraction was a success
            nResult = ArchiveReader.m_cnExtractSuccess;
            m_zipStream.CloseEntry();

            // Don't need to iterate through the rest.
            break;
          }
          m_zipStream.CloseEntry();
        }

        if(ArchiveReader.m_cnExtractFileNotFound == nResult)
          throw(new ApplicationException(strZipFileName +" not found in archive"));
      }
      catch (Exception ex) 
      {
        System.Console.WriteLine("ArchiveReader: Failed to extract the file {0}", strZipFileName);
        System.Console.WriteLine("ArchiveReader: Exception: {0}", ex.ToString());
        if(!bSilentFail)
		  System.Windows.Forms.MessageBox.Show(
		    ex.Message, "Could not extract file",
		    System.Windows.Forms.MessageBoxButtons.OK,
		    System.Windows.Forms.MessageBoxIcon.Error);
      }
      finally 
      {
        if (m_zipStream != null )
          // Must close entry when done with each entry
          m_zipStream.CloseEntry();

        // Add blank line for format purposes
        System.Console.WriteLine();
        System.Console.WriteLine("ArchiveReader: Processing of the file {0} complete.", strZipFileName);
      }

      return nResult;
    }

    /// <summary>Extract all files from the zip archive</summary>
    /// <param name="strBasePath">The root path of the extract</param>
    /// <returns>
    ///   - 0    : The file was successfully unzipped
    ///   - 1    : File already exists
    ///   - 2    : The files were not extracted
    /// </returns>
		public int Extract(string strBasePath)
		{
		  int nResult = m_cnExtractFileNotFound;
      // Starts as the archive path so the error message has a name if the failure comes before the
      // first entry.
      string strExtractPathName = m_strPathToZip; // Init out of scope var for exception handler
      ZipEntry theEntry = null;
			try
			{
        // Force open of archive
        if(m_zipStream != null)
        {
          m_zipStream.Close();
          m_zipFileStream = System.IO.File.OpenRead(m_strPathToZip);
        }
        m_zipStream = new ZipInputStream(m_zipFileStream);

				// Loop through all the files in the zip file 
        while ((theEntry = m_zipStream.GetNextEntry()) != null) 
				{
          // We need the full path (including filename) for the output stream.
          strExtractPathName = System.IO.Path.Combine(strBasePath, theEntry.Name);

          // Only entries that resolve to a location below the root path are extracted
          if ( ! IsInsideFolder(strBasePath, strExtractPathName) )
            continue;

          // if we're not overwriting or the file doesn't exist, extract the file contents
				  if ( OverwriteAll || (! System.IO.File.Exists(strExtractPathName)) )
				  {
					string directoryName = Path.GetDirectoryName(strExtractPathName);
					string fileName		 = Path.GetFileName   (strExtractPathName);

					// create directory 
					if (fileName != String.Empty)
					{
					  System.IO.Directory.CreateDirectory(directoryName);

					  FileStream streamWriter = null;
					  using(streamWriter = File.Create(strExtractPathName))
					  {
                        // The chunk size will be either 4096 or the whole file (whichever is smaller); 4096 when the size is not known yet
						int size = (theEntry.Size < 0) ? 4096 : (int)System.Math.Min((long)4096, theEntry.Size);
						int fileSize = 0; // track the number of bytes actually written
						int writeSize;	// how bytes to write for each Write statement
						byte[] data = new byte[size]; // the actual data to write
						while ((writeSize = m_zipStream.Read(data, 0, data.Length)) > 0) 
						{
						  streamWriter.Write(data, 0, writeSize);
						  fileSize += writeSize;
						}
						streamWriter.Flush();
						streamWriter.Close();
					  }

					  // Extra file data contains archived file times and attributes
					  if(theEntry.ExtraData != null && theEntry.ExtraData.Length > 0)
					  {
					    ArchiveExtra ae = new ArchiveExtra();
					    if( ae.ExtractFromBlock(theEntry.ExtraData) )
						  ae.SetFileData( strExtractPathName );
					  }
					}
				  }
				}
        // Success means the whole archive was walked, even if every entry was skipped.
        nResult = m_cnExtractSuccess;
			}
			catch (Exception ex) 
			{
			  System.Console.WriteLine("ArchiveReader: Failed to extract the file {0}", strExtractPathName);
			  System.Console.WriteLine("ArchiveReader: Exception: {0}", ex.ToString());
			  System.Windows.Forms.MessageBox.Show(
				ex.Message, "Could not extract file",
				System.Windows.Forms.MessageBoxButtons.OK,
				System.Windows.Forms.MessageBoxIcon.Error);
			}
			finally 
			{
        if (theEntry != null) 
          m_zipStream.CloseEntry();

        // Add blank line for format purposes
        System.Console.WriteLine();
        System.Console.WriteLine("ArchiveReader: Processing of the file {0} complete.", m_strPathToZip);
      }
      return nResult;
		}

    /// <summary>
    /// Determines whether a path resolves to a location inside the given folder
    /// </summary>
    /// <param name="strBasePath">The folder (empty means the current directory)</param>
    /// <param name="strPath">The path to test</param>
    /// <returns>True if strPath lies inside strBasePath</returns>
    private static bool IsInsideFolder(string strBasePath, string strPath)
    {
      // Both paths go through GetFullPath so ".." segments are resolved before comparing.
      string strBase = Path.GetFullPath(String.IsNullOrEmpty(strBasePath) ? "." : strBasePath);
      // The trailing separator stops a sibling like "C:\base2" from matching the base "C:\base".
      if (!strBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
        strBase += Path.DirectorySeparatorChar;
      string strFull = Path.GetFullPath(strPath);
      return strFull.StartsWith(strBase, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Extracts all filenames from the archive and returns the list of files
    /// </summary>
    /// <param name="listOfFilenames">List of filenames in the archive</param>
    /// <returns>0 if the operation succeeded</returns>
    public int GetFileList(out System.Collections.Generic.List<string> listOfFilenames)
    {
      int nResult = m_cnExtractFileNotFound;
      string strExtractPathName = m_strPathToZip; // Init out of scope var for exception handler
      ZipEntry theEntry = null;
      listOfFilenames = new System.Collections.Generic.List<string>();
      try
      {
        // Force open of archive
        if(m_zipStream != null)
        {
          m_zipStream.Close();
          m_zipFileStream = System.IO.File.OpenRead(m_strPathToZip);
        }
        m_zipStream = new ZipInputStream(m_zipFileStream);

        // Loop through all the files in the zip file 
        while ((theEntry = m_zipStream.GetNextEntry()) != null) 
        {
          // Directory entries are listed too; only entries with an empty name are left out.
          if(theEntry.Name != String.Empty) {
            listOfFilenames.Add(theEntry.Name);
          }
        }
        nResult = m_cnExtractSuccess;
      }
      catch (Exception ex) 
      {
        System.Console.WriteLine("ArchiveReader: Failed to extract the file {0}", strExtractPathName);
        System.Console.WriteLine("ArchiveReader: Exception: {0}", ex.ToString());
        System.Windows.Forms.MessageBox.Show(
          ex.Message, "Could not extract file",
          System.Windows.Forms.MessageBoxButtons.OK,
          System.Windows.Forms.MessageBoxIcon.Error);
      }
      finally 
      {
        if (theEntry != null) 
          m_zipStream.CloseEntry();

        // Add blank line for format purposes
        System.Console.WriteLine();
        System.Console.WriteLine("ArchiveReader: Processing of the file {0} complete.", m_strPathToZip);
      }
      return nResult;
    }
  }
}
