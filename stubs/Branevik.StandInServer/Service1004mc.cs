/*
 * Handles the three calls while holding a lock on the account object found by customerId. An
 * expired account gets its error inside the login result and no data. The report call also refuses
 * when no lookups remain. It then decodes both Base64 uploads, with an empty condo upload passed
 * on as null. One lookup is spent only after MarketAnalysis.Analyze returns, so a call that fails
 * in the analysis costs no lookup.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Branevik.Service1004mc.WebService;

namespace Branevik.StandInServer
{
    /// <summary>Stand-in for the 1004mc market analysis web service: the MLS directory from
    /// data/mls-directory.txt (state|short name|full name a line) and the market analysis of the
    /// uploaded listings. Each call signs the customer in; an expired account gets only an error.</summary>
    public partial class Service1004mc : SoapService
    {
        private readonly StandInServer server;

        public Service1004mc(StandInServer server)
        {
            this.server = server;
        }

        public override string Namespace => "http://branevik.example/1004mc/";

        public override object Invoke(string method, XElement call)
        {
            Account account = server.Accounts.Get(Text(call, "customerId"));
            lock (account)
            {
                LoginResult login = new LoginResult { ExpireDate = account.ExpireDate, LookupsRemaining = account.LookupsRemaining };
                if (account.Expired)
                {
                    login.ErrorMessage = string.Format("Your account expired on {0:d}. To renew your subscription, please contact the sales department.", account.ExpireDate);
                }
                switch (method)
                {
                    case "GetMlsDirectoryStatesListing":
                        GetMlsDirectoryStatesListingResult states = new GetMlsDirectoryStatesListingResult { Login = login };
                        if (login.ErrorMessage == null)
                        {
                            List<string> names = new List<string>();
                            foreach (string[] mls in Directory())
                            {
                                if (!names.Contains(mls[0])) names.Add(mls[0]);
                            }
                            states.MlsStates = names.ToArray();
                        }
                        return states;
                    case "GetMlsDirectoryListing":
                        GetMlsDirectoryListingResult listing = new GetMlsDirectoryListingResult { Login = login };
                        if (login.ErrorMessage == null)
                        {
                            List<clsMlsDirectoryArrayItem> items = new List<clsMlsDirectoryArrayItem>();
                            foreach (string[] mls in Directory())
                            {
                                if (mls[0] == Text(call, "state"))
                                {
                                    items.Add(new clsMlsDirectoryArrayItem { state = mls[0], mls_name = mls[1], mls_full_name = mls[2], website = "" });
                                }
                            }
                            listing.MlsDirectory = items.ToArray();
                        }
                        return listing;
                    case "CreateMarketConditionReport":
                        if (login.ErrorMessage == null && account.LookupsRemaining <= 0)
                        {
                            login.ErrorMessage = "You have no lookups remaining. To obtain additional lookups, please contact the sales department.";
                        }
                        if (login.ErrorMessage != null)
                        {
                            return new CreateMarketConditionReportResult { Login = login };
                        }
                        string condo = Decode(Text(call, "condoListingsBase64"));
                        CreateMarketConditionReportResult report = MarketAnalysis.Analyze(Decode(Text(call, "marketListingsBase64")),
                            condo.Length == 0 ? null : condo,
                            XmlConvert.ToDateTime(Text(call, "marketAnalysisDate"), XmlDateTimeSerializationMode.Unspecified).Date,
                            XmlConvert.ToBoolean(Text(call, "countPendingSalesAsSettled")));
                        account.LookupsRemaining--;
                        login.LookupsRemaining = account.LookupsRemaining;
                        report.Login = login;
                        return report;
                }
            }
            throw new NotSupportedException("Unknown method " + method + ".");
        }

        private static string Decode(string base64)
        {
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(base64 ?? ""));
            }
            catch (FormatException)
            {
                throw new FormatException("The uploaded listings could not be read.");
            }
        }

        private static IEnumerable<string[]> Directory()
        {
            foreach (string line in System.IO.File.ReadAllLines(StandInServer.DataFile("mls-directory.txt")))
            {
                if (line.Length > 0 && !line.StartsWith("#")) yield return line.Split('|');
            }
        }
    }
}
