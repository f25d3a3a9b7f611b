/*
 * Drives the wizard step that uploads the collected listing data for market analysis and writes
 * the returned results into the open appraisal report. Clicking Analyze starts an asynchronous
 * report request with the options captured at construction and shows a busy page keyed by a fresh
 * state object. The completion handler unsubscribes itself and ignores a cancelled call. It sends
 * errors to the exception handler, returns to this page on a login error, and otherwise copies the
 * results into report cells before moving on to the completion page. Each transfer method reads
 * one optional branch of the result and skips it when that branch is null, so a partial result
 * fills only the cells it covers.
 */
namespace Branevik.Service1004mc.Gui
{
    using System;
    using System.ComponentModel;
    using System.IO;

    using Branevik.Lib.Util;

    using Branevik.Service1004mc.Util;
    using Branevik.Service1004mc.WebService;

    using Branevik.TraOleNet;

    /// <summary>
    /// The analysis options live in read-only fields that the public constructor sets once, so
    /// returning to this page after an error and clicking Analyze again resends the same request.
    /// </summary>
    public class AnalyzeWizardControl : WizardControlBase
	{
        // Members
        // Constructor parameters
        private readonly string mcLookupMlsName;
        private readonly DateTime marketAnalysisDate;
        private readonly bool countPendingSalesAsSettled;
        /// <summary>
        /// Read only in TransferData, where it decides whether any chart titles, texts and images
        /// are written.
        /// </summary>
        private readonly bool transferMarketAnalysisCharts;
        /// <summary>
        /// Sent unchanged to the web service together with the condo payload; this class never
        /// decodes either one.
        /// </summary>
        private readonly string marketListingsBase64;
        private readonly string condoListingsBase64;

        // Components
		private IContainer components = null;
        private System.Windows.Forms.Label descriptionlabel;
        private System.Windows.Forms.Label readyLabel;

		// Properties
        public override string NextButtonText
		{
			// The ampersand makes A the keyboard mnemonic of the wizard's Next button while this
			// page is shown.
			get { return "&Analyze"; }
		}


		// Public methods
        #region Public methods

        public override void BeginGetNext()
        {
            // Create the report.
            webService.CreateMarketConditionReportCompleted +=
                webService_CreateMarketConditionReportCompleted;

            // A new object for each call identifies this request, and the same instance is handed
            // to SetBusy, so a cancel made through CancelAsync with that object can target exactly
            // this call.
            object userState = new object();
            // The handler is attached before the call starts, so the completed event cannot be
            // raised without a listener.
            webService.CreateMarketConditionReportAsync (
                customerId, passwordHash, mcLookupMlsName, countPendingSalesAsSettled,
                marketListingsBase64, condoListingsBase64, "", marketAnalysisDate, userState);

            // Inform the user we are uploading data.
            string mesg = string.Format("Please wait while the {0} processes your data.",
                settings.VendorInfo.ProductName);
            // Passes the request's state object along with the message; a cancel needs that object
            // to reach this call.
            this.SetBusy(mesg, true, userState);
        }
        
        #endregion // Public methods


        #region Event handlers

