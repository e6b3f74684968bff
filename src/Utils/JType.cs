namespace Ralvevex.Netcore.Utils
{
    /// <summary>
    /// The tag byte that begins every payload element.
    /// </summary>
    public enum JType : byte
    {
        Command = 0,
        String = 1,
        Int = 2,
        Boolean = 3,
        Float = 4,
        Byte = 5,
        Char = 6,
        Long = 7,
        Double = 8,
        InvalidHandleReference = 9,
        InvalidCommandType = 10
    }
}
