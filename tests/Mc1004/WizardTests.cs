/*
 * Drives WizardForm through its real pages against a StandInServer that runs in-process on a free
 * port. Each test gets its own server, report file and seeded settings, and must call Paid before
 * Start because the server signs the customer in on every call. The helpers Start, NextTo,
 * ToOptions and ToAnalyze walk the pages in order. Ui.WaitFor bridges the asynchronous service
 * calls, and messages the wizard shows are read from Ui.Dialogs and Ui.LastDialog. The report file
 * is then inspected for the CELL and IMAGE lines that the transfer writes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Branevik.Service1004mc.Gui;
using Branevik.Service1004mc.Util;
using Branevik.Service1004mc.WebService;
using Branevik.StandInServer;
using Branevik.TraOleNet;
using Xunit;

namespace Branevik.Tests.Mc1004
{
    /// <summary>The wizard's jobs, driven through its window and pages against the in-process server.</summary>
    public class WizardTests : IDisposable
    {
        /// <summary>
        /// A server per test instance keeps account state, such as spent lookups, from carrying
        /// over between tests; Dispose shuts it down.
        /// </summary>
        private readonly StandInServer.StandInServer server = new StandInServer.StandInServer(Ui.FreePort());
        private readonly string report;
        private readonly AppHelper settings = new AppHelper();
        private WizardForm form;

        public WizardTests()
        {
            report = Path.Combine(Ui.NewTraDir(), "report.tri");
            // Gives the transfer a URAR form with two image slots. The tests read back CELL and
            // IMAGE lines that are added to this file.
            File.WriteAllLines(report, new[] { "TYPE|URAR", "SLOT|MAC_IMAGE1", "SLOT|MAC_IMAGE2" });
            // Settings are reset because AppHelper values persist: a later new AppHelper() reads
            // back what was saved. Without the reset, one test's choices would leak into the next.
            settings.State = "";
            settings.Mls = "";
            // A fixed search date, which OptionsShownAndKept expects the date picker to show.
            settings.ListingSearchDate = new DateTime(2026, 6, 15);
            settings.CountPendingSales = false;
            settings.TransferToMarketAnalysisCharts = true;
        }

        public void Dispose() => server.Dispose();

        /// <summary>
        /// Account c1 expires the given number of days from today (UTC). Tests that never call this
        /// see c1 as expired, which SignInRefusedWhenUnpaid relies on.
        /// </summary>
        private void Paid(int days, int lookups) => server.Accounts.SetPaid("c1", DateTime.UtcNow.Date.AddDays(days), lookups);

        /// <summary>
        /// Resolves files in the data folder beside this test folder, using the compile-time path
        /// of this source file.
        /// </summary>
        private static string Data(string name, [CallerFilePath] string src = "") => Path.Combine(Path.GetDirectoryName(src), "..", "data", name);

        /// <summary>
        /// Searches child controls recursively and takes the first match. A missing name throws,
        /// because index 0 of an empty array is out of range.
        /// </summary>
        private static T Find<T>(Control c, string name) where T : Control => (T)c.Controls.Find(name, true)[0];

        /// <summary>
        /// The current page is the first child of pagePanel.
        /// </summary>
        private WizardControlBase Page => (WizardControlBase)Find<Panel>(form, "pagePanel").Controls[0];

        private Button NextButton => Find<Button>(form, "nextButton");

        private void Start()
        {
            form = new WizardForm(settings);
            Service service = new Service { Url = server.Url1004mc };
            // Customer id c1 matches the account that Paid sets up; the report path is where the
            // transfer writes.
            form.SetCurrentControl(new IntroWizardControl(settings, new TraToolkit(), form, service, "c1", "h1", report), false);
            form.Show();
        }

        private void Next() => NextButton.PerformClick();

        private void Back() => Find<Button>(form, "backButton").PerformClick();

        /// <summary>
        /// Waits until the new page arrives, since the service calls complete after the click
        /// returns through the busy page.
        /// </summary>
        private T NextTo<T>() where T : WizardControlBase
        {
            Next();
            Ui.WaitFor(() => Page is T);
            return (T)Page;
        }

        /// <summary>From the intro page to the options page with the provider saved from an earlier run.</summary>
        private OptionsWizardControl ToOptions()
        {
            settings.State = "TX";
            settings.Mls = "Hill Country Listing Exchange";
            Start();
            NextTo<MlsWizardControl>();
            Ui.WaitFor(() => Find<ListBox>(form, "providersListBox").SelectedItem != null);
            return NextTo<OptionsWizardControl>();
        }

        /// <summary>
        /// An empty condo path is allowed here; the lookup tests pass one.
        /// </summary>
        private AnalyzeWizardControl ToAnalyze(string market, string condo)
        {
            ToOptions();
            NextTo<UploadWizardControl>();
            Find<TextBox>(form, "marketFileTextBox").Text = market;
            Find<TextBox>(form, "condoFileTextBox").Text = condo;
            return NextTo<AnalyzeWizardControl>();
        }

        /// <summary>
        /// Turns the CELL lines of one form into name=value strings so they can be compared
        /// directly.
        /// </summary>
        private string[] Cells(string form) => TraToolkit.ReadLines(report).Where(f => f[0] == "CELL" && f[1] == form).Select(f => f[2] + "=" + f[3]).ToArray();

        [Fact]
        public void SignInRefusedWhenUnpaid() => Ui.Run(() =>
        {
            Start();
            Next();
            // Next immediately shows the busy page, where the same button reads &Cancel. The
            // expired-account message arrives later, and the wizard then falls back to the intro
            // page.
            Assert.IsType<BusyWizardControl>(Page);
            Assert.Equal("&Cancel", NextButton.Text);
            Ui.WaitFor(() => Ui.LastDialog != null);
            Assert.StartsWith("Your account expired on ", Ui.LastDialog);
            Ui.WaitFor(() => Page is IntroWizardControl);
        });

        [Fact]
        public void StatesListedAfterSignIn() => Ui.Run(() =>
        {
            Paid(30, 10);
            Start();
            NextTo<MlsWizardControl>();
            // States appear once each, in the order they are first seen in the directory file.
            Assert.Equal(new object[] { "CA", "OR", "TX", "WA" }, Find<ComboBox>(form, "statesDropDown").Items.Cast<object>());
            Assert.Contains("10 lookups remaining", Find<Label>(form, "statusLabel").Text);
            // Pumping for a while makes sure no late warning appears for an account with 30 days
            // and 10 lookups.
            Ui.Pump(200);
            Assert.Empty(Ui.Dialogs);
        });

        /// <summary>
        /// Three lookups left, or two days left, each trigger a warning, while 10 lookups and 30
        /// days do not.
        /// </summary>
        [Theory]
        [InlineData(30, 3, "You have 3 lookups remaining.")]
        [InlineData(2, 10, "Your account has 2 days remaining until")]
        public void LowAccountWarned(int days, int lookups, string warning) => Ui.Run(() =>
        {
            Paid(days, lookups);
            Start();
            NextTo<MlsWizardControl>();
            Ui.WaitFor(() => Ui.LastDialog != null);
            // Newlines are flattened so the expected prefix can match even if the message wraps.
            Assert.StartsWith(warning, Ui.LastDialog.Replace(Environment.NewLine, " "));
        });

        [Fact]
        public void ProvidersOfStateListedAndRestored() => Ui.Run(() =>
        {
            Paid(30, 10);
            settings.State = "TX";
            settings.Mls = "Gulf Plains Multiple Listing Service";
            Start();
            MlsWizardControl mls = NextTo<MlsWizardControl>();
            ListBox providers = Find<ListBox>(form, "providersListBox");
            Ui.WaitFor(() => providers.Items.Count > 0);
            // The state's providers come first, then a blank separator at index 3, then the fixed
            // Calculation Verification File entry.
            Assert.Equal(new[] { "Lone Star Area Listing Service", "Gulf Plains Multiple Listing Service", "Hill Country Listing Exchange", "", "Calculation Verification File" },
                providers.Items.Cast<object>().Select(i => i.ToString()));
            Assert.Equal("TX", Find<ComboBox>(form, "statesDropDown").SelectedItem);
            Assert.Equal("Gulf Plains Multiple Listing Service", providers.SelectedItem.ToString());

            // Selecting the blank entry disables Next. Calling BeginGetNext directly still shows
            // the validation message and keeps the same page.
            providers.SelectedIndex = 3;
            Assert.False(NextButton.Enabled);
            mls.BeginGetNext();
            Assert.Equal("An MLS provider must be selected from the list before proceeding.", Ui.LastDialog);
            Assert.Same(mls, Page);

            providers.SelectedIndex = 0;
            NextTo<OptionsWizardControl>();
            // A fresh AppHelper reads the provider that was saved when the page was left.
            Assert.Equal("Lone Star Area Listing Service", new AppHelper().Mls);
        });

        [Fact]
        public void OptionsShownAndKept() => Ui.Run(() =>
        {
            Paid(30, 10);
            settings.CountPendingSales = true;
            settings.TransferToMarketAnalysisCharts = false;
            ToOptions();
            DateTimePicker date = Find<DateTimePicker>(form, "analysisDatePicker");
            Assert.Equal(new DateTime(2026, 6, 15), date.Value.Date);
            Assert.True(Find<RadioButton>(form, "settledRadioButton").Checked);
            Assert.False(Find<CheckBox>(form, "chartsCheckBox").Checked);

            // The time of day set on the picker is dropped when saved; only the date is kept.
            date.Value = new DateTime(2026, 5, 31, 14, 30, 0);
            Find<CheckBox>(form, "chartsCheckBox").Checked = true;
            // Unchecking settled saves CountPendingSales as false.
            Find<RadioButton>(form, "settledRadioButton").Checked = false;
            NextTo<UploadWizardControl>();
            AppHelper saved = new AppHelper();
            Assert.Equal(new DateTime(2026, 5, 31), saved.ListingSearchDate);
            Assert.False(saved.CountPendingSales);
            Assert.True(saved.TransferToMarketAnalysisCharts);
        });

        [Fact]
        public void UploadNeedsMarketFileAndBackGoesPageByPage() => Ui.Run(() =>
        {
            Paid(30, 10);
            ToOptions();
            UploadWizardControl upload = NextTo<UploadWizardControl>();
            // With no market file, Next shows the message and the upload page stays.
            Next();
            Assert.Equal("A market listings file must be selected before proceeding.", Ui.LastDialog);
            Assert.Same(upload, Page);
            Find<TextBox>(form, "marketFileTextBox").Text = Data("market.csv");
            NextTo<AnalyzeWizardControl>();
            // On the analyze page, the Next button is relabelled &Analyze.
            Assert.Equal("&Analyze", NextButton.Text);

            // Back moves one page at a time and reuses the same upload page instance. On the intro
            // page, Back is disabled.
            Back();
            Assert.Same(upload, Page);
            Back();
            Assert.IsType<OptionsWizardControl>(Page);
            Back();
            Assert.IsType<MlsWizardControl>(Page);
            Back();
            Assert.IsType<IntroWizardControl>(Page);
            Assert.False(Find<Button>(form, "backButton").Enabled);
        });

        [Fact]
        public void CancelOnBusyPageReturnsToCallingPage() => Ui.Run(() =>
        {
            Paid(30, 10);
            Start();
            IntroWizardControl intro = (IntroWizardControl)Page;
            Next();
            BusyWizardControl busy = (BusyWizardControl)Page;
            // The server answer arrives while the busy page is still up. Cancel must then discard
            // it: the test returns to the intro page, finds the busy page disposed, sees no dialog
            // after a second of pumping, and checks that Next still works.
            System.Threading.Thread.Sleep(500); // the answer arrives before Cancel is pressed
            Next();
            Assert.Same(intro, Page);
            Assert.True(busy.IsDisposed);
            Ui.Pump(1000);
            Assert.Same(intro, Page);
            Assert.Empty(Ui.Dialogs);
            NextTo<MlsWizardControl>();
        });

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AnalyzeFillsReport(bool charts) => Ui.Run(() =>
        {
            Paid(30, 10);
            settings.TransferToMarketAnalysisCharts = charts;
            ToAnalyze(Data("market.csv"), Data("condo.csv"));
            NextTo<CompleteWizardControl>();
            // One lookup was spent, so 10 becomes 9.
            Assert.Contains("9 lookups remaining", Find<Label>(form, "statusLabel").Text);
            // These values come from data/market.csv and condo.csv through MarketAnalysis, and the
            // URAR cells must appear in exactly this order.
            Assert.Equal(new[] { "QTY,~LIST_COMPS=6", "MEA,SB,27,DO,~MIN=259000", "MEA,SB,27,DO,~MAX=349000",
                "QTY,~SALES_COMPS=14", "MEA,SB,26,DO,~MIN=199000", "MEA,SB,26,DO,~MAX=405000" }, Cells("URAR"));
            string[] mc = Cells("1004MC");
            Assert.Contains("1004MC_TOTAL_SALES_INV_7_12=6", mc);
            Assert.Contains("1004MC_MEDIAN_SALE_PRICE_INV_1_3=300000", mc);
            Assert.Contains("1004MC_TOTAL_LISTINGS_CONDO_1_3=3", mc);
            Assert.Contains(mc, c => c.StartsWith("1004MC_SUMMARY_OF_ABOVE=") && c.Contains("Sales in the past 12 months: 14"));
            // With charts on, ten MAC cells are written and both image slots get files that exist
            // on disk; with charts off, none are.
            Assert.Equal(charts ? 10 : 0, Cells("MAC").Length);
            Assert.Equal(charts ? new[] { "MAC_IMAGE1", "MAC_IMAGE2" } : new string[0],
                TraToolkit.ReadLines(report).Where(f => f[0] == "IMAGE" && File.Exists(f[2])).Select(f => f[1]));

            // Next on the complete page closes the wizard.
            Next();
            Ui.WaitFor(() => !form.Visible);
        });

        [Fact]
        public void UnreadableFileShowsErrorAndStaysOnAnalyze() => Ui.Run(() =>
        {
            Paid(30, 10);
            string bad = Path.Combine(TraSettings.TraDir, "bad.csv");
            File.WriteAllText(bad, "not an MLS export");
            AnalyzeWizardControl analyze = ToAnalyze(bad, "");
            // Earlier dialogs are cleared so WaitFor waits for the one this Analyze click raises.
            Ui.Dialogs.Clear();
            Next();
            Ui.WaitFor(() => Ui.LastDialog != null);
            Assert.StartsWith("The web service reported an error:", Ui.LastDialog);
            Assert.Same(analyze, Page);
            Assert.Equal(10, server.Accounts.Get("c1").LookupsRemaining);
            Assert.Empty(Cells("URAR"));
        });

        [Fact]
        public void NoLookupsLeftRefusesReport() => Ui.Run(() =>
        {
            // Sign-in succeeds because the account has not expired, but the report call refuses
            // when no lookups remain, and the page stays on analyze.
            Paid(30, 0);
            AnalyzeWizardControl analyze = ToAnalyze(Data("market.csv"), "");
            Ui.Dialogs.Clear();
            Next();
            Ui.WaitFor(() => Ui.LastDialog != null);
            Assert.StartsWith("You have no lookups remaining.", Ui.LastDialog);
            Assert.Same(analyze, Page);
        });

        [Fact]
        public void TransferWithMissingSectionsWritesNothing() => Ui.Run(() =>
        {
            Paid(30, 10);
            AnalyzeWizardControl analyze = ToAnalyze(Data("market.csv"), "");
            // TransferData is private, so it is called by reflection with sections that exist but
            // are empty. The report file must come back byte-for-byte unchanged.
            CreateMarketConditionReportResult result = new CreateMarketConditionReportResult
            {
                UrarResults = new clsUrarResultsArray { Urar1004_Data = new clsUrarDataArray() },
                MarketResults = new clsMarketResultsArray { InventoryAnalysis = new clsInventoryAnalysisArray(), MedianSales = new clsMedianSalesArray() },
                CondoResults = new clsCondoResultsArray(),
                Graphs = new clsGraphArrayItem[0]
            };
            typeof(AnalyzeWizardControl).GetMethod("TransferData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(analyze, new object[] { result });
            Assert.Equal(new[] { "TYPE|URAR", "SLOT|MAC_IMAGE1", "SLOT|MAC_IMAGE2" }, File.ReadAllLines(report));
        });

        [Fact]
        public void StartWithoutArgumentsShowsError() => Ui.Run(() =>
        {
            // Runs the program's entry point with an empty argument list, which should end in an
            // error dialog mentioning the Services menu.
            typeof(WizardForm).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            Assert.Contains("Services menu", Ui.LastDialog);
        });
    }
}
