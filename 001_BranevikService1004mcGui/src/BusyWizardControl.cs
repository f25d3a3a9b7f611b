/*
 * Shows a wait page with a marquee progress bar and text supplied by the caller while an
 * asynchronous call runs. Back is always disabled. Next is enabled and labelled Cancel only when
 * the page was built as cancellable. Its action cancels the web service call tied to the stored
 * state object and then returns to the previous page.
 */
namespace Branevik.Service1004mc.Gui
{
	using System;
	using System.ComponentModel;
    
    using Branevik.Service1004mc.Util;
    using Branevik.Service1004mc.WebService;

	using Branevik.TraOleNet;

	public class BusyWizardControl : WizardControlBase
	{
        // Members
		private readonly bool isCancellable;
        /// <summary>
        /// Must be the same object the pending asynchronous call was started with, or CancelAsync
        /// will not match that call.
        /// </summary>
        private readonly object userState;
		
		// Components
		private IContainer components = null;
        private System.Windows.Forms.Label descriptionlabel;


		// Properties
		#region Properties

        public override bool AllowsBack
        {
            get { return false; }
        }

		public override bool AllowsNext
		{
			get { return isCancellable; }
		}

        public override bool IsCancelable
        {
            get { return true; }
        }

        public override string NextButtonText
        {
            get
            {
                // When the page is not cancellable, the base text is kept, and AllowsNext leaves
                // the button disabled.
                if (isCancellable)
                {
                    // Cancel button should appear enabled and
                    // say "Cancel" instead of "Next".
                    return "&Cancel";
                }

                return base.NextButtonText;
            }
        }
        public override bool AlwaysDispose
        {
            get { return true; }
        }

		#endregion


		// Public methods
		#region Public methods

        public override void BeginGetNext()
		{
			// Assume that this control is cancellable
			// and cancel the current asynchronous operation.
			webService.CancelAsync(userState);

			// Switch to previous page.
            parentWizardForm.SetCurrentControl(previousControl, true);
		}

		#endregion


		#region Constructors

		public BusyWizardControl(AppHelper settings, TraToolkit traTool,
			WizardForm parentWizardForm, WizardControlBase previousControl, Service webService,
            string customerId, string passwordHash, string activeReport,
			string descriptionText, bool isCancellable, object userState)
			: base(settings, traTool, parentWizardForm, previousControl, webService, customerId, passwordHash, activeReport)
		{
			InitializeComponent();

            // Set after InitializeComponent so that it replaces the designer's placeholder text.
            descriptionlabel.Text = descriptionText;
			this.isCancellable = isCancellable;
            this.userState = userState;
		}

		private BusyWizardControl()
		{
			InitializeComponent();
		}

		#endregion


		#region IDisposable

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
            System.Windows.Forms.ProgressBar busyProgressBar = new System.Windows.Forms.ProgressBar();
            System.Windows.Forms.Panel headingPanel = new System.Windows.Forms.Panel();
            System.Windows.Forms.Label titleLabel = new System.Windows.Forms.Label();
            headingPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // busyProgressBar
            // 
            busyProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            busyProgressBar.Location = new System.Drawing.Point(44, 77);
            busyProgressBar.Name = "busyProgressBar";
            busyProgressBar.Size = new System.Drawing.Size(392, 23);
            busyProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            busyProgressBar.TabIndex = 0;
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
            headingPanel.TabIndex = 1;
            // 
            // descriptionlabel
            // 
            this.descriptionlabel.AutoSize = true;
            this.descriptionlabel.Location = new System.Drawing.Point(20, 34);
            this.descriptionlabel.Name = "descriptionlabel";
            this.descriptionlabel.Size = new System.Drawing.Size(84, 13);
            this.descriptionlabel.TabIndex = 1;
            this.descriptionlabel.Text = "Description Text";
            // 
            // titleLabel
            // 
            titleLabel.AutoSize = true;
            titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            titleLabel.Location = new System.Drawing.Point(3, 10);
            titleLabel.Name = "titleLabel";
            titleLabel.Size = new System.Drawing.Size(75, 13);
            titleLabel.TabIndex = 0;
            titleLabel.Text = "Please Wait";
            // 
            // BusyWizardControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(headingPanel);
            this.Controls.Add(busyProgressBar);
            this.Name = "BusyWizardControl";
            headingPanel.ResumeLayout(false);
            headingPanel.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
