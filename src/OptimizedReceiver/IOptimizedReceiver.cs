/*
 * Declares one method that takes a pointer and a size and returns an int.
 */
using System;

namespace Ralvevex.Netcore.Core.OptimizedReceiver
{
    public interface IOptimizedReceiver
    {
        public int Method(IntPtr args, int argsSize);
    }
}
