/*
 * Declares the operations that every network transport in this provider model implements:
 * reachability tests and posts of a byte payload, either to an implicit server or to a given URI,
 * synchronous or asynchronous, and optionally with a transfer type. Each post returns the reply as
 * a string.
 */
using System.Configuration.Provider;

namespace PeldaLin.IEDP.Net
{
    /// <summary>
    /// Provider base of the network transports (HttpNetProvider).
    /// </summary>
    public abstract class NetProvider : ProviderBase
    {
        public abstract bool NetTest(string serverURI);

        /// <summary>
        /// This overload takes no URI, so the implementation decides which server to test.
        /// </summary>
        public abstract bool NetTest();

        public abstract string DoWork();

        public abstract string NetPost(byte[] sendData, bool isAsync);

        public abstract string NetPost(byte[] sendData, bool isAsync, TransType transType);

        public abstract string NetPost(string serverUrl, byte[] sendData);

        public abstract string SyncNetPost(string serverURI, byte[] sendData);

        public abstract string SyncNetPost(string serverURI, byte[] sendData, TransType transType);

        public abstract string AsyncNetPost(string serverURI, byte[] sendData);
    }
}
