/*
 * Adapter for the served SharpZipLib 1.4.2: the ZipLib copies use the old
 * ICSharpCode.SharpZipLib.Checksums.Crc32, which the package now holds as
 * ICSharpCode.SharpZipLib.Checksum.Crc32 with a private Update(byte[], int, int).
 * This class forwards each member the ZipLib files call to the package's Crc32.
 */
using System;

namespace ICSharpCode.SharpZipLib.Checksums
{
	public class Crc32
	{
		private readonly ICSharpCode.SharpZipLib.Checksum.Crc32 m_crc = new ICSharpCode.SharpZipLib.Checksum.Crc32();

		public long Value
		{
			get
			{
				return m_crc.Value;
			}
		}

		public void Reset()
		{
			m_crc.Reset();
		}

		public void Update( int nValue )
		{
			m_crc.Update( nValue );
		}

		public void Update( byte[] buffer )
		{
			m_crc.Update( buffer );
		}

		public void Update( byte[] buffer, int nOffset, int nCount )
		{
			m_crc.Update( new ArraySegment<byte>( buffer, nOffset, nCount ) );
		}
	}
}
