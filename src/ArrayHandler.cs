/*
 * Builds a one-dimensional array from the whole payload, typed by its elements where they all
 * agree. The count check guarantees at least one element, so an empty array is never built here.
 */
using System;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    public class ArrayHandler : AbstractHandler
    {
        private int requiredParametersCount = 1;

        internal override object Process(Command command)
        {
            try
            {
                if (command.Payload.Length < requiredParametersCount)
                {
                    throw new ArgumentException(GetType().Name + " parameters mismatch");
                }

                // The first element's runtime type is the candidate element type. A null first
                // element gives object.
                Type elementType = command.Payload[0]?.GetType() ?? typeof(object);
                // Falls back to object if any element has a different exact type (subclasses count
                // as different), or if any element is null while the candidate is a value type. So
                // [1, 2] gives int[] and [1, "a"] gives object[].
                if (Array.Exists(command.Payload, element => element == null ? elementType.IsValueType : element.GetType() != elementType))
                {
                    elementType = typeof(object);
                }
                Array returnArray = Array.CreateInstance(elementType, command.Payload.Length);
                command.Payload.CopyTo(returnArray, 0);
                return returnArray;
            }
            catch
            {
                throw;
            }
        }
    }
}
