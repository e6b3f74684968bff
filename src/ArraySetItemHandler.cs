/*
 * Stores a value into an array at the given indices. It returns 0 as an acknowledgement, since it
 * has no result of its own.
 */
using System;
using System.Linq;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    public class ArraySetItemHandler : AbstractHandler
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

                Array targetArray = (Array)command.Payload[0];
                Object setValue = command.Payload[1];
                // Indices start at slot 2 because slot 1 holds the value: [arr, 5, 0, 1] stores 5
                // at arr[0,1]. Each index must be a boxed Int32.
                Int32[] indices = (command.Payload.Skip(2).ToArray()).Cast<Int32>().ToArray();
                targetArray.SetValue(setValue, indices);
                return 0;
            }
            catch
            {
                throw;
            }
        }
    }
}
