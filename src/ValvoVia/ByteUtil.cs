using System;
using System.Linq;

namespace ValvoVia
{
    /// <summary>
    /// Conversions between bytes and their hexadecimal text.
    /// </summary>
    public static class ByteUtil
    {
        // -----------------------------------------------------------------------------
        //  Convert one hexadecimal digit to its value (false for a non-hex character)
        // -----------------------------------------------------------------------------
        public static bool HexToByte(char chHex, out byte byValue)
        {
            if (chHex >= '0' && chHex <= '9') byValue = (byte)(chHex - '0');
            else if (chHex >= 'a' && chHex <= 'f') byValue = (byte)(chHex - 'a' + 10);
            else if (chHex >= 'A' && chHex <= 'F') byValue = (byte)(chHex - 'A' + 10);
            else
            {
                byValue = 0;
                return false;
            }

            return true;
        }

        // -----------------------------------------------------------------------------
        //  Convert a pair of hexadecimal digits ("4F") to one character
        // -----------------------------------------------------------------------------
        public static bool HexToChar(char chHigh, char chLow, out char chValue)
        {
            chValue = '\0';
            if (!HexToByte(chHigh, out byte byHigh) || !HexToByte(chLow, out byte byLow)) return false;

            chValue = (char)((byHigh << 4) | byLow);
            return true;
        }

        // -----------------------------------------------------------------------------
        //  Convert bytes to hexadecimal digits, a separator between every chunk of digits
        //    e.g. (id, 8, "-") gives "0A1B2C3D-4E5F6071-..."
        // -----------------------------------------------------------------------------
        public static string ToHexStringChunks(byte[] ARR_byData, int iChunkLength, string strSeparator)
        {
            return string.Join(strSeparator, Convert.ToHexString(ARR_byData).Chunk(iChunkLength).Select(ARR_ch => new string(ARR_ch)));
        }
    }
}
