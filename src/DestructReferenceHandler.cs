/*
 * Drops the cached object whose id string is in the first slot, so that id can no longer be
 * resolved.
 */
using System;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    internal class DestructReferenceHandler : AbstractHandler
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
                
                // Negates DeleteReference, so the result is false when an entry was removed and
                // true when no entry had that id.
                return !ReferencesCache.GetInstance().DeleteReference((string) command.Payload[0]);
            }
            catch
            {
                throw;
            }
        }
    }
}
