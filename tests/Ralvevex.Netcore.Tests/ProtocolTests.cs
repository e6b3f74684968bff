/*
 * Round-trips commands through CommandEncoder and CommandDecoder, and pins down some wire bytes
 * and the failure on an unknown tag.
 */
using System;
using Ralvevex.Netcore.Core.Protocol;
using Ralvevex.Netcore.Utils;
using Xunit;
using static Ralvevex.Netcore.Tests.Host;

namespace Ralvevex.Netcore.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void EveryPrimitiveAndANestedCommandComeThroughUnchanged()
        {
            var nested = Cmd(CommandType.GetType, "System.Math");
            // One value of each tagged kind, with a non-ASCII string and an empty nested command
            // at the end.
            var command = Cmd(CommandType.InvokeStaticMethod, nested, -300, "é", true, false, 1.5f, (byte) 200, 'x', long.MinValue, -2.25, Cmd(CommandType.Array));

            var decoded = new CommandDecoder(new CommandEncoder().Encode(command)).Decode();

            Assert.Equal(command.ToString(), decoded.ToString());
            // The range takes items 1 to 9. Assert.Equal compares the boxed values by type, so
            // -300 must come back as an int and 1.5f as a float.
            Assert.Equal(command.Payload[1..10], decoded.Payload[1..10]);
            Assert.Equal(nested.Payload, ((Command) decoded.Payload[0]).Payload);
            Assert.Empty(((Command) decoded.Payload[10]).Payload);
        }

        [Fact]
        public void UnknownTagFails()
        {
            var message = new CommandEncoder().Encode(Cmd(CommandType.Value));
            // Tag 200 matches no JType, so decoding the appended element throws.
            Assert.Throws<NotImplementedException>(() => new CommandDecoder([.. message, 200]).Decode());
        }

        [Fact]
        public void TcpHeaderCarriesAddressAndPortBytes()
        {
            var message = new CommandEncoder().Encode(Cmd(CommandType.Value, 1), ConnectionType.Tcp, new TcpConnectionData("127.0.0.1", 8080));
            // This spans indices 2 to 10. They hold connection type 1, the four address octets,
            // and port 8080 (0x1F90) with its low byte first. The command type ends the span.
            Assert.Equal(new byte[] {(byte) ConnectionType.Tcp, 127, 0, 0, 1, 0x90, 0x1F, 3, (byte) CommandType.Value}, message[2..11]);
        }
    }
}
