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
	#region LoginControl class definition

	/// <summary>The wizard control element responsible for
	/// supplying and capturing the login information necessary
	/// to download the TraStreet map.</summary>
	public class LoginControl : AbstractWizardElement
	{
		#region LoginControl GUI Controls

		private System.Windows.Forms.TextBox usernameTextBox;
		private System.Windows.Forms.TextBox passwordTextBox;
		private System.Windows.Forms.CheckBox rememberPasswdCheckBox;
		/// <summary> Required designer variable. </summary>
		private System.ComponentModel.IContainer components = null;

		#endregion

		/// <summary>Inherited.
		/// NOTE: This control, being the app's login screen does not require it.</summary>
		public override bool SupportsNewMapLookup {
			get {
				return false;
			}
		}

		/// <summary>Inherited.
		/// NOTE: This control, being the app's login screen does not require it.</summary>
		public override bool SupportsMapsRemaining {
			get {
				return false;
			}
		}

		#region LoginControl Disposal

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#endregion  LoginControl Disposal

		#region Branevik.Lib.Gui.Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.usernameTextBox = new System.Windows.Forms.TextBox();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.rememberPasswdCheckBox = new System.Windows.Forms.CheckBox();
			System.Windows.Forms.Label usernameLabel = new System.Windows.Forms.Label();
			System.Windows.Forms.Label passwordLabel = new System.Windows.Forms.Label();

			((System.ComponentModel.ISupportInitialize)(this.errorShower)).BeginInit();
			this.SuspendLayout();

			// 
			// usernameLabel
			// 
			usernameLabel.Location = new System.Drawing.Point(8, 16);
			usernameLabel.Name = "usernameLabel";
			usernameLabel.Size = new System.Drawing.Size(56, 16);
			usernameLabel.TabIndex = 2;
			usernameLabel.Text = "Username";
			usernameLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

			// 
			// passwordLabel
			// 
			passwordLabel.Location = new System.Drawing.Point(8, 48);
			passwordLabel.Name = "passwordLabel";
			passwordLabel.Size = new System.Drawing.Size(56, 16);
			passwordLabel.TabIndex = 3;
			passwordLabel.Text = "Password";
			passwordLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

			// 
			// usernameTextBox
			// 
			this.usernameTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.usernameTextBox.Location = new System.Drawing.Point(72, 16);
			this.usernameTextBox.MaxLength = 20;
			this.usernameTextBox.Name = "usernameTextBox";
			this.usernameTextBox.Size = new System.Drawing.Size(207, 20);
			this.usernameTextBox.TabIndex = 0;

			// 
			// passwordTextBox
			// 
			this.passwordTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.passwordTextBox.Location = new System.Drawing.Point(72, 48);
			this.passwordTextBox.MaxLength = 50;
			this.passwordTextBox.Name = "passwordTextBox";
			this.passwordTextBox.Size = new System.Drawing.Size(207, 20);
			this.passwordTextBox.TabIndex = 1;
			this.passwordTextBox.UseSystemPasswordChar = true;

			// 
			// rememberPasswdCheckBox
			// 
			this.rememberPasswdCheckBox.Location = new System.Drawing.Point(72, 84);
			this.rememberPasswdCheckBox.Name = "rememberPasswdCheckBox";
			this.rememberPasswdCheckBox.Size = new System.Drawing.Size(111, 24);
			this.rememberPasswdCheckBox.TabIndex = 2;
			this.rememberPasswdCheckBox.Text = "Save &password";
			this.rememberPasswdCheckBox.CheckedChanged += new System.EventHandler(this.rememberPasswdCheckBox_CheckedChanged);

			// 
			// LoginControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Controls.Add(this.rememberPasswdCheckBox);
			this.Controls.Add(passwordLabel);
			this.Controls.Add(usernameLabel);
			this.Controls.Add(this.passwordTextBox);
			this.Controls.Add(this.usernameTextBox);
			this.Name = "LoginControl";
			this.Size = new System.Drawing.Size(310, 125);

			((System.ComponentModel.ISupportInitialize)(this.errorShower)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion Branevik.Lib.Gui.Component Designer generated code

		#region LoginControl Input and State Properties

		/// <summary>Inherited.  This control is the first control, and
		/// has no previous control.</summary>
		public override bool AllowsPrevious {
			get {
				return false;
			}
		}

		#endregion LoginControl Input and State Properties

		#region LoginControl Methods

		private LoginControl():base(null, null) {
			InitializeComponent();
		}

		public LoginControl( AbstractWizardElement previous, ParentWizardForm owner ):base(previous, owner) {
			InitializeComponent();

			this.Title =  "Login";
			string appName = this.owner.AppSettings.VendorInfo.ProductName;
			this.Description =
				string.Format("Welcome to {0}.  " +
				"To begin retrieving a street map, enter your login information and then click Next.", appName);

			// Init any GUI controls' users' help
			InitHelp();

			// Pre-fill Textboxes
			string username = this.owner.TraStreetSettings.UserId;
			string password = string.Empty;
			// The stored password is shown only when saving is enabled; otherwise the field starts
			// empty.
			if (this.owner.TraStreetSettings.SavePassword) {
				// Password will remain empty otherwise.
				password = this.owner.TraStreetSettings.Password;
			}
			this.usernameTextBox.Text = username;
			this.passwordTextBox.Text = password;
			this.rememberPasswdCheckBox.Checked = this.owner.TraStreetSettings.SavePassword;
		}

		/// <summary>
		/// Returns false if either field is empty and flags every empty field at once, after
		/// clearing earlier errors.
		/// </summary>
		private bool CheckInput(string usernameInput, string passwordInput) {
			bool passed = true;
			this.errorShower.Clear();

			if (usernameInput.Length == 0) {
				this.errorShower.SetIconPadding(this.usernameTextBox, 5);
				this.errorShower.SetError( this.usernameTextBox, "Please enter your user name." );
				passed = false;
			}
			if (passwordInput.Length == 0) {
				this.errorShower.SetIconPadding(this.passwordTextBox, 5);
				this.errorShower.SetError( this.passwordTextBox, "Please enter your account password." );
				passed = false;
			}
			return (passed);
		}

		/// <summary>Inherited.
		/// Login to validate and perform initial setup for subsequent map
		/// retrieval.</summary>
		public override AbstractWizardElement GetNext() {
			AddressControl forwardControl = null;
			NextControl = null;
			try {

				// Get input
				string username = this.usernameTextBox.Text.Trim();
				string password = this.passwordTextBox.Text;
				// Validation runs before any network call; an empty trimmed username or an empty
				// password shows the error icons and returns null, so the wizard stays on this
				// step.
				if (this.CheckInput(username, password)) {
					owner.StatusBarText = "Verifying login.  Please wait.";

					// Initialize remote proxy with new input
					TraStreetConfig proxyConfig = owner.TraStreetSettings;
					// The typed values are written into the shared settings before login, so they
					// persist in memory even if the login later fails. The password is kept as its
					// hash; a pre-filled saved password already is one.
					proxyConfig.UserId = username;
					proxyConfig.Password = password.Equals(proxyConfig.Password) ? password : StringUtility.SHA1HashString(password);
					LocationProxyClientConfig config =
						new LocationProxyClientConfig(proxyConfig.UserId, proxyConfig.Password,
							proxyConfig.ServiceUrl, proxyConfig.Proxy);
					Loginer loginer = new Loginer(config);

					// Start threaded login
					using (BusyControl busyIndicator =
								new BusyControl(owner.ProgressControl,
											owner.ProgressDescriptionControl)) {
						// Setup threaded login
						BusyControlThreadedRetriever<LoginResultProxy> threadedLogin =
							GetThreadedLogin(busyIndicator, loginer);
						// This call blocks
						threadedLogin.Exec();
						// Peek at login return value
						if (this.CheckThreadedRetrieverHelper(threadedLogin,
								"Login cancelled.",
								"Error logging in.")) {
							// Result is read only after the helper has accepted the retriever
							// state, so a cancelled or failed login never reaches this line.
							LoginResultProxy loginResult = threadedLogin.Result;
							// Check login results
							if (this.CheckLoginResultHelper(loginResult, false, true)) {
								// Good login
								// Prepare for next...
								owner.StatusBarText = "Login succeeded.  Ready.";
								forwardControl = new AddressControl(this, owner);
								NextControl = forwardControl;
								// Settings are written to storage only after a successful login,
								// so rejected credentials are never persisted by this step.
								owner.TraStreetSettings.WriteData();
							} else {
								// Bad login
								if (!loginResult.LoginIsValid) {
									// User needs to try logging in again.
									// Reset password field to empty.
									this.passwordTextBox.Text = string.Empty;
									// On an invalid login the stored password is cleared too, so a
									// saved wrong password is not offered again next time.
									this.owner.TraStreetSettings.Password = string.Empty;
								}
							}
						}
					}
				}
			} catch(Exception) {
				// Any exception discards a partly created next control and leaves NextControl null
				// before the exception is rethrown to the application.
				NextControl = null;
				if (forwardControl != null) {
					forwardControl.Dispose();
					forwardControl = null;
				}
				this.owner.StatusBarText = "Error logging in.";
				// Let App accept critical errors
				throw;
			}
			// Set on every non-throwing path, so a failed or cancelled login leaves
			// LastAddressControl null.
			owner.LastAddressControl = forwardControl;
			return (NextControl);
		}

		private BusyControlThreadedRetriever<LoginResultProxy> GetThreadedLogin(BusyControl busyIndicator, Loginer input) {
			// The delegate wraps DoLogin so the retriever can run it off the UI thread.
			ArglessGenericMethod<LoginResultProxy> method = new ArglessGenericMethod<LoginResultProxy>(input.DoLogin);
			BusyControlThreadedRetriever<LoginResultProxy> retriever = new BusyControlThreadedRetriever<LoginResultProxy>(owner, busyIndicator, method);
			return (retriever);
		}

		public override void InitFocus() {
			// We reset these counters here, which is the "Login Control".
			// By doing this, we influence the app's behavior will logging back in
			// after the first login.
			this.owner.MapsRemainingCount = - 1; // Unknown
			// "The expiration date will be the largest DateTime value:
			// 12/31/9999 11:59:59 PM." - http://msdn2.microsoft.com/en-us/library/system.datetime.maxvalue.aspx
			this.owner.ExpirationDate = DateTime.MaxValue;

			this.owner.ActiveControl = this.usernameTextBox;
		}

		#endregion LoginControl Methods

		#region LoginControl Event Handlers

		/// <summary>
		/// Takes effect in memory at once; it is persisted only by WriteData after a successful
		/// login.
		/// </summary>
		private void rememberPasswdCheckBox_CheckedChanged(object sender, System.EventArgs e) {
			this.owner.TraStreetSettings.SavePassword = this.rememberPasswdCheckBox.Checked;
		}

		#endregion LoginControl Event Handlers

		#region LoginControl GUI Initialization

		/// <summary>Inits the various help strings associated with this
		/// control's "adornable" interfaces.</summary>
		private void InitHelp() {
			string appName = this.owner.AppSettings.VendorInfo.ProductName;
			string rememberPasswdCheckBoxText =
				string.Format("Check here to remember your {0}{1}password between sessions.",
				appName, Environment.NewLine);
			this.InitHelpHelper(rememberPasswdCheckBox, rememberPasswdCheckBoxText);
		}

		#endregion LoginControl GUI Initialization
	}

	#endregion LoginControl class definition
}
