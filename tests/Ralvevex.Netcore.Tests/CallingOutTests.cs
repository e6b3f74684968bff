/*
 * Checks what Interpreter.Execute and Transmitter do with commands handled outside
 * ReceiverExternal. A Netcore command is run in process under either header. A command for runtime
 * byte 5 is either echoed back or refused, depending on its command type. Each of the three
 * activation calls fails with the same native text.
 */
using System;
using Ralvevex.Netcore.Core;
using Ralvevex.Netcore.Utils;
using Xunit;
using static Ralvevex.Netcore.Tests.Host;

namespace Ralvevex.Netcore.Tests
{
    public class CallingOutTests
    {
        /// <summary>
        /// Same shape that NativeHost builds, so the expected value is 7.
        /// </summary>
        private static readonly Command Max = Cmd(CommandType.InvokeStaticMethod, Cmd(CommandType.GetType, "System.Math"), "Max", 3, 7);

        [Fact]
        public void NetcoreCommandRunsInProcessOverEitherHeader()
        {
            Assert.Equal(new object[] {7}, new Interpreter().Execute(Max, ConnectionType.InMemory, null).Payload);
            var tcp = new TcpConnectionData("127.0.0.1", 8080);
            // The address and port are only header data here. The test asserts the same 7 as the
            // in-memory run.
            Assert.Equal(new object[] {7}, new Interpreter().Execute(Max, ConnectionType.Tcp, tcp).Payload);
        }

        [Fact]
        public void OtherRuntimesAreReachedThroughTheNativeLibrary()
        {
            // Byte 5 has no RuntimeName member. A Value command for it comes back with its runtime
            // and payload unchanged.
            var value = new Command((RuntimeName) 5, CommandType.Value).AddArgToPayload("sent");
            var reply = new Interpreter().Execute(value, ConnectionType.InMemory, null);
            Assert.Equal((RuntimeName) 5, reply.RuntimeName);
            Assert.Equal(new object[] {"sent"}, reply.Payload);

            var call = new Command((RuntimeName) 5, CommandType.InvokeStaticMethod).AddArgToPayload("Max");
            // Assert.Throws matches the exact type, so the failure must be a plain Exception and
            // not a subclass.
            var error = Assert.Throws<Exception>(() => new Interpreter().Execute(call, ConnectionType.InMemory, null));
            Assert.EndsWith("Runtime 5 is not loaded here", error.Message);
        }

        [Fact]
        public void EveryActivationIsRefusedWithTheNativeText()
        {
            const string refused = "Native error message: The licence server refused the activation";
            // EndsWith is used because the message may begin with text before the native part.
            Assert.EndsWith(refused, Assert.Throws<Exception>(() => Transmitter.ActivateWithLicenceFile()).Message);
            Assert.EndsWith(refused, Assert.Throws<Exception>(() => Transmitter.ActivateWithCredentials("a@b.c", "key")).Message);
            Assert.EndsWith(refused, Assert.Throws<Exception>(() => Transmitter.ActivateWithCredentialsAndProxy("a@b.c", "key", "127.0.0.1")).Message);
        }
    }
}
