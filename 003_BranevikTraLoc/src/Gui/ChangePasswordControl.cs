/*
 * Runs the wizard page where a user changes their account password by typing a user name, the old
 * password and the new one twice. GetNext validates the four fields with CheckInput, hashes both
 * passwords with StringUtility.SHA1HashString and sends the change through a PasswordChanger built
 * from the old credentials and the configured service URL. The call runs on a
 * BusyControlThreadedRetriever while a busy indicator shows. On success the saved settings take
 * the new hashed password and the wizard moves to a fresh LoginControl. On a validation, cancel or
 * service failure GetNext returns null, so the page stays open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Branevik.Lib.Gui;
using Branevik.Lib.Util;
using Branevik.LocationProxyClient;
using Branevik.LocationProxyClient.LocationService;
using Branevik.TraLoc.Settings;

namespace Branevik.TraLoc.Gui
{
    /// <summary>
    /// Wizard element with no navigation target of its own: both Back and a successful Submit lead
    /// to a new LoginControl.
    /// </summary>
    public class ChangePasswordControl : AbstractWizardElement
    {
        private IContainer components;
        private TextBox retypePasswordTextBox;
        private TextBox newPasswordTextBox;
        private TextBox oldPasswordTextBox;
        private TextBox usernameTextBox;

        /// <summary>
        /// Capability flags read by the wizard; of the features named here, only changing login is
        /// offered while this page is shown, and it is shown once.
        /// </summary>
        public override bool SupportsNewMapLookup { get { return false; } }
        public override bool SupportsChangeLogin { get { return true; } }
        public override bool SupportsMapsRemaining { get { return false; } }
        public override bool SupportsChangePassword { get { return false; } }
        public override bool SupportsChangePasswordRecovery { get { return false; } }
        public override bool ShowOnlyOnce { get { return true; } }
        /// <summary>
        /// Starts typing in the user name box, which the constructor has already filled with the
        /// session's user id.
        /// </summary>
        public override void InitFocus()
        {
            owner.ActiveControl = usernameTextBox;
        }

        /// <summary>
        /// Going back always builds a fresh LoginControl; a failure is shown on the status bar and
        /// then rethrown to the caller.
        /// </summary>
        public override AbstractWizardElement GetPrevious()
        {
            try
            {
                owner.StatusBarText = "Ready.";
                return new LoginControl(null, this.owner);
            }
            catch (Exception)
            {
                owner.StatusBarText = "Error creating login panel.";
                throw;
            }
        }

        /// <summary>
        /// Every check runs, so all faulty fields get their error icons in one pass. The new
        /// password is tested in order (empty, then shorter than 8, then equal to the old one), so
        /// only the first rule it breaks is shown. For example "abc" gets the length message, while
        /// "password1" typed as both old and new gets the same-password message.
        /// </summary>
        private bool CheckInput(string usernameInput, string oldPasswordInput, string newPasswordInput, string retypeNewPasswordInput)
        {
            bool inputOk = true;
            // Drops the error icons from the previous attempt before new ones are set.
            this.errorShower.Clear();
            if (usernameInput.Length == 0)
            {
                this.errorShower.SetIconPadding(this.usernameTextBox, 5);
                this.errorShower.SetError(this.usernameTextBox, "Please enter your user name.");
                inputOk = false;
            }
            if (oldPasswordInput.Length == 0)
            {
                this.errorShower.SetIconPadding(this.oldPasswordTextBox, 5);
                this.errorShower.SetError(this.oldPasswordTextBox, "Please enter your old account password.");
                inputOk = false;
            }
            if (newPasswordInput.Length == 0)
            {
                this.errorShower.SetIconPadding(this.newPasswordTextBox, 5);
                this.errorShower.SetError(this.newPasswordTextBox, "Please enter your new account password.");
                inputOk = false;
            }
            else if (newPasswordInput.Length < 8)
            {
                // The line break keeps the message in two short lines beside the error icon.
                string msg = string.Format("Account password must be at least eight{0}characters in length.", Environment.NewLine);
                this.errorShower.SetIconPadding(this.newPasswordTextBox, 5);
                this.errorShower.SetError(this.newPasswordTextBox, msg);
                inputOk = false;
            }
            else if (newPasswordInput.Equals(oldPasswordInput))
            {
                // This is ordinal string equality on the unhashed text, so passwords that differ
                // only in case count as different.
                this.errorShower.SetIconPadding(this.newPasswordTextBox, 5);
                this.errorShower.SetError(this.newPasswordTextBox, "The old and new passwords are the same.");
                inputOk = false;
            }
            if (retypeNewPasswordInput.Length == 0)
            {
                this.errorShower.SetIconPadding(this.retypePasswordTextBox, 5);
                this.errorShower.SetError(this.retypePasswordTextBox, "Please retype your new account password.");
                inputOk = false;
            }
            else if (!retypeNewPasswordInput.Equals(newPasswordInput))
            {
                // This match test runs even if the new password failed its own checks, so both
                // fields can show errors at once.
                this.errorShower.SetIconPadding(this.retypePasswordTextBox, 5);
                this.errorShower.SetError(this.retypePasswordTextBox, "New password and retyped password do not match.");
                inputOk = false;
            }
            return inputOk;
        }

        /// <summary>
        /// Only the user name is trimmed; the passwords are used exactly as typed, spaces included.
        /// </summary>
        public override AbstractWizardElement GetNext()
        {
            try
            {
                string username = this.usernameTextBox.Text.Trim();
                string oldPasswordUnhashed = this.oldPasswordTextBox.Text;
                string newPasswordUnhashed = this.newPasswordTextBox.Text;
                string retypeNewPasswordUnhashed = this.retypePasswordTextBox.Text;

                // Returning null tells the wizard to stay on this page, with the error icons left
                // in view.
                if (!CheckInput(username, oldPasswordUnhashed, newPasswordUnhashed, retypeNewPasswordUnhashed))
                {
                    return null;
                }

                this.owner.StatusBarText = "Updating password.  Please wait.";
                // Only hashes leave this method; the old hash authenticates the request and the
                // new hash is the value to store.
                string oldPassword = StringUtility.SHA1HashString(oldPasswordUnhashed);
                string newPassword = StringUtility.SHA1HashString(newPasswordUnhashed);

                TraStreetConfig settings = this.owner.TraStreetSettings;
                LocationProxyClientConfig config = new LocationProxyClientConfig(username, oldPassword, settings.ServiceUrl);
                PasswordChanger changer = new PasswordChanger(config, newPassword);
                // The using block makes sure the busy indicator is disposed on every path out,
                // including a return from inside it.
                using (BusyControl busyIndicator = new BusyControl(this.owner.ProgressControl, this.owner.ProgressDescriptionControl))
                {
                    BusyControlThreadedRetriever<LoginResultProxy> worker = this.GetThreadedChangePassword(busyIndicator, changer);
                    worker.Exec();
                    // The worker's Result is read only after this helper accepts the run, so a
                    // cancel or an exception never reaches the login check.
                    if (this.CheckThreadedRetrieverHelper(worker, "Password change cancelled.", "Error changing password."))
                    {
                        LoginResultProxy result = worker.Result;
                        if (this.CheckLoginResultHelper(result, false, true))
                        {
                            // Stores the hashed new password in the settings so that later
                            // requests use the changed credentials.
                            this.owner.TraStreetSettings.Password = newPassword;
                            this.owner.StatusBarText = "Password change succeeded.  Ready.";
                            return new LoginControl(null, this.owner);
                        }
                    }
                }
                // Reached when the run was cancelled or failed, or the service rejected the
                // change.
                return null;
            }
            catch (Exception)
            {
                this.owner.StatusBarText = "Error changing password.";
                throw;
            }
        }


        /// <summary>
        /// Wraps changer.ChangePassword as a no-argument delegate so the retriever can run it off
        /// the UI thread on the owner form's behalf.
        /// </summary>
        private BusyControlThreadedRetriever<LoginResultProxy> GetThreadedChangePassword(BusyControl busyIndicator, PasswordChanger changer)
        {
            ArglessGenericMethod<LoginResultProxy> method = new ArglessGenericMethod<LoginResultProxy>(changer.ChangePassword);
            return new BusyControlThreadedRetriever<LoginResultProxy>(this.owner, busyIndicator, method);
        }


        /// <summary>
        /// The user name box is filled last, after InitializeComponent has created it.
        /// </summary>
        public ChangePasswordControl(ParentWizardForm owner) : base(null, owner)
        {
            InitializeComponent();
            this.Title = "Change Password";
            this.Description = "Please enter your new password information in the fields above and then click Submit.";
            this.usernameTextBox.Text = this.owner.TraStreetSettings.UserId; // Default user name to previous in-session login username.
        }

        /// <summary>
        /// Parameterless constructor with no owner, used only so the designer can open the layout.
        /// </summary>
        private ChangePasswordControl() : base(null,null)
        {
            InitializeComponent(); // Let me use the designer
        }


        /// <summary>
        /// Frees the designer's component container as well as the base control's resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Puts the four labelled boxes in a column; the tab order runs from user name to retype.
        /// The user name box is capped at 20 characters and the password boxes at 50, with their
        /// input masked.
        /// </summary>
        private void InitializeComponent()
        {
            this.retypePasswordTextBox = new System.Windows.Forms.TextBox();
            this.newPasswordTextBox = new System.Windows.Forms.TextBox();
            this.oldPasswordTextBox = new System.Windows.Forms.TextBox();
            this.usernameTextBox = new System.Windows.Forms.TextBox();
            System.Windows.Forms.Label retypePasswordLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label newPasswordLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label oldPasswordLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label usernameLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorShower)).BeginInit();
            this.SuspendLayout();
            // 
            // retypePasswordLabel
            // 
            retypePasswordLabel.Location = new System.Drawing.Point(8, 94);
            retypePasswordLabel.Name = "retypePasswordLabel";
            retypePasswordLabel.Size = new System.Drawing.Size(82, 16);
            retypePasswordLabel.TabIndex = 19;
            retypePasswordLabel.Text = "Retype New";
            retypePasswordLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // newPasswordLabel
            // 
            newPasswordLabel.Location = new System.Drawing.Point(8, 68);
            newPasswordLabel.Name = "newPasswordLabel";
            newPasswordLabel.Size = new System.Drawing.Size(82, 16);
            newPasswordLabel.TabIndex = 17;
            newPasswordLabel.Text = "New Password";
            newPasswordLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // oldPasswordLabel
            // 
            oldPasswordLabel.Location = new System.Drawing.Point(8, 42);
            oldPasswordLabel.Name = "oldPasswordLabel";
            oldPasswordLabel.Size = new System.Drawing.Size(82, 16);
            oldPasswordLabel.TabIndex = 15;
            oldPasswordLabel.Text = "Old Password";
            oldPasswordLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // usernameLabel
            // 
            usernameLabel.Location = new System.Drawing.Point(8, 16);
            usernameLabel.Name = "usernameLabel";
            usernameLabel.Size = new System.Drawing.Size(82, 16);
            usernameLabel.TabIndex = 14;
            usernameLabel.Text = "Username";
            usernameLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // retypePasswordTextBox
            // 
            this.retypePasswordTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.retypePasswordTextBox.Location = new System.Drawing.Point(96, 94);
            this.retypePasswordTextBox.MaxLength = 50;
            this.retypePasswordTextBox.Name = "retypePasswordTextBox";
            this.retypePasswordTextBox.Size = new System.Drawing.Size(185, 20);
            this.retypePasswordTextBox.TabIndex = 3;
            this.retypePasswordTextBox.UseSystemPasswordChar = true;
            // 
            // newPasswordTextBox
            // 
            this.newPasswordTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.newPasswordTextBox.Location = new System.Drawing.Point(96, 68);
            this.newPasswordTextBox.MaxLength = 50;
            this.newPasswordTextBox.Name = "newPasswordTextBox";
            this.newPasswordTextBox.Size = new System.Drawing.Size(185, 20);
            this.newPasswordTextBox.TabIndex = 2;
            this.newPasswordTextBox.UseSystemPasswordChar = true;
            // 
            // oldPasswordTextBox
            // 
            this.oldPasswordTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.oldPasswordTextBox.Location = new System.Drawing.Point(96, 42);
            this.oldPasswordTextBox.MaxLength = 50;
            this.oldPasswordTextBox.Name = "oldPasswordTextBox";
            this.oldPasswordTextBox.Size = new System.Drawing.Size(185, 20);
            this.oldPasswordTextBox.TabIndex = 1;
            this.oldPasswordTextBox.UseSystemPasswordChar = true;
            // 
            // usernameTextBox
            // 
            this.usernameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.usernameTextBox.Location = new System.Drawing.Point(96, 16);
            this.usernameTextBox.MaxLength = 20;
            this.usernameTextBox.Name = "usernameTextBox";
            this.usernameTextBox.Size = new System.Drawing.Size(185, 20);
            this.usernameTextBox.TabIndex = 0;
            // 
            // ChangePasswordControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(retypePasswordLabel);
            this.Controls.Add(this.retypePasswordTextBox);
            this.Controls.Add(newPasswordLabel);
            this.Controls.Add(this.newPasswordTextBox);
            this.Controls.Add(oldPasswordLabel);
            this.Controls.Add(usernameLabel);
            this.Controls.Add(this.oldPasswordTextBox);
            this.Controls.Add(this.usernameTextBox);
            this.Name = "ChangePasswordControl";
            this.Size = new System.Drawing.Size(310, 124);
            ((System.ComponentModel.ISupportInitialize)(this.errorShower)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
