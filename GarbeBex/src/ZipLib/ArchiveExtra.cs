///////////////////////////////////////////////////////////////////////////////
// Processes extra information for an archive entry. Currently it supports  //
// file dates and attributes but could be easily extended to support streams //
// and a secondary file name.                                                //
///////////////////////////////////////////////////////////////////////////////
using System;
using System.IO;

namespace ZipLib
{
	// Class to handle extra information in archive
	public class ArchiveExtra
	{
		/// <summary>
		/// Written as decimal text at the head of every block and checked on read, so a block from
		/// another source is rejected.
		/// </summary>
		private const long m_lMagic = 427115383L;
		/// <summary>
		/// Bumping this makes ExtractFromBlock reject blocks written with the old value.
		/// </summary>
		private const long m_lVersion = 0x1;
		/// <summary>
		/// "u" is the universal sortable pattern, for example 2010-03-05 14:30:00Z; it carries no
		/// fraction of a second, so times round-trip only to whole seconds.
		/// </summary>
		private const string m_strTimeFormat = "u";

		// Attributes
		private DateTime    m_dtCreationTime;
		private DateTime    m_dtLastAccessTime;
		private DateTime    m_dtLastWriteTime;
		private FileAttributes m_faAttributes;
		private bool        m_bValid = false;

		// The actual data
		byte[]              m_extraDataBytes;

		public ArchiveExtra()
		{
		}

		public bool IsValid
		{
			get
			{
				return m_bValid;
			}
		}

		public byte[] Data
		{
			get
			{
				return m_extraDataBytes;
			}
		}

		// Returns true if the data was successfully extracted.
		public bool GetFileData(string strPathToFile)
		{
			// Cleared first so a failed read leaves the object invalid rather than holding a
			// previous file's data.
			m_bValid = false;

			try
			{
				// Get the data
				m_dtCreationTime = File.GetCreationTime(strPathToFile);
				m_dtLastAccessTime = File.GetLastAccessTime(strPathToFile);
				m_dtLastWriteTime = File.GetLastWriteTime(strPathToFile);
				m_faAttributes = File.GetAttributes(strPathToFile);
				m_bValid = true;
			}
			catch( System.Exception e )
			{
				Console.WriteLine("ArchiveExtra: GetFileData({0}", strPathToFile);
				Console.WriteLine("Exception: {0}", e.ToString());
			}

			return m_bValid;
		}

		// Returns true if the data is valid and was successfuly set
		public bool SetFileData(string strPathToFile)
		{
			// Nothing is written unless GetFileData or ExtractFromBlock succeeded.
			if( IsValid )
			{
				try
				{
					// Set the updated attributes
					File.SetCreationTime(strPathToFile, m_dtCreationTime);
					File.SetLastAccessTime(strPathToFile, m_dtLastAccessTime);
					File.SetLastWriteTime(strPathToFile, m_dtLastWriteTime);
					File.SetAttributes(strPathToFile, m_faAttributes);
					return true;
				}
				catch( System.Exception e )
				{
					Console.WriteLine("ArchiveExtra: SetFileData({0})", strPathToFile);
					Console.WriteLine("Exception: {0}", e.ToString());
				}
			}

			return false;
		}

		// Return true if the data was successfully packaged
		public bool CreateBlock()
		{
			// Starts empty so a failure or invalid state returns false, and Data is never null
			// after this call.
			m_extraDataBytes = new byte[0]{};
			if( IsValid )
			{
				try
				{
					// First we need a memory stream to write onto
					MemoryStream memStream = new MemoryStream();

					// The memory stream needs to be wrapped in a binary writer so we can
					// easily write out binary And string data.
					BinaryWriter writer = new BinaryWriter(memStream);

					// Write header
					writer.Write(m_lMagic.ToString());
					writer.Write(m_lVersion.ToString());

					// Creation time
					string strTime = m_dtCreationTime.ToString( m_strTimeFormat );
					writer.Write(strTime);

					// Access time
					strTime = m_dtLastAccessTime.ToString( m_strTimeFormat );
					writer.Write(strTime);

					// Write time
					strTime = m_dtLastWriteTime.ToString( m_strTimeFormat );
					writer.Write(strTime);

					// attributes
					writer.Write(m_faAttributes.ToString());

					// write it out to the file
					writer.Flush();

					// Pull out the raw data from the stream.
					int nSize = (int) writer.BaseStream.Position;
					m_extraDataBytes = new byte[nSize];
					// Rewinds so the whole block can be read back into the array.
					writer.Seek(0, System.IO.SeekOrigin.Begin);
					writer.BaseStream.Read(m_extraDataBytes, 0, nSize);
				}
				catch( System.Exception e )
				{
					Console.WriteLine("ArchiveExtra: CreateBlock()");
					Console.WriteLine("Exception: {0}", e.ToString());
				}
			}

			return m_extraDataBytes.Length > 0;
		}

		public bool ExtractFromBlock(byte[] memBlock)
		{
			// Data keeps whatever was passed in, even when parsing fails.
			m_extraDataBytes = memBlock;
			m_bValid = false;

			if( (null==m_extraDataBytes) || (0==m_extraDataBytes.Length) )
			{
				return false;
			}
			
			try
			{
				// Create a stream to read from the data
				MemoryStream memStream = new MemoryStream( memBlock );
				BinaryReader reader = new BinaryReader(memStream);

				// Magic number

				long lMagicTest = Convert.ToInt64( reader.ReadString() );
				if( lMagicTest != m_lMagic )
				{
					throw( new ApplicationException("Magic Number Invalid") );
				}

				// Version number
				long lVersionTest = Convert.ToInt64( reader.ReadString() );
				if( lVersionTest != m_lVersion )
				{
					throw( new ApplicationException("Version Number Invalid") );
				}

				// Creation time
				String strCreationTime = reader.ReadString();
				m_dtCreationTime = DateTime.ParseExact(strCreationTime, m_strTimeFormat, null);

				// Last access time
				String strLastAccessTime = reader.ReadString();
				m_dtLastAccessTime = DateTime.ParseExact(strLastAccessTime, m_strTimeFormat, null);

				// Last Write time
				String strLastWriteTime = reader.ReadString();
				m_dtLastWriteTime = DateTime.ParseExact(strLastWriteTime, m_strTimeFormat, null);

				// Attributes
				string strAttributes = reader.ReadString();
				// m_faAttributes.GetType() is typeof(FileAttributes); an unknown name throws and
				// leaves the object invalid.
				m_faAttributes = (FileAttributes)Enum.Parse(m_faAttributes.GetType(), strAttributes);

				// We are done
				reader.Close();
				m_bValid = true;
			}
			catch( System.Exception e )
			{
				Console.WriteLine("ArchiveExtra: ExtractFromBlock()");
				Console.WriteLine("Exception: {0}", e.ToString());
			}

			return m_bValid;
		}
	}
}
