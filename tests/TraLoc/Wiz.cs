/*
 * Drives ParentWizardForm by control name. Open builds a window on a new report from Report, and
 * Login, Click and Command fill boxes and press buttons or menu items. Error reads a page's error
 * provider by reflection, and User and PaidUser make account names on the server.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Branevik.TraLoc;
using Branevik.TraLoc.Gui;
using Branevik.TraLoc.Settings;
using Server = Branevik.StandInServer.StandInServer;

namespace Branevik.Tests.TraLoc
{
    /// <summary>Drives TraLoc's window as a user does, against the stand-in server in-process.</summary>
    internal static class Wiz
    {
        /// <summary>Keeps the settings the tests save (Mono: under XDG_DATA_HOME) out of the user's own.</summary>
        static Wiz()
        {
            // A new GUID-named directory per test process; the static constructor runs before any
            // Wiz member, so both variables are set before settings are first read.
            string dir = Path.Combine(Path.GetTempPath(), "traloc-settings-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dir);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
        }

        public static string Report()
        {
            string path = Path.Combine(Ui.NewTraDir(), "report.tri");
            // Rows cover a subject with plus-four, a comp with no zip, one in state ZZ, one with a
            // four-digit zip, and one carrying two coordinates whose last is the latitude.
            File.WriteAllLines(path, new[] { "TYPE|URAR",
                "ADDRESS|TYPE_HOME|0|S|1 Main St|Springfield|IL|62701|1234||",
                "ADDRESS|TYPE_COMP|1|C1|200 Oak Ave|Springfield|IL||||",
                "ADDRESS|TYPE_COMP|2|C2|5 Elm St|Nowhere|ZZ||||",
                "ADDRESS|TYPE_COMP|3|C3|9 Pine Rd|Springfield|IL|6270|||",
                "ADDRESS|TYPE_COMP|4|C4|17 Lake Dr|Madison|WI|53703||-89.39|43.07" });
            return path;
        }

        /// <summary>Opens the window on a fresh report; a null server gives a port nobody answers.</summary>
        public static ParentWizardForm Open(Server server, TraStreetConfig settings = null)
        {
            // The default config starts with an empty user and password and doesn't save the
            // password; a passed config is kept except for its ServiceUrl.
            if (settings == null)
            {
                settings = new TraStreetConfig();
                settings.SavePassword = false;
                settings.Password = settings.UserId = "";
            }
            // With a null server the port is free when chosen and nothing is started on it, so
            // calls fail.
            settings["ServiceUrl"] = server == null ? "http://127.0.0.1:" + Ui.FreePort() + "/location/Service.asmx" : server.UrlLocation;
            ParentWizardForm f = new ParentWizardForm(new AppVariables(), settings, Report());
            f.Show();
            return f;
        }

        public static T Get<T>(Control root, string name) where T : Control
        {
            // Controls.Find searches all descendants; the first match is used, and no match throws
            // IndexOutOfRangeException.
            return (T)root.Controls.Find(name, true)[0];
        }

        public static void Click(Control root, string button)
        {
            Get<Button>(root, button).PerformClick();
        }

        public static void Login(ParentWizardForm f, string user, string password)
        {
            Get<TextBox>(f, "usernameTextBox").Text = user;
            Get<TextBox>(f, "passwordTextBox").Text = password;
            Click(f, "nextButton");
        }

        public static void Command(ParentWizardForm f, string item)
        {
            // Each top-level item is cast to ToolStripMenuItem, and a matching item in every menu
            // is clicked.
            foreach (ToolStripMenuItem menu in f.MainMenuStrip.Items)
            {
                if (menu.DropDownItems.ContainsKey(item))
                {
                    menu.DropDownItems[item].PerformClick();
                }
            }
        }

        /// <summary>The input error the page flags on a field.</summary>
        public static string Error(Control page, string field)
        {
            // errorShower is a private field declared on AbstractWizardElement, so it is looked up
            // on that type, not on the page's own type.
            ErrorProvider p = (ErrorProvider)typeof(AbstractWizardElement)
                .GetField("errorShower", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
            return p.GetError(Get<Control>(page, field));
        }

        public static string User()
        {
            // "u" plus 12 hex digits of a new GUID, so names don't clash across tests.
            return "u" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        /// <summary>A new user whose account a test's in-process call sets paid.</summary>
        public static string PaidUser(Server server, int maps = 10)
        {
            string user = User();
            // The account is paid until 30 days from now with the given number of maps, 10 by
            // default.
            server.Accounts.SetPaid(user, DateTime.UtcNow.AddDays(30), maps);
            return user;
        }
    }
}
