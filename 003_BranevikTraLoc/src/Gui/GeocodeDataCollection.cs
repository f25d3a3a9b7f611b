/*
 * Holds the geocoding outcome for one address: a list of candidate locations, a status saying
 * whether they came from the online service or from the user, and an error message. The error and
 * the candidates exclude each other. Setting a non-null ErrorMessage drops the candidates and
 * resets the status, while assigning Geocodes clears the error and resets SelectedIndex. Callers
 * fill the collection through one of the two SetGeocodedAddressData overloads. Each overload
 * assigns Geocodes first and sets the status afterwards, because the Geocodes setter does not
 * touch it. Readers then query StatusMessage, HasCandidates, CandidateCount and the selected
 * candidate.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Branevik.Lib.Util;
using Branevik.LocationProxyClient;
using Branevik.LocationProxyClient.LocationService;
using Branevik.TraLoc.Data;
using Branevik.TraLoc.Settings;

namespace Branevik.TraLoc.Gui {
    public class GeocodeDataCollection {

        /// <summary>
        /// UserGeocoded means coordinates were typed in by the user. OnlineGeocoded means the
        /// service returned a response, possibly with zero candidates.
        /// </summary>
        private enum StatusEnum { NotGeocoded, UserGeocoded, OnlineGeocoded };

        private StatusEnum statusValue;
        private GeocodedAddressData[] geocodesValue;
        private string errorMessageValue;
        /// <summary>
        /// Set to 0 when candidates are assigned and to -1 when there are none; the public setter
        /// accepts any value without checking it against CandidateCount.
        /// </summary>
        private int selectedIndexValue;

        public int SelectedIndex {
            get {
                return this.selectedIndexValue;
            } set {
                this.selectedIndexValue = value;
            }
        }

        /// <summary>
        /// An error wins over everything else, then a user entry, then the online candidate count.
        /// For example, an online result with 3 candidates reads "Multiple Results" and one with
        /// none reads "No Results".
        /// </summary>
        public String StatusMessage {
            get {
                if (this.HasError) { return "Geocode Error"; }
                else if (this.IsUserGeocoded) { return "User Specified"; }
                else if (this.IsOnlineGeocoded) {
                    if (this.CandidateCount == 1) { return "Single Result"; }
                    else if (this.CandidateCount == 0) { return "No Results"; }
                    else { return "Multiple Results"; }
                }
                return "Not Geocoded";
            }
        }

        public String ErrorMessage {
            get { return this.errorMessageValue; }
            // Setting null only clears the message and keeps any candidates and status.
            set {
                this.errorMessageValue = value;
                if (this.errorMessageValue != null) {
                    this.geocodesValue = null;
                    this.statusValue = StatusEnum.NotGeocoded;
                }
            }
        }

        public Boolean HasError {
            get { return (this.ErrorMessage != null); }
        }
        public Boolean IsGeocoded {
            get { return (this.IsUserGeocoded || this.IsOnlineGeocoded); }
        }
        public Boolean IsUserGeocoded {
            get { return (this.statusValue == StatusEnum.UserGeocoded); }
        }
        public Boolean IsOnlineGeocoded {
            get { return (this.statusValue == StatusEnum.OnlineGeocoded); }
        }
        /// <summary>
        /// True only for exactly one candidate whose formatted address is five characters that
        /// MathUtility.IsPositiveNumeric accepts. For example, "12345" passes, but "12345-6789"
        /// fails on length.
        /// </summary>
        public Boolean IsSingleZipCandidate {
            get {
                if (this.CandidateCount == 1) {
                    String val = this.Geocodes[0].FormattedAddress;
                    return ((val.Length == 5) && MathUtility.IsPositiveNumeric(val));
                }
                return false;
            }
        }
        public Boolean HasCandidates { get { return this.CandidateCount > 0; } }

        public Int32 CandidateCount {
            get { if (this.Geocodes == null) { return 0; } else { return this.Geocodes.Length; } }
        }

        public GeocodedAddressData[] Geocodes {
            get { return this.geocodesValue; }
            // Does not change statusValue, so callers must set the status after assigning this.
            private set {
                this.geocodesValue = value;
                this.errorMessageValue = null;
                if ((this.geocodesValue == null) || (this.geocodesValue.Length == 0)) {
                    this.selectedIndexValue = -1;
                } else {
                    this.selectedIndexValue = 0;
                }
            }
        }

        /// <summary>
        /// The checks run in a fixed order: transport error, service message, invalid login,
        /// expired account, and no lookups left. The first failure sets ErrorMessage and returns,
        /// which leaves the status at NotGeocoded.
        /// </summary>
        public void SetGeocodedAddressData(MassGeocodeSingleResult result,
                                           AppVariables settings) {

            if (result.Error != null) {
                this.ErrorMessage = result.Error.Message;
                return;
            }
            GeocodeResultWrapper gd = result.Result;
            LoginResultProxy lr = gd.Login;
            if (lr.ErrorMessage != null) {
                this.ErrorMessage = "BRANEVIK Service Message:  " + lr.ErrorMessage;
                return;
            }
            if (!lr.LoginIsValid) {
                this.ErrorMessage = "The username and/or password you entered is invalid.";
                return;
            }
            if (lr.Expired) {
                String phoneNumber = settings.VendorInfo.CompanySalesPhone;
                String msg = String.Format("Your account has expired as of {0}{1}.{0}{0}" +
                                           "Please contact the sales department at{0}{2} to renew your account.",
                                           Environment.NewLine,
                                           lr.ExpireDate.ToLocalTime(),
                                           phoneNumber);
                this.ErrorMessage = msg;
                return;
            }
            // Zero or fewer remaining lookups is treated as exhausted, and any results carried in
            // this response are discarded.
            if (lr.MapsRemainingAfterOp <= 0) {
                String phoneNumber = settings.VendorInfo.CompanySalesPhone;
                String msg = String.Format("Your account has no map lookups remaining.{0}{0}" +
                                           "Please contact the sales department at{0}{1} to obtain additional map lookups.",
                                           Environment.NewLine, phoneNumber);
                this.ErrorMessage = msg;
                return;
            }
            // A missing or empty result list still ends in OnlineGeocoded, with no candidates and
            // a SelectedIndex of -1.
            if ((gd.GeoResult.Result == null)
                || (gd.GeoResult.Result.Results == null)
                || (gd.GeoResult.Result.Results.Length == 0)) {
                this.Geocodes = null;
            } else {
                FindResult[] responses = gd.GeoResult.Result.Results;
                List<GeocodedAddressData> candidates = new List<GeocodedAddressData>();
                foreach (FindResult candidate in responses) {
                    candidates.Add(new GeocodedAddressData(candidate));
                }
                // Sorts through GeocodedAddressData.CompareTo, which puts the highest precision
                // first, so SelectedIndex 0 points at the best-scored match.
                candidates.Sort();
                this.Geocodes = candidates.ToArray();
            }
            this.statusValue = StatusEnum.OnlineGeocoded;
        }

        /// <summary>
        /// Builds a single user-specified candidate from typed address parts and coordinate text.
        /// Every string must be non-null because each one is parsed or trimmed.
        /// </summary>
        public void SetGeocodedAddressData(String street,
                                           String city,
                                           String state,
                                           String zip,
                                           String plus4,
                                           String longitude,
                                           String latitude) {
            double longValue;
            double latValue;
            // double.TryParse uses the current culture, so the accepted decimal separator depends
            // on the user's regional settings.
            bool longParsed = double.TryParse(longitude, out longValue);
            bool latParsed = double.TryParse(latitude, out latValue);
            // Both parsing failures are reported in one combined message; otherwise the message
            // names only the field that failed.
            if (!longParsed) {
                if (!latParsed) {
                    this.ErrorMessage =
                        "The user-specified longitude and latitude must be decimal values.";
                    return;
                }
                this.ErrorMessage =
                    "The user-specified longitude must be a decimal value";
                return;
            }
            if (!latParsed) {
                this.ErrorMessage =
                    "The user-specified latitude must be a decimal value.";
                return;
            }
            LatLong coords = new LatLong();
            coords.Latitude = latValue;
            coords.Longitude = longValue;
            String formattedAddress = this.FormatAddress(street, city, state, zip, plus4);
            // Built with the two-argument constructor, so this candidate's Precision stays 0.
            GeocodedAddressData geocode = new GeocodedAddressData(formattedAddress, coords);
            this.Geocodes = new GeocodedAddressData[] { geocode };
            this.statusValue = StatusEnum.UserGeocoded;
        }

        /// <summary>
        /// Trims each part and joins the non-empty ones with ", ". For example, "1 Main St", "",
        /// "WA", "12345" with no plus4 gives "1 Main St, WA, 12345".
        /// </summary>
        private String FormatAddress(String street,
                                     String city,
                                     String state,
                                     String zip,
                                     String plus4) {
            String formattedZip = this.FormatZip(zip, plus4);
            String[] parts = { street, city, state, formattedZip };
            StringBuilder sb = new StringBuilder();
            Boolean first = true;
            foreach (String part in parts) {
                String val = part.Trim();
                if (val.Length > 0) {
                    if (first) { first = false; } else { sb.Append(", "); }
                    sb.Append(val);
                }
            }
            return sb.ToString();
        }

        private String FormatZip(String zip, String plus4) {
            String trimmedZip = zip.Trim();
            String trimmedPlus4 = plus4.Trim();
            // A non-empty plus4 is appended after a hyphen, so "12345" and "6789" give
            // "12345-6789".
            if (trimmedPlus4.Length > 0) { return trimmedZip + "-" + trimmedPlus4; }
            return trimmedZip;
        }

        /// <summary>
        /// Returns to the NotGeocoded state with no candidates, no error and no selection, the same
        /// state the constructor starts from.
        /// </summary>
        public void Clear() {
            this.statusValue = StatusEnum.NotGeocoded;
            this.selectedIndexValue = -1;
            this.geocodesValue = null;
            this.errorMessageValue = null;
        }

        public GeocodeDataCollection() { this.Clear(); }
    }
}
