/*
 * Shows a fixed-size About box whose product, version, contact and website details are passed in
 * by the caller. The public constructor first builds the controls through the private constructor
 * and InitializeComponent, then fills the plain labels and turns the e-mail and website labels
 * into single clickable links. The three link labels share one click handler that hands the link's
 * data to IOUtility.OpenWithSystem. Any exception from that call goes to Helper.HandleException
 * instead of leaving the event.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Branevik.TraLoc.Gui {
	/// <summary>
	/// Summary description for AboutDialog.
	/// </summary>
	public class AboutDialog : Form {

		private LinkLabel urlLabel;
		private System.Windows.Forms.Label copyrightLabel;
		private System.Windows.Forms.Label versionLabel;
		private Branevik.TraLoc.Gui.GradientLabel titleLabel;
		private System.Windows.Forms.Label supportLabel;
		private System.Windows.Forms.Label faxLabel;
		private System.Windows.Forms.Label salesLabel;
		private LinkLabel supportEmailLabel;
		private LinkLabel salesEmailLabel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Kept private so the dialog is only built through the public constructor, which chains
		/// here so every label exists before its text is set.
		/// </summary>
		private AboutDialog() {
			this.InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AboutDialog"/> class.
		/// </summary>
		public AboutDialog(string productName,
						   string productVersion,
						   string copyright,
						   string supportNumber,
						   string faxNumber,
						   string salesNumber,
						   string supportEmail,
						   string salesEmail,
						   string url) : this() {
			this.titleLabel.Text = productName;
			this.versionLabel.Text = productVersion;
			this.copyrightLabel.Text = copyright;
			this.supportLabel.Text = supportNumber;
			this.faxLabel.Text = faxNumber;
			this.salesLabel.Text = salesNumber;

			// The link data gets a mailto: prefix while the label shows only the bare address, so
			// "a@b" is shown but "mailto:a@b" is what the click handler receives.
			string supportEmailLink = "mailto:" + supportEmail;
			string salesupportEmailLink = "mailto:" + salesEmail;

			this.SetLinkLabel(this.supportEmailLabel, supportEmail, supportEmailLink);
			this.SetLinkLabel(this.salesEmailLabel, salesEmail, salesupportEmailLink);
			this.SetLinkLabel(this.urlLabel, url, url);
		}

		/// <summary>
		/// Replaces any existing links with one link that spans the whole visible text; visibleText
		/// must not be null because its Length is read.
		/// </summary>
		private void SetLinkLabel(LinkLabel label, string visibleText, string linkText) {
			label.Text = visibleText;
			label.Links.Clear();
			label.Links.Add(0, visibleText.Length, linkText);
		}

		/// <summary>
		/// Releases the resources used by the Windows Forms <see cref="Branevik.TraLoc.Gui.AboutDialog"/>.
		/// </summary>
		/// <param name="disposing">
		///		<c>true</c> if deterministic call, otherwise <c>false</c>.
		/// </param>
		protected override void Dispose(bool disposing) {
			// InitializeComponent never assigns components, so it stays null here and only the
			// base disposal runs.
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			urlLabel = new LinkLabel();
			copyrightLabel = new Label();
			versionLabel = new Label();
			supportLabel = new Label();
			faxLabel = new Label();
			salesLabel = new Label();
			supportEmailLabel = new LinkLabel();
			salesEmailLabel = new LinkLabel();
			titleLabel = new Branevik.TraLoc.Gui.GradientLabel();
			Button okButton = new Button();
			Label copyrightHeadingLabel = new Label();
			Label versionHeadingLabel = new Label();
			Label supportHeadingLabel = new Label();
			Label faxHeadingLabel = new Label();
			Label salesHeadingLabel = new Label();
			Label urlHeadingLabel = new Label();
			SuspendLayout();
			//
			// okButton
			//
			okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			okButton.DialogResult = DialogResult.OK;
			okButton.Location = new Point(257, 210);
			okButton.Name = "okButton";
			okButton.Size = new Size(72, 24);
			okButton.TabIndex = 1;
			okButton.Text = "&OK";

			okButton.Click += new System.EventHandler(this.okButton_Click);
			//
			// copyrightHeadingLabel
			//
			copyrightHeadingLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			copyrightHeadingLabel.Location = new Point(8, 80);
			copyrightHeadingLabel.Name = "copyrightHeadingLabel";
			copyrightHeadingLabel.Size = new Size(73, 24);
			copyrightHeadingLabel.TabIndex = 103;
			copyrightHeadingLabel.Text = "Copyright:";
			copyrightHeadingLabel.TextAlign = ContentAlignment.MiddleLeft;
			//
			// versionHeadingLabel
			//
			versionHeadingLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			versionHeadingLabel.Location = new Point(8, 56);
			versionHeadingLabel.Name = "versionHeadingLabel";
			versionHeadingLabel.Size = new Size(73, 24);
			versionHeadingLabel.TabIndex = 102;
			versionHeadingLabel.Text = "Version:";
			versionHeadingLabel.TextAlign = ContentAlignment.MiddleLeft;
			//
			// supportHeadingLabel
			//
			supportHeadingLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			supportHeadingLabel.Location = new Point(8, 104);
			supportHeadingLabel.Name = "supportHeadingLabel";
			supportHeadingLabel.Size = new Size(73, 24);
			supportHeadingLabel.TabIndex = 109;
			supportHeadingLabel.Text = "Support:";
			supportHeadingLabel.TextAlign = ContentAlignment.MiddleLeft;
			//
			// faxHeadingLabel
			//
			faxHeadingLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			faxHeadingLabel.Location = new Point(8, 152);
			faxHeadingLabel.Name = "faxHeadingLabel";
			faxHeadingLabel.Size = new Size(73, 24);
			faxHeadingLabel.TabIndex = 111;
			faxHeadingLabel.Text = "FAX:";
			faxHeadingLabel.TextAlign = ContentAlignment.MiddleLeft;
			//
			// salesHeadingLabel
			//
			salesHeadingLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			salesHeadingLabel.Location = new Point(8, 128);
			salesHeadingLabel.Name = "salesHeadingLabel";
			salesHeadingLabel.Size = new Size(73, 24);
			salesHeadingLabel.TabIndex = 113;
			salesHeadingLabel.Text = "Sales:";
			salesHeadingLabel.TextAlign = ContentAlignment.MiddleLeft;
			//
			// urlHeadingLabel
			//
			urlHeadingLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			urlHeadingLabel.Location = new Point(8, 176);
			urlHeadingLabel.Name = "urlHeadingLabel";
			urlHeadingLabel.Size = new Size(73, 24);
			urlHeadingLabel.TabIndex = 115;
			urlHeadingLabel.Text = "Website:";
			urlHeadingLabel.TextAlign = ContentAlignment.MiddleLeft;
			//
			// urlLabel
			//
			urlLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			urlLabel.Location = new Point(87, 176);
			urlLabel.Name = "urlLabel";
			urlLabel.Size = new Size(242, 24);
			urlLabel.TabIndex = 2;
			urlLabel.TextAlign = ContentAlignment.MiddleLeft;
			urlLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel_LinkClicked);
			//
			// copyrightLabel
			//
			copyrightLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			copyrightLabel.Location = new Point(87, 80);
			copyrightLabel.Name = "copyrightLabel";
			copyrightLabel.Size = new Size(242, 24);
			copyrightLabel.TabIndex = 105;
			copyrightLabel.TextAlign = ContentAlignment.MiddleLeft;
			//
			// versionLabel
			//
			versionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			versionLabel.Location = new Point(87, 56);
			versionLabel.Name = "versionLabel";
			versionLabel.Size = new Size(242, 24);
			versionLabel.TabIndex = 104;
			versionLabel.TextAlign = ContentAlignment.MiddleLeft;
			//
			// supportLabel
			//
			supportLabel.Location = new Point(87, 104);
			supportLabel.Name = "supportLabel";
			supportLabel.Size = new Size(97, 24);
			supportLabel.TabIndex = 110;
			supportLabel.TextAlign = ContentAlignment.MiddleLeft;
			//
			// faxLabel
			//
			faxLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			faxLabel.Location = new Point(87, 152);
			faxLabel.Name = "faxLabel";
			faxLabel.Size = new Size(242, 24);
			faxLabel.TabIndex = 112;
			faxLabel.TextAlign = ContentAlignment.MiddleLeft;
			//
			// salesLabel
			//
			salesLabel.Location = new Point(87, 128);
			salesLabel.Name = "salesLabel";
			salesLabel.Size = new Size(97, 24);
			salesLabel.TabIndex = 114;
			salesLabel.TextAlign = ContentAlignment.MiddleLeft;
			//
			// supportEmailLabel
			//
			supportEmailLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			supportEmailLabel.Location = new Point(190, 104);
			supportEmailLabel.Name = "supportEmailLabel";
			supportEmailLabel.Size = new Size(139, 24);
			supportEmailLabel.TabIndex = 116;
			supportEmailLabel.TextAlign = ContentAlignment.MiddleLeft;
			supportEmailLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel_LinkClicked);
			//
			// salesEmailLabel
			//
			salesEmailLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			salesEmailLabel.Location = new Point(190, 128);
			salesEmailLabel.Name = "salesEmailLabel";
			salesEmailLabel.Size = new Size(139, 24);
			salesEmailLabel.TabIndex = 117;
			salesEmailLabel.TextAlign = ContentAlignment.MiddleLeft;
			salesEmailLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel_LinkClicked);
			//
			// titleLabel
			//
			titleLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			titleLabel.Font = new Font("Tahoma", 18f, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			titleLabel.ForeColor = SystemColors.ActiveCaptionText;
			titleLabel.LeftColor = SystemColors.ActiveCaption;
			titleLabel.Location = new Point(0, 0);
			titleLabel.Name = "titleLabel";
			titleLabel.RightColor = SystemColors.ActiveCaption;
			titleLabel.Size = new Size(343, 48);
			titleLabel.TabIndex = 108;
			titleLabel.TextAlign = ContentAlignment.MiddleCenter;
			//
			// AboutDialog
			//
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			AutoSize = true;
			ClientSize = new Size(337, 246);
			ControlBox = false;
			Controls.Add(salesEmailLabel);
			Controls.Add(supportEmailLabel);
			Controls.Add(urlHeadingLabel);
			Controls.Add(salesLabel);
			Controls.Add(salesHeadingLabel);
			Controls.Add(faxLabel);
			Controls.Add(faxHeadingLabel);
			Controls.Add(supportLabel);
			Controls.Add(supportHeadingLabel);
			Controls.Add(titleLabel);
			Controls.Add(okButton);
			Controls.Add(urlLabel);
			Controls.Add(copyrightLabel);
			Controls.Add(versionLabel);
			Controls.Add(copyrightHeadingLabel);
			Controls.Add(versionHeadingLabel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = false;
			Name = "AboutDialog";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			this.Text = "About";
			ResumeLayout(false);
		}

		/// <summary>
		/// The URL label and both e-mail labels all use this handler; LinkData is the linkText
		/// stored by SetLinkLabel.
		/// </summary>
		private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			try {
				Branevik.Lib.Util.IOUtility.OpenWithSystem(e.Link.LinkData.ToString());
			}  catch (Exception ex) {
				Helper.HandleException(this, ex);
			}
		}

		/// <summary>
		/// The button's DialogResult is OK, and Close also ends the dialog when it is shown without
		/// ShowDialog.
		/// </summary>
		private void okButton_Click(object sender, System.EventArgs e) {
			this.Close();
		}
	}
}
