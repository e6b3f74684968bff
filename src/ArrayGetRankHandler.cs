/*
 * Returns the number of dimensions of the array in the first payload slot, for example 2 for an
 * int[,]. A non-array in that slot makes the cast throw InvalidCastException.
 */
using System;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    public class ArrayGetRankHandler : AbstractHandler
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

                Array sourceArray = (Array)command.Payload[0];
                return sourceArray.Rank;
            }
            catch
            {
                throw;
            }
        }
    }
}
