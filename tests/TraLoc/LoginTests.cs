/*
 * Exercises the login page of ParentWizardForm end to end. Most tests start an in-process server
 * on a free port and create a paid account through Wiz.PaidUser before entering Ui.Run. Inside the
 * run they open the window, fill fields and press buttons or menu items through Wiz, then assert
 * which wizard page is current and what Ui recorded as dialogs. Tests that open with a null server
 * aim at a port nothing answers, so login fails there. Each form is disposed at the end of its
 * run.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Branevik.Lib.Util;
using Branevik.TraLoc;
using Branevik.TraLoc.Data;
using Branevik.TraLoc.Gui;
using Branevik.TraLoc.Settings;
using Branevik.TraOleNet;
using Xunit;
using Server = Branevik.StandInServer.StandInServer;

namespace Branevik.Tests.TraLoc
{
    public class LoginTests
    {
        [Fact]
        public void FirstLoginGoesOnToTheAddressPage()
        {
            using (Server server = new Server(Ui.FreePort()))
            {
                // PaidUser's default grants 10 maps, the count MapsRemainingCount is checked
                // against after login.
                string user = Wiz.PaidUser(server);
                Ui.Run(() =>
                {
                    ParentWizardForm f = Wiz.Open(server);
                    // The title is undocked, shrunk to zero width and drawn into a 1x1 bitmap, so
                    // painting it at that size must not throw before the login goes on.
                    GradientLabel title = Wiz.Get<GradientLabel>(f, "titleLabel");
                    title.Dock = DockStyle.None;
                    title.Width = 0;
                    title.DrawToBitmap(new Bitmap(1, 1), new Rectangle(0, 0, 1, 1));
                    Wiz.Login(f, user, "secret-1");
                    // A good first login lands straight on the address page, and the form keeps
                    // that same page as LastAddressControl.
                    AddressControl page = Assert.IsType<AddressControl>(f.CurrentElement);
                    Assert.Same(page, f.LastAddressControl);
                    Assert.Equal(10, f.MapsRemainingCount);
                    ListView list = Wiz.Get<ListView>(page, "addressList");
                    // The five rows are the five ADDRESS lines of Wiz.Report; the subject's zip
                    // 62701 and plus-four 1234 are joined with a hyphen in column 3, after the
                    // street in column 2.
                    Assert.Equal(5, list.Items.Count);
                    Assert.Equal("1 Main St", list.Items[0].SubItems[2].Text);
                    Assert.Equal("Springfield, IL 62701-1234", list.Items[0].SubItems[3].Text);
                    // changeLoginItem takes the user back to the login page.
                    Wiz.Command(f, "changeLoginItem");
                    Assert.IsType<LoginControl>(f.CurrentElement);
                    f.Dispose();
                });
            }
        }

        [Fact]
        public void WrongPasswordIsRefusedAndCleared()
        {
            using (Server server = new Server(Ui.FreePort()))
            {
                string user = Wiz.PaidUser(server);
                Ui.Run(() =>
                {
                    ParentWizardForm f = Wiz.Open(server);
                    // A good login comes first, so the refusal below happens after an earlier
                    // success on the same form.
                    Wiz.Login(f, user, "secret-1");
                    Wiz.Command(f, "changeLoginItem");
                    Wiz.Login(f, user, "secret-2");
                    Assert.IsType<LoginControl>(f.CurrentElement);
                    // The refused password box is emptied, and the invalid-login text is shown in
                    // a dialog.
                    Assert.Equal("", Wiz.Get<TextBox>(f, "passwordTextBox").Text);
                    Assert.Equal("The username and/or password you entered is invalid.", Ui.LastDialog);
                    // The refusal clears LastAddressControl, so the address page from the earlier
                    // success is no longer kept.
                    Assert.Null(f.LastAddressControl);
                    f.Dispose();
                });
            }
        }

        [Fact]
        public void ChangePasswordRefusesBadInputThenWorks()
        {
            using (Server server = new Server(Ui.FreePort()))
            {
                string user = Wiz.PaidUser(server);
                Ui.Run(() =>
                {
                    ParentWizardForm f = Wiz.Open(server);
                    Wiz.Login(f, user, "secret-1");
                    Wiz.Command(f, "changePasswordItem");
                    Control page = f.CurrentElement;
                    Assert.IsType<ChangePasswordControl>(page);
                    // Each call fills all three boxes on the same page and clicks Next; a bad
                    // entry leaves the page current with an error on one field.
                    Action<string, string, string> change = (old, pw, retype) =>
                    {
                        Wiz.Get<TextBox>(page, "oldPasswordTextBox").Text = old;
                        Wiz.Get<TextBox>(page, "newPasswordTextBox").Text = pw;
                        Wiz.Get<TextBox>(page, "retypePasswordTextBox").Text = retype;
                        Wiz.Click(f, "nextButton");
                    };
                    // Five characters fails the minimum-length check on the new password.
                    change("secret-1", "short", "short");
                    Assert.Contains("at least eight", Wiz.Error(page, "newPasswordTextBox"));
                    change("secret-1", "secret-1", "secret-1");
                    Assert.Equal("The old and new passwords are the same.", Wiz.Error(page, "newPasswordTextBox"));
                    // secret-22 and secret-23 pass length and differ from the old password, so
                    // only the retype check fails, and that error sits on the retype box.
                    change("secret-1", "secret-22", "secret-23");
                    Assert.Equal("New password and retyped password do not match.", Wiz.Error(page, "retypePasswordTextBox"));
                    Assert.Same(page, f.CurrentElement);
                    change("secret-1", "secret-22", "secret-22");
                    // A good change returns to the login page, and only the new password is then
                    // tried.
                    Assert.IsType<LoginControl>(f.CurrentElement);
                    Wiz.Login(f, user, "secret-22");
                    Assert.IsType<AddressControl>(f.CurrentElement);
                    f.Dispose();
                });
            }
        }

        [Fact]
        public void SavedPasswordPrefillsTheNextStartAndLogsIn()
        {
            using (Server server = new Server(Ui.FreePort()))
            {
                string user = Wiz.PaidUser(server);
                Ui.Run(() =>
                {
                    ParentWizardForm f = Wiz.Open(server);
                    // Remember-password is checked before logging in, so the login saves the user
                    // and password to the settings.
                    Wiz.Get<CheckBox>(f, "rememberPasswdCheckBox").Checked = true;
                    Wiz.Login(f, user, "secret-1");
                    f.Dispose();
                    // A fresh TraStreetConfig reads back what the first window saved, unlike
                    // Wiz.Open's default, which blanks the user and password.
                    f = Wiz.Open(server, new TraStreetConfig());
                    Assert.Equal(user, Wiz.Get<TextBox>(f, "usernameTextBox").Text);
                    // The box is prefilled with the SHA-1 hash string of the password, not the
                    // password itself, and Next with that hash still logs in.
                    Assert.Equal(StringUtility.SHA1HashString("secret-1"), Wiz.Get<TextBox>(f, "passwordTextBox").Text);
                    Wiz.Click(f, "nextButton");
                    Assert.IsType<AddressControl>(f.CurrentElement);
                    f.Dispose();
                });
            }
        }

        [Fact]
        public void EmptyFieldsAreBothFlagged()
        {
            Ui.Run(() =>
            {
                // No server is needed; the empty-field checks must fire before any connection is
                // tried.
                ParentWizardForm f = Wiz.Open(null);
                // A single space counts as an empty user name, just as "" does for the password.
                Wiz.Login(f, " ", "");
                Assert.Equal("Please enter your user name.", Wiz.Error(f.CurrentElement, "usernameTextBox"));
                Assert.Equal("Please enter your account password.", Wiz.Error(f.CurrentElement, "passwordTextBox"));
                // Both problems show only as field errors; no dialog appears.
                Assert.Empty(Ui.Dialogs);
                f.Dispose();
            });
        }

        [Fact]
        public void UnpaidAccountIsRefusedWithTheExpiryMessage()
        {
            using (Server server = new Server(Ui.FreePort()))
            {
                Ui.Run(() =>
                {
                    ParentWizardForm f = Wiz.Open(server);
                    // Wiz.User makes a name never set paid, so login is refused and
                    // MapsRemainingCount stays 0.
                    Wiz.Login(f, Wiz.User(), "secret-1");
                    Assert.IsType<LoginControl>(f.CurrentElement);
                    Assert.StartsWith("Your account has expired as of", Ui.LastDialog);
                    Assert.Equal(0, f.MapsRemainingCount);
                    f.Dispose();
                });
            }
        }

        [Fact]
        public void FailedAndCancelledLoginsStayOnLogin()
        {
            Ui.Run(() =>
            {
                ParentWizardForm f = Wiz.Open(null);
                // Nothing listens on the port, so the connection fails, the status bar reads
                // "Error logging in." and exactly one dialog is shown.
                Wiz.Login(f, "someone", "secret-1");
                Assert.IsType<LoginControl>(f.CurrentElement);
                Assert.Equal("Error logging in.", f.StatusBarText);
                Assert.Single(Ui.Dialogs);
                f.Dispose();
            });
            // Port 0 lets the system pick a free loopback port; the listener accepts connections
            // but never answers, so the login request hangs until cancelled.
            System.Net.Sockets.TcpListener silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                Ui.Run(() =>
                {
                    ParentWizardForm f = Wiz.Open(null);
                    f.TraStreetSettings["ServiceUrl"] = "http://127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port + "/";
                    // The timer ticks on the UI thread while the login waits, stops itself so
                    // Cancel is clicked only once, and clicks it after 500 ms.
                    Timer t = new Timer { Interval = 500 };
                    t.Tick += (s, e) => { t.Stop(); Wiz.Click(f, "cancelButton"); };
                    t.Start();
                    Wiz.Login(f, "someone", "secret-1");
                    Assert.Equal("Login cancelled.", f.StatusBarText);
                    Assert.IsType<LoginControl>(f.CurrentElement);
                    f.Dispose();
                });
            }
            finally
            {
                // Stopping in finally frees the port even when an assertion fails.
                silent.Stop();
            }
        }

        [Fact]
        public void TriReaderReadsAddressesAndRefusesBadReports()
        {
            string report = Wiz.Report();
            // The fifth row of Wiz.Report is comp C4: index 4, zip 53703, and 43.07 from its last
            // field as the latitude.
            AddressData[] a = TriFileReader.ReadAddresses(report);
            Assert.Equal(5, a.Length);
            Assert.Equal(TraAddressType.TYPE_COMP, a[4].TraAddrType);
            Assert.Equal(4, a[4].CompIndex);
            Assert.Equal("53703", a[4].Zip);
            Assert.Equal("43.07", a[4].Latitude);
            // The appended comp row has "x" where the index belongs, so reading the report now
            // throws InvalidDataException.
            File.AppendAllText(report, "ADDRESS|TYPE_COMP|x|C|1 St|A|B|||\n");
            Assert.Throws<InvalidDataException>(() => TriFileReader.ReadAddresses(report));
            Ui.Run(() =>
            {
                // Main given a path that doesn't exist returns 1 and shows a dialog starting "The
                // report could not be read.".
                Assert.Equal(1, Program.Main(new[] { report + ".missing" }));
                Assert.StartsWith("The report could not be read.", Ui.LastDialog);
            });
        }
    }
}
