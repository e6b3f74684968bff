/*
 * Declares two operations: run a command under connection settings, and process raw message bytes.
 */
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    public interface IInterpreter
    {
        public Command Execute(Command command, ConnectionType connectionType, TcpConnectionData tcpConnectionData);
        public Command Process(byte[] byteArray);
    }
}
