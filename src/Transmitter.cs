/*
 * Static front to the native library. SendCommand, RegisterOptimizedRoute and the activation
 * methods all forward to TransmitterWrapper, whose static constructor loads the library on first
 * access.
 */
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    public class Transmitter
    {
        public Transmitter()
        {
        }

        public static byte[] SendCommand(byte[] messageByteArray) {
            return TransmitterWrapper.SendCommand(messageByteArray, messageByteArray.Length);
        }

        public static int RegisterOptimizedRoute(string libraryName) {
            return TransmitterWrapper.RegisterOptimizedRoute(libraryName);
        }

        public static int ActivateWithLicenceFile() {
            return Activate();
        }

        public static int ActivateWithCredentials(string email, string licenceKey) {
            return Activate(email, licenceKey);
        }

        public static int ActivateWithCredentialsAndProxy(string email, string licenceKey, string proxyHost, string proxyUserName = "", string proxyUserPassword = "") {
            return Activate(email, licenceKey, proxyHost, proxyUserName, proxyUserPassword);
        }

        /// <summary>
        /// All three public activation methods end here. Any parameter a caller does not supply is
        /// passed as an empty string, so ActivateWithLicenceFile sends five empty strings.
        /// </summary>
        private static int Activate(string email = "", string licenceKey = "", string proxyHost = "", string proxyUserName = "", string proxyUserPassword = "") {
            return TransmitterWrapper.Activate(email, licenceKey, proxyHost, proxyUserName, proxyUserPassword);
        }
    }
}
