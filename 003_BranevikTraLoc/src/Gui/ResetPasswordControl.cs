/*
 * Runs the wizard page where a user proves who they are by answering their secret question, after
 * which the account password is reset. The user name and question come in through the constructor;
 * only the answer can be edited. GetNext checks that an answer was given and sends it with the
 * user name through a PasswordReseter, using no password. The call runs on a
 * BusyControlThreadedRetriever behind a busy indicator. On success the saved password is cleared
 * and the wizard goes back to a fresh LoginControl.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Branevik.Lib.Gui;
using Branevik.LocationProxyClient;
using Branevik.LocationProxyClient.LocationService;
using Branevik.TraLoc.Settings;

namespace Branevik.TraLoc.Gui
{
    public class ResetPasswordControl : AbstractWizardElement
    {
        private IContainer components;
        private TextBox secretAnswerTextBox;
        private TextBox secretQuestionTextBox;
        /// <summary>
        /// Set once in the constructor and sent with the answer; the page has no box for changing
        /// it.
        /// </summary>
        private readonly string userName;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The question box is multiline, read-only and out of the tab order, so focus and typing
        /// only ever go to the answer box.
        /// </summary>
        private void InitializeComponent()
        {
            this.secretAnswerTextBox = new System.Windows.Forms.TextBox();
            this.secretQuestionTextBox = new System.Windows.Forms.TextBox();
            System.Windows.Forms.Label secretQuestionLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label secretAnswerLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorShower)).BeginInit();
            this.SuspendLayout();
            // 
            // secretQuestionLabel
            // 
            secretQuestionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            secretQuestionLabel.Location = new System.Drawing.Point(17, 10);
            secretQuestionLabel.Name = "secretQuestionLabel";
            secretQuestionLabel.Size = new System.Drawing.Size(279, 16);
            secretQuestionLabel.TabIndex = 17;
            secretQuestionLabel.Text = "Secret Question";
            secretQuestionLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // secretAnswerLabel
            // 
            secretAnswerLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            secretAnswerLabel.Location = new System.Drawing.Point(17, 82);
            secretAnswerLabel.Name = "secretAnswerLabel";
            secretAnswerLabel.Size = new System.Drawing.Size(279, 16);
            secretAnswerLabel.TabIndex = 20;
            secretAnswerLabel.Text = "Secret Answer";
            secretAnswerLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // secretAnswerTextBox
            // 
            this.secretAnswerTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.secretAnswerTextBox.Location = new System.Drawing.Point(17, 101);
            this.secretAnswerTextBox.MaxLength = 256;
            this.secretAnswerTextBox.Name = "secretAnswerTextBox";
            this.secretAnswerTextBox.Size = new System.Drawing.Size(260, 20);
            this.secretAnswerTextBox.TabIndex = 1;
            // 
            // secretQuestionTextBox
            // 
            this.secretQuestionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.secretQuestionTextBox.Location = new System.Drawing.Point(17, 29);
            this.secretQuestionTextBox.MaxLength = 256;
            this.secretQuestionTextBox.Multiline = true;
            this.secretQuestionTextBox.Name = "secretQuestionTextBox";
            this.secretQuestionTextBox.ReadOnly = true;
            this.secretQuestionTextBox.Size = new System.Drawing.Size(279, 50);
            this.secretQuestionTextBox.TabIndex = 0;
            this.secretQuestionTextBox.TabStop = false;
            // 
            // ResetPasswordControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.secretQuestionTextBox);
            this.Controls.Add(secretAnswerLabel);
            this.Controls.Add(this.secretAnswerTextBox);
            this.Controls.Add(secretQuestionLabel);
            this.Name = "ResetPasswordControl";
            this.Size = new System.Drawing.Size(311, 133);
            ((System.ComponentModel.ISupportInitialize)(this.errorShower)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Same capability flags as the other password pages: only changing login is offered, and
        /// the page is shown once.
        /// </summary>
        public override bool SupportsNewMapLookup { get { return false; } }
        public override bool SupportsChangeLogin { get { return true; } }
        public override bool SupportsMapsRemaining { get { return false; } }
        public override bool SupportsChangePassword { get { return false; } }
        public override bool SupportsChangePasswordRecovery { get { return false; } }
        public override bool ShowOnlyOnce { get { return true; } }

        public override void InitFocus()
        {
            owner.ActiveControl = secretAnswerTextBox;
        }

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
        /// The only rule is a non-empty answer after trimming; the service decides whether the
        /// answer is right.
        /// </summary>
        private bool CheckInput(string secretAnswer)
        {
            this.errorShower.Clear();
            if (secretAnswer.Length == 0)
            {
                this.errorShower.SetIconPadding(this.secretAnswerTextBox, 5);
                this.errorShower.SetError(this.secretAnswerTextBox, "Please enter the answer to the secret question.");
                return false;
            }
            return true;
        }

        public override AbstractWizardElement GetNext()
        {
            try
            {
                // Trimming removes only outer spaces; case is kept, since the help text says the
                // answer is case-sensitive.
                string answer = this.secretAnswerTextBox.Text.Trim();

                if (!CheckInput(answer))
                {
                    return null;
                }

                this.owner.StatusBarText = "Resetting password.  Please wait.";

                TraStreetConfig settings = this.owner.TraStreetSettings;
                // Sent with an empty password because the user is here precisely for not having a
                // working one.
                LocationProxyClientConfig config = new LocationProxyClientConfig(this.userName, string.Empty, settings.ServiceUrl);
                PasswordReseter reseter = new PasswordReseter(config, this.userName, answer);
                using (BusyControl busyIndicator = new BusyControl(this.owner.ProgressControl, this.owner.ProgressDescriptionControl))
                {
                    BusyControlThreadedRetriever<LoginResultProxy> worker = this.GetThreadedResetPassword(busyIndicator, reseter);
                    worker.Exec();
                    if(this.CheckThreadedRetrieverHelper(worker, "Password reset cancelled.", "Error resetting password."))
                    {
                        LoginResultProxy result = worker.Result;
                        if(this.CheckLoginResultHelper(result, false, true))
                        {
                            // Clears the saved password, since after a reset the old one no longer
                            // fits the account.
                            settings.Password = string.Empty;
                            this.owner.StatusBarText = "Password reset succeeded.  Ready.";
                            return new LoginControl(null, this.owner);
                        }
                    }
                }
                // Null keeps the page open after a cancel, an error or a rejected answer.
                return null;
            }
            catch (Exception)
            {
                this.owner.StatusBarText = "Error resetting password.";
                throw;
            }
        }

        /// <summary>
        /// Wraps reseter.ResetPassword as a no-argument delegate for the threaded retriever.
        /// </summary>
        private BusyControlThreadedRetriever<LoginResultProxy> GetThreadedResetPassword(BusyControl busyIndicator, PasswordReseter reseter)
        {
            ArglessGenericMethod<LoginResultProxy> method = new ArglessGenericMethod<LoginResultProxy>(reseter.ResetPassword);
            return new BusyControlThreadedRetriever<LoginResultProxy>(this.owner, busyIndicator, method);
        }

        /// <summary>
        /// Attaches help text to the answer box, with explicit line breaks that keep it narrow.
        /// </summary>
        private void InitHelp()
        {
            string helpText = "In order to verify your identity, type the answer"
                        + Environment.NewLine
                        + "to the secret question here.  Please note that"
                        + Environment.NewLine
                        + "the answer is case sensitive.";
            this.InitHelpHelper(secretAnswerTextBox, helpText);
        }

        /// <summary>
        /// The question is shown as given; help is set up after InitializeComponent so the answer
        /// box already exists.
        /// </summary>
        public ResetPasswordControl(ParentWizardForm owner, string userName, string secretQuestion) : base(null, owner)
        {
            InitializeComponent();
            this.userName = userName; // GUI does not allow editing user name post-request.
            this.secretQuestionTextBox.Text = secretQuestion;
            this.Title = "Reset Password";
            this.Description = "To reset your password, type the answer to"
                    + " the secret question in the field provided and"
                    + " then click Submit.  A new password will be sent to"
                    + " the email address associated with your account.";
            this.InitHelp();
        }

        /// <summary>
        /// Ownerless constructor so the designer can open the layout.
        /// </summary>
        private ResetPasswordControl() : base(null,null)
        {
            InitializeComponent(); // Let me use the designer
        }
    }
}
