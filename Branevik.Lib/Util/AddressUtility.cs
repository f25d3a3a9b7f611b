/*
 * Joins the parts of a second address line. "Town" with an empty state and zip gives "Town", and
 * an empty city gives "ST 12345". City and plus4 must not be null, since their Length is read.
 */
namespace Branevik.Lib.Util
{
    public static class AddressUtility
    {
        /// <summary>"City, ST 12345-6789", leaving out what is empty.</summary>
        public static string FormatAddressLine2(string city, string state, string zip, string plus4)
        {
            string zipText = plus4.Length > 0 ? zip + "-" + plus4 : zip;
            string stateZip = (state + " " + zipText).Trim();
            if (city.Length == 0) return stateZip;
            return stateZip.Length == 0 ? city : city + ", " + stateZip;
        }
    }
}
