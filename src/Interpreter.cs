/*
 * Moves commands and bytes in both directions. Execute encodes a command and sends it either
 * through a new in-process Receiver, when its runtime is Netcore, or through the native
 * Transmitter otherwise. It then decodes the reply into a Command. Process decodes incoming bytes
 * and returns whatever Handler produces for that command.
 */
using Ralvevex.Netcore.Core.Protocol;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    public class Interpreter : IInterpreter
    {
        private Handler Handler { get; }
        private CommandEncoder Encoder { get; set; }

        private byte[] response = new byte[0];

        public Interpreter()
        {
            Handler = new Handler();
        }

        public Command Execute(Command command, ConnectionType connectionType, TcpConnectionData tcpConnectionData)
        {
            Encoder = new CommandEncoder();
            var commandByteArray = Encoder.Encode(command, connectionType, tcpConnectionData);
            if (command.RuntimeName == RuntimeName.Netcore)
                response = new Receiver().SendCommand(commandByteArray);
            else
                response = Transmitter.SendCommand(commandByteArray);
            return new CommandDecoder(response).Decode();
        }

        public Command Process(byte[] byteArray)
        {
            var command = new CommandDecoder(byteArray).Decode();
            return Handler.HandleCommand(command);
        }
    }
}
