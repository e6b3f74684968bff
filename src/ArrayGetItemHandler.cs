/*
 * Reads one element from the array in the first payload slot, using the remaining slots as one
 * index per dimension.
 */
using System;
using System.Linq;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    public class ArrayGetItemHandler : AbstractHandler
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
                Array sourceArray = (Array)command.Payload[0];
                // Each index must be a boxed Int32, or Cast throws. For example, [arr, 1, 2] reads
                // arr[1,2], and the number of indices must equal the array's rank.
                Int32[] indices = (command.Payload.Skip(1).ToArray()).Cast<Int32>().ToArray();
                return sourceArray.GetValue(indices);
            }
            catch
            {
                throw;
            }
        }
    }
}
