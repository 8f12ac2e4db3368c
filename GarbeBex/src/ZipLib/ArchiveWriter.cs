/*
 * Builds a zip archive from files or memory streams. Open creates the file and sets the level,
 * each Add stores one entry with its size and CRC computed up front, and Close finishes the
 * archive. File entries also carry an ArchiveExtra block with the source file's times and
 * attributes when those can be read.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksums;

namespace ZipLib
{
	public class ArchiveWriter
	{
		public const int clMinCompression = 0;
		public const int clMaxCompression = 9;
		public const int clNoCompression = 0;

		private FileStream m_zipFileStream;
		private ZipOutputStream m_zipStream;
		/// <summary>
		/// One CRC object is shared by all Add calls and is reset before each entry.
		/// </summary>
		private Crc32 m_CRC = new Crc32();
		
		public ArchiveWriter()
		{
		}
		/// <summary>
		/// The finalizer does not touch the streams, which may already be finalized; callers must
		/// call Close so the central directory gets written.
		/// </summary>
		~ArchiveWriter()
		{
		}
		
		public void Open( string strPathToZip, int nCompression )
		{
			// Levels are clamped to 0..9, so 12 becomes 9 and -1 becomes 0.
			if( nCompression < clMinCompression )
			{
				nCompression = clMinCompression;
			}

			if( nCompression > clMaxCompression )
			{
				nCompression = clMaxCompression;
			}

			m_zipFileStream = File.Create( strPathToZip );
			m_zipStream = new ZipOutputStream( m_zipFileStream );
			m_zipStream.SetLevel( nCompression ); 
		}

		public void Close()
		{
			try
			{
				try
				{
					if( null != m_zipStream )
					{
						// Finish writes the archive's central directory, and the finally below
						// still closes the file stream if it throws.
						m_zipStream.Finish();
						m_zipStream.Close();
						m_zipStream = null;
					}
				}
				finally
				{
					if( null != m_zipFileStream )
					{
						m_zipFileStream.Close();
						m_zipFileStream = null;
					}
				}
			}
			catch( Exception e )
			{
				MessageBox.Show( e.Message, Application.ProductName );
			}
		}


		public bool Add( string strPathToFile, string strName )
		{
			bool bResult = false;

			try
			{
				FileStream fsIn = File.Open( strPathToFile, 
											 FileMode.Open, 
											 FileAccess.Read, 
											 FileShare.Read );

				long lSize;
				byte[] pData;
				try
				{
					lSize = fsIn.Length;

					// The whole file is read into memory, so its size and CRC are known before
					// PutNextEntry writes the entry header.
					pData = new byte[lSize];
					fsIn.Read( pData, 0, pData.Length );
				}
				finally
				{
					fsIn.Close();
				}

				ZipEntry entry = new ZipEntry( strName );
				entry.DateTime = File.GetLastWriteTime( strPathToFile );

				// Include any extra file attributes that we might have
				ArchiveExtra archiveExtra = new ArchiveExtra();
				if( archiveExtra.GetFileData(strPathToFile) )
				{
					if( archiveExtra.CreateBlock() )
					{
						entry.ExtraData = archiveExtra.Data;
					}
				}

				entry.Size = lSize;
				
				m_CRC.Reset();
				m_CRC.Update( pData );
				entry.Crc = m_CRC.Value;
				
				m_zipStream.PutNextEntry( entry );
				m_zipStream.Write( pData, 0, pData.Length );

				bResult = true;
			}
			catch( Exception )
			{
				// Unlike the MemoryStream overload, this one passes errors to the caller rather
				// than showing a message box.
				throw;
			}

			return bResult;
		}

		public bool Add( string strPathToFile )
		{
			// The path is also used as the entry name.
			return Add( strPathToFile, strPathToFile );
		}

		public bool Add( MemoryStream memStream, string strName )
		{
			bool bResult = false;

			try
			{
				if( null == memStream )
				{
					throw( new ArgumentNullException() );
				}

				byte[] pData = memStream.ToArray();
				long lSize = pData.Length;

				ZipEntry entry = new ZipEntry( strName );
				// Memory entries get the current time and no ArchiveExtra block.
				entry.DateTime = System.DateTime.Now;

				entry.Size = lSize;
				
				m_CRC.Reset();
				m_CRC.Update( pData );
				entry.Crc = m_CRC.Value;
				
				m_zipStream.PutNextEntry( entry );
				m_zipStream.Write( pData, 0, pData.Length );

				bResult = true;
			}
			catch( Exception e )
			{
				MessageBox.Show( e.Message, Application.ProductName );
			}

			return bResult;
		}
	}
}
