/*
 * Returns a Value command's first payload element unchanged, so it can serve as a literal.
 */
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    internal class ValueHandler : AbstractHandler
    {
        internal override object Process(Command command)
        {
            return command.Payload[0];
        }
    }
}
