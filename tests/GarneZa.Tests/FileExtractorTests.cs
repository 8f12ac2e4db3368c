/*
 * Tests the extractor by running a fresh copy of its own assembly as a separate process against
 * zip packages built in a per-test temp folder. MakePackage writes name/text pairs as zip entries.
 * RunExtractor copies the exe under a random name into ext and starts it with the work folder as
 * current directory, so relative package, app and updater paths resolve there. The tests then
 * inspect the app folder, the package, and a file that a recorder script writes when the extractor
 * restarts it. Dispose deletes the work folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

namespace GarneZa.Tests
{
    /// <summary>
    /// Runs FileExtractor.exe as the updater (009) does: a copy of the exe alone in an empty folder,
    /// started with /p, /d, /u and /deletepackage. Paths are relative, since the program reads a value
    /// that starts with '/' as a flag.
    /// </summary>
    public class FileExtractorTests : IDisposable
    {
        private readonly string m_strWorkDir = Path.Combine(Path.GetTempPath(), "FileExtractorTests_" + Guid.NewGuid().ToString("N"));

        public FileExtractorTests()
        {
            Directory.CreateDirectory(Path.Combine(m_strWorkDir, "ext"));
            Directory.CreateDirectory(Path.Combine(m_strWorkDir, "app"));
        }

        public void Dispose()
        {
            Directory.Delete(m_strWorkDir, true);
        }

        /// <summary>
        /// Arguments come in pairs of entry name and entry text, so the count must be even.
        /// </summary>
        private void MakePackage(Stream stream, params string[] astrNamesAndTexts)
        {
            // Disposing the archive writes the central directory, so the package is complete only
            // when this using ends.
            using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                for (int i = 0; i < astrNamesAndTexts.Length; i += 2)
                {
                    using (StreamWriter writer = new StreamWriter(zip.CreateEntry(astrNamesAndTexts[i]).Open()))
                        writer.Write(astrNamesAndTexts[i + 1]);
                }
            }
        }

        private void RunExtractor(string strArguments)
        {
            // Eight hex characters of a new Guid give each run its own copy name in ext.
            string strCopy = Path.Combine(m_strWorkDir, "ext", "tmp" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".exe");
            // Copies the assembly that defines the extractor's MainForm, which is the program
            // under test.
            File.Copy(typeof(MainForm).Assembly.Location, strCopy);

            ProcessStartInfo info = new ProcessStartInfo(strCopy, strArguments);
            info.UseShellExecute = false;
            info.WorkingDirectory = m_strWorkDir;
            using (Process process = Process.Start(info))
            {
                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                    Assert.Fail("FileExtractor did not exit (a message box is open?)");
                }
            }
        }

        private string AppFile(string strName)
        {
            return Path.Combine(m_strWorkDir, "app", strName);
        }

        [Fact]
        public void Install_ExtractsPackageDeletesItAndRestartsUpdaterWithCount()
        {
            // Three entries; "../evil.txt" climbs out of app into the work folder.
            using (FileStream stream = File.Create(Path.Combine(m_strWorkDir, "pkg.zip")))
                MakePackage(stream, "a.txt", "new a", "sub/b.txt", "new b", "../evil.txt", "outside");
            // An existing file, so the test also checks that extraction overwrites.
            File.WriteAllText(AppFile("a.txt"), "old a");
            string strRecorder = Path.Combine(m_strWorkDir, "updater.sh");
            // The recorder writes its arguments to received.txt in the working directory it is
            // started in.
            File.WriteAllText(strRecorder, "#!/bin/sh\necho \"$@\" > received.txt\n");
            Process.Start("chmod", "+x \"" + strRecorder + "\"").WaitForExit();

            RunExtractor("/p \"pkg.zip\" /d \"app\" /u \"updater.sh\" /deletepackage");

            Assert.Equal("new a", File.ReadAllText(AppFile("a.txt")));
            Assert.Equal("new b", File.ReadAllText(AppFile(Path.Combine("sub", "b.txt"))));
            // The climbing entry must not be written beside app.
            Assert.False(File.Exists(Path.Combine(m_strWorkDir, "evil.txt")));
            // /deletepackage removes the package after extraction.
            Assert.False(File.Exists(Path.Combine(m_strWorkDir, "pkg.zip")));
            string strReceived = Path.Combine(m_strWorkDir, "received.txt");
            // The restart may happen after the extractor exits, so poll up to 50 × 100 ms.
            for (int i = 0; i < 50 && !File.Exists(strReceived); i++)
                System.Threading.Thread.Sleep(100);
            // Only the two entries written inside app are counted.
            Assert.Equal("/numfilesupdated 2", File.ReadAllText(strReceived).Trim());
        }

        /// <summary>
        /// A package written to a stream that cannot seek stores each entry's size after its data, so
        /// the reader meets the entry with an unknown size.
        /// </summary>
        [Fact]
        public void Install_StreamedPackage_ExtractsEntriesOfUnknownSize()
        {
            // Wrapping the file makes ZipArchive see a stream that cannot seek.
            using (FileStream file = File.Create(Path.Combine(m_strWorkDir, "pkg.zip")))
                MakePackage(new ForwardOnlyStream(file), "a.txt", new string('a', 5000), "sub/b.txt", "b");

            // No /u or /deletepackage: only extraction is checked here.
            RunExtractor("/p pkg.zip /d app");

            Assert.Equal(5000, File.ReadAllText(AppFile("a.txt")).Length);
            Assert.Equal("b", File.ReadAllText(AppFile(Path.Combine("sub", "b.txt"))));
        }

        /// <summary>
        /// Write-only, non-seekable wrapper; Position reports the bytes written so far, and every
        /// other member except Write and Flush throws.
        /// </summary>
        private class ForwardOnlyStream : Stream
        {
            private readonly Stream m_inner;
            private long m_lPosition;
            public ForwardOnlyStream(Stream inner) { m_inner = inner; }
            public override bool CanRead { get { return false; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return true; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { return m_lPosition; } set { throw new NotSupportedException(); } }
            public override void Flush() { m_inner.Flush(); }
            public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
            public override void Write(byte[] buffer, int offset, int count) { m_inner.Write(buffer, offset, count); m_lPosition += count; }
        }
    }
}
