using System.Globalization;

namespace Branevik.Lib.Gui
{
    /// <summary>
    /// The variables every program of the suite shares: its vendor's details, its copyright years
    /// and its version.
    /// </summary>
    public class AppVariablesBase
    {
        private readonly string years;
        private readonly float version;
        private readonly VendorInfo vendorInfo = new VendorInfo();

        public VendorInfo VendorInfo
        {
            get { return vendorInfo; }
        }

        /// <summary>"Version 4.0" for a version of 4.</summary>
        public string Version
        {
            get { return "Version " + version.ToString("0.0", CultureInfo.InvariantCulture); }
        }

        public string Copyright
        {
            get { return string.Format("Copyright \u00a9 {0} {1}", years, vendorInfo.CompanyName); }
        }

        public AppVariablesBase(string years, float version)
        {
            this.years = years;
            this.version = version;
        }
    }
}
