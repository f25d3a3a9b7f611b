using System;
using System.Drawing;
using System.Windows.Forms;
using Branevik.Service1004mc.Util;

namespace Branevik.Service1004mc.Gui {
  /// <summary>
  /// The wizard's window: one page at a time above the Help, Back and Next buttons and a status
  /// line with the account's expiry date and lookups remaining.
  /// </summary>
  public class WizardForm : Form {
    private readonly AppHelper settings;
    private WizardControlBase currentControl;

    /// <summary>
    /// Shows the page in place of the current one. The replaced page is disposed when
    /// disposeCurrent is true or it always wants disposing; otherwise it is kept for Back.
    /// </summary>
    public void SetCurrentControl(WizardControlBase control, bool disposeCurrent) {
      WizardControlBase replaced = currentControl;
      currentControl = control;
      if (replaced != control) {
        pagePanel.Controls.Add(control);
        if (replaced != null) {
          pagePanel.Controls.Remove(replaced);
          if (disposeCurrent || replaced.AlwaysDispose) {
            replaced.Dispose();
          }
        }
      }
      backButton.Enabled = control.AllowsBack && control.GetPrevious() != null;
      nextButton.Text = control.NextButtonText;
      nextButton.Enabled = control.AllowsNext;
    }

    public void SetStatus(DateTime expireDate, int lookupsRemaining) {
      statusLabel.Text = string.Format("Account expires {0}; {1} lookups remaining", expireDate.ToShortDateString(), lookupsRemaining);
    }

    public void EnableDisableNextButton(bool enabled) {
      nextButton.Enabled = enabled;
    }

    private void backButton_Click(object sender, EventArgs e) {
      try {
        SetCurrentControl(currentControl.GetPrevious(), true);
      } catch (Exception ex) {
        AppHelper.HandleException(this, ex);
      }
    }

    private void nextButton_Click(object sender, EventArgs e) {
      try {
        currentControl.BeginGetNext();
      } catch (Exception ex) {
        AppHelper.HandleException(this, ex);
      }
    }

    private void helpButton_Click(object sender, EventArgs e) {
      try {
        Branevik.Lib.Util.IOUtility.OpenWithSystem(settings.HelpUrl);
      } catch (Exception ex) {
        AppHelper.HandleException(this, ex);
      }
    }

    /// <summary>
    /// A pending call that can be cancelled is cancelled before the window closes.
    /// </summary>
    private void WizardForm_FormClosing(object sender, FormClosingEventArgs e) {
      if (currentControl != null && currentControl.IsCancelable && currentControl.AllowsNext) {
        currentControl.BeginGetNext();
      }
    }

    public WizardForm(AppHelper settings) {
      InitializeComponent();
      this.settings = settings;
      Text = settings.VendorInfo.ProductName;
      // Mono draws the pages' 8.25 pt face with a wider font and would scale every page past its
      // fixed 477x401; at 7.5 pt that font measures the 6x13 the pages were laid out for.
      if (Type.GetType("Mono.Runtime") != null) {
        Font = new Font(FontFamily.GenericSansSerif, 7.5F);
      }
    }

    private Panel pagePanel;
    private Button backButton;
    private Button nextButton;
    private Label statusLabel;

    private void InitializeComponent() {
      this.pagePanel = new Panel();
      this.backButton = new Button();
      this.nextButton = new Button();
      this.statusLabel = new Label();
      Button helpButton = new Button();
      Label separatorLabel = new Label();
      this.SuspendLayout();
      // 
      // pagePanel
      // 
      this.pagePanel.Location = new Point(0, 0);
      this.pagePanel.Name = "pagePanel";
      this.pagePanel.Size = new Size(477, 401);
      this.pagePanel.TabIndex = 0;
      // 
      // separatorLabel
      // 
      separatorLabel.BorderStyle = BorderStyle.Fixed3D;
      separatorLabel.Location = new Point(0, 401);
      separatorLabel.Name = "separatorLabel";
      separatorLabel.Size = new Size(477, 2);
      // 
      // helpButton
      // 
      helpButton.Location = new Point(12, 411);
      helpButton.Name = "helpButton";
      helpButton.Size = new Size(75, 23);
      helpButton.TabIndex = 3;
      helpButton.Text = "&Help";
      helpButton.Click += new EventHandler(this.helpButton_Click);
      // 
      // backButton
      // 
      this.backButton.Location = new Point(307, 411);
      this.backButton.Name = "backButton";
      this.backButton.Size = new Size(75, 23);
      this.backButton.TabIndex = 1;
      this.backButton.Text = "< &Back";
      this.backButton.Click += new EventHandler(this.backButton_Click);
      // 
      // nextButton
      // 
      this.nextButton.Location = new Point(390, 411);
      this.nextButton.Name = "nextButton";
      this.nextButton.Size = new Size(75, 23);
      this.nextButton.TabIndex = 2;
      this.nextButton.Text = "&Next";
      this.nextButton.Click += new EventHandler(this.nextButton_Click);
      // 
      // statusLabel
      // 
      this.statusLabel.BorderStyle = BorderStyle.Fixed3D;
      this.statusLabel.Location = new Point(0, 443);
      this.statusLabel.Name = "statusLabel";
      this.statusLabel.Size = new Size(477, 20);
      this.statusLabel.TextAlign = ContentAlignment.MiddleLeft;
      // 
      // WizardForm
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(477, 463);
      this.Controls.Add(this.pagePanel);
      this.Controls.Add(separatorLabel);
      this.Controls.Add(helpButton);
      this.Controls.Add(this.backButton);
      this.Controls.Add(this.nextButton);
      this.Controls.Add(this.statusLabel);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.Name = "WizardForm";
      this.StartPosition = FormStartPosition.CenterScreen;
      this.FormClosing += new FormClosingEventHandler(this.WizardForm_FormClosing);
      this.ResumeLayout(false);
    }
  }
}
