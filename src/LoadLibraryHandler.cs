/*
 * Loads an assembly into the process so that later GetType commands can find its types, and
 * returns 0 on success.
 */
using System;
using System.Reflection;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    internal class LoadLibraryHandler : AbstractHandler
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
                string assemblyName = command.Payload[0].ToString();

                // A name containing ".dll" in any letter case is treated as a file path and loaded
                // with LoadFrom. Anything else is parsed as an assembly display name, such as
                // "System.Xml".
                if (assemblyName.ToLower().Contains(".dll"))
                {
                    Assembly.LoadFrom(assemblyName);
                }
                else
                {
                    Assembly.Load(new AssemblyName(assemblyName));
                }

                return 0;
            }
            catch (Exception ex)
            {
                // The match is on message text, so a duplicate-load failure with different wording
                // is rethrown.
                if (ex.Message.Contains("Assembly with same name is already loaded"))
                {
                    return 0;
                }

                throw;
            }
        }
    }
}
