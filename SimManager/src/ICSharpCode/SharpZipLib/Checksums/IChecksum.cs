/*
 * Running checksum: feed data through Update, read Value, and call Reset to start over.
 */
namespace ICSharpCode.SharpZipLib.Checksums
{
    public interface IChecksum
    {
        long Value { get; }

        void Reset();

        void Update(int value);

        void Update(byte[] buffer);

        void Update(byte[] buffer, int offset, int count);
    }
}
