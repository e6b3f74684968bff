/*
 * Builds one static-method call from the command line, encodes it and sends it to ReceiverExternal
 * through native memory, as a native host would. It then decodes the reply and prints it. For Max
 * 3 7, the payload is a GetType command for System.Math, then "Max", 3 and 7.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Ralvevex.Netcore.Core;
using Ralvevex.Netcore.Core.Protocol;
using Ralvevex.Netcore.Utils;

namespace NativeHost
{
    /// <summary>
    /// Plays the native host that loads the library and calls ReceiverExternal, for one static
    /// method call: NativeHost TYPE METHOD [INTEGER ...], such as NativeHost System.Math Max 3 7.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            ReceiverExternal.CreateInstance(IntPtr.Zero, 0);

            // The type is named by a nested GetType command as the first payload item, and the
            // method name is the second. With fewer than two arguments, indexing args throws.
            var command = new Command(RuntimeName.Netcore, CommandType.InvokeStaticMethod)
                .AddArgToPayload(new Command(RuntimeName.Netcore, CommandType.GetType).AddArgToPayload(args[0]))
                .AddArgToPayload(args[1]);
            foreach (var arg in args.Skip(2))
            {
                // AddArgToPayload returns a new command, so the result must be assigned back. Text
                // that is not an integer makes int.Parse throw.
                command = command.AddArgToPayload(int.Parse(arg));
            }
            var message = new CommandEncoder().Encode(command);

            var messagePointer = Marshal.AllocHGlobal(message.Length);
            Marshal.Copy(message, 0, messagePointer, message.Length);
            // SendCommand returns only the reply's length. ReadResponse then copies the kept reply
            // into a buffer of that size, so it has to come second.
            var reply = new byte[ReceiverExternal.SendCommand(messagePointer, message.Length)];
            var replyPointer = Marshal.AllocHGlobal(reply.Length);
            ReceiverExternal.ReadResponse(replyPointer, reply.Length);
            Marshal.Copy(replyPointer, reply, 0, reply.Length);
            Marshal.FreeHGlobal(messagePointer);
            Marshal.FreeHGlobal(replyPointer);

            var response = new CommandDecoder(reply).Decode();
            // An Exception reply carries the type name in item 2 and the message in item 3, such
            // as "System.Exception: Method Missing not found for type: System.Math". Otherwise
            // item 0 is printed, which is 7 for Max 3 7.
            Console.WriteLine(response.CommandType == CommandType.Exception
                ? response.Payload[2] + ": " + response.Payload[3]
                : response.Payload[0]);
        }
    }
}
