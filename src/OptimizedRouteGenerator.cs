using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Ralvevex.Netcore.Core.OptimizedReceiver;
using Ralvevex.Netcore.Core.Protocol;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    /// <summary>
    /// Makes the route that a RuntimeInfo command asks for, for the command in its first payload
    /// item, and keeps it under its code.
    /// </summary>
    public class OptimizedRouteGenerator
    {
        private static readonly Dictionary<string, IOptimizedReceiver> Optimizations = new Dictionary<string, IOptimizedReceiver>();

        public void GenerateNewOptimization(string optimizationCode, Command command)
        {
            Optimizations[optimizationCode] = new OptimizedRoute((Command) command.Payload[0]);
        }

        public static IOptimizedReceiver GetOptimization(string optimizationCode)
        {
            return Optimizations[optimizationCode];
        }

        /// <summary>
        /// The bytes at args are an encoded command whose payload holds the call's arguments. They
        /// are added to a copy of the routed command, and the reply is kept for
        /// ReceiverExternal.ReadResponse.
        /// </summary>
        private class OptimizedRoute : IOptimizedReceiver
        {
            private readonly Command routedCommand;
            private readonly Handler handler = new Handler();

            internal OptimizedRoute(Command routedCommand)
            {
                this.routedCommand = routedCommand;
            }

            public int Method(IntPtr args, int argsSize)
            {
                var byteArray = new byte[argsSize];
                Marshal.Copy(args, byteArray, 0, argsSize);
                var command = new Command(routedCommand.RuntimeName, routedCommand.CommandType);
                foreach (var arg in routedCommand.Payload.Concat(new CommandDecoder(byteArray).Decode().Payload))
                {
                    command = command.AddArgToPayload(arg);
                }
                ReceiverExternal.responseByteArray = new CommandEncoder().Encode(handler.HandleCommand(command), (ConnectionType) byteArray[2]);
                return ReceiverExternal.responseByteArray.Length;
            }
        }
    }
}
