/*
 * Builds a new Service from config for the one call, and disposes it after the reply. It sends
 * config.Password as the old hash and the stored new password, unchanged, as the new hash.
 */
using Branevik.LocationProxyClient.LocationService;

namespace Branevik.LocationProxyClient
{
    /// <summary>Changes the configured account's password hash to a new one.</summary>
    public class PasswordChanger
    {
        private readonly LocationProxyClientConfig config;
        private readonly string newPassword;

        public PasswordChanger(LocationProxyClientConfig config, string newPassword)
        {
            this.config = config;
            this.newPassword = newPassword;
        }

        public LoginResultProxy ChangePassword()
        {
            using (Service service = config.CreateService())
            {
                return service.ChangePassword(config.UserId, config.Password, newPassword);
            }
        }
    }
}
