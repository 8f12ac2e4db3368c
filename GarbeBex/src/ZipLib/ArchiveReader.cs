/*
 * Reads a zip archive opened by path. It can copy one named entry to a file or a MemoryStream,
 * extract every entry under a base folder, or list the entry names. Open must be called first, and
 * each operation builds a new ZipInputStream, reopening the file when a previous stream exists so
 * the scan starts again at the first entry. Entries that carry an ArchiveExtra block get their
 * saved times and attributes reapplied after being written. The extract and list methods log
 * failures and show them in a message box instead of throwing.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

using ICSharpCode.SharpZipLib.Zip;

namespace ZipLib
{
	public class ArchiveReader
	{
		/// <summary>
		/// These are the result codes shared by the Extract overloads and GetFileList, and most
		/// failures other than an existing target are reported as m_cnExtractFileNotFound.
		/// </summary>
		public const int m_cnExtractSuccess = 0;
		public const int m_cnExtractFileExists = 1;
		public const int m_cnExtractFileNotFound = 2;

		private FileStream m_zipFileStream;
		private ZipInputStream m_zipStream;

		private bool m_bOverwriteAll;
		public bool OverwriteAll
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

		public void Open(string strPathToZip)
		{
			m_strPathToZip = strPathToZip;
			// Only the file is opened here, because the ZipInputStream is created by each Extract
			// or GetFileList call.
			m_zipFileStream = File.OpenRead( m_strPathToZip );
		}

		/// <summary>
		/// Closes the zip stream before the file stream and nulls both, so a repeated Close does
		/// nothing.
		/// </summary>
		public void Close()
		{
			try
			{
				if( null != m_zipStream )
				{
					m_zipStream.Close();
					m_zipStream = null;
				}

				if( null != m_zipFileStream )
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

		public int Extract(string strZipFileName, string strExtractPathName)
		{
			return Extract(strZipFileName, strExtractPathName, true);
		}

		public int Extract( string strZipFileName, string strExtractPathName, bool bShowMissingError )
		{
			// The result stays at not-found unless a matching entry with a file name is written.
			int nRetVal = m_cnExtractFileNotFound;
			ZipEntry entry = null;

			try
			{
				if( null != m_zipStream )
				{
					// Close the stream and start at the beginning of the file again
					// if we already had opened it once for the extraction
					m_zipStream.Close();
					// The previous ZipInputStream has already read past earlier entries, so the
					// file is reopened and a fresh stream starts from the first entry.
					m_zipFileStream = File.OpenRead( m_strPathToZip );        
				}

				m_zipStream = new ZipInputStream( m_zipFileStream );

				// The existence check runs before the archive is searched, so with OverwriteAll
				// false an existing target returns m_cnExtractFileExists even when the entry is
				// absent.
				if( !OverwriteAll && File.Exists(strExtractPathName) )
				{
					// We aren't overwriting and the file exists
					return m_cnExtractFileExists;
				}

				while( null != (entry = m_zipStream.GetNextEntry()) )
				{
					// Names are compared exactly, case included, against the entry name as stored
					// in the archive.
					bool bIsAMatch = (entry.Name == strZipFileName);
					if( bIsAMatch )
					{
						String strDirName = Path.GetDirectoryName(strExtractPathName);
						String strFileName = Path.GetFileName(strExtractPathName);
						// A target path ending in a separator has no file name, so nothing is
						// written and the result stays not-found.
						if( String.Empty != strFileName )
						{
							Directory.CreateDirectory(strDirName);

							using( FileStream streamWriter = File.Create(strExtractPathName) )
							{
								long lBufferSize = 4096;
								// The buffer is at most 4096 bytes, smaller for small entries; for
								// a size of 0 it would be empty and Read would return 0. A streamed
								// entry's size is unknown (-1) until it is read, so it gets 4096.
								long lLocalBufferSize = (entry.Size < 0) ? lBufferSize : Math.Min(lBufferSize, entry.Size);
								int nSizeSoFar = 0;
								int nSize = 0;

								byte[] localBuffer = new byte[lLocalBufferSize];
								while( (nSize = m_zipStream.Read(localBuffer, 0, localBuffer.Length)) > 0 )
								{
									streamWriter.Write(localBuffer, 0, nSize);
									nSizeSoFar += nSize;
								}
								streamWriter.Flush();
								streamWriter.Close();
							}

							if( (null != entry.ExtraData) && (entry.ExtraData.Length > 0) )
							{
								// The file has extra data so get the file attributes
								ArchiveExtra archiveExtra = new ArchiveExtra();
								// Times and attributes are applied only after the file has been
								// written and closed, so the write itself does not change the
								// restored last write time.
								if( archiveExtra.ExtractFromBlock(entry.ExtraData) )
								{
									// Set them
									archiveExtra.SetFileData(strExtractPathName);
								}
							}
							nRetVal = m_cnExtractSuccess;
						}
					}

					// entry is cleared before CloseEntry so that the finally block closes an entry
					// again only when an exception left one open.
					entry = null;
					m_zipStream.CloseEntry();
					if( bIsAMatch )
					{
						// Only the first entry with the matching name is used, and later entries
						// are not read.
						break;
					}
				}

				if( nRetVal == m_cnExtractFileNotFound )
				{
					// Check to see if we should display an error
					if( bShowMissingError )
					{
						// This throw is caught below, so the caller still gets
						// m_cnExtractFileNotFound, after a console log and a message box.
						throw(new ApplicationException(strZipFileName + " not found in archive"));
					}
				}
			}
			catch( Exception e )
			{
				Console.WriteLine("ArchiveReader: Failed to extract the file {0}", strZipFileName);
				Console.WriteLine("ArchiveReader: Exception: {0}", e.ToString());
				// Errors are not rethrown: they are logged, shown in a modal box, and the method
				// returns nRetVal as it stood.
				MessageBox.Show(e.Message, "Could not extract file", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
			finally
			{
				if( null != entry)
				{
					m_zipStream.CloseEntry();
				}
				Console.WriteLine();
				Console.WriteLine("ArchiveReader: Processing of the file {0} complete.", strZipFileName);
			}		

			return nRetVal;
		}

		/// <summary>
		/// Writes the matching entry's bytes into memStream at its current position. There is no
		/// overwrite check, and a missing entry always shows an error box.
		/// </summary>
		public int Extract( string strZipFileName, MemoryStream memStream )
		{
			int nRetVal = m_cnExtractFileNotFound;

			try
			{
				if( null != m_zipStream )
				{
					// Close the stream and start at the beginning of the file if
					// we already had opened it once for the extraction
					m_zipStream.Close();
					m_zipFileStream = File.OpenRead( m_strPathToZip );        
				}

				m_zipStream = new ZipInputStream( m_zipFileStream );

				ZipEntry entry = null;
				while( null != (entry = m_zipStream.GetNextEntry()) )
				{
					bool bIsAMatch = (entry.Name == strZipFileName);
					if( bIsAMatch )
					{
						long lBufferSize = 4096;
						long lLocalBufferSize = (entry.Size < 0) ? lBufferSize : Math.Min(lBufferSize, entry.Size);
						int nSizeSoFar = 0;
						int nSize = 0;

						byte[] localBuffer = new byte[lLocalBufferSize];
						while( (nSize = m_zipStream.Read(localBuffer, 0, localBuffer.Length)) > 0 )
						{
							memStream.Write(localBuffer, 0, nSize);
							nSizeSoFar += nSize;
						}

						nRetVal = m_cnExtractSuccess;
					}

					m_zipStream.CloseEntry();
					if( bIsAMatch )
					{
						break;
					}
				}

				if( nRetVal == m_cnExtractFileNotFound )
				{
					throw(new ApplicationException(strZipFileName + " not found in archive"));
				}
			}
			catch( Exception e )
			{
				Console.WriteLine("ArchiveReader: Failed to extract the file {0}", strZipFileName);
				Console.WriteLine("ArchiveReader: Exception: {0}", e.ToString());
				MessageBox.Show(e.Message, "Could not extract file", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
			finally
			{
				// Unlike the file overload, this closes the current entry whenever the stream
				// exists, even after the loop has ended.
				if( null != m_zipStream)
				{
					m_zipStream.CloseEntry();
				}
				Console.WriteLine();
				Console.WriteLine("ArchiveReader: Processing of the file {0} complete.", strZipFileName);
			}		

			return nRetVal;
		}

		/// <summary>
		/// Extracts every entry under strBasePath and keeps each entry's relative path. Existing
		/// files are skipped unless OverwriteAll is set, and the first exception stops the
		/// remaining entries.
		/// </summary>
		public int Extract( string strBasePath )
		{
			int nRetVal = m_cnExtractSuccess;
			string strExtractPathName = m_strPathToZip;
			ZipEntry entry = null;

			try
			{
				if( null != m_zipStream )
				{
					// Close the stream and start at the beginning of the file again if
					// we already had opened it once for the extraction
					m_zipStream.Close();
					m_zipFileStream = File.OpenRead( m_strPathToZip );        
				}

				m_zipStream = new ZipInputStream( m_zipFileStream );

				while( null != (entry = m_zipStream.GetNextEntry()) )
				{
					strExtractPathName = Path.Combine(strBasePath, entry.Name);
					// For a base of C:\out, an entry named ../x.txt resolves to C:\x.txt, which
					// lies outside the base and is skipped.
					if( !IsInsideFolder(strBasePath, strExtractPathName) )
					{
						// The entry would land outside the extraction folder
						Console.WriteLine("ArchiveReader: Skipping the entry {0}", entry.Name);
						continue;
					}

					if( !OverwriteAll && File.Exists(strExtractPathName) )
					{
						// We aren't overwriting and the file exists
						continue;
					}

					String strDirName = Path.GetDirectoryName(strExtractPathName);
					String strFileName = Path.GetFileName(strExtractPathName);
					// Directory entries end in a separator and have no file name, so no directory
					// or file is created for them here.
					if( String.Empty != strFileName )
					{
						Directory.CreateDirectory(strDirName);

						using( FileStream streamWriter = File.Create(strExtractPathName) )
						{
							long lBufferSize = 4096;
							long lLocalBufferSize = (entry.Size < 0) ? lBufferSize : Math.Min(lBufferSize, entry.Size);
							int nSizeSoFar = 0;
							int nSize = 0;

							byte[] localBuffer = new byte[lLocalBufferSize];
							while( (nSize = m_zipStream.Read(localBuffer, 0, localBuffer.Length)) > 0 )
							{
								streamWriter.Write(localBuffer, 0, nSize);
								nSizeSoFar += nSize;
							}

							streamWriter.Flush();
							streamWriter.Close();
						}

						if( (null != entry.ExtraData) && (entry.ExtraData.Length > 0) )
						{
							// The file has extra data so get the file attributes
							ArchiveExtra archiveExtra = new ArchiveExtra();
							if( archiveExtra.ExtractFromBlock(entry.ExtraData) )
							{
								// Set them
								archiveExtra.SetFileData(strExtractPathName);
							}
						}
					} // if valid filename
				} // while(Extracting)
			}
			catch( Exception e )
			{
				Console.WriteLine("ArchiveReader: Failed to extract the file {0}", strExtractPathName);
				Console.WriteLine("ArchiveReader: Exception: {0}", e.ToString());
				MessageBox.Show(e.Message, "Could not extract file", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				// This code is reused here to mean any failure, and entries extracted before the
				// error stay on disk.
				nRetVal = m_cnExtractFileNotFound;
			}
			finally
			{
				if( null != entry )
				{
					m_zipStream.CloseEntry();
				}
				Console.WriteLine();
				Console.WriteLine("ArchiveReader: Processing of the file {0} complete.", m_strPathToZip);
			}
			
			return nRetVal;
		}

		/// <summary>
		/// Returns true when strPath resolves inside strBasePath, and an empty base means the
		/// current directory. The added trailing separator stops C:\outer from matching a base of
		/// C:\out, and the comparison ignores case.
		/// </summary>
		internal static bool IsInsideFolder( string strBasePath, string strPath )
		{
			string strBase = Path.GetFullPath( String.IsNullOrEmpty(strBasePath) ? "." : strBasePath );
			if( !strBase.EndsWith(Path.DirectorySeparatorChar.ToString()) )
			{
				strBase += Path.DirectorySeparatorChar;
			}
			string strFull = Path.GetFullPath( strPath );
			return strFull.StartsWith( strBase, StringComparison.OrdinalIgnoreCase );
		}

		/// <summary>
		/// Fills the caller's list with every non-empty entry name in archive order. On failure the
		/// list keeps the names gathered so far and the result is m_cnExtractFileNotFound.
		/// </summary>
		public int GetFileList( ArrayList listOfFilenames )
		{
			int nRetVal = m_cnExtractSuccess;
			string strExtractPathName = m_strPathToZip;
			ZipEntry entry = null;

			try
			{
				listOfFilenames.Clear();

				if( null != m_zipStream )
				{
					// Close the stream and start at the beginning of the file again
					// if we already had opened it once for the extraction
					m_zipStream.Close();
					m_zipFileStream = File.OpenRead( m_strPathToZip );        
				}

				// List all the files
				m_zipStream = new ZipInputStream( m_zipFileStream );
				while( null != (entry = m_zipStream.GetNextEntry()) )
				{
					if( entry.Name != String.Empty )
					{
						listOfFilenames.Add( entry.Name );
					}
				}
			}
			catch( Exception e )
			{
				Console.WriteLine("ArchiveReader: Failed to extract the file {0}", strExtractPathName);
				Console.WriteLine("ArchiveReader: Exception: {0}", e.ToString());
				MessageBox.Show(e.Message, "Could not extract file", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				nRetVal = m_cnExtractFileNotFound;
			}
			finally
			{
				if( null != entry )
				{
					m_zipStream.CloseEntry();
				}
				Console.WriteLine();
				Console.WriteLine("ArchiveReader: Processing of the file {0} complete.", m_strPathToZip);
			}
			
			return nRetVal;
		}
	}
}
