using System;
using System.Runtime.InteropServices;
using Ralvevex.Netcore.Core;
using Ralvevex.Netcore.Core.Protocol;
using Ralvevex.Netcore.Utils;
using Xunit;

// ReceiverExternal, ReferencesCache and the native library keep static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ralvevex.Netcore.Tests
{
    /// <summary>
    /// Plays the native host: commands go to ReceiverExternal as bytes in native memory.
    /// </summary>
    internal static class Host
    {
        static Host()
        {
            ReceiverExternal.CreateInstance(IntPtr.Zero, 0);
        }

        internal static Command Cmd(CommandType commandType, params object[] payload)
        {
            var command = new Command(RuntimeName.Netcore, commandType);
            foreach (var arg in payload)
            {
                command = command.AddArgToPayload(arg);
            }
            return command;
        }

        internal static Command Send(Command command)
        {
            return new CommandDecoder(Call(ReceiverExternal.SendCommand, new CommandEncoder().Encode(command))).Decode();
        }

        /// <summary>
        /// Calls an entry point of ReceiverExternal's shape and reads the reply it keeps.
        /// </summary>
        internal static byte[] Call(Func<IntPtr, int, int> entryPoint, byte[] message)
        {
            var pointer = Marshal.AllocHGlobal(message.Length);
            Marshal.Copy(message, 0, pointer, message.Length);
            var reply = new byte[entryPoint(pointer, message.Length)];
            var replyPointer = Marshal.AllocHGlobal(reply.Length);
            ReceiverExternal.ReadResponse(replyPointer, reply.Length);
            Marshal.Copy(replyPointer, reply, 0, reply.Length);
            Marshal.FreeHGlobal(pointer);
            Marshal.FreeHGlobal(replyPointer);
            return reply;
        }
    }
}
