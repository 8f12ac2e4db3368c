using System;
using System.IO;
using System.Text.RegularExpressions;

namespace SimResultsMerge
{
    /// <summary>
    /// One file of a wildcard merge. A name such as 'Run [11-20].jrf' carries the simulation
    /// numbers it holds; 'Run.jrf' carries none. Entries sort with the unnumbered file first, then
    /// by their lowest simulation number.
    /// </summary>
    public class FileEntry : IComparable<FileEntry>
    {
        protected string m_strFileName = "";
        protected bool m_bSimNumsDefined = false;
        protected int m_nLowSimNum = 0;

        public string FileName { get { return m_strFileName; } set { m_strFileName = value; } }
        public bool SimNumsDefined { get { return m_bSimNumsDefined; } set { m_bSimNumsDefined = value; } }
        public int LowSimNum { get { return m_nLowSimNum; } set { m_nLowSimNum = value; } }

        public FileEntry(string strFileName)
        {
            m_strFileName = strFileName;
            Match match = Regex.Match(Path.GetFileNameWithoutExtension(strFileName), @" \[(\d+)");
            if (match.Success)
            {
                m_bSimNumsDefined = true;
                m_nLowSimNum = int.Parse(match.Groups[1].Value);
            }
        }

        public int CompareTo(FileEntry other)
        {
            if (m_bSimNumsDefined != other.m_bSimNumsDefined)
            {
                return m_bSimNumsDefined ? 1 : -1;
            }
            return m_nLowSimNum.CompareTo(other.m_nLowSimNum);
        }
    }
}
