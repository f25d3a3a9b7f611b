// Stand-in for the location web service: sign-in, change and reset of password, and geocoding from
// a small gazetteer (data/gazetteer.csv: zip,city,state,latitude,longitude). Every account is unpaid
// unless a test's own in-process call sets it paid (StandInServer.Accounts.SetPaid).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Branevik.LocationProxyClient.LocationService;

namespace Branevik.StandInServer
{
    public partial class LocationService : SoapService
    {
        private readonly StandInServer server;
        /// <summary>Each user's password hash, kept from the user's first sign-in.</summary>
        private readonly ConcurrentDictionary<string, string> passwords = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, string> secretAnswers = new ConcurrentDictionary<string, string>();
        private readonly Lazy<string[][]> gazetteer = new Lazy<string[][]>(() =>
            File.ReadAllLines(StandInServer.DataFile("gazetteer.csv")).Skip(1).Where(l => l.Length > 0).Select(l => l.Split(',')).ToArray());

        public LocationService(StandInServer server)
        {
            this.server = server;
        }

        public override string Namespace => "http://branevik.example/location/";

        public override object Invoke(string method, XElement call)
        {
            string user = Text(call, "userId");
            switch (method)
            {
                case "Login":
                    return CheckLogin(user, Text(call, "passwordHash"), 0);
                case "ChangePassword":
                    bool granted;
                    LoginResultProxy changed = CheckLogin(user, Text(call, "oldPasswordHash"), 0, out granted);
                    if (granted)
                    {
                        passwords[user] = Text(call, "newPasswordHash");
                    }
                    return changed;
                case "ResetPassword":
                    string answer;
                    if (!secretAnswers.TryGetValue(user, out answer) || answer != Text(call, "secretAnswer"))
                    {
                        return new LoginResultProxy { ErrorMessage = "The answer to the secret question is not right." };
                    }
                    string old;
                    passwords.TryRemove(user, out old);
                    Account account = server.Accounts.Get(user);
                    return new LoginResultProxy { LoginIsValid = true, ExpireDate = account.ExpireDate, Expired = account.Expired, MapsRemainingAfterOp = account.LookupsRemaining };
                case "GetMap": return GetMap(call);
                case "MassGeocode":
                    return MassGeocode(user, Text(call, "passwordHash"),
                        call.Element(XName.Get("addresses", Namespace)).Elements().Select(e => e.Value).ToArray());
                default:
                    throw new NotSupportedException("Unknown method " + method + ".");
            }
        }

        /// <summary>Sets the answer that resets the user's password (a test's in-process call).</summary>
        public void SetSecretAnswer(string user, string answer)
        {
            secretAnswers[user] = answer;
        }

        internal LoginResultProxy CheckLogin(string userId, string passwordHash, int mapsToUse)
        {
            bool granted;
            return CheckLogin(userId, passwordHash, mapsToUse, out granted);
        }

        /// <summary>
        /// Signs the user in (a first sign-in keeps the password hash) and takes mapsToUse maps from
        /// the account. granted is false, and nothing is taken, for a wrong password, an expired
        /// account or too few maps (no ErrorMessage when none are left at all).
        /// </summary>
        internal LoginResultProxy CheckLogin(string userId, string passwordHash, int mapsToUse, out bool granted)
        {
            granted = false;
            LoginResultProxy r = new LoginResultProxy();
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(passwordHash) || passwords.GetOrAdd(userId, passwordHash) != passwordHash)
            {
                return r;
            }
            r.LoginIsValid = true;
            Account a = server.Accounts.Get(userId);
            lock (a)
            {
                r.ExpireDate = a.ExpireDate;
                r.Expired = a.Expired;
                r.MapsRemainingAfterOp = a.LookupsRemaining;
                if (r.Expired)
                {
                    return r;
                }
                if (a.LookupsRemaining < mapsToUse)
                {
                    if (a.LookupsRemaining > 0)
                    {
                        r.ErrorMessage = string.Format("Your account has {0} map lookups remaining, and this request needs {1}.",
                            a.LookupsRemaining, mapsToUse);
                    }
                    return r;
                }
                a.LookupsRemaining -= mapsToUse;
                r.MapsRemainingAfterOp = a.LookupsRemaining;
            }
            granted = true;
            return r;
        }

        /// <summary>One answer per address, each using one map; the candidates only when granted.</summary>
        private GeocodeResultWrapper[] MassGeocode(string user, string passwordHash, string[] addresses)
        {
            bool granted;
            LoginResultProxy login = CheckLogin(user, passwordHash, addresses.Length, out granted);
            return addresses.Select(a => new GeocodeResultWrapper
            {
                Login = login,
                GeoResult = new GeocodeResult { Result = granted ? new FindResults { Results = Geocode(a) } : null }
            }).ToArray();
        }

        /// <summary>
        /// Candidates for "street,city,state,zip[-plus4]": the ZIP's place, else every ZIP of the city
        /// and state, each scored by the share of city, state and ZIP that matched.
        /// </summary>
        internal FindResult[] Geocode(string address)
        {
            string[] p = (address + ",,,").Split(',').Select(s => s.Trim()).ToArray();
            string street = p[0], city = p[1], state = p[2], zip = p[3].Split('-')[0];
            IEnumerable<string[]> places = gazetteer.Value.Where(g => g[0] == zip);
            if (!places.Any() && city.Length > 0 && state.Length > 0)
            {
                places = gazetteer.Value.Where(g => Same(g[1], city) && Same(g[2], state));
            }
            return places.Select(g => new FindResult
            {
                Score = ((g[0] == zip ? 1 : 0) + (Same(g[1], city) ? 1 : 0) + (Same(g[2], state) ? 1 : 0)) / 3.0,
                FoundLocation = new Location
                {
                    Address = new Address
                    {
                        FormattedAddress = street.Length + city.Length + state.Length == 0 ? g[0]
                            : (street.Length > 0 ? street + ", " : "") + g[1] + ", " + g[2] + " " + g[0]
                    },
                    LatLong = new LatLong { Latitude = double.Parse(g[3], System.Globalization.CultureInfo.InvariantCulture),
                        Longitude = double.Parse(g[4], System.Globalization.CultureInfo.InvariantCulture) }
                }
            }).ToArray();
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
