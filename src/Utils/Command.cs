using System;
using System.Linq;

namespace Ralvevex.Netcore.Utils
{
    /// <summary>
    /// A runtime, a command type and a payload of values and nested commands. AddArgToPayload and
    /// DropFirstPayloadArg return new commands and leave this one as it is.
    /// </summary>
    public class Command
    {
        public RuntimeName RuntimeName { get; }
        public CommandType CommandType { get; }
        public object[] Payload { get; }

        public Command(RuntimeName runtimeName, CommandType commandType) : this(runtimeName, commandType, new object[0])
        {
        }

        private Command(RuntimeName runtimeName, CommandType commandType, object[] payload)
        {
            RuntimeName = runtimeName;
            CommandType = commandType;
            Payload = payload;
        }

        public static Command CreateResponse(object response, RuntimeName runtimeName)
        {
            return new Command(runtimeName, CommandType.Value, new[] {response});
        }

        public static Command CreateReference(string guid, RuntimeName runtimeName)
        {
            return new Command(runtimeName, CommandType.Reference, new object[] {guid});
        }

        /// <summary>
        /// Value type elements are boxed into the payload.
        /// </summary>
        public static Command CreateArrayResponse(Array array, RuntimeName runtimeName)
        {
            var payload = new object[array.Length];
            array.CopyTo(payload, 0);
            return new Command(runtimeName, CommandType.Array, payload);
        }

        public Command AddArgToPayload(object arg)
        {
            return new Command(RuntimeName, CommandType, Payload.Append(arg).ToArray());
        }

        /// <summary>
        /// An empty payload stays empty.
        /// </summary>
        public Command DropFirstPayloadArg()
        {
            return new Command(RuntimeName, CommandType, Payload.Skip(1).ToArray());
        }

        public override string ToString()
        {
            return "RuntimeName " + RuntimeName + " CommandType " + CommandType + " Payload " + string.Join(" ", Payload);
        }
    }
}
