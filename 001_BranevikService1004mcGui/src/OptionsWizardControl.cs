/*
 * Report options page. The constructor copies the listing search date, the pending-sales choice
 * and the charts flag from settings into its controls. BeginGetNext writes them back to settings
 * and passes the same values, plus the MLS name from the previous page, to the upload page. Three
 * private properties read the controls, so both uses convert the values the same way.
 */
using System;
using System.Windows.Forms;
using Branevik.Service1004mc.WebService;
using Branevik.Service1004mc.Util;

namespace Branevik.Service1004mc.Gui {
  public class OptionsWizardControl : WizardControlBase {
    private DateTimePicker analysisDatePicker;
    private RadioButton settledRadioButton;
    private CheckBox chartsCheckBox;
    /// <summary>
    /// Comes from the provider page; it is only passed on to the upload page.
    /// </summary>
    private readonly string mcLookupMlsName;

    public override void BeginGetNext() {
      // Settings are updated before the upload page is built. A later visit to this page therefore
      // shows the latest choices.
      settings.ListingSearchDate = MarketAnalysisDate;
      settings.CountPendingSales = CountPendingSalesAsSettled;
      settings.TransferToMarketAnalysisCharts = TransferMarketAnalysisCharts;
      UploadWizardControl uploadControl = new UploadWizardControl(settings, traTool, parentWizardForm, this, webService, customerId, passwordHash, activeReport, mcLookupMlsName, MarketAnalysisDate, CountPendingSalesAsSettled, TransferMarketAnalysisCharts);
      parentWizardForm.SetCurrentControl(uploadControl, false);
    }

    private DateTime MarketAnalysisDate {
      get {
        // .Date drops the time of day. For example, 14:30 on a given day becomes 00:00 of that
        // same day.
        return analysisDatePicker.Value.Date;
      }
    }

    private bool CountPendingSalesAsSettled {
      get {
        // Only the settled button is read. The unsettled button shares its group box, so checking
        // one radio button unchecks the other.
        return settledRadioButton.Checked;
      }
    }

    private bool TransferMarketAnalysisCharts {
      get {
        return chartsCheckBox.Checked;
      }
    }

    public OptionsWizardControl(AppHelper settings, Branevik.TraOleNet.TraToolkit traTool, WizardForm parentWizardForm, WizardControlBase previousControl, Service webService, string customerId, string passwordHash, string activeReport, string mcLookupMlsName) : base(settings, traTool, parentWizardForm, previousControl, webService, customerId, passwordHash, activeReport) {
      InitializeComponent();
      this.mcLookupMlsName = mcLookupMlsName;
      // These values override the designer defaults, which are unsettled checked and charts
      // checked. DateTimePicker.Value throws if the saved date is outside the picker's MinDate to
      // MaxDate range.
      analysisDatePicker.Value = settings.ListingSearchDate;
      settledRadioButton.Checked = settings.CountPendingSales;
      chartsCheckBox.Checked = settings.TransferToMarketAnalysisCharts;
    }

