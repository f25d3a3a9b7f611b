/*
 * Final wizard page. It shows a completion message with the product name filled in and relabels
 * the next button as Finish. Pressing it ends the application instead of moving on to another
 * page.
 */
using System;
using System.Windows.Forms;
using Branevik.Service1004mc.WebService;
using Branevik.Service1004mc.Util;

namespace Branevik.Service1004mc.Gui {
  public class CompleteWizardControl : WizardControlBase {
    public override string NextButtonText {
      get { return "&Finish"; }
    }

    /// <summary>
    /// Replaces the base no-op, which would leave this page in place. Application.Exit asks every
    /// running message loop to close its forms, so the wizard shuts down.
    /// </summary>
    public override void BeginGetNext() {
      Application.Exit();
    }

    public CompleteWizardControl(AppHelper settings, Branevik.TraOleNet.TraToolkit traTool, WizardForm parentWizardForm, WizardControlBase previousControl, Service webService, string customerId, string passwordHash, string activeReport) : base(settings, traTool, parentWizardForm, previousControl, webService, customerId, passwordHash, activeReport) {
      InitializeComponent();
      // The designer text of readyLabel holds a {0} placeholder, which the vendor product name
      // fills here. InitializeComponent must run first, or readyLabel is still null.
      readyLabel.Text = String.Format(readyLabel.Text, settings.VendorInfo.ProductName);
    }

    /// <summary>
    /// Builds only the child controls. The base fields keep their default null values, so the page
    /// cannot be used to continue the wizard.
    /// </summary>
    private CompleteWizardControl() {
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
            this.readyLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label finishLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Panel headingPanel = new System.Windows.Forms.Panel();
            System.Windows.Forms.Label descriptionlabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label titleLabel = new System.Windows.Forms.Label();
            headingPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // finishLabel
            // 
            finishLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            finishLabel.Location = new System.Drawing.Point(43, 141);
            finishLabel.Name = "finishLabel";
            finishLabel.Size = new System.Drawing.Size(389, 45);
            finishLabel.TabIndex = 8;
            finishLabel.Text = "Click \'Finish\' to exit the wizard and view your report.";
            // 
            // readyLabel
            // 
            this.readyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.readyLabel.Location = new System.Drawing.Point(43, 96);
            this.readyLabel.Name = "readyLabel";
            this.readyLabel.Size = new System.Drawing.Size(389, 45);
            this.readyLabel.TabIndex = 7;
            this.readyLabel.Text = "Your appraisal report has been filled with the forms, charts and data provided b" +
                "y the {0}.";
            // 
            // headingPanel
            // 
            headingPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            headingPanel.BackColor = System.Drawing.Color.White;
            headingPanel.Controls.Add(descriptionlabel);
            headingPanel.Controls.Add(titleLabel);
            headingPanel.Location = new System.Drawing.Point(0, 0);
            headingPanel.Name = "headingPanel";
            headingPanel.Size = new System.Drawing.Size(477, 62);
            headingPanel.TabIndex = 6;
            // 
            // descriptionlabel
            // 
            descriptionlabel.AutoSize = true;
            descriptionlabel.Location = new System.Drawing.Point(20, 34);
            descriptionlabel.Name = "descriptionlabel";
            descriptionlabel.Size = new System.Drawing.Size(201, 13);
            descriptionlabel.TabIndex = 1;
            descriptionlabel.Text = "The analysis has completed successfully.";
            // 
            // titleLabel
            // 
            titleLabel.AutoSize = true;
            titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            titleLabel.Location = new System.Drawing.Point(3, 10);
            titleLabel.Name = "titleLabel";
            titleLabel.Size = new System.Drawing.Size(152, 13);
            titleLabel.TabIndex = 0;
            titleLabel.Text = "Market Analysis Complete";
            // 
            // CompleteWizardControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(finishLabel);
            this.Controls.Add(this.readyLabel);
            this.Controls.Add(headingPanel);
            this.Name = "CompleteWizardControl";
            headingPanel.ResumeLayout(false);
            headingPanel.PerformLayout();
            this.ResumeLayout(false);

    }
    #endregion
    #endregion

    private Label readyLabel;
  }
}
