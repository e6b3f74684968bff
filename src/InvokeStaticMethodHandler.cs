/*
 * Calls a public static method, chosen by name and argument types, on the Type in the first slot,
 * with the remaining slots as arguments.
 */
using System;
using System.Linq;
using System.Reflection;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    internal class InvokeStaticMethodHandler : AbstractHandler
    {
        private int requiredParametersCount = 2;


        internal override object Process(Command command)
        {
            try
            {
                if (command.Payload.Length < requiredParametersCount)
                {
                    throw new ArgumentException(GetType().Name + " parameters mismatch");
                }

                Type classType = (Type)command.Payload[0];
                string methodName = (String)command.Payload[1];
                var methodPayload = (command.Payload.Length > 2)
                    ? (command.Payload.Skip(2)).ToArray()
                    : new object[] { };
                // Types are read from the argument values, so [type, "Max", 2, 3] looks up
                // Max(Int32, Int32). A null argument throws NullReferenceException here.
                var methodPayloadTypes = methodPayload.Select(a => a.GetType()).ToArray();
                MethodInfo method = classType.GetMethod(
                    methodName,
                    BindingFlags.Static | BindingFlags.Public,
                    null,
                    methodPayloadTypes,
                    null);
                if (method == null)
                {
                    // The fallback matches on name alone and throws AmbiguousMatchException when
                    // several public static overloads share it. Invoke then checks the arguments
                    // against the chosen signature.
                    method = classType.GetMethod(
                        methodName,
                        BindingFlags.Static | BindingFlags.Public);
                }
                if (method == null)
                {
                    throw new Exception("Method " + methodName + " not found for type: " + classType);
                }
                // The target is null because the method is static. A void method yields null,
                // which Handler caches as a reference.
                return method.Invoke(null, methodPayload);
            }
            catch
            {
                throw;
            }
        }
    }
}