    private OptionsWizardControl() {
      InitializeComponent();
    }
    #region Component Designer generated code
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing && components != null ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
            this.settledRadioButton = new System.Windows.Forms.RadioButton();
            this.chartsCheckBox = new System.Windows.Forms.CheckBox();
            this.analysisDatePicker = new System.Windows.Forms.DateTimePicker();
            System.Windows.Forms.Panel headingPanel = new System.Windows.Forms.Panel();
            System.Windows.Forms.Label descriptionlabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label titleLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label analysisDateLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.GroupBox pendingSalesGroupBox = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.RadioButton unsettledRadioButton = new System.Windows.Forms.RadioButton();
            System.Windows.Forms.GroupBox addendumsGroupBox = new System.Windows.Forms.GroupBox();
            headingPanel.SuspendLayout();
            pendingSalesGroupBox.SuspendLayout();
            addendumsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // headingPanel
            // 
            headingPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            headingPanel.BackColor = System.Drawing.Color.White;
            headingPanel.Controls.Add(descriptionlabel);
            headingPanel.Controls.Add(titleLabel);
            headingPanel.Location = new System.Drawing.Point(0, 1);
            headingPanel.Name = "headingPanel";
            headingPanel.Size = new System.Drawing.Size(477, 62);
            headingPanel.TabIndex = 1;
            // 
            // descriptionlabel
            // 
            descriptionlabel.AutoSize = true;
            descriptionlabel.Location = new System.Drawing.Point(20, 34);
            descriptionlabel.Name = "descriptionlabel";
            descriptionlabel.Size = new System.Drawing.Size(229, 13);
            descriptionlabel.TabIndex = 1;
            descriptionlabel.Text = "Configure the market analysis reporting options.";
            // 
            // titleLabel
            // 
            titleLabel.AutoSize = true;
            titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            titleLabel.Location = new System.Drawing.Point(3, 10);
            titleLabel.Name = "titleLabel";
            titleLabel.Size = new System.Drawing.Size(92, 13);
            titleLabel.TabIndex = 0;
            titleLabel.Text = "Report Options";
            // 
            // analysisDateLabel
            // 
            analysisDateLabel.AutoSize = true;
            analysisDateLabel.Location = new System.Drawing.Point(108, 102);
            analysisDateLabel.Name = "analysisDateLabel";
            analysisDateLabel.Size = new System.Drawing.Size(99, 13);
            analysisDateLabel.TabIndex = 3;
            analysisDateLabel.Text = "Listing search date:";
            // 
            // pendingSalesGroupBox
            // 
            pendingSalesGroupBox.Controls.Add(unsettledRadioButton);
            pendingSalesGroupBox.Controls.Add(this.settledRadioButton);
            pendingSalesGroupBox.Location = new System.Drawing.Point(93, 136);
            pendingSalesGroupBox.Name = "pendingSalesGroupBox";
            pendingSalesGroupBox.Size = new System.Drawing.Size(289, 87);
            pendingSalesGroupBox.TabIndex = 4;
            pendingSalesGroupBox.TabStop = false;
            pendingSalesGroupBox.Text = "Pending Sales";
            // 
            // unsettledRadioButton
            // 
            unsettledRadioButton.AutoSize = true;
            unsettledRadioButton.Checked = true;
            unsettledRadioButton.Location = new System.Drawing.Point(18, 52);
            unsettledRadioButton.Name = "unsettledRadioButton";
            unsettledRadioButton.Size = new System.Drawing.Size(206, 17);
            unsettledRadioButton.TabIndex = 6;
            unsettledRadioButton.TabStop = true;
            unsettledRadioButton.Text = "Do not count pending sales as settled.";
            unsettledRadioButton.UseVisualStyleBackColor = true;
            // 
            // settledRadioButton
            // 
            this.settledRadioButton.AutoSize = true;
            this.settledRadioButton.Location = new System.Drawing.Point(18, 29);
            this.settledRadioButton.Name = "settledRadioButton";
            this.settledRadioButton.Size = new System.Drawing.Size(172, 17);
            this.settledRadioButton.TabIndex = 5;
            this.settledRadioButton.TabStop = true;
            this.settledRadioButton.Text = "Count pending sales as settled.";
            this.settledRadioButton.UseVisualStyleBackColor = true;
            // 
            // addendumsGroupBox
            // 
            addendumsGroupBox.Controls.Add(this.chartsCheckBox);
            addendumsGroupBox.Location = new System.Drawing.Point(93, 245);
            addendumsGroupBox.Name = "addendumsGroupBox";
            addendumsGroupBox.Size = new System.Drawing.Size(289, 87);
            addendumsGroupBox.TabIndex = 7;
            addendumsGroupBox.TabStop = false;
            addendumsGroupBox.Text = "Addendums";
            // 
            // chartsCheckBox
            // 
            this.chartsCheckBox.AutoSize = true;
            this.chartsCheckBox.Checked = true;
            this.chartsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chartsCheckBox.Location = new System.Drawing.Point(18, 29);
            this.chartsCheckBox.Name = "chartsCheckBox";
            this.chartsCheckBox.Size = new System.Drawing.Size(133, 17);
            this.chartsCheckBox.TabIndex = 8;
            this.chartsCheckBox.Text = "&Market Analysis Charts";
            this.chartsCheckBox.UseVisualStyleBackColor = true;
            // 
            // analysisDatePicker
            // 
            this.analysisDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.analysisDatePicker.Location = new System.Drawing.Point(240, 98);
            this.analysisDatePicker.Name = "analysisDatePicker";
            this.analysisDatePicker.Size = new System.Drawing.Size(98, 20);
            this.analysisDatePicker.TabIndex = 3;
            // 
            // OptionsWizardControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(addendumsGroupBox);
            this.Controls.Add(pendingSalesGroupBox);
            this.Controls.Add(analysisDateLabel);
            this.Controls.Add(this.analysisDatePicker);
            this.Controls.Add(headingPanel);
            this.Name = "OptionsWizardControl";
            headingPanel.ResumeLayout(false);
            headingPanel.PerformLayout();
            pendingSalesGroupBox.ResumeLayout(false);
            pendingSalesGroupBox.PerformLayout();
            addendumsGroupBox.ResumeLayout(false);
            addendumsGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

    }
    #endregion
    #endregion
  }
}
