/*
 * Signs in through a new Service built from config on each call. It sends the stored user ID, with
 * config.Password in the password-hash slot, and disposes the proxy once the reply is back.
 */
using Branevik.LocationProxyClient.LocationService;

namespace Branevik.LocationProxyClient
{
    /// <summary>Signs the configured account in and reports its subscription.</summary>
    public class Loginer
    {
        private readonly LocationProxyClientConfig config;

        public Loginer(LocationProxyClientConfig config)
        {
            this.config = config;
        }

        public LoginResultProxy DoLogin()
        {
            using (Service service = config.CreateService())
            {
                return service.Login(config.UserId, config.Password);
            }
        }
    }
}
