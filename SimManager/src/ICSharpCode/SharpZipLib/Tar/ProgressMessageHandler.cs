namespace ICSharpCode.SharpZipLib.Tar
{
    /// <summary>
    /// Callback that reports a progress message for one entry of a tar archive.
    /// </summary>
    public delegate void ProgressMessageHandler(TarArchive archive, TarEntry entry, string message);
}
