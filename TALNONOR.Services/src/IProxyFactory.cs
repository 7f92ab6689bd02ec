/*
 * Declares a factory that supplies a WebProxy for outgoing requests.
 */
using System.Net;

namespace TALNONOR.Services
{
    public interface IProxyFactory
    {
        WebProxy CreateProxy();
    }
}