        /// <summary>
        /// Any exception thrown while reading the result or writing cells, including a null Result
        /// or Login, lands in the catch and goes to ExceptionHandler.
        /// </summary>
        private void webService_CreateMarketConditionReportCompleted (
            object sender, CreateMarketConditionReportCompletedEventArgs e)
        {
            // Unsubscribing first means a later Analyze click adds one fresh subscription, so a
            // single completion is never handled twice.
            try
            {
                // Unsubscribe from the event handler.
                webService.CreateMarketConditionReportCompleted -=
                    webService_CreateMarketConditionReportCompleted;

                // A canceled call is ignored.
                if (!e.Cancelled)
                {
                    // A cancel through BusyWizardControl already switches back to its previous
                    // page, so a cancelled result needs no navigation here; Error carries the
                    // exception raised by the asynchronous call.
                    if (e.Error != null)
                    {
                        ExceptionHandler(e.Error);
                    }
                    else
                    {
                        CreateMarketConditionReportResult result = e.Result; 
                        LoginResult login = result.Login;

                        // A non-null ErrorMessage means the service refused the login, so no cells
                        // are written and this page is shown again for a retry.
                        if (login.ErrorMessage != null)
                        {
                            // Inform the user and return to this page.
                            IOUtility.ShowErrorDialog (this.ParentForm, login.ErrorMessage);
                            parentWizardForm.SetCurrentControl (this, false);
                        }
                        else
                        {
                            // Update the status text.
                            UpdateStatusText (login);

                            // Alert the user that we are now transferring the data.
                            SetBusy ("Please wait while data is transferred to your appraisal report.",
                                false, null);

                            // Move the data from XML into the report.
                            TransferData(result);
                       
                            // Go to the success page if we're this far.
                            CompleteWizardControl nextControl = new CompleteWizardControl (
                                settings, traTool, parentWizardForm, this, webService,
                                customerId, passwordHash, activeReport);
                            // The wizard only gets here after every transfer step has finished
                            // without throwing; an exception in TransferData skips this step and
                            // goes to the catch.
                            parentWizardForm.SetCurrentControl (nextControl, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }
        

        #endregion Event handlers


        #region Private methods

        /// <summary>
        /// Writes the results in a fixed order: the major form values, then the market condition
        /// cells, then the charts if that option was chosen. One MapFileManager, built from the
        /// toolkit settings and the report's type, is shared by all three steps, so every cell id
        /// is resolved against the same report type.
        /// </summary>
        private void TransferData(CreateMarketConditionReportResult result)
        {
            // Get the type of report.
            string reportType = traTool.GetReportType (activeReport);

            // Get a map file manager for handling unusual cases.
            MapFileManager mapManager = new MapFileManager (
                settings.TraSettings, reportType);

            // Handle the different forms appropriately.
            TransferDataToMajorForm (result, mapManager);
            TransferDataToMarketConditions (result, mapManager);

            // When the option is false, no graph data is written even if the result contains
            // graphs.
            if (transferMarketAnalysisCharts)
            {
                TransferDataToMarketAnalysisCharts (result, mapManager);
            }
        }

        /// <summary>
        /// Copies the count, low and high of the listings and of the sales into six cells, each as
        /// its integer text; for example, listings with count 12, low 185000 and high 240000 write
        /// "12", "185000" and "240000". Nothing is written when UrarResults or Urar1004_Data is
        /// null, and the listings half and the sales half are each skipped on their own when null.
        /// </summary>
        private void TransferDataToMajorForm (
            CreateMarketConditionReportResult result, MapFileManager mapManager)
        {
            const string urarListCountVar = "QTY,~LIST_COMPS";
            const string urarListVar = "MEA,SB,27,DO,~MIN";
            const string urarSalesVar = "MEA,SB,26,DO,~MIN";

            clsUrarResultsArray urarResults = result.UrarResults;
            if (urarResults != null)
            {
                clsUrarDataArray urarData = urarResults.Urar1004_Data;
                if (urarData != null)
                {
                    clsCountHighLowArray listings = urarData.listings;
                    clsCountHighLowArray sales = urarData.sales;

                    // Get the report type.
                    string reportType = traTool.GetReportType (activeReport);

                    // Get the values from the listings.
                    if (listings != null)
                    {
                        int count = listings.count;
                        int low = listings.low;
                        int high = listings.high;

                        string listCount = count.ToString();
                        string listLow = low.ToString();
                        string listHigh = high.ToString();

                        traTool.SetCellByMapFileId (mapManager, activeReport,
                            reportType, urarListCountVar, listCount);
                        traTool.SetCellByMapFileId (mapManager, activeReport,
                            reportType, urarListVar, listLow);
                        traTool.SetCellByMapFileId (mapManager, activeReport,
                            reportType, "MEA,SB,27,DO,~MAX", listHigh);
                    }

                    // Get the values from the sales.
                    if (sales != null)
                    {
                        int count = sales.count;
                        int low = sales.low;
                        int high = sales.high;

                        string saleCount = count.ToString();
                        string saleLow = low.ToString();
                        string saleHigh = high.ToString();

                        traTool.SetCellByMapFileId (mapManager, activeReport,
                            reportType, "QTY,~SALES_COMPS", saleCount);
                        traTool.SetCellByMapFileId (mapManager, activeReport,
                            reportType, urarSalesVar, saleLow);
                        traTool.SetCellByMapFileId (mapManager, activeReport,
                            reportType, "MEA,SB,26,DO,~MAX", saleHigh);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the market conditions form from four optional sections in turn: market inventory
        /// by period, median sales by period, the decoded summary comment, and condo inventory by
        /// period. Each section is skipped when its container is null, and the helpers check each
        /// period item for null again. Market and median rows share the _INV_ suffixes, while condo
        /// rows use _CONDO_, so one helper fills two separate cell sets.
        /// </summary>
        private void TransferDataToMarketConditions (
            CreateMarketConditionReportResult result, MapFileManager mapManager)
        {
            clsMarketResultsArray marketResults = result.MarketResults;
            if (marketResults != null)
            {
                // Inventory Analysis
                clsInventoryAnalysisArray inventoryAnalysis = marketResults.InventoryAnalysis;
                if (inventoryAnalysis != null)
                {
                    clsAnalysisArray months1To3 = inventoryAnalysis.Months1To3;
                    clsAnalysisArray months4To6 = inventoryAnalysis.Months4To6;
                    clsAnalysisArray months7To12 = inventoryAnalysis.Months7To12;

                    // Transfer the forms.
                    const string form = "1004MC";
                    TransferInventoryAnalysisOrCondoData (mapManager,
                        months1To3, form, "_INV_1_3");
                    TransferInventoryAnalysisOrCondoData (mapManager,
                        months4To6, form, "_INV_4_6");
                    TransferInventoryAnalysisOrCondoData (mapManager,
                        months7To12, form, "_INV_7_12");
                }

                // Median sales analysis.
                clsMedianSalesArray medianSales = marketResults.MedianSales;
                if (medianSales != null)
                {
                    clsMedianSalesArrayItem months1To3 = medianSales.Months1To3;
                    clsMedianSalesArrayItem months4To6 = medianSales.Months4To6;
                    clsMedianSalesArrayItem months7To12 = medianSales.Months7To12;

                    // Transfer the forms.
                    const string form = "1004MC";
                    TransferMedianSaleData (mapManager, months1To3, form, "_INV_1_3");
                    TransferMedianSaleData (mapManager, months4To6, form, "_INV_4_6");
                    TransferMedianSaleData (mapManager, months7To12, form, "_INV_7_12");
                }
            }

            // Special comments -- summary of summaries.
            clsUrarResultsArray urarResults = result.UrarResults;
            if (urarResults != null)
            {
                clsExtraCommentsArray extraComments = urarResults.Extra_Comments;
                if (extraComments != null)
                {
                    // A null or empty summary becomes an empty string and the cell is still
                    // written; malformed Base64 throws, and the exception reaches the catch in the
                    // completion handler.
                    string text = DecodeBase64AsciiString (extraComments.summary_1004mc);
                    traTool.SetCellByMapFileId (mapManager, activeReport, "1004MC",
                        "1004MC_SUMMARY_OF_ABOVE", text);
                }
            }

            // Condo analysis.
            clsCondoResultsArray condoResults = result.CondoResults;
            if (condoResults != null)
            {
                clsInventoryAnalysisArray inventoryAnalysis = condoResults.InventoryAnalysis;
                if (inventoryAnalysis != null)
                {
                    clsAnalysisArray months1To3 = inventoryAnalysis.Months1To3;
                    clsAnalysisArray months4To6 = inventoryAnalysis.Months4To6;
                    clsAnalysisArray months7To12 = inventoryAnalysis.Months7To12;

                    // Transfer the forms.
                    const string form = "1004MC";
                    TransferInventoryAnalysisOrCondoData (mapManager,
                        months1To3, form, "_CONDO_1_3");
                    TransferInventoryAnalysisOrCondoData (mapManager,
                        months4To6, form, "_CONDO_4_6");
                    TransferInventoryAnalysisOrCondoData (mapManager,
                        months7To12, form, "_CONDO_7_12");
                }
            }
        }

        /// <summary>
        /// Writes four cells for one period, each id made of a fixed prefix plus the suffix; with
        /// suffix _CONDO_4_6 the sales id becomes 1004MC_TOTAL_SALES_CONDO_4_6. A null period
        /// writes nothing and leaves those cells as they were. The sold count goes to the total
        /// sales cell and the active count to the total listings cell.
        /// </summary>
        private void TransferInventoryAnalysisOrCondoData(
            MapFileManager mapManager,
            clsAnalysisArray data,
            string form,
            string mapIdSuffix)
        {
            if (data != null)
            {
                // Make the map ids.
                string mapIdTotSales = "1004MC_TOTAL_SALES" + mapIdSuffix;
                string mapIdAbsRate = "1004MC_ABSORPTION_RATE" + mapIdSuffix;
                string mapIdTotList = "1004MC_TOTAL_LISTINGS" + mapIdSuffix;
                string mapIdMonthsUnit = "1004MC_MONTHS_OF_UNIT_SUPPLY" + mapIdSuffix;

                // Extract the data from the class.
                int totSales = data.sold;
                float absRate = data.absorption_rate;
                int totList = data.active;
                float monthsUnits = data.months_of_supply;

                // Transfer.
                traTool.SetCellByMapFileId (mapManager, activeReport, form, mapIdTotSales,
                    totSales.ToString());
                // Float values become text in the current culture's default format, so the decimal
                // separator follows the user's regional settings.
                traTool.SetCellByMapFileId (mapManager, activeReport, form, mapIdAbsRate,
                    absRate.ToString());
                traTool.SetCellByMapFileId (mapManager, activeReport, form, mapIdTotList,
                    totList.ToString());
                traTool.SetCellByMapFileId (mapManager, activeReport, form, mapIdMonthsUnit,
                    monthsUnits.ToString());
            }
        }

        /// <summary>
        /// Writes five median cells for one period, with ids built from fixed prefixes plus the
        /// suffix; list_prices is an integer and the other four are floats. A null item writes
        /// nothing.
        /// </summary>
        private void TransferMedianSaleData (
            MapFileManager mapManager,
            clsMedianSalesArrayItem data,
            string form,
            string mapIdSuffix)
        {
            // Protect against null case.
            if (data != null)
            {
                // Make the map ids.
                string mapIdMedSaleP = "1004MC_MEDIAN_SALE_PRICE" + mapIdSuffix;
                string mapIdMedDaysM = "1004MC_MEDIAN_DAYS_ON_MARKET" + mapIdSuffix;
                string mapIdMedListP = "1004MC_MEDIAN_LIST_PRICE" + mapIdSuffix;
                string mapIdMedListD = "1004MC_MEDIAN_LIST_DAYS_ON_MARKET" + mapIdSuffix;
                string mapIdSalePricePercent = "1004MC_MEDIAN_SALE_PRICE_PERCENT" + mapIdSuffix;

                // Extract the data from the class.
                float saleP = data.sale_prices;
                float realD = data.real_doms;
                int listP = data.list_prices;
                float listD = data.listing_days;
                float ratio = data.ratios;

                // Transfer.
                traTool.SetCellByMapFileId (mapManager, activeReport, form, mapIdMedSaleP,
                    saleP.ToString());
                traTool.SetCellByMapFileId (mapManager, activeReport, form, mapIdMedDaysM,
                    realD.ToString());
                traTool.SetCellByMapFileId (mapManager, activeReport, form, mapIdMedListP,
                    listP.ToString());
                traTool.SetCellByMapFileId (mapManager, activeReport, form, mapIdMedListD,
                    listD.ToString());
                traTool.SetCellByMapFileId (mapManager, activeReport, form, mapIdSalePricePercent,
                    ratio.ToString());
            }
        }

        /// <summary>
        /// Handles at most the first five graphs: seven graphs fill items 1 to 5 and the rest are
        /// dropped, while two graphs fill only items 1 and 2. itemNumber is one-based, so i = 0
        /// gives MAC_TITLE_1, MAC_TEXT_1 and MAC_IMAGE1. A null title or chart becomes an empty
        /// string, and the comments are decoded from Base64 before writing.
        /// </summary>
        private void TransferDataToMarketAnalysisCharts (
            CreateMarketConditionReportResult result, MapFileManager mapManager)
        {
            clsGraphArrayItem[] graphArray = result.Graphs;
            if (graphArray != null)
            {
                // Set up to five charts.
                for (int i = 0; i < graphArray.Length && i < 5; i++)
                {
                    // A null entry here would throw on the next line, and the exception would end
                    // the transfer in the handler's catch.
                    clsGraphArrayItem graphItem = graphArray[i];

                    // Extract the data.
                    string title = StringUtility.ConvertNullToEmptyString (graphItem.title);
                    string comments = DecodeBase64AsciiString (graphItem.comments);
                    string image = StringUtility.ConvertNullToEmptyString (graphItem.chart);

                    // Transfer the data.
                    const string form = "MAC";
                    int itemNumber = i + 1;
                    string titleId = "MAC_TITLE_" + itemNumber;
                    string textId = "MAC_TEXT_" + itemNumber;
                    string imageId = "MAC_IMAGE" + itemNumber;

                    traTool.SetCellByMapFileId (mapManager, activeReport, form, titleId, title);
                    traTool.SetCellByMapFileId (mapManager, activeReport, form, textId, comments);
                    // TransferBase64Image skips an empty chart string and any image id the report
                    // does not have.
                    TransferBase64Image (imageId, image);
                }
            }
        }

        /// <summary>
        /// Null or empty input returns an empty string without calling the decoder. Otherwise the
        /// Base64 text is decoded and the bytes are read as ASCII, so any byte above 127 comes out
        /// as a question mark; malformed Base64 throws FormatException to the caller.
        /// </summary>
        private string DecodeBase64AsciiString(string textBase64)
        {
            if (textBase64 == null || textBase64.Length == 0)
            {
                return "";
            }
            else
            {
                // Convert Base64 string to text byte array.
                byte[] textBytes = Convert.FromBase64String (textBase64);

                // Convert text byte array to ASCII string.
                string asciiText = System.Text.Encoding.ASCII.GetString (textBytes);

                // Return.
                return asciiText;
            }
        }

        private string ParseUnixDateString (string unixDateString)
        {
            long unixDate;
            if (long.TryParse (unixDateString, out unixDate))
            {
                DateTime dotNetDateTime = MathUtility.ParseUnixTimeStamp (unixDate);
                string shortDateString = dotNetDateTime.ToShortDateString();
                return shortDateString;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Acts only when there is image data and the report has an image slot with this id;
        /// otherwise it returns without effect. The decoded bytes are written to a uniquely named
        /// .jpg file in the private directory, and that file's path is handed to the report.
        /// </summary>
        private void TransferBase64Image (string imageId, string base64Image)
        {
            if (base64Image != null && base64Image.Length > 0)
            {
                if (traTool.ImageIdExists (activeReport, imageId))
                {
                    string privateDir = settings.TraSettings.PrivateDir;
                    // The prefix is the private directory, a backslash, and a fixed start of the
                    // file name.
                    string uniquePrefix = String.Format (@"{0}\1004mc_", privateDir);
                    byte[] imageBytes = Convert.FromBase64String (base64Image);
                    string tempPath = IOUtility.CreateUniqueFilePath (uniquePrefix, "jpg");
                    File.WriteAllBytes (tempPath, imageBytes);
                    traTool.SetImage (activeReport, imageId, tempPath);
                }
            }
        }

        #endregion Private methods


        #region Constructors

        /// <summary>
        /// InitializeComponent must run first because it creates both labels with design-time text
        /// holding a {0} placeholder, which the next two lines fill with the product name. The
        /// other arguments go to the base class or into the read-only fields used when Analyze is
        /// clicked.
        /// </summary>
        public AnalyzeWizardControl(AppHelper settings, TraToolkit traTool,
			WizardForm parentWizardForm, WizardControlBase previousControl, Service webService,
            string customerId, string passwordHash, string activeReport,
			string mcLookupMlsName,
            DateTime marketAnalysisDate, bool countPendingSalesAsSettled,
			bool transferMarketAnalysisCharts,
			string marketListingsBase64, string condoListingsBase64)
			: base(settings, traTool, parentWizardForm, previousControl, webService, customerId, passwordHash, activeReport)
		{
			InitializeComponent();

            descriptionlabel.Text = string.Format(descriptionlabel.Text, settings.VendorInfo.ProductName);
            readyLabel.Text = string.Format(readyLabel.Text, settings.VendorInfo.ProductName);

			// Save construction parameters.
            this.mcLookupMlsName = mcLookupMlsName;
			this.marketAnalysisDate = marketAnalysisDate;
            this.countPendingSalesAsSettled = countPendingSalesAsSettled;
			this.transferMarketAnalysisCharts = transferMarketAnalysisCharts;
			
			this.marketListingsBase64 = marketListingsBase64;
			this.condoListingsBase64 = condoListingsBase64;
		}

		/// <summary>
		/// Builds only the layout; none of this class's option fields are set.
		/// </summary>
		private AnalyzeWizardControl()
		{
			InitializeComponent();
		}

		#endregion


		#region IDisposable

		/// <summary>
		/// The component container is released only on an explicit dispose, and the base class is
		/// always called last.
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
            this.descriptionlabel = new System.Windows.Forms.Label();
            this.readyLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Panel headingPanel = new System.Windows.Forms.Panel();
            System.Windows.Forms.Label titleLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label analyzeLabel = new System.Windows.Forms.Label();
            headingPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // headingPanel
            // 
            headingPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            headingPanel.BackColor = System.Drawing.Color.White;
            headingPanel.Controls.Add(this.descriptionlabel);
            headingPanel.Controls.Add(titleLabel);
            headingPanel.Location = new System.Drawing.Point(0, 0);
            headingPanel.Name = "headingPanel";
            headingPanel.Size = new System.Drawing.Size(477, 62);
            headingPanel.TabIndex = 3;
            // 
            // descriptionlabel
            // 
            this.descriptionlabel.AutoSize = true;
            this.descriptionlabel.Location = new System.Drawing.Point(20, 34);
            this.descriptionlabel.Name = "descriptionlabel";
            this.descriptionlabel.Size = new System.Drawing.Size(234, 13);
            this.descriptionlabel.TabIndex = 1;
            this.descriptionlabel.Text = "The {0} is ready to upload your data for analysis.";
            // 
            // titleLabel
            // 
            titleLabel.AutoSize = true;
            titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            titleLabel.Location = new System.Drawing.Point(3, 10);
            titleLabel.Name = "titleLabel";
            titleLabel.Size = new System.Drawing.Size(110, 13);
            titleLabel.TabIndex = 0;
            titleLabel.Text = "Ready To Analyze";
            // 
            // analyzeLabel
            // 
            analyzeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            analyzeLabel.Location = new System.Drawing.Point(43, 141);
            analyzeLabel.Name = "analyzeLabel";
            analyzeLabel.Size = new System.Drawing.Size(389, 45);
            analyzeLabel.TabIndex = 5;
            analyzeLabel.Text = "Click \'Analyze\' to perform the analysis and automatically fill your forms with the" +
                " results.";
            // 
            // readyLabel
            // 
            this.readyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.readyLabel.Location = new System.Drawing.Point(43, 96);
            this.readyLabel.Name = "readyLabel";
            this.readyLabel.Size = new System.Drawing.Size(389, 45);
            this.readyLabel.TabIndex = 4;
            this.readyLabel.Text = "We have all of the necessary information to upload your data to the {0}.";
            // 
            // AnalyzeWizardControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(analyzeLabel);
            this.Controls.Add(this.readyLabel);
            this.Controls.Add(headingPanel);
            this.Name = "AnalyzeWizardControl";
            headingPanel.ResumeLayout(false);
            headingPanel.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
