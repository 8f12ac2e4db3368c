using System;
using System.IO;

namespace ZipLib
{
    /// <summary>
    /// A class to handle File Attribute Storage and transfer to and from ZIP archives
    /// </summary>
    public class ArchiveExtra
    {
        //magic number used to validate the extra data block passed
        private const long m_lMagic   = 0x19754377;

        //version of the header
        private const long m_lVersion = 1;

        //while writing to disk, use one format, if desired use DateTime.ToString()
        private const string m_strTimeFormat = "u";

        /// <summary>
        /// The three times are written and read as "u" strings, which hold whole seconds only, so
        /// sub-second parts of the file times do not survive a round trip.
        /// </summary>
        private DateTime m_dtCreationTime;
        private DateTime m_dtLastAccessTime;
        private DateTime m_dtLastWriteTime;
        /// <summary>
        /// Stored and restored as the enum's name list from ToString, so any combination of flags
        /// round-trips through Enum.Parse.
        /// </summary>
        private FileAttributes m_faAttributes;

        //flag to indicate a properly initialized instance
        private bool m_bValid = false;

        //the encoded data
        private byte[] m_extraDataBytes;

        /// <summary>
        /// A new instance is not valid; GetFileData or ExtractFromBlock must succeed before
        /// SetFileData or CreateBlock produce anything.
        /// </summary>
        public ArchiveExtra()
        {}

        /// <summary>
        /// Determine if this is a valid block
        /// initial value is false
        /// returns TRUE on successfull ExtractFromBlock call
        /// returns TRUE on successfull GetFileData call
        /// </summary>
        public bool IsValid
        {
            get
            {
                return m_bValid;
            }
        }

        /// <summary>
        /// Retrieve the Extra Data Block
        /// Encoded Attributes are written to this block over specified storage format
        /// </summary>
        public byte[] Data
        {
            get
            {
                return m_extraDataBytes;
            }
        }

        /// <summary>
        /// retrieve file information from disk using the passed path + file name where the file
        /// resides in the normal windows file system. This data is stored locally.
        /// returns FALSE on failure
        /// </summary>
        /// <param name="strPathToFile">Full path and name of the file</param>
        public bool GetFileData(string strPathToFile)
        {
            // Cleared first so that a failed read leaves the instance invalid instead of holding
            // times from an earlier file.
            m_bValid = false;

            try
            {
                m_dtCreationTime   = File.GetCreationTime(strPathToFile);
                m_dtLastAccessTime = File.GetLastAccessTime(strPathToFile);
                m_dtLastWriteTime  = File.GetLastWriteTime(strPathToFile);
                m_faAttributes     = File.GetAttributes(strPathToFile);
                // Set only after all four reads succeed, so a partial read never counts as valid.
                m_bValid = true;
            }
            catch (Exception excp)
            {
                Console.WriteLine("ArchiveExtra: GetFileData({0}", strPathToFile);
                Console.WriteLine("Exception: {0}", excp.ToString());
            }

            return m_bValid;
        }

        /// <summary>
        /// Write file data stored locally after successfull GetFileData() call(s) or Extract() call
        /// expressly NOTE: THIS API RESET the attributes of the passed file to REFLECT the changes that
        ///           may have occur ONLY in the local area.
        /// returns FALSE on failure
        /// </summary>
        /// <param name="strPathToFile">Full path and name of the file</param>
        public bool SetFileData(string strPathToFile)
        {
            // Without valid data nothing is written and false is returned, so the file keeps
            // whatever the system assigned.
            if (IsValid)
            {
                try
                {
                    // Attributes are set last; if ReadOnly is among them and were applied first,
                    // the time setters could fail on the now read-only file.
                    File.SetCreationTime(strPathToFile, m_dtCreationTime);
                    File.SetLastAccessTime(strPathToFile, m_dtLastAccessTime);
                    File.SetLastWriteTime(strPathToFile, m_dtLastWriteTime);
                    File.SetAttributes(strPathToFile, m_faAttributes);
                    return true;
                }
                catch (Exception excp)
                {
                    Console.WriteLine("ArchiveExtra: SetFileData({0})", strPathToFile);
                    Console.WriteLine("Exception: {0}", excp.ToString());
                }
            }

            return false;
        }

