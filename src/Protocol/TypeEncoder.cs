/*
 * Builds the byte form of each element, starting with a JType tag. Primitives then get a size byte
 * and their value in little-endian order. Strings get an encoding mode and a 4-byte length, and
 * commands a 4-byte argument count plus runtime and command type. EncodePrimitive picks the
 * encoder from the value's runtime type.
 */
using System;
using System.IO;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core.Protocol
{
    public class TypeEncoder
    {
        /// <summary>
        /// Any other type, including null, yields an empty array, so nothing is appended for that
        /// argument.
        /// </summary>
        public static byte[] EncodePrimitive(object obj)
        {
            return obj switch
            {
                int intVal => EncodeInt(intVal),
                string stringVal => EncodeString(stringVal),
                bool booleanVal => EncodeBoolean(booleanVal),
                float floatVal => EncodeFloat(floatVal),
                byte byteVal => EncodeByte(byteVal),
                char charVal => EncodeChar(charVal),
                long longVal => EncodeLong(longVal),
                double doubleVal => EncodeDouble(doubleVal),
                _ => new byte[0]
            };
        }
        
        public static byte[] EncodeInt(int val)
        {
            return new[]{(byte) JType.Int, (byte)4, (byte)val, (byte)((val >> 8) & 0xFF), 
                (byte)((val >> 16) & 0xFF), (byte)((val >> 24) & 0xFF)};
        }

        /// <summary>
        /// Writes only the 7-byte header. CommandEncoder appends the arguments afterwards by
        /// pushing the nested command onto its stack.
        /// </summary>
        public static byte[] EncodeCommand(Command command)
        {
            var memoryStream = new MemoryStream();
            using (var writer = new BinaryWriter(memoryStream))
            {
                writer.Write((byte)JType.Command);
                writer.Write(EncodeIntValue(command.Payload.Length));
                writer.Write((byte)command.RuntimeName);
                writer.Write((byte)command.CommandType);
            }

            return memoryStream.ToArray();
        }
        
        /// <summary>
        /// The length is the UTF-8 byte count, not the character count: "héllo" has 5 characters
        /// but 6 bytes. Write(byte[]) adds no length prefix of its own, and ToArray still works
        /// after the using block closes the stream.
        /// </summary>
        public static byte[] EncodeString(string val)
        {
            var memoryStream = new MemoryStream();
            using (var writer = new BinaryWriter(memoryStream))
            {
                var encodedString = System.Text.Encoding.UTF8.GetBytes(val);
                writer.Write((byte) JType.String);
                writer.Write((byte) StringEncodingMode.Utf8);
                writer.Write(EncodeIntValue(encodedString.Length));
                writer.Write(encodedString);
            }

            return memoryStream.ToArray();
        }

        public static byte[] EncodeBoolean(bool boolValue)
        {
            return new[]{(byte) JType.Boolean , (byte)1, (boolValue ? (byte)1 : (byte)0)};
        }
        
        /// <summary>
        /// Writes the raw single-precision bits, so DecodeFloat restores the same bits.
        /// </summary>
        public static byte[] EncodeFloat(float floatValue)
        {
            var floatVal = BitConverter.SingleToInt32Bits(floatValue);
            return new[]{(byte) JType.Float, (byte) 4, (byte) floatVal, (byte) ((floatVal >> 8) & 0xFF), 
                (byte) ((floatVal >> 16) & 0xFF), (byte) ((floatVal >> 24) & 0xFF)};
        }

        public static byte[] EncodeByte(byte byteValue)
        {
            return new[] {(byte) JType.Byte, (byte) 1, byteValue};
        }

        /// <summary>
        /// Only the low 8 bits of the char are kept, so U+0141 is written as 0x41.
        /// </summary>
        public static byte[] EncodeChar(char charValue)
        {
            return new[] {(byte) JType.Char, (byte) 1, (byte) charValue};
        }

        public static byte[] EncodeLong(long longValue)
        {            
            return new[] {(byte) JType.Long, (byte) 8, (byte) (longValue & 0xFF), (byte) ((longValue >> 8) & 0xFF), 
                (byte) ((longValue >> 16) & 0xFF), (byte) ((longValue >> 24) & 0xFF),  (byte) ((longValue >> 32) & 0xFF),
                (byte) ((longValue >> 40) & 0xFF), (byte) ((longValue >> 48) & 0xFF),  (byte) ((longValue >> 56) & 0xFF)};
        }

        /// <summary>
        /// Unlike the other encoders, this writes no tag or size byte. It produces the 4-byte
        /// little-endian counts and lengths, for example 300 becomes {0x2C, 0x01, 0, 0}, and bits
        /// above 32 are dropped.
        /// </summary>
        public static byte[] EncodeIntValue(long longValue)
        {            
            return new[] { (byte) (longValue & 0xFF), (byte) ((longValue >> 8) & 0xFF), 
                (byte) ((longValue >> 16) & 0xFF), (byte) ((longValue >> 24) & 0xFF)};
        }
        
        public static byte[] EncodeDouble(double doubleValue)
        {
            var longVal = BitConverter.DoubleToInt64Bits(doubleValue);
            return new[] { (byte) JType.Double, (byte) 8, (byte) (longVal & 0xFF), (byte) ((longVal >> 8) & 0xFF), 
                (byte) ((longVal >> 16) & 0xFF),(byte) ((longVal >> 24) & 0xFF), (byte) ((longVal >> 32) & 0xFF),
                (byte) ((longVal >> 40) & 0xFF), (byte) ((longVal >> 48) & 0xFF),(byte) ((longVal >> 56 ) & 0xFF)};
            
        }
    }
}
