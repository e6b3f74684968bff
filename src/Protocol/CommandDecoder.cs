/*
 * Turns a message byte array back into a Command tree. The constructor reads the header, and
 * Decode then reads top-level elements one after another. ReadObject dispatches each element on
 * its leading type byte to a reader, which returns the value and moves the shared Position past
 * it. A nested command element carries its own argument count, so ReadCommandRecursively reads
 * exactly that many following elements into it before the outer loop continues.
 */
using System;
using System.Linq;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core.Protocol
{
    public class CommandDecoder
    {
        private int Position;
        private byte[] Buffer;
        private Command Command;

        /// <summary>
        /// The header is 11 bytes: byte 0 gives the runtime name and byte 10 the command type, and
        /// bytes 1 to 9 are skipped here. A buffer shorter than 11 bytes throws
        /// IndexOutOfRangeException.
        /// </summary>
        public CommandDecoder(byte[] buffer)
        {
            Buffer = buffer;
            Command = new Command((RuntimeName) buffer[0], (CommandType) buffer[10]);
            Position = 11;
        }

        private bool IsAtEnd()
        {
            return Buffer.Length == Position;
        }

        /// <summary>
        /// An 11-byte buffer returns a command with no arguments. The loop stops only when Position
        /// lands exactly on the buffer length. If an element's declared size runs past the end,
        /// Position ends up beyond it and the next Buffer[Position] read throws. An unknown type
        /// byte throws NotImplementedException from ReadObject.
        /// </summary>
        public Command Decode()
        {
            while (!IsAtEnd())
            {
                Command = Command.AddArgToPayload(ReadObject(Buffer[Position]));
            }

            return Command;
        }
        
        private object ReadObject(int typeNum)
        {
            var jtype = (JType) typeNum;
            switch (jtype)
            {
                case JType.Command:
                    return ReadCommand();
                case JType.String:
                    return ReadString();
                case JType.Int:
                    return ReadInt32();
                case JType.Boolean:
                    return ReadBoolean();
                case JType.Float:
                    return ReadFloat();
                case JType.Byte:
                    return ReadByte();
                case JType.Char:
                    return ReadChar();
                case JType.Long:
                    return ReadLong();
                case JType.Double:
                    return ReadDouble();
                case JType.InvalidHandleReference:
                case JType.InvalidCommandType:
                    throw new NotImplementedException();
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Reads the 7-byte nested header: type byte, 4-byte little-endian argument count, runtime
        /// name and command type. For example, a nested command holding int 5 and true has count 2
        /// and takes 7 + 6 + 3 = 16 bytes.
        /// </summary>
        private Command ReadCommand()
        {
            var startPos = Position;
            var encodedNumberOfCommands = Buffer.Skip(startPos + 1).Take(4).ToArray();
            int numberOfCommands = TypeDecoder.DecodeInt(encodedNumberOfCommands);
            byte runtimeName = Buffer[startPos + 5];
            var commandType = (CommandType) Buffer[startPos + 6];
            Position = Position + 7;
            var command = new Command((RuntimeName) runtimeName, commandType);

            return ReadCommandRecursively(numberOfCommands, command);
        }

        /// <summary>
        /// Recursion depth equals the argument count. Each step reads one element at the current
        /// Position, and that element may itself be a nested command.
        /// </summary>
        private Command ReadCommandRecursively(int numberOfElementsInPayloadLeft, Command command)
        {
            if (numberOfElementsInPayloadLeft == 0)
            {
                return command;
            }
            
            command = command.AddArgToPayload(ReadObject(Buffer[Position]));
            return ReadCommandRecursively(numberOfElementsInPayloadLeft - 1, command);
        }

        /// <summary>
        /// Int elements are 6 bytes: type, a size byte that is not checked, then 4 value bytes. The
        /// compound assignment moves Position past the first two bytes before reading.
        /// </summary>
        private int ReadInt32()
        {
            var pos = Position += 2;
            var intArr = Buffer.Skip(pos).Take(4).ToArray();
            var res = TypeDecoder.DecodeInt(intArr);
            Position += 4;
            return res;
        }

        /// <summary>
        /// String elements are type, encoding mode, a 4-byte byte length, then that many content
        /// bytes, so Position moves by length + 6. For example, "abc" in UTF-8 moves it by 9.
        /// </summary>
        private string ReadString()
        {
            int startPos = Position;
            byte stringEncodingMode = Buffer[startPos + 1];
            int stringSize = TypeDecoder.DecodeInt(Buffer.Skip(startPos + 2).Take(4).ToArray());
            int contentPosition = startPos + 6;
            string stringValue = TypeDecoder.DecodeString((StringEncodingMode) stringEncodingMode, Buffer.Skip( contentPosition).Take(stringSize).ToArray());

            Position += stringSize + 6;
            return stringValue;
        }

        /// <summary>
        /// Boolean elements are 3 bytes, and only a value byte of exactly 1 reads as true.
        /// </summary>
        private bool ReadBoolean()
        {
            int startPos = Position;
            bool booleanValue = Buffer[startPos + 2] == 1;
            Position += 3;
            return booleanValue;
        }

        private float ReadFloat()
        {
            var pos = Position += 2;
            var floatArr = Buffer.Skip(pos).Take(4).ToArray();
            var floatVal = TypeDecoder.DecodeFloat(floatArr);
            Position += 4;
            return floatVal;
        }

        private byte ReadByte()
        {
            var pos = Position += 2;
            var byteVal = Buffer[pos];
            Position++;
            return byteVal;
        }

        private char ReadChar()
        {
            var pos = Position += 2;
            var charVal = TypeDecoder.DecodeChar(Buffer[pos]);
            Position++;
            return charVal;
        }

        private long ReadLong()
        {
            var pos = Position += 2;
            var longArr = Buffer.Skip(pos).Take(8).ToArray();
            var longVal = TypeDecoder.DecodeLong(longArr);
            Position += 8;
            return longVal;
        }

        private double ReadDouble()
        {
            var pos = Position += 2;
            var doubleArr = Buffer.Skip(pos).Take(8).ToArray();
            var doubleVal = TypeDecoder.DecodeDouble(doubleArr);
            Position += 8;
            return doubleVal;
        }
    }
}
