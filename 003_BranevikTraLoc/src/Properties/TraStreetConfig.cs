using System.Configuration;

namespace Branevik.TraLoc.Settings
{
    /// <summary>
    /// TraLoc's settings (the generated settings class under this name), with what the pages add.
    /// </summary>
    public sealed partial class TraStreetConfig
    {
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        [SettingsDescription("The URL of the proxy server to reach the service through, or empty for none.")]
        public string Proxy
        {
            get { return ((string)(this["Proxy"])); }
            set { this["Proxy"] = value; }
        }

        /// <summary>
        /// Writes the user settings to the configuration file, leaving the password hash out unless
        /// SavePassword is set.
        /// </summary>
        public void WriteData()
        {
            string password = Password;
            if (!SavePassword)
            {
                Password = string.Empty;
            }
            Save();
            Password = password;
        }
    }
}
