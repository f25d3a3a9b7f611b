/*
 * Collects the path of a required market listings file and an optional condo listings file. On
 * Next it reads both files as bytes and base64-encodes them. It then opens the analyze page and
 * passes it the session values this page received, plus the MLS name, the analysis date and the
 * two flags. The constructor's extra arguments are kept only to forward them in that step. Both
 * Browse buttons fill their text box through one shared dialog helper.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Branevik.Lib.Util;
using Branevik.Service1004mc.Util;
using Branevik.Service1004mc.WebService;

namespace Branevik.Service1004mc.Gui {
  /// <summary>
  /// Wizard page for choosing the MLS export files: the market listings file, which is required,
  /// and the condo listings file, which is not. Their contents go base64-encoded to the analyze
  /// page.
  /// </summary>
  public class UploadWizardControl : WizardControlBase {
    private TextBox marketFileTextBox;
    private TextBox condoFileTextBox;
    /// <summary>
    /// Held only to be handed on to AnalyzeWizardControl; nothing on this page reads these four
    /// values.
    /// </summary>
    private readonly string mcLookupMlsName;
    private readonly DateTime marketAnalysisDate;
    private readonly bool countPendingSalesAsSettled;
    private readonly bool transferMarketAnalysisCharts;

    /// <summary>
    /// Both paths are trimmed first, so a path of only spaces counts as none. With no market path
    /// the method shows a message and stays on this page without reading either file.
    /// </summary>
    public override void BeginGetNext() {
      string marketFile = marketFileTextBox.Text.Trim();
      string condoFile = condoFileTextBox.Text.Trim();
      if (marketFile.Length == 0) {
        IOUtility.ShowInfoDialog(this.ParentForm, "A market listings file must be selected before proceeding.");
        return;
      }

      // A file that can't be read throws here and is reported by the wizard.
      string marketListingsBase64 = Convert.ToBase64String(File.ReadAllBytes(marketFile));
      // An empty condo path sends an empty string instead of file content. For example, market
      // "a.csv" with condo "" gives the market bytes in base64 and "".
      string condoListingsBase64 = condoFile.Length == 0 ? "" : Convert.ToBase64String(File.ReadAllBytes(condoFile));
      // This page is passed as the previous control, and the session values come unchanged from
      // the base class.
      AnalyzeWizardControl analyzeControl = new AnalyzeWizardControl(settings, traTool, parentWizardForm, this, webService, customerId, passwordHash, activeReport, mcLookupMlsName, marketAnalysisDate, countPendingSalesAsSettled, transferMarketAnalysisCharts, marketListingsBase64, condoListingsBase64);
      parentWizardForm.SetCurrentControl(analyzeControl, false);
    }

    private void marketBrowseButton_Click(object sender, EventArgs e) {
      Browse(marketFileTextBox);
    }

    private void condoBrowseButton_Click(object sender, EventArgs e) {
      Browse(condoFileTextBox);
    }

    /// <summary>
    /// The dialog opens at the box's current path. The box changes only when the user confirms with
    /// OK, so cancelling keeps the earlier text.
    /// </summary>
    private void Browse(TextBox fileTextBox) {
      using (OpenFileDialog dialog = new OpenFileDialog()) {
        dialog.Filter = "MLS export files (*.csv;*.txt)|*.csv;*.txt|All files (*.*)|*.*";
        dialog.FileName = fileTextBox.Text;
        if (dialog.ShowDialog(this.ParentForm) == DialogResult.OK) {
          fileTextBox.Text = dialog.FileName;
        }
      }
    }

    public UploadWizardControl(AppHelper settings, Branevik.TraOleNet.TraToolkit traTool, WizardForm parentWizardForm, WizardControlBase previousControl, Service webService, string customerId, string passwordHash, string activeReport, string mcLookupMlsName, DateTime marketAnalysisDate, bool countPendingSalesAsSettled, bool transferMarketAnalysisCharts) : base(settings, traTool, parentWizardForm, previousControl, webService, customerId, passwordHash, activeReport) {
      InitializeComponent();
      this.mcLookupMlsName = mcLookupMlsName;
      this.marketAnalysisDate = marketAnalysisDate;
      this.countPendingSalesAsSettled = countPendingSalesAsSettled;
      this.transferMarketAnalysisCharts = transferMarketAnalysisCharts;
    }

    /// <summary>
    /// Lays out the controls only. The fields set by the other constructor keep their defaults:
    /// null name, DateTime.MinValue and false.
    /// </summary>
    private UploadWizardControl() {
      InitializeComponent();
    }

    private void InitializeComponent() {
      this.marketFileTextBox = new TextBox();
      this.condoFileTextBox = new TextBox();
      Button marketBrowseButton = new Button();
      Button condoBrowseButton = new Button();
      Panel headingPanel = new Panel();
      Label descriptionlabel = new Label();
      Label titleLabel = new Label();
      Label marketLabel = new Label();
      Label condoLabel = new Label();
      headingPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // headingPanel
      // 
      headingPanel.BackColor = System.Drawing.Color.White;
      headingPanel.Controls.Add(descriptionlabel);
      headingPanel.Controls.Add(titleLabel);
      headingPanel.Location = new System.Drawing.Point(0, 0);
      headingPanel.Name = "headingPanel";
      headingPanel.Size = new System.Drawing.Size(477, 62);
      headingPanel.TabIndex = 0;
      // 
      // descriptionlabel
      // 
      descriptionlabel.AutoSize = true;
      descriptionlabel.Location = new System.Drawing.Point(20, 34);
      descriptionlabel.Name = "descriptionlabel";
      descriptionlabel.Text = "Choose the listing files you exported from your MLS.";
      // 
      // titleLabel
      // 
      titleLabel.AutoSize = true;
      titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      titleLabel.Location = new System.Drawing.Point(3, 10);
      titleLabel.Name = "titleLabel";
      titleLabel.Text = "Upload Listings";
      // 
      // marketLabel
      // 
      marketLabel.AutoSize = true;
      marketLabel.Location = new System.Drawing.Point(36, 90);
      marketLabel.Name = "marketLabel";
      marketLabel.Text = "Market listings file (required):";
      // 
      // marketFileTextBox
      // 
      this.marketFileTextBox.Location = new System.Drawing.Point(39, 108);
      this.marketFileTextBox.Name = "marketFileTextBox";
      this.marketFileTextBox.Size = new System.Drawing.Size(318, 20);
      this.marketFileTextBox.TabIndex = 1;
      // 
      // marketBrowseButton
      // 
      marketBrowseButton.Location = new System.Drawing.Point(363, 106);
      marketBrowseButton.Name = "marketBrowseButton";
      marketBrowseButton.Size = new System.Drawing.Size(75, 23);
      marketBrowseButton.TabIndex = 2;
      marketBrowseButton.Text = "B&rowse...";
      marketBrowseButton.Click += new EventHandler(this.marketBrowseButton_Click);
      // 
      // condoLabel
      // 
      condoLabel.AutoSize = true;
      condoLabel.Location = new System.Drawing.Point(36, 150);
      condoLabel.Name = "condoLabel";
      condoLabel.Text = "Condo listings file (optional):";
      // 
      // condoFileTextBox
      // 
      this.condoFileTextBox.Location = new System.Drawing.Point(39, 168);
      this.condoFileTextBox.Name = "condoFileTextBox";
      this.condoFileTextBox.Size = new System.Drawing.Size(318, 20);
      this.condoFileTextBox.TabIndex = 3;
      // 
      // condoBrowseButton
      // 
      condoBrowseButton.Location = new System.Drawing.Point(363, 166);
      condoBrowseButton.Name = "condoBrowseButton";
      condoBrowseButton.Size = new System.Drawing.Size(75, 23);
      condoBrowseButton.TabIndex = 4;
      condoBrowseButton.Text = "Br&owse...";
      condoBrowseButton.Click += new EventHandler(this.condoBrowseButton_Click);
      // 
      // UploadWizardControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Controls.Add(condoBrowseButton);
      this.Controls.Add(this.condoFileTextBox);
      this.Controls.Add(condoLabel);
      this.Controls.Add(marketBrowseButton);
      this.Controls.Add(this.marketFileTextBox);
      this.Controls.Add(marketLabel);
      this.Controls.Add(headingPanel);
      this.Name = "UploadWizardControl";
      headingPanel.ResumeLayout(false);
      headingPanel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
