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

                Array returnArray = Array.CreateInstance(command.Payload[0].GetType(), command.Payload.Length);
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
