/*
 * Callback signatures for scanning directories and files, with hooks that rename entries and
 * filter names.
 */
namespace ICSharpCode.SharpZipLib.Core
{
    public delegate void DirectoryFailureDelegate(object sender, ScanFailureEventArgs e);

    public delegate void FileFailureDelegate(object sender, ScanFailureEventArgs e);

    public delegate void ProcessDirectoryDelegate(object sender, DirectoryEventArgs e);

    public delegate void ProcessFileDelegate(object sender, ScanEventArgs e);

    public interface INameTransform
    {
        string TransformFile(string name);

        string TransformDirectory(string name);
    }

    public interface IScanFilter
    {
        bool IsMatch(string name);
    }
}
