/*
 * Reads a public static field, named in the second slot, of the Type in the first slot.
 */
using System;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    internal class GetStaticFieldHandler : AbstractHandler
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

                Type type = (Type)command.Payload[0];
                String fieldName = (String) command.Payload[1];
                // Fields Ralvevex command retrieves public fields only. To change the behavior user would have to use reflection manually.
                return type.GetField(fieldName).GetValue(null);
            }
            catch (NullReferenceException)
            {
                // Only fields are searched, not properties. An unknown name makes GetField return
                // null, and the resulting NullReferenceException is reported as this
                // ArgumentException.
                throw new ArgumentException("Static field does not exist");
            }
            catch
            {
                throw;
            }
        }
    }
}
