/*
 * Handles a message in process: Interpreter.Process decodes and handles it. The result is then
 * encoded back using the connection type from byte 2 of the incoming message, with no TCP data and
 * runtime version 0.
 */
using Ralvevex.Netcore.Core.Protocol;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    public class Receiver
    {
        private IInterpreter interpreter;
        private CommandEncoder commandEncoder;
        
        public Receiver()
        {
            interpreter = new Interpreter();
            commandEncoder = new CommandEncoder();
        }

        public byte[] SendCommand(byte[] messageByteArray)
        {
            return commandEncoder.Encode(interpreter.Process(messageByteArray), (ConnectionType) messageByteArray[2]);
        }

        public byte[] HeartBeat(byte[] messageByteArray)
        {
            return new byte[]{49, 48};
        }
    }
}
