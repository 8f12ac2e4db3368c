namespace ICSharpCode.SharpZipLib.Src.Core
{
    /// <summary>
    /// A scanner: Scan runs it and raises Match for each instance found.
    /// </summary>
    public interface IScanner
    {
        void Scan();

        event MatchHandler Match;
    }

    public delegate void MatchHandler(IScanner scanner, object instance);
}
