/*
 * The first two tests sign in to the location wizard on a StandInServer and geocode the address
 * page's rows. They then fix rows by choosing a candidate or typing coordinates and move on to the
 * map. The remaining tests feed GeocodeDataCollection and AddressData hand-built service answers
 * and inputs to pin down candidate ranking, refusal messages, address validation and the parsing
 * of user-entered coordinates.
 */
using System;
using System.Windows.Forms;
using Branevik.LocationProxyClient;
using Branevik.LocationProxyClient.LocationService;
using Branevik.TraLoc;
using Branevik.TraLoc.Gui;
using Branevik.TraOleNet;
using Xunit;
using Server = Branevik.StandInServer.StandInServer;

namespace Branevik.Tests.TraLoc
{
    public class GeocodeTests
    {
        /// <summary>
        /// Returns the list row's status, longitude and error text, which are columns 4, 5 and 7.
        /// </summary>
        private static string[] Line(ListView list, int i)
        {
            ListViewItem item = list.Items[i];
            return new[] { item.SubItems[4].Text, item.SubItems[5].Text, item.SubItems[7].Text };
        }

        [Fact]
        public void GeocodeSettlesTheAddressesOnThePage()
        {
            using (Server server = new Server(Ui.FreePort()))
            {
                string user = Wiz.PaidUser(server);
                Ui.Run(() =>
                {
                    ParentWizardForm f = Wiz.Open(server);
                    Wiz.Login(f, user, "secret-1");
                    AddressControl page = (AddressControl)f.CurrentElement;
                    ListView list = Wiz.Get<ListView>(page, "addressList");
                    // Before geocoding, the fifth row is already User Specified and the fourth is
                    // flagged for its short zip.
                    Assert.Equal("User Specified", Line(list, 4)[0]);
                    Assert.Equal("The zip code must be 5 digits in length.", Line(list, 3)[2]);
                    // Geocoding fills the first three rows with the three server outcomes. The row
                    // with the address error stays Not Geocoded, and the user-specified row is
                    // left alone.
                    Wiz.Click(page, "geocodeButton");
                    Assert.Equal("Single Result", Line(list, 0)[0]);
                    Assert.Equal("Multiple Results", Line(list, 1)[0]);
                    Assert.Equal("No Results", Line(list, 2)[0]);
                    Assert.Equal("Not Geocoded", Line(list, 3)[0]);
                    Assert.Equal("User Specified", Line(list, 4)[0]);
                    Assert.Equal(7, f.MapsRemainingCount);

                    // Selecting the multiple-results row fills candidateBox with its four
                    // candidates. Choosing the third one changes the longitude shown and stores
                    // SelectedIndex 2.
                    list.Items[1].Selected = true;
                    ComboBox candidates = Wiz.Get<ComboBox>(page, "candidateBox");
                    Assert.Equal(4, candidates.Items.Count);
                    string first = Line(list, 1)[1];
                    candidates.SelectedIndex = 2;
                    Assert.NotEqual(first, Line(list, 1)[1]);
                    Assert.Equal(2, page.Addresses[1].GeocodeData.SelectedIndex);

                    list.Items[2].Selected = true;
                    // A non-decimal longitude turns the row into Geocode Error with an empty
                    // longitude. A valid pair then makes it User Specified.
                    Wiz.Get<TextBox>(page, "longitudeTextBox").Text = "abc";
                    Wiz.Get<TextBox>(page, "latitudeTextBox").Text = "40.5";
                    Wiz.Click(page, "setCoordsButton");
                    Assert.Equal(new[] { "Geocode Error", "", "The user-specified longitude must be a decimal value" }, Line(list, 2));
                    Wiz.Get<TextBox>(page, "longitudeTextBox").Text = "-90.25";
                    Wiz.Click(page, "setCoordsButton");
                    Assert.Equal(new[] { "User Specified", "-90.25", "" }, Line(list, 2));

                    // Next names an unresolved comparable but not one that is already resolved.
                    // Unchecking two rows lets the wizard reach the map.
                    Wiz.Click(f, "nextButton");
                    Assert.Contains("Comparable 3", Ui.LastDialog);
                    Assert.DoesNotContain("Comparable 2", Ui.LastDialog);
                    list.Items[3].Checked = false;
                    list.Items[0].Checked = false;
                    Wiz.Click(f, "nextButton");
                    Assert.IsType<MapControl>(f.CurrentElement);
                    f.Dispose();
                });
            }
        }

        [Fact]
        public void PaidAccountWithoutMapsGetsTheNoLookupsMessage()
        {
            using (Server server = new Server(Ui.FreePort()))
            {
                // A paid account with zero maps: every row that can be geocoded gets Geocode Error
                // with the no-lookups message.
                string user = Wiz.PaidUser(server, 0);
                Ui.Run(() =>
                {
                    ParentWizardForm f = Wiz.Open(server);
                    Wiz.Login(f, user, "secret-1");
                    AddressControl page = (AddressControl)f.CurrentElement;
                    Wiz.Click(page, "geocodeButton");
                    ListView list = Wiz.Get<ListView>(page, "addressList");
                    for (int i = 0; i < 3; i++)
                    {
                        Assert.Equal("Geocode Error", Line(list, i)[0]);
                        Assert.StartsWith("Your account has no map lookups remaining.", Line(list, i)[2]);
                    }
                    f.Dispose();
                });
            }
        }

