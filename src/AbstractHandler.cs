/*
 * Base for every command handler. HandleCommand first replaces nested Command objects in the
 * payload with their results, then calls the subclass's Process on the now flat payload. Nested
 * commands are routed through a static type-to-handler table that is built once from a separate
 * Handler instance.
 */
using System;
using System.Collections.Generic;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    public abstract class AbstractHandler
    {
        private static readonly Dictionary<CommandType, AbstractHandler> HandlerDict = new Handler().handlers;

        internal abstract Object Process(Command command);
        public Object HandleCommand(Command command)
        {
            if (command.CommandType == CommandType.RuntimeInfo) // For runtime info command, no need to iterate, just process
            {
                return Process(command);
            }
            else
            {
                Iterate(command);
                return Process(command);
            }
        }
        
        /// <summary>
        /// Works depth-first: each nested command is handled, and so iterated, before its result
        /// overwrites its slot. For example, [Reference("id"), "Foo"] becomes [resolvedObject,
        /// "Foo"]. The caller's payload array is modified in place.
        /// </summary>
        public void Iterate(Command command)
        {
            for (int i = 0; i < command.Payload.Length; i++)
            {
                if (command.Payload[i] is Command subCommand)
                {
                    command.Payload[i] = HandlerDict.GetValueOrDefault(subCommand.CommandType).HandleCommand(subCommand);
                }
            }
        }
    }
}
