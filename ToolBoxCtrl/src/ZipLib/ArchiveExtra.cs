using System;
using System.IO;

namespace ZipLib
{
	/// <summary>
	/// File attribute informaton
	/// </summary>
	public class ArchiveExtra
	{
		/// <summary>
		/// Written as decimal text and compared on read; a block whose first string does not parse
		/// to this value is rejected.
		/// </summary>
		private const long m_lMagic = 0x196E0037;
    // Increment this version number if the attributes defined in this object change
    private const long m_lVersion = 0x00000001;
    // The time format string to use when storing and retrieving file times
    private const string m_strTimeFormat = "u";

    /// <summary>
    /// An instance starts invalid; GetFileData or ExtractFromBlock must succeed before SetFileData
    /// or CreateBlock do anything.
    /// </summary>
    public ArchiveExtra()
		{}

    #region Attribute Properties
    private DateTime m_dtCreationTime;
    private DateTime m_dtLastAccessTime;
    private DateTime m_dtLastWriteTime;
    private FileAttributes m_faAttributes;
    #endregion

    /// <summary>
    /// True if this object contains valid data
    /// </summary>
    public bool IsValid
    {
      get
      {
        return m_bValid;
      }
    }
    private bool m_bValid = false;

    public byte[] Data
    {
      get
      {
        return m_extraDataBytes;
      }
    }
    private byte[] m_extraDataBytes = null;

    /// <summary>
    /// Get the extended attributes for a file from the local machine
    /// </summary>
    /// <param name="strPathToFile">Full path and file name to query</param>
    /// <returns>True if the file was found</returns>
    public bool GetFileData(string strPathToFile)
    {
      // Cleared first so a failed query never leaves data from an earlier file marked valid.
      this.m_bValid = false;
      try
      {
        m_dtCreationTime = File.GetCreationTime(strPathToFile);
        m_dtLastAccessTime = File.GetLastAccessTime(strPathToFile);
        m_dtLastWriteTime = File.GetLastWriteTime(strPathToFile);
        // NOTE: File Attributes are a bitfield of attribute enumerations
        m_faAttributes = File.GetAttributes(strPathToFile);
        m_bValid = true;
      }
      catch(System.Exception ex)
      {
        System.Console.WriteLine("ArchiveExtra: GetFileData({0}", strPathToFile);
        System.Console.WriteLine("Exception: {0}", ex.ToString());
      }

      return m_bValid;
    }

    /// <summary>
    /// Save the extended file information on the local machine
    /// </summary>
    /// <param name="strPathToFile">The file to update</param>
    /// <returns>True if successful</returns>
    public bool SetFileData(string strPathToFile)
    {
      // Without valid data the file is left untouched and false is returned.
      if(this.IsValid)
      {
        try
        {
          // Times are set before attributes, so a ReadOnly attribute in the stored set cannot
          // block the time writes on this file.
          File.SetCreationTime(strPathToFile, m_dtCreationTime);
          File.SetLastAccessTime(strPathToFile, m_dtLastAccessTime);
          File.SetLastWriteTime(strPathToFile, m_dtLastWriteTime);
          File.SetAttributes(strPathToFile, m_faAttributes);

          return true;
        }
        catch(System.Exception ex)
        {
          System.Console.WriteLine("ArchiveExtra: SetFileData({0})", strPathToFile);
          System.Console.WriteLine("Exception: {0}", ex.ToString());
        }
      }      

      return false;
    }

    /// <summary>
    /// Create a memory block to be written into the zip file as an extra block
    /// at the end of the local header.
    /// </summary>
    /// <returns>True if the block was created</returns>
    public bool CreateBlock()
    {
      // Reset to empty so an invalid object or a failed write reports false through the length
      // check below.
      m_extraDataBytes = new byte[0];

      if(this.IsValid)
      {
        try
        {
          // Each BinaryWriter.Write(string) emits a length prefix then UTF-8 text, so
          // ExtractFromBlock must read the fields back with ReadString in this same order.
          System.IO.BinaryWriter bw = new BinaryWriter( new MemoryStream() );
          bw.Write( ArchiveExtra.m_lMagic.ToString() );
          bw.Write( ArchiveExtra.m_lVersion.ToString() );

          // The "u" format drops fractions of a second and DateTimeKind, so restored times match
          // only to the whole second.
          string strTime = m_dtCreationTime.ToString(m_strTimeFormat);
          bw.Write( strTime );
          strTime = m_dtLastAccessTime.ToString(m_strTimeFormat);
          bw.Write( strTime );
          strTime = m_dtLastWriteTime.ToString(m_strTimeFormat);
          bw.Write( strTime );

          // Write the attributes
          bw.Write( m_faAttributes.ToString() );

          // Dump the buffer into an array to insert into the zip file
          bw.Flush();
          // Position after the flush is the total byte count; for example six strings of 8, 1, 20,
          // 20, 20 and 7 chars with one-byte prefixes give 82 bytes.
          int pos = (int)bw.BaseStream.Position;
          m_extraDataBytes = new byte[pos];
          bw.Seek(0, System.IO.SeekOrigin.Begin);
          bw.BaseStream.Read(m_extraDataBytes, 0, pos);
        }
        catch(System.Exception ex)
        {
          System.Console.WriteLine("ArchiveExtra: CreateBlock()");
          System.Console.WriteLine("Exception: {0}", ex.ToString());
        }
      }

      return (m_extraDataBytes.Length > 0);
    }

    /// <summary>
    /// Extract the extra block of information stored in the zip file.
    /// </summary>
    /// <param name="memBlock">The block to extract the file information from</param>
    /// <returns>True if information was extracted successfully</returns>
    public bool ExtractFromBlock(byte [] memBlock)
    {
      // The block is kept even when parsing fails, so Data can still return a rejected block.
      m_extraDataBytes = memBlock;
      m_bValid = false;

      if(m_extraDataBytes == null || m_extraDataBytes.Length == 0)
      {
        return false;
      }
      
      try
      {
        System.IO.MemoryStream ms = new MemoryStream(memBlock);
        System.IO.BinaryReader br = new BinaryReader( ms );
        // Any block not written by CreateBlock will normally fail here or in Convert and leave the
        // object invalid.
        if(System.Convert.ToInt64( br.ReadString() ) != m_lMagic)
        {
          throw new System.ApplicationException("Magic Number Invalid");
        }
        if(System.Convert.ToInt64( br.ReadString() ) != m_lVersion)
        {
          throw new System.ApplicationException("Version Number Invalid");
        }

        // Read in the date fields
        string strTime = br.ReadString();
        // ParseExact with "u" requires exactly the text CreateBlock wrote; any other shape throws
        // and the catch leaves the object invalid.
        m_dtCreationTime = DateTime.ParseExact(strTime, m_strTimeFormat, null);
        strTime = br.ReadString();
        m_dtLastAccessTime = DateTime.ParseExact(strTime, m_strTimeFormat, null);
        strTime = br.ReadString();
        m_dtLastWriteTime = DateTime.ParseExact(strTime, m_strTimeFormat, null);

        // Read in the FileAttributes bitfield
        m_faAttributes = (FileAttributes)Enum.Parse(m_faAttributes.GetType(),
          br.ReadString());
        br.Close();

        // Ok, we've got good data
        m_bValid = true;
      }
      catch(System.Exception ex) 
      {
        System.Console.WriteLine("ArchiveExtra: ExtractFromBlock()");
        System.Console.WriteLine("Exception: {0}", ex.ToString());
      }

      return m_bValid;
    }
	}
}
