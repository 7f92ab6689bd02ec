/*
 * A single shared instance, created by the static initializer, holds an IProxyFactory. It starts
 * as a DirectProxyFactory and can be replaced at any time through the ProxyFactory setter.
 */
using TALNONOR.Services;

namespace TALNONOR
{
    /// <summary>
    /// Settings shared by the downloads.
    /// </summary>
    public class DownloadService
    {
        private static DownloadService _instance = new DownloadService();
        private IProxyFactory _proxyFactory = new DirectProxyFactory();

        public static DownloadService Instance
        {
            get { return _instance; }
        }

        public IProxyFactory ProxyFactory
        {
            get { return _proxyFactory; }
            set { _proxyFactory = value; }
        }
    }
}
