/*
 * Serves as the first wizard page: a welcome screen whose texts are filled with vendor names and
 * whose banner bitmap is chosen by company name. Clicking Next subscribes to and starts an
 * asynchronous request for the list of MLS states, and a busy page is shown. On success the
 * handler opens the MLS page with the returned states and may then show one information dialog,
 * about few remaining lookups or an account close to expiry. The help link opens the configured
 * help address with the system's default handler.
 */
namespace Branevik.Service1004mc.Gui
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    using Branevik.Lib.Util;

    using Branevik.Service1004mc;
    using Branevik.Service1004mc.Util;
    using Branevik.Service1004mc.WebService;

    using Branevik.TraOleNet;

    public class IntroWizardControl : WizardControlBase
	{
        // Members
        private readonly Bitmap bgImage;
        
        // Components
        private IContainer components;
        private Label disclaimerLabel;
        private Panel bannerPanel;
        private Label titleLabel;
        private Label descriptionLabel;		


        // Properties
        #region Properties

        public override bool AllowsBack
        {
            get { return false; }
        }

        #endregion


        // Public methods
        #region Public methods

        public override void BeginGetNext()
        {
            // Get the list of MLS states.
            webService.GetMlsDirectoryStatesListingCompleted += webService_GetMlsDirectoryStatesListingCompleted;

            // A fresh state object for each request ties the busy page's cancel to this exact
            // call.
            object userState = new object();
            webService.GetMlsDirectoryStatesListingAsync(customerId, passwordHash, userState);

            // Inform the user we are connecting to the server.
            this.SetBusy("Retrieving a list of MLS providers.", true, userState);
        }

        #endregion // Public methods


        // Event handlers
        #region Event handlers

        private void webService_GetMlsDirectoryStatesListingCompleted(object sender,
            GetMlsDirectoryStatesListingCompletedEventArgs e)
        {
            try
            {
                // Unsubscribe from the event handler.
                webService.GetMlsDirectoryStatesListingCompleted -=
                    webService_GetMlsDirectoryStatesListingCompleted;

                // A canceled call is ignored.
                if (!e.Cancelled)
                {
                    if (e.Error != null)
                    {
                        ExceptionHandler(e.Error);
                    }
                    else
                    {
                        GetMlsDirectoryStatesListingResult result = e.Result;
                        LoginResult login = result.Login;

                        // A login error shows the message and returns to this intro page, and the
                        // MLS page is never created.
                        if (login.ErrorMessage != null)
                        {
                            // Inform the user and return to the intro page.
                            IOUtility.ShowErrorDialog(this.ParentForm,
                                login.ErrorMessage);
                            parentWizardForm.SetCurrentControl(this, false);
                        }
                        else
                        {
                            // Update the status text.
                            UpdateStatusText(login);

                            // Get the array of MLS states.
                            string[] mlsStates = result.MlsStates;
                            
                            // Go on to the query page if we're this far.
                            MlsWizardControl nextControl = new MlsWizardControl(
                                settings,
                                traTool,
                                parentWizardForm,
                                this,
                                webService,
                                customerId,
                                passwordHash,
                                activeReport,
                                mlsStates);
                            // The next page is shown before any dialog, so a warning appears over
                            // the MLS page.
                            parentWizardForm.SetCurrentControl(nextControl, false);


                            /* Inform the user about any remaining lookups or an expiring account. */
                            if (login.LookupsRemaining <= 5)
                            {
                                // Inform the user about the remaining lookups that are left.
                                string lookups = login.LookupsRemaining == 1 ?
                                    "lookup" : "lookups";
                                // Reached only when five or fewer lookups remain, and the expiry
                                // check runs only when more remain, so at most one dialog appears.
                                // With 1 lookup left the text starts "You have 1 lookup
                                // remaining."; {0} inserts line breaks and {3} inserts the sales
                                // phone number.
                                string text = string.Format(
                                    "You have {1} {2} remaining. To obtain{0}additional lookups, please contact the{0}sales department at {3}.",
                                    Environment.NewLine, login.LookupsRemaining,
                                    lookups, settings.VendorInfo.CompanySalesPhone);
                                IOUtility.ShowInfoDialog(parentWizardForm, text);
                            }
                            else
                            {
                                // Calculate the number of days left to expire.
                                DateTime today = DateTime.UtcNow.Date;
                                // Counts whole days from today's UTC date to ExpireDate: an expiry
                                // 3.5 days ahead gives 3, and a past date gives a negative span
                                // that the next line clamps to 0.
                                TimeSpan tSpan = login.ExpireDate - today;
                                int days = tSpan.Days >= 0 ? tSpan.Days : 0;
                                // The dialog appears for 0 through 7 days, so an account that has
                                // already expired is reported as having 0 days.
                                if (days <= 7)
                                {
                                    // Inform user about how many "days" left to expiration.
                                    string text;
                                    string dayText = days == 1 ? "day" : "days";
                                    text = string.Format(
                                        "Your account has {1} {2} remaining until{0}expiration.  To renew your subscription{0}plan, please contact the sales department{0}at {3}.",
                                        Environment.NewLine, days, dayText,
                                        settings.VendorInfo.CompanySalesPhone);
                                    IOUtility.ShowInfoDialog(
                                        parentWizardForm, text);
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }		

        /// <summary>
        /// A failure to launch the help address goes to ExceptionHandler instead of escaping the
        /// click event.
        /// </summary>
        private void helpLinkLabel_LinkClicked(object sender,
            LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// Open the online help in the default browser window.
				IOUtility.OpenWithSystem(settings.HelpUrl);		
			}
			catch (Exception ex)
			{
				ExceptionHandler(ex);
			}
		}

		#endregion

		
		#region Constructors

		/// <summary>
		/// Passes null as the previous control because no page comes before this one, which matches
		/// AllowsBack returning false.
		/// </summary>
		public IntroWizardControl(AppHelper settings, TraToolkit traTool,
			WizardForm parentWizardForm, Service webService, string customerId,
            string passwordHash, string activeReport)
			: base(settings, traTool, parentWizardForm, null, webService, customerId, passwordHash, activeReport)
		{
			InitializeComponent();

            // InitializeComponent creates these labels with {0} placeholders, so the formatting
            // has to follow it.
            titleLabel.Text = string.Format(titleLabel.Text, settings.VendorInfo.ProductName);
            descriptionLabel.Text = string.Format(descriptionLabel.Text,
                settings.VendorInfo.ProductName);
            disclaimerLabel.Text = string.Format(disclaimerLabel.Text,
                settings.VendorInfo.CompanyName);

            // Create a copy of the resource bitmap.
            if (this.settings.VendorInfo.CompanyName.Equals("IXDEVIO"))
            {
                // The comparison above is exact and case-sensitive; any other company name gets
                // the default banner.
                bgImage = Properties.Resources.IxdevioBanner;
            }
            else
            {
                bgImage = Properties.Resources.MarketAnalysisAppIntro;
            }

            /* Apply the background image. */
            bannerPanel.BackgroundImage = bgImage;
        }

		/// <summary>
		/// Builds only the layout; no vendor text is formatted and no banner is set.
		/// </summary>
		private IntroWizardControl()
		{
			InitializeComponent();
		}

		#endregion

		#region IDisposable

		/// <summary>
		/// This control owns the banner bitmap and disposes it together with itself; the panel only
		/// refers to it through BackgroundImage.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					// Also calls Dispose() on child objects.
					components.Dispose();
				}

                // Free unmanaged resources.
                if (bgImage != null)
                {
                    bgImage.Dispose();
                }
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IntroWizardControl));
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.titleLabel = new System.Windows.Forms.Label();
            this.bannerPanel = new System.Windows.Forms.Panel();
            this.disclaimerLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label helpLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label nextLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.LinkLabel helpLinkLabel = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Right)));
            this.descriptionLabel.Location = new System.Drawing.Point(137, 52);
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.Size = new System.Drawing.Size(324, 91);
            this.descriptionLabel.TabIndex = 1;
            this.descriptionLabel.Text = resources.GetString("descriptionLabel.Text");
            // 
            // helpLabel
            // 
            helpLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Right)));
            helpLabel.Location = new System.Drawing.Point(137, 186);
            helpLabel.Name = "helpLabel";
            helpLabel.Size = new System.Drawing.Size(324, 31);
            helpLabel.TabIndex = 2;
            helpLabel.Text = "For assistance with using the service, click Help.";
            // 
            // nextLabel
            // 
            nextLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Right)));
            nextLabel.Location = new System.Drawing.Point(137, 217);
            nextLabel.Name = "nextLabel";
            nextLabel.Size = new System.Drawing.Size(324, 31);
            nextLabel.TabIndex = 3;
            nextLabel.Text = "To continue, click Next.";
            // 
            // helpLinkLabel
            // 
            helpLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Right)));
            helpLinkLabel.LinkArea = new System.Windows.Forms.LinkArea(34, 23);
            helpLinkLabel.Location = new System.Drawing.Point(137, 143);
            helpLinkLabel.Name = "helpLinkLabel";
            helpLinkLabel.Size = new System.Drawing.Size(324, 43);
            helpLinkLabel.TabIndex = 6;
            helpLinkLabel.TabStop = true;
            helpLinkLabel.Text = "First time users, please read the step-by-step user guide on setting up your multi" +
                "ple listing service.";
            helpLinkLabel.UseCompatibleTextRendering = true;
            helpLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.helpLinkLabel_LinkClicked);
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.Location = new System.Drawing.Point(118, 20);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(143, 16);
            this.titleLabel.TabIndex = 0;
            this.titleLabel.Text = "Welcome to the {0}.";
            // 
            // bannerPanel
            // 
            this.bannerPanel.BackColor = System.Drawing.SystemColors.Control;
            this.bannerPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.bannerPanel.Location = new System.Drawing.Point(0, 0);
            this.bannerPanel.Name = "bannerPanel";
            this.bannerPanel.Size = new System.Drawing.Size(112, 401);
            this.bannerPanel.TabIndex = 7;
            // 
            // disclaimerLabel
            // 
            this.disclaimerLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom
            | System.Windows.Forms.AnchorStyles.Right)));
            this.disclaimerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.disclaimerLabel.Location = new System.Drawing.Point(137, 332);
            this.disclaimerLabel.Name = "disclaimerLabel";
            this.disclaimerLabel.Size = new System.Drawing.Size(324, 58);
            this.disclaimerLabel.TabIndex = 4;
            this.disclaimerLabel.Text = "Disclaimer - It is the responsibility of the appraiser to verify all data and calc" +
                "ulations are true and correct.  {0} is not responsible for the accuracy of your " +
                "MLS data.";
            // 
            // IntroWizardControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.bannerPanel);
            this.Controls.Add(helpLinkLabel);
            this.Controls.Add(this.disclaimerLabel);
            this.Controls.Add(nextLabel);
            this.Controls.Add(helpLabel);
            this.Controls.Add(this.descriptionLabel);
            this.Controls.Add(this.titleLabel);
            this.Name = "IntroWizardControl";
			this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
	}
}
