namespace Ralvevex.Netcore.Utils
{
    /// <summary>
    /// The address and port that a TCP header carries. Hostname is a dotted IPv4 address.
    /// </summary>
    public class TcpConnectionData
    {
        public string Hostname { get; }
        public int Port { get; }

        public TcpConnectionData(string hostname, int port)
        {
            Hostname = hostname;
            Port = port;
        }
    }
}
