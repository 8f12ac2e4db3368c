/*
 * Copies data one byte at a time through the BZip2 stream classes, either decompressing or
 * compressing one stream into another.
 */
using System;
using System.IO;

namespace ICSharpCode.SharpZipLib.BZip2
{
	public sealed class BZip2
	{
		public static void Decompress(Stream inStream, Stream outStream)
		{
			if (inStream == null) {
				throw new ArgumentNullException("inStream");
			}
			
			if (outStream == null) {
				throw new ArgumentNullException("outStream");
			}
			
			int data;
			// outStream is disposed when the copy ends, so the caller cannot use it afterwards.
			using (outStream) {
				using (BZip2InputStream inputStream = new BZip2InputStream(inStream)) {
					data = inputStream.ReadByte();
					while (data != -1)
					{
						outStream.WriteByte((byte)data);
						data = inputStream.ReadByte();
					} 
				}
			}
		}
		
		public static void Compress(Stream inStream, Stream outStream, int blockSize)
		{
			if (inStream == null) {
				throw new ArgumentNullException("inStream");
			}
			
			if (outStream == null) {
				throw new ArgumentNullException("outStream");
			}
			
			// Here inStream is the one disposed, and outStream is handed to BZip2OutputStream,
			// which is disposed at the end of the inner block.
			using (inStream) {
				using (BZip2OutputStream outputStream = new BZip2OutputStream(outStream, blockSize)) {
					int data = inStream.ReadByte();
					while (data != -1) {
						outputStream.WriteByte((byte)data);
						data = inStream.ReadByte();
					}
				}
			}
		}

		/// <summary>
		/// A private constructor leaves only the static methods usable.
		/// </summary>
		private BZip2()
		{
		}
	}
}
