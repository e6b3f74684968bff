namespace Ralvevex.Netcore.Utils
{
    /// <summary>
    /// Travels as header byte 2.
    /// </summary>
    public enum ConnectionType : byte
    {
        InMemory = 0,
        Tcp = 1
    }
}