        /// <summary>
        /// Builds one candidate per score, with the formatted address "a" plus the score and a
        /// latitude equal to the score.
        /// </summary>
        private static MassGeocodeSingleResult Answer(LoginResultProxy login, params double[] scores)
        {
            FindResult[] found = Array.ConvertAll(scores, s => new FindResult { Score = s, FoundLocation = new Location {
                Address = new Address { FormattedAddress = "a" + s }, LatLong = new LatLong { Latitude = s } } });
            return new MassGeocodeSingleResult { Result = new GeocodeResultWrapper { Login = login,
                GeoResult = new GeocodeResult { Result = new FindResults { Results = found } } } };
        }

        private static LoginResultProxy Paid()
        {
            // A valid, unexpired login with 3 maps left.
            return new LoginResultProxy { LoginIsValid = true, ExpireDate = DateTime.UtcNow.AddDays(9), MapsRemainingAfterOp = 3 };
        }

        [Fact]
        public void CandidatesAreRankedHighestScoreFirst()
        {
            GeocodeDataCollection g = new GeocodeDataCollection();
            // The scores 0.3333, 1 and 0.6667 come back as a1, a0.6667, a0.3333. The best
            // candidate is selected, and more than one candidate means Multiple Results.
            g.SetGeocodedAddressData(Answer(Paid(), 0.3333, 1, 0.6667), new AppVariables());
            Assert.Equal(new[] { "a1", "a0.6667", "a0.3333" }, Array.ConvertAll(g.Geocodes, d => d.FormattedAddress));
            Assert.Equal(0, g.SelectedIndex);
            Assert.Equal("Multiple Results", g.StatusMessage);
        }

        [Fact]
        public void RefusedLookupsGiveAnErrorAndNoCandidates()
        {
            AppVariables app = new AppVariables();
            // Every refused answer must give Geocode Error and no candidates; the helper returns
            // the message so each case can be checked.
            Func<MassGeocodeSingleResult, string> run = r =>
            {
                GeocodeDataCollection g = new GeocodeDataCollection();
                g.SetGeocodedAddressData(r, app);
                Assert.Equal("Geocode Error", g.StatusMessage);
                Assert.Equal(0, g.CandidateCount);
                return g.ErrorMessage;
            };
            // A transport error passes through unchanged, and a service message gets a fixed
            // prefix. A default LoginResultProxy is treated as bad credentials. Expiry and zero
            // maps left each refuse the lookup even though a candidate was returned.
            Assert.Equal("down", run(new MassGeocodeSingleResult { Error = new Exception("down") }));
            LoginResultProxy l = Paid();
            l.ErrorMessage = "busy";
            Assert.Equal("BRANEVIK Service Message:  busy", run(Answer(l, 1)));
            Assert.Equal("The username and/or password you entered is invalid.", run(Answer(new LoginResultProxy(), 1)));
            l = Paid();
            l.Expired = true;
            Assert.StartsWith("Your account has expired", run(Answer(l, 1)));
            l = Paid();
            l.MapsRemainingAfterOp = 0;
            Assert.StartsWith("Your account has no map lookups remaining.", run(Answer(l, 1)));
            // An answer with no candidates gives No Results and SelectedIndex -1.
            GeocodeDataCollection none = new GeocodeDataCollection();
            none.SetGeocodedAddressData(Answer(Paid()), app);
            Assert.Equal("No Results", none.StatusMessage);
            Assert.Equal(-1, none.SelectedIndex);
        }

        [Fact]
        public void AddressErrorsNameWhatIsWrong()
        {
            // Builds a comparable address from the four parts and returns its error text, where
            // null means the address can be geocoded.
            Func<string, string, string, string, string> error = (city, state, zip, plus4) =>
                new AddressData(TraAddressType.TYPE_COMP, 1, "", "1 Main St", city, state, zip, plus4, "", "").GetAddressError();
            // City and state alone are enough, and so are a zip and a 4-digit extension alone.
            Assert.Null(error("Springfield", "IL", "", ""));
            Assert.Null(error("", "", "62701", "1234"));
            Assert.Equal("The zip code must be 5 digits in length.", error("Springfield", "IL", "6270", ""));
            Assert.Equal("The zip code must contain only numeric characters.", error("", "", "6270A", ""));
            Assert.StartsWith("The zip code's 4-digit extension must", error("", "", "62701", "12a"));
            Assert.StartsWith("The zip code's extension must be", error("", "", "62701", "12345"));
            Assert.Equal("An empty zip code can not have a 4-digit extension.", error("Springfield", "IL", "", "1234"));
            // A one-letter state with no zip counts as incomplete.
            Assert.Equal("Incomplete addresses can not be geocoded.", error("Springfield", "I", "", ""));
        }

        [Fact]
        public void UserCoordinatesMustBothBeDecimals()
        {
            GeocodeDataCollection g = new GeocodeDataCollection();
            // The street's leading space and the blank extension are dropped from the formatted
            // address, and the empty city is left out.
            Action<string, string> set = (lon, lat) => g.SetGeocodedAddressData(" 1 Main St", "", "NY", "10001", " ", lon, lat);
            set("x", "y");
            Assert.Equal("The user-specified longitude and latitude must be decimal values.", g.ErrorMessage);
            set("-73.9", "y");
            Assert.Equal("The user-specified latitude must be a decimal value.", g.ErrorMessage);
            set("-73.9", "40.7");
            Assert.Equal("User Specified", g.StatusMessage);
            Assert.Null(g.ErrorMessage);
            Assert.Equal("1 Main St, NY, 10001", g.Geocodes[0].FormattedAddress);
            Assert.Equal(40.7, g.Geocodes[0].Coords.Latitude);
        }
    }
}
