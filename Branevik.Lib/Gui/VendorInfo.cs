using System.Configuration;

namespace Branevik.Lib.Gui
{
    /// <summary>
    /// The vendor's details, read from the appSettings of the program's shipped config file
    /// (keys ProductName, CompanyName, CompanySalesPhone, CompanySupportPhone, CompanyFax,
    /// SupportEmail, SalesEmail and Url). A missing key reads empty.
    /// </summary>
    public class VendorInfo
    {
        public string ProductName => Get("ProductName");
        public string CompanyName => Get("CompanyName");
        public string CompanySalesPhone => Get("CompanySalesPhone");
        public string CompanySupportPhone => Get("CompanySupportPhone");
        public string CompanyFax => Get("CompanyFax");
        public string SupportEmail => Get("SupportEmail");
        public string SalesEmail => Get("SalesEmail");
        public string Url => Get("Url");

        private static string Get(string key)
        {
            return ConfigurationManager.AppSettings[key] ?? string.Empty;
        }
    }
}
