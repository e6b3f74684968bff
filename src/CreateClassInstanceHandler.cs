/*
 * Constructs an object of the Type in the first slot, passing the remaining slots as constructor
 * arguments.
 */
using System;
using System.Linq;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    internal class CreateClassInstanceHandler : AbstractHandler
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

                // The slot must already hold a Type, typically the result of a nested GetType
                // command resolved during Iterate.
                Type classType = (Type) command.Payload[0];
                var constructorPayload = (command.Payload.Skip(1)).ToArray();
                // Activator picks the constructor that matches the arguments and throws
                // MissingMethodException when none does.
                return Activator.CreateInstance(classType, constructorPayload);
            }
            catch
            {
                throw;
            }
        }
    }
}
