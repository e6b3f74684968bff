/*
 * Converts the value bytes CommandDecoder extracts into strings and numbers, mirroring
 * TypeEncoder's little-endian output.
 */
using System;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core.Protocol
{
    public class TypeDecoder
    {
        public static string DecodeString(StringEncodingMode stringEncodingMode, byte[] bytes)
        {
            return stringEncodingMode switch
            {
                StringEncodingMode.Ascii => System.Text.Encoding.ASCII.GetString(bytes),
                StringEncodingMode.Utf8 => System.Text.Encoding.UTF8.GetString(bytes),
                StringEncodingMode.Utf16 => System.Text.Encoding.Unicode.GetString(bytes),
                StringEncodingMode.Utf32 => System.Text.Encoding.UTF32.GetString(bytes),
                _ => throw new ArgumentOutOfRangeException(nameof(stringEncodingMode))
            };
        }

        public static int DecodeInt(byte[] bytes)
        {
            // Little-endian: {0x01, 0x02, 0, 0} gives 513, and a top byte of 0x80 or higher gives
            // a negative value.
            return bytes[0] & 0xff | (bytes[1] & 0xff) << 8 | (bytes[2] & 0xff) << 16 | (bytes[3] & 0xff) << 24;
        }

        public static float DecodeFloat(byte[] bytes)
        {
            // BitConverter reads in the host's byte order, so it matches TypeEncoder's
            // little-endian bytes on little-endian hosts.
            return BitConverter.ToSingle(bytes);
        }

        public static char DecodeChar(byte byteVal)
        {
			return (char) byteVal;
        }

        public static long DecodeLong(byte[] bytes)
        {
            // Masking with a long constant widens each byte before shifting. On an int, shift
            // counts of 32 and above would be taken modulo 32.
            return (bytes[0] & 0xFFL) |
                   (bytes[1] & 0xFFL) << 8 |
                   (bytes[2] & 0xFFL) << 16 |
                   (bytes[3] & 0xFFL) << 24 |
                   (bytes[4] & 0xFFL) << 32 |
                   (bytes[5] & 0xFFL) << 40 |
                   (bytes[6] & 0xFFL) << 48 |
                   (bytes[7] & 0xFFL) << 56;
        }

        public static double DecodeDouble(byte[] bytes)
        {
            return BitConverter.ToDouble(bytes);
        }
    }
}