        /// <summary>
        /// Create the Extra Data Block
        /// returns TRUE on Success, for subsequent retrieval via the Data property
        /// returns FALSE on Failure
        /// </summary>
        public bool CreateBlock()
        {
            // Starts as an empty array, so Data is never null after this call and an empty block
            // means failure.
            m_extraDataBytes = new byte[0];

            if (IsValid)
            {
                try
                {
                    //now for the fun part.. We have information to encode, lets write it all to the block
                    //after which we append the hex code of the magic number to help in verifying the integrity
                    //of requests.
                    BinaryWriter writer = new BinaryWriter( new MemoryStream());

                    // Each value is written as a length-prefixed string, so the magic and version
                    // are text digits, not raw integers; ExtractFromBlock must read them in this
                    // exact order.
                    writer.Write(m_lMagic.ToString());
                    writer.Write(m_lVersion.ToString());

                    writer.Write(m_dtCreationTime.ToString(m_strTimeFormat));

                    writer.Write(m_dtLastAccessTime.ToString(m_strTimeFormat));

                    writer.Write(m_dtLastWriteTime.ToString(m_strTimeFormat));

                    writer.Write(m_faAttributes.ToString());
                    writer.Flush();

                    // Position after Flush is the total bytes written, which sizes the block
                    // exactly.
                    int nStreamLength = (int)writer.BaseStream.Position;
                    m_extraDataBytes = new byte[nStreamLength];
                    // Rewinding is needed because the read below starts from the stream's current
                    // position, which is at the end after writing.
                    writer.Seek(0, SeekOrigin.Begin);
                    writer.BaseStream.Read(m_extraDataBytes, 0, nStreamLength);
                }
                catch (Exception excp)
                {
                    Console.WriteLine("ArchiveExtra: CreateBlock()");
                    Console.WriteLine("Exception: {0}", excp.ToString());
                }
            } //end of IsValid block

            //return TRUE only if we successfully allocated a block
            return (m_extraDataBytes.Length > 0);
        }

        /// <summary>
        /// Retrieve the Extra Data Block from the passed bytes
        /// This API also initializes the instance variables
        /// returns TRUE on Success, initializes all instance variables
        /// returns FALSE on Failure
        /// </summary>
        /// <param name="memBlock">Byte[] containing the Extra Data Block</param>
        public bool ExtractFromBlock(byte[] memBlock)
        {
            // The passed array is kept as Data even when parsing fails.
            m_extraDataBytes = memBlock;
            m_bValid = false;

            // A null or empty block is rejected before any parsing, leaving the instance invalid.
            if (null == m_extraDataBytes || 0 == m_extraDataBytes.Length)
                return false;
            try
            {
                //initialize the instance variables from the passed extra data block
                BinaryReader reader = new BinaryReader(new MemoryStream(memBlock));

                //read the magic number first to filter bad blocks.
                if (Convert.ToInt64(reader.ReadString()) != m_lMagic)
                {
                    throw new ApplicationException("Magic Number Invalid");
                }

                //read the version number now for same reason as above
                if (Convert.ToInt64(reader.ReadString()) != m_lVersion)
                {
                    throw new ApplicationException("Version Number Invalid");
                }

                // ParseExact with the same "u" format used by CreateBlock; any other text throws
                // and the block is treated as invalid.
                m_dtCreationTime   = DateTime.ParseExact(reader.ReadString(), m_strTimeFormat, null);
                m_dtLastAccessTime = DateTime.ParseExact(reader.ReadString(), m_strTimeFormat, null);
                m_dtLastWriteTime  = DateTime.ParseExact(reader.ReadString(), m_strTimeFormat, null);
                m_faAttributes     = (FileAttributes)Enum.Parse(((object)m_faAttributes).GetType(), reader.ReadString());
                reader.Close();

                // Reached only when every field parsed, so a half-read block never becomes valid.
                m_bValid = true;
            }
            catch (Exception excp)
            {
                Console.WriteLine("ArchiveExtra: ExtractFromBlock()");
                Console.WriteLine("Exception: {0}", excp.ToString());
            }

            return m_bValid;
        }
    }
}
