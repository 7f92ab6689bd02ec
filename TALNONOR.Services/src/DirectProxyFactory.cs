using System.Net;

namespace TALNONOR.Services
{
    /// <summary>
    /// The program's proxy factory: requests go direct, with no proxy server.
    /// </summary>
    public class DirectProxyFactory : IProxyFactory
    {
        /// <summary>
        /// Returns a proxy with no address, which every request bypasses.
        /// </summary>
        public WebProxy CreateProxy()
        {
            return new WebProxy();
        }
    }
}
