using System.Net;
using Branevik.LocationProxyClient.LocationService;

namespace Branevik.LocationProxyClient
{
    /// <summary>The account and the location service's address that each call uses.</summary>
    public class LocationProxyClientConfig
    {
        public readonly string UserId;
        /// <summary>The SHA-1 hash of the user's password.</summary>
        public readonly string Password;
        public readonly string ServiceUrl;
        /// <summary>The proxy's URL, or empty for none.</summary>
        public readonly string Proxy;

        public LocationProxyClientConfig(string userId, string password, string serviceUrl)
            : this(userId, password, serviceUrl, string.Empty)
        {
        }

        public LocationProxyClientConfig(string userId, string password, string serviceUrl, string proxy)
        {
            UserId = userId;
            Password = password;
            ServiceUrl = serviceUrl;
            Proxy = proxy;
        }

        internal Service CreateService()
        {
            Service service = new Service();
            service.Url = ServiceUrl;
            if (!string.IsNullOrEmpty(Proxy))
            {
                service.Proxy = new WebProxy(Proxy);
            }
            return service;
        }
    }
}
