/*
 * Converts a Size to and from eight bytes: width as a 32-bit integer at offset 0, height at offset
 * 4, in the machine's byte order.
 */
using System;
using System.Text;
using System.Drawing;

namespace ToolBoxCtrl
{
    public class UtilsByteArray
    {
        public static Size ConvertByteArrayToSize(byte[] byteArray)
        {
            // Needs at least eight bytes; any bytes after index 7 are ignored.
            return new Size(BitConverter.ToInt32(byteArray, 0), BitConverter.ToInt32(byteArray, 4));
        }

        public static byte[] ConvertSizeToByteArray(Size sz)
        {
            byte[] width = BitConverter.GetBytes(sz.Width);
            byte[] height = BitConverter.GetBytes(sz.Height);
            return Utils.ConcatByteArray(width, height);
        }
    }
}
