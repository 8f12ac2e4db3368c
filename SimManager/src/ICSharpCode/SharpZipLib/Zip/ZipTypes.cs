/*
 * Shared enumerations, contracts and a callback used by the zip code: compression and encryption
 * identifiers, general-purpose flag bits, host systems, how an archive is stored while it is
 * updated, where entry data comes from, and settings for archive tests and Zip64. Every enum
 * member is given an explicit number, so code that stores or compares these values as raw numbers
 * relies on them staying as declared.
 */
using System;
using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
    public enum CompressionMethod
    {
        Stored = 0,
        Deflated = 8,
        Deflate64 = 9,
        BZip2 = 12,
        WinZipAES = 99,
    }

    public enum EncryptionAlgorithm
    {
        None = 0,
        PkzipClassic = 1,
        Des = 26113,
        RC2 = 26114,
        TripleDes168 = 26115,
        TripleDes112 = 26121,
        Aes128 = 26126,
        Aes192 = 26127,
        Aes256 = 26128,
        RC2Corrected = 26370,
        Blowfish = 26400,
        Twofish = 26401,
        RC4 = 26625,
        Unknown = 65535,
    }

    public enum FileUpdateMode
    {
        Safe = 0,
        Direct = 1,
    }

    /// <summary>
    /// [Flags] lets these values combine with bitwise OR, so one value can hold several flags.
    /// </summary>
    [Flags]
    public enum GeneralBitFlags
    {
        Encrypted = 1,
        /// <summary>
        /// Unlike the single-bit members, 6 is a two-bit mask (2 | 4) covering bits 1 and 2.
        /// </summary>
        Method = 6,
        Descriptor = 8,
        ReservedPKware4 = 16,
        Patched = 32,
        StrongEncryption = 64,
        /// <summary>
        /// The Unused and Reserved members are named after the bit they occupy: 128 is bit 7 and
        /// 32768 is bit 15.
        /// </summary>
        Unused7 = 128,
        Unused8 = 256,
        Unused9 = 512,
        Unused10 = 1024,
        UnicodeText = 2048,
        EnhancedCompress = 4096,
        HeaderMasked = 8192,
        ReservedPkware14 = 16384,
        ReservedPkware15 = 32768,
    }

    public enum HostSystemID
    {
        Msdos = 0,
        Amiga = 1,
        OpenVms = 2,
        Unix = 3,
        VMCms = 4,
        AtariST = 5,
        OS2 = 6,
        Macintosh = 7,
        ZSystem = 8,
        Cpm = 9,
        WindowsNT = 10,
        MVS = 11,
        Vse = 12,
        AcornRisc = 13,
        Vfat = 14,
        AlternateMvs = 15,
        BeOS = 16,
        Tandem = 17,
        OS400 = 18,
        OSX = 19,
        WinZipAES = 99,
    }

    public interface IArchiveStorage
    {
        FileUpdateMode UpdateMode { get; }

        Stream GetTemporaryOutput();

        Stream ConvertTemporaryToFinal();

        Stream MakeTemporaryCopy(Stream stream);

        Stream OpenForDirectUpdate(Stream stream);

        void Dispose();
    }

    public interface IDynamicDataSource
    {
        Stream GetSource(ZipEntry entry, string name);
    }

    public interface IEntryFactory
    {
        ZipEntry MakeFileEntry(string fileName);

        ZipEntry MakeDirectoryEntry(string directoryName);

        ICSharpCode.SharpZipLib.Core.INameTransform NameTransform { get; set; }
    }

    public interface IStaticDataSource
    {
        Stream GetSource();
    }

    public enum TestOperation
    {
        Initialising = 0,
        EntryHeader = 1,
        EntryData = 2,
        EntryComplete = 3,
        MiscellaneousTests = 4,
        Complete = 5,
    }

    public enum TestStrategy
    {
        FindFirstError = 0,
        FindAllErrors = 1,
    }

    public enum UseZip64
    {
        Off = 0,
        On = 1,
        Dynamic = 2,
    }

    /// <summary>
    /// Receives a TestStatus and a message during an archive test.
    /// </summary>
    public delegate void ZipTestResultHandler(TestStatus status, string message);
}
