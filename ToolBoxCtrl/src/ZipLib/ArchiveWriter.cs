using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace ZipLib
{
	/// <summary>
	/// This class wraps the functionality of the ZipArhive into a simple object
	/// to zip a given file.
	/// </summary>
	public class ArchiveWriter
	{
    // Range of compression values
    public const int clMinCompression = 0;
    /// <summary>
    /// Levels are clamped to 0..9 in both Open overloads rather than rejected.
    /// </summary>
    public const int clMaxCompression = 9;
    public const int clNoCompression  = 0;

    // The zip archive that is being written
    private FileStream m_zipFileStream = null;
    private ZipOutputStream m_zipStream = null;

    private ICSharpCode.SharpZipLib.Checksums.Crc32 m_CRC = new ICSharpCode.SharpZipLib.Checksums.Crc32();

    /// <summary>
    /// Default constructor
    /// </summary>
    public ArchiveWriter()
    {}

    /// <summary>
    /// The finalizer does not touch the streams, which may already be finalized; callers must
    /// call Close so the central directory gets written.
    /// </summary>
    ~ArchiveWriter()
    {
    }

    /// <summary>
    /// Open the specified path to a zip archive file for writing
    /// </summary>
    /// <param name="strPathToZip">The path</param>
    /// <param name="nCompression">Level of compression (min 0, max 9). 0 == none</param>
    public void Open(string strPathToZip, int nCompression)
    {
      if(nCompression < ArchiveWriter.clMinCompression)  
        nCompression = ArchiveWriter.clMinCompression;

      if(nCompression > ArchiveWriter.clMaxCompression)  
        nCompression = ArchiveWriter.clMaxCompression;

      m_zipFileStream = System.IO.File.Create(strPathToZip);
      m_zipStream = new ZipOutputStream(m_zipFileStream);

      // Non-zero levels will be compressed, 0 level is same as just storing the data
      m_zipStream.SetLevel(nCompression);  
    }

    /// <summary>
    /// Open a memory stream for random access writing
    /// </summary>
    /// <param name="memStream">The stream to write the zip data into</param>
    /// <param name="nCompression">Level of compression (min 0, max 9). 0 == none</param>
    public void Open(System.IO.MemoryStream memStream, int nCompression)
    {
      if(nCompression < ArchiveWriter.clMinCompression)  
        nCompression = ArchiveWriter.clMinCompression;

      if(nCompression > ArchiveWriter.clMaxCompression)  
        nCompression = ArchiveWriter.clMaxCompression;

      // No file stream is kept here, so Close closes the caller's MemoryStream through the zip
      // stream.
      m_zipStream = new ZipOutputStream(memStream);
      m_zipStream.SetLevel(nCompression);  
    }

    /// <summary>
    /// Finish the zip file.  This should also be called by the destructor
    /// so that the zip archive gets correctly flushed and closed
    /// </summary>
    public void Close()
    {
      try
      {
        try
        {
          if(m_zipStream != null)
          {
		    // Finish writes the central directory; without it the archive cannot be read.
		    m_zipStream.Finish();
		    m_zipStream.Close();
		    m_zipStream = null;
		  }
        }
        finally
        {
          if(m_zipFileStream != null)
          {
            m_zipFileStream.Close();
            m_zipFileStream = null;
          }
        }
      }
      catch(Exception ex)
      {
		System.Windows.Forms.MessageBox.Show(
		  ex.Message, System.Windows.Forms.Application.ProductName);
      }
    }

    /// <summary>
    /// Add the specified file with the given filename to the zip archive.
    /// </summary>
    /// <param name="strPathToFile">The path to the file to add</param>
    /// <param name="strName">The name to store with the file</param>
    public bool Add(string strPathToFile, string strName)
    {
      bool bSuccess = false;
      try
      {
        // Open the file and read it into the buffer
        System.IO.FileStream fs = System.IO.File.Open(strPathToFile,
          System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
        long lSize;
        byte[] abBuff;
        try
        {
          lSize = fs.Length;
          // The whole file is loaded into memory, so file size is bounded by what one byte array can
          // hold.
          abBuff = new byte[lSize];
          fs.Read(abBuff, 0, abBuff.Length);
        }
        finally
        {
          fs.Close();
        }

        // Add the file to the zip archive
		ZipEntry ze = new ZipEntry(strName);
	    // Use the file's modify date
		ze.DateTime = System.IO.File.GetLastWriteTime(strPathToFile);

        // Archive the file's extra attributes, if they're accessible
        ArchiveExtra ae = new ArchiveExtra();
        // If times or attributes cannot be read, the entry is still added without an extra block.
        if( ae.GetFileData(strPathToFile) )
        {
          // Throw the attributes into the zip file
          if( ae.CreateBlock() )
		    ze.ExtraData = ae.Data;
        }

        // Filesize information is stored in the header
		ze.Size = lSize;

        // Computing the CRC must come before << PutNextEntry() >>
        m_CRC.Reset();
        // The CRC object is shared by all Add calls, so it is reset before each entry.
        m_CRC.Update(abBuff);
		ze.Crc = m_CRC.Value;

        // This is where the file is actually saved in the zip file
	    m_zipStream.PutNextEntry(ze);
	    m_zipStream.Write(abBuff, 0, abBuff.Length);
		bSuccess = true;
      }
      catch(Exception)
      {
        throw;
      }

      return bSuccess;
    }

    /// <summary>
    /// Overloaded method.  Same as Add(string,string) with the same name used for both params
    /// </summary>
    /// <param name="strPathToFile">The path and file to add to the archive</param>
    /// <returns>True if the file was successfully added</returns>
    public bool Add(string strPathToFile)
    {
      // The full path, drive and folders included, becomes the entry name.
      return this.Add(strPathToFile, strPathToFile);
    }

    /// <summary>
    /// Uses the memory stream as the content of the file to store in the zip archive
    /// </summary>
    /// <param name="memStream">The stream containg the contents of the file</param>
    /// <param name="strName">The file name to use in the archive</param>
    /// <returns>True if successful</returns>
    public bool Add(System.IO.MemoryStream memStream, string strName)
    {
      bool bSuccess = false;
      try
      {
        if(memStream == null)
          throw(new ArgumentNullException());
        // ToArray copies the whole stream regardless of its current position.
        byte [] buff = memStream.ToArray();
        long lSize = buff.Length;
        
        // Add the file to the zip archive
		ZipEntry ze = new ZipEntry(strName);
        // Use the current system date/time as the file stamp
		ze.DateTime = System.DateTime.Now;

        // Filesize information is stored in the header
        ze.Size = lSize;

        // Computing the CRC must come before << PutNextEntry() >>
        m_CRC.Reset();
        m_CRC.Update(buff);
		ze.Crc = m_CRC.Value;
        
        // This is where the file is actually saved in the zip file
        m_zipStream.PutNextEntry(ze);
	    m_zipStream.Write(buff, 0, buff.Length);
		bSuccess = true;
      }
      catch(Exception ex)
      {
		System.Windows.Forms.MessageBox.Show(
		  ex.Message, System.Windows.Forms.Application.ProductName);
      }
      return bSuccess;
    }

    /// <summary>
    /// Overload to handle byte [] instead of memory stream
    /// </summary>
    /// <param name="buffer">The bytes to write</param>
    /// <param name="strName">The file name to store the data as</param>
    /// <returns>True if successful</returns>
    public bool Add(byte [] buffer, string strName)
    {
      bool bSuccess = false;
      try
      {
        if(buffer == null)
          throw(new ArgumentNullException());
        long lSize = buffer.Length;
        
        // Add the file to the zip archive
		ZipEntry ze = new ZipEntry(strName);
        // Use the current system date/time as the file stamp
		ze.DateTime = System.DateTime.Now;

        // Filesize information is stored in the header
        ze.Size = lSize;

        // Computing the CRC must come before << PutNextEntry() >>
        m_CRC.Reset();
        m_CRC.Update(buffer);
		ze.Crc = m_CRC.Value;
        
        // This is where the file is actually saved in the zip file
        m_zipStream.PutNextEntry(ze);
	    m_zipStream.Write(buffer, 0, buffer.Length);
		bSuccess = true;
      }
      catch(Exception ex)
      {
		System.Windows.Forms.MessageBox.Show(
		  ex.Message, System.Windows.Forms.Application.ProductName);
      }
      return bSuccess;
    }
  }
}
