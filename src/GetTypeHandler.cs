/*
 * Finds a Type by exact full name among the assemblies already loaded in the current domain and
 * returns the Type object itself.
 */
using System;
using System.Linq;
using System.Reflection;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    internal class GetTypeHandler : AbstractHandler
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

                var className = (String) command.Payload[0];
                // The first assembly that defines the name wins. If none does, First throws
                // InvalidOperationException, so the assembly must already be loaded, for example
                // by a LoadLibrary command. GetTypes throws for an assembly whose types cannot all
                // be loaded.
                object classType =  AppDomain.CurrentDomain.GetAssemblies()
                    .Where(lib => !lib.FullName.StartsWith("xunit.runner")) // xUnit doesn't find library where types are defined
                    .Where(libraries => libraries.GetTypes().Any(foundType => foundType.FullName == className))
                    .First().GetType(className);
                // A Type is not a simple response, so Handler caches it and the caller receives a
                // reference id.
                return classType;
            }
            catch
            {
                throw;
            }
        }
    }
}
