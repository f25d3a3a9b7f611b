/*
 * Resets by the given user name and secret answer rather than by the configured account. Config
 * only supplies the Service, which is built anew and disposed for the one call. Its UserId and
 * Password are never sent, so no current password is needed.
 */
using Branevik.LocationProxyClient.LocationService;

namespace Branevik.LocationProxyClient
{
    /// <summary>Resets a user's password given the answer to the account's secret question.</summary>
    public class PasswordReseter
    {
        private readonly LocationProxyClientConfig config;
        private readonly string userName;
        private readonly string secretAnswer;

        public PasswordReseter(LocationProxyClientConfig config, string userName, string secretAnswer)
        {
            this.config = config;
            this.userName = userName;
            this.secretAnswer = secretAnswer;
        }

        public LoginResultProxy ResetPassword()
        {
            using (Service service = config.CreateService())
            {
                return service.ResetPassword(userName, secretAnswer);
            }
        }
    }
}
