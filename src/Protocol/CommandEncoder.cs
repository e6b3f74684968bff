/*
 * Serializes a Command tree into the byte layout CommandDecoder reads. Encode writes an 11-byte
 * header. EncodeRecursively then walks the payload depth first with an explicit stack, appending
 * each element's bytes to the shared buffer field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core.Protocol
{
    public class CommandEncoder
    {
        private byte[] buffer = new byte[0];
        private byte[] encodedTcp = new byte[0];
        private Command command;
        private Stack<Command> stack = new Stack<Command>();

        /// <summary>
        /// Both branches give 11 header bytes. These are the runtime name, the version, a 7-byte
        /// connection block (type plus six bytes that are zero for in-memory), the constant 3 at
        /// index 9 and the command type at index 10. Those are the positions CommandDecoder reads.
        /// </summary>
        public byte[] Encode(Command command, ConnectionType connectionType =  ConnectionType.InMemory,
            TcpConnectionData tcpConnectionData = null, byte runtimeVersion = 0)
        {
            buffer = new byte[]{};
            if (connectionType == ConnectionType.InMemory)
            {
                buffer = new byte[]
                {
                    (byte) command.RuntimeName, runtimeVersion, (byte) connectionType, 0, 0, 0, 0, 0, 0, 3, 
                    (byte) command.CommandType
                };
            }
            else
            {
                encodedTcp = new byte[]{};
                buffer = new byte [] {(byte)command.RuntimeName, runtimeVersion};
                EncodeTcpConnectionData(connectionType, tcpConnectionData);
                InsertIntoBuffer(encodedTcp);
                InsertIntoBuffer(new[]{(byte)3, (byte)command.CommandType});
            }
            stack.Push(command);
            EncodeRecursively();
            return buffer;
        }
        
        /// <summary>
        /// Each call emits one element. The popped command is replaced by a copy without its first
        /// argument before any nested command is pushed. The nested command's arguments are
        /// therefore written straight after its header, and the parent resumes afterwards, matching
        /// CommandDecoder's count-based reading. Recursion depth grows with the total number of
        /// elements.
        /// </summary>
        private void EncodeRecursively()
        {
            if (stack.Count == 0)
            {
                return;
            }

            command = stack.Pop();
            stack.Push(command.DropFirstPayloadArg());
            if (command.Payload.Length != 0 )
            {
                command.Payload[0].GetType();
                if (command.Payload[0] is Command innerCommand)
                {
                    InsertIntoBuffer(TypeEncoder.EncodeCommand(innerCommand));
                    stack.Push(innerCommand);
                }
                else
                {
                    var primitivePayload = TypeEncoder.EncodePrimitive(command.Payload[0]);
                    InsertIntoBuffer(primitivePayload);
                }
            }
            else
            {
                stack.Pop();
            }

            EncodeRecursively();
        }

        private void InsertIntoBuffer(byte[] arg)
        {
            buffer = buffer.Concat(arg).ToArray();
        }
        
        private void InsertIntoTcp(byte[] arg)
        {
            encodedTcp = encodedTcp.Concat(arg).ToArray();
        }
        
        private void EncodeTcpConnectionData(ConnectionType connectionType, TcpConnectionData tcpConnectionData)
        {
            encodedTcp = new byte[]{};
            InsertIntoTcp(new [] {(byte) connectionType});
            if (ConnectionType.Tcp.Equals(connectionType) && tcpConnectionData != null)
            {
                var ipSegments = tcpConnectionData.Hostname.Split('.');
                var ip = new byte[4];
                var counter = 0;
                foreach (string ipSegment in ipSegments)
                {
                    ip[counter]=(byte) int.Parse(ipSegment);
                    counter++;
                }
                InsertIntoTcp(ip);
                InsertIntoTcp(new[]{(byte) tcpConnectionData.Port, (byte) ((tcpConnectionData.Port >> 8) & 0xFF)});
            }
            else
            {
                InsertIntoTcp(new byte[]{0, 0, 0, 0, 0,0});
            }
        }
    }
}
