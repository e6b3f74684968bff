namespace Ralvevex.Netcore.Utils
{
    /// <summary>
    /// Travels as header byte 0. Other runtimes are other byte values.
    /// </summary>
    public enum RuntimeName : byte
    {
        Netcore = 0
    }
}
