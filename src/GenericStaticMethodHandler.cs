/*
 * Invokes a public generic static method on the Type in the first slot. Slot 1 holds the method
 * name, and slot 2 holds one type name or an array of type names for the generic arguments. Any
 * further slots are the call's arguments, so [type, "Parse", "System.Int32", "5"] calls
 * Parse<int>("5").
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    internal class GenericStaticMethodHandler : AbstractHandler
    {
        private int requiredParametersCount = 3;

        internal override object Process(Command command)
        {
            try
            {
                if (command.Payload.Length < requiredParametersCount)
                {
                    throw new ArgumentException(GetType().Name + " parameters mismatch");
                }

                Type classType = (Type) command.Payload[0];
                string methodName = (String) command.Payload[1];

                // Each name goes through Type.GetType, which yields null for a name it cannot
                // resolve. MakeGenericMethod then rejects that null.
                List<Type> genericTypes = new List<Type>();
                if (command.Payload[2] is Array)
                {
                    for (int i = 0; i < ((Array) command.Payload[2]).Length; i++)
                    {
                        Type type = Type.GetType((string) ((Array) command.Payload[2]).GetValue(i));
                        genericTypes.Add(type);
                    }
                }
                else
                {
                    genericTypes.Add(Type.GetType((String) command.Payload[2]));
                }  

                var methodPayload = (command.Payload.Length > 3)
                    ? (command.Payload.Skip(3)).ToArray()
                    : new object[] { };
                // Argument types come from the runtime values, so a null argument throws
                // NullReferenceException here.
                var methodPayloadTypes = methodPayload.Select(a => a.GetType()).ToArray();
                // First tries an exact match on name and argument types. If that finds nothing,
                // the name-only lookup below throws AmbiguousMatchException when several public
                // static overloads share the name.
                MethodInfo method = classType.GetMethod(
                    methodName,
                    BindingFlags.Static | BindingFlags.Public,
                    null,
                    methodPayloadTypes,
                    null);
                if (method == null)
                {
                    method = classType.GetMethod(
                        methodName,
                        BindingFlags.Static | BindingFlags.Public);
                }
                if (method == null)
                {
                    throw new Exception("Method " + methodName + " not found for type: " + classType);
                }
                
                // Throws InvalidOperationException if the found method is not a generic
                // definition. Throws ArgumentException if the number of type arguments differs
                // from its type parameters.
                MethodInfo genericMethod = method.MakeGenericMethod(genericTypes.ToArray());
                if (genericMethod == null)
                {
                    throw new Exception("Generic method " + methodName + " not found for type: " + classType);
                }
                
                // The target is null because the method is static. Exceptions it raises arrive
                // wrapped in TargetInvocationException.
                return genericMethod.Invoke(null, methodPayload);
            }
            catch
            {
                throw;
            }
        }
    }
}
