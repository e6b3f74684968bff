/*
 * Converts a command's first payload item to the type given by its second payload item and returns
 * the converted value.
 */
namespace Ralvevex.Netcore.Core
{
    class CastingHandler : AbstractHandler
    {
        internal override object Process(Ralvevex.Netcore.Utils.Command command)
        {
            var object_to_process = command.Payload[0];
            // The cast throws when the second payload item is not a System.Type.
            var type_to_cast = (System.Type)command.Payload[1];
            return System.Convert.ChangeType(object_to_process, type_to_cast);
        }
    }
}
