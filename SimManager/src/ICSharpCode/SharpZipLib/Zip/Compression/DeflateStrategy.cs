namespace ICSharpCode.SharpZipLib.Zip.Compression
{
    /// <summary>
    /// Strategy settings for the deflate compressor.
    /// </summary>
    public enum DeflateStrategy
    {
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2,
    }
}
