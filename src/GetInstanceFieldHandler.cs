/*
 * Reads a public property, or failing that a public field, of the object in the first slot, by the
 * name in the second slot.
 */
using System;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    internal class GetInstanceFieldHandler : AbstractHandler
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

                Object obj = command.Payload[0];
                String fieldName = (String) command.Payload[1];
                // A property takes precedence over a field of the same name. If neither exists,
                // GetField returns null and the NullReferenceException from GetValue becomes the
                // ArgumentException below. A null object ends the same way.
                var property = obj.GetType().GetProperty(fieldName);
                return property != null ? property.GetValue(obj, null) : obj.GetType().GetField(fieldName).GetValue(obj);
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
