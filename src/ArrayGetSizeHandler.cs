/*
 * Returns an array's length, either of the dimension named by an optional second slot or the whole
 * Length.
 */
using System;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    public class ArrayGetSizeHandler : AbstractHandler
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
                // Only exactly two slots select a dimension. With three or more slots the extra
                // ones are ignored and Length is returned.
                if (command.Payload.Length == 2)
                {
                    int dimension = (int)command.Payload[1];
                    return sourceArray.GetLength(dimension); // Zero-based dimension of the array whose length needs to be determined.
                }
                // For a 2x3 array, Length is 6, the element count over all dimensions. For a
                // one-dimensional array it is that dimension's length.
                return sourceArray.Length; // Length of 1st dimension
            }
            catch
            {
                throw;
            }
        }
    }
}
