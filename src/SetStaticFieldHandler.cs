/*
 * Assigns the third slot to a public static field, named by the second slot, of the Type in the
 * first slot, and returns 0.
 */
using System;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    internal class SetStaticFieldHandler : AbstractHandler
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

                Type type = (Type)command.Payload[0];
                String fieldName = (String) command.Payload[1];
                Object fieldValue = command.Payload[2];
                // Fields Ralvevex command retrieves public fields only. To change the behavior user would have to use reflection manually.
                type.GetField(fieldName).SetValue(null, fieldValue);
                return 0;
            }
            catch (NullReferenceException)
            {
                // Only fields are searched, not properties. An unknown name makes GetField return
                // null, and that NullReferenceException is reported here as an ArgumentException.
                // A value not assignable to the field's type makes SetValue throw
                // ArgumentException instead.
                throw new ArgumentException("Static field does not exist");
            }
            catch
            {
                throw;
            }
        }
    }
}
