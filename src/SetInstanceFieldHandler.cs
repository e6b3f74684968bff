/*
 * Assigns the third slot to a public property or public field of the object in the first slot,
 * named by the second slot, and returns 0.
 */
using System;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    internal class SetInstanceFieldHandler : AbstractHandler
    {
        private int requiredParametersCount = 3;


        internal override object Process(Command command)
        {
            try
            {
                if (command.Payload.Length < requiredParametersCount)
                {
                    throw new ArgumentException(GetType().FullName + " parameters mismatch");
                }

                Object obj = command.Payload[0];
                String fieldName = (String)command.Payload[1];
                Object fieldValue = command.Payload[2];
                // A property takes precedence over a field of the same name. If neither exists,
                // GetField returns null and the NullReferenceException becomes an
                // ArgumentException. A value that is not assignable to the field's type makes
                // SetValue throw ArgumentException.
                var property = obj.GetType().GetProperty(fieldName);
                if (property != null) property.SetValue(obj, fieldValue);
                else obj.GetType().GetField(fieldName).SetValue(obj, fieldValue);
                return 0;
            }
            catch (NullReferenceException)
            {
                throw new ArgumentException("Instance field does not exist");
            }
            catch
            {
                throw;
            }
        }
    }
}
