/*
 * Registry and entry point for command execution. The constructor binds each registered command
 * type to one handler instance, and HandleCommand dispatches a top-level command and wraps the
 * outcome as a response Command. Strings and a few primitives travel back as values, while every
 * other result is stored in ReferencesCache and only its id is returned. Exceptions from dispatch
 * are turned into an Exception command instead of propagating.
 */
using System;
using System.Collections.Generic;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    public class Handler
    {
        /// <summary>
        /// AbstractHandler builds its own static table from a separate Handler, so nested commands
        /// run on those instances, not on this dictionary.
        /// </summary>
        internal Dictionary<CommandType, AbstractHandler> handlers { get; } = new Dictionary<CommandType, AbstractHandler>();
        public Handler()
        {
            handlers.Add(CommandType.Value, new ValueHandler());
            handlers.Add(CommandType.LoadLibrary, new LoadLibraryHandler());
            handlers.Add(CommandType.InvokeStaticMethod, new InvokeStaticMethodHandler());
            handlers.Add(CommandType.GetStaticField, new GetStaticFieldHandler());
            handlers.Add(CommandType.SetStaticField, new SetStaticFieldHandler());
            handlers.Add(CommandType.CreateClassInstance, new CreateClassInstanceHandler());
            handlers.Add(CommandType.GetType, new GetTypeHandler());
            handlers.Add(CommandType.Reference, new ResolveInstanceHandler());
            handlers.Add(CommandType.Cast, new CastHandler());
            handlers.Add(CommandType.RuntimeInfo, new OptimizedRouteHandler());
            handlers.Add(CommandType.InvokeInstanceMethod, new InvokeInstanceMethodHandler());
            handlers.Add(CommandType.GetInstanceField, new GetInstanceFieldHandler());
            handlers.Add(CommandType.SetInstanceField, new SetInstanceFieldHandler());
            handlers.Add(CommandType.DestructReference, new DestructReferenceHandler());
            handlers.Add(CommandType.ArrayGetItem, new ArrayGetItemHandler());
            handlers.Add(CommandType.ArrayGetSize, new ArrayGetSizeHandler());
            handlers.Add(CommandType.ArrayGetRank, new ArrayGetRankHandler());
            handlers.Add(CommandType.ArraySetItem, new ArraySetItemHandler());
            handlers.Add(CommandType.Array, new ArrayHandler());
            handlers.Add(CommandType.InvokeGenericStaticMethod, new GenericStaticMethodHandler());
            handlers.Add(CommandType.InvokeGenericMethod, new GenericMethodHandler());
        }

        public Command HandleCommand(Command command)
        {
            try
            {
                // Payload[0] must be a Reference command. Its resolved object is cast to Array and
                // packed by CreateArrayResponse instead of being cached as a new reference.
                if (command.CommandType == CommandType.RetrieveArray) // Special case needs to be handled differently because of nested array structure
                {
                    return Command.CreateArrayResponse(
                        (Array)handlers[CommandType.Reference].HandleCommand((Command)command.Payload[0]), 
                        command.RuntimeName);
                }
                // An unregistered command type makes the indexer throw KeyNotFoundException, which
                // the catch below reports like any other failure.
                Object result = handlers[command.CommandType].HandleCommand(command);
                return ParseResponse(result, command.RuntimeName);
            }
            catch (Exception e)
            {
                // Reflection's Invoke wraps the called code's exception in
                // TargetInvocationException. Sending the inner exception when there is one gives
                // the caller the real type and message.
                if (e.InnerException != null)
                {
                    return ExceptionSerializer.serializeException(e.InnerException, command);
                }
                return ExceptionSerializer.serializeException(e, command);
            }
        }
        
        /// <summary>
        /// For example, an Int32 result of 0 from a setter becomes a plain response, while a newly
        /// created object becomes a Reference carrying a new GUID string.
        /// </summary>
        private Command ParseResponse(Object response, RuntimeName runtime) {
            if (IsResponseSimpleType(response)) {
                return Command.CreateResponse(response, runtime);
            } else {
                return Command.CreateReference(ReferencesCache.GetInstance().CacheReference(response), runtime);
            }
        }
        
        /// <summary>
        /// Only these seven types count as simple. Short, char, decimal, arrays and null all go
        /// through the cache.
        /// </summary>
        private Boolean IsResponseSimpleType(Object response) {
            return response is string || response is Int32 || response is Int64 || response is Boolean || response is byte || response is float || response is double;
        }

        private Boolean IsResponseArray(Object response)
        {
            return response is Array;
        }
    }
}
