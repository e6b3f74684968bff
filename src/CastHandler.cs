/*
 * Converts a value to a type named by a string using Convert.ChangeType, element by element when
 * the value is an array.
 */
using System;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    public class CastHandler : AbstractHandler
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

                // Type.GetType returns null for a name it cannot resolve, and the conversion below
                // then throws.
                Type objType = Type.GetType((string)command.Payload[0]);
                
                // For array input the name must be an array type such as "System.Double[]",
                // because its element type drives each conversion. For example, an int[] {1, 2}
                // becomes a double[] {1.0, 2.0}.
                if (command.Payload[1] is Array)
                {
                    Array targetArray = Array.CreateInstance(objType.GetElementType(), ((Array)command.Payload[1]).Length);
                    for (int i = 0; i < ((Array)command.Payload[1]).Length; i++)
                    {
                        targetArray.SetValue(Convert.ChangeType(((Array)command.Payload[1]).GetValue(i), objType.GetElementType()), i);
                    }
                    return targetArray;
                }
                return Convert.ChangeType(command.Payload[1], objType);
            }
            catch
            {
                throw;
            }
        }
    }
}
