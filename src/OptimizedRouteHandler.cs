/*
 * Handles RuntimeInfo commands, which skip payload iteration. It passes the command's hash code,
 * as a string, and the command itself to OptimizedRouteGenerator, registers that code with
 * Transmitter, and returns the same string.
 */
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    internal class OptimizedRouteHandler : AbstractHandler
    {
        internal override object Process(Command command)
        {
            try
            {
                var newOptimizationCode = command.GetHashCode().ToString();
                var newOptimizationGenerator = new OptimizedRouteGenerator();
                newOptimizationGenerator.GenerateNewOptimization(newOptimizationCode, command);
                
                Transmitter.RegisterOptimizedRoute(newOptimizationCode);
                return command.GetHashCode().ToString();
            }
            catch
            {
                throw;
            }
        }
    }
}
