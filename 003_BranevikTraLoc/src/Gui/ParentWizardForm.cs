/*
 * Hosts the wizard. ShowElement swaps the single page in pagePanel, copies its title and
 * description, and enables Back and the File commands from the page's flags. Every navigation runs
 * through Go, which refuses to start while a step or a progress-bar call is running, disables the
 * commands during the step, reports its exceptions and shows the page it returns. On Back, Go also
 * disposes the page being left unless it is the remembered Address page. Pages set the account
 * values, the status text and the progress controls. Closing cancels a busy call instead of
 * closing; otherwise it saves the window size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Branevik.Lib.Gui;
using Branevik.TraLoc.Settings;

namespace Branevik.TraLoc.Gui
{
	/// <summary>
	/// TraLoc's window: shows one wizard page at a time with its title and description, Back and
	/// Next, the commands the page allows, the account's maps remaining and expiry, the status text
	/// and the progress of a busy call.
	/// </summary>
	public class ParentWizardForm : Form
	{
		private MenuStrip menu;
		private ToolStripMenuItem changeLoginItem;
		private ToolStripMenuItem changePasswordItem;
		private ToolStripMenuItem newMapLookupItem;
		private GradientLabel titleLabel;
		private Label descriptionLabel;
		private Panel pagePanel;
		private Label progressDescriptionLabel;
		private ProgressBar progressBar;
		private Button cancelButton;
		private Button backButton;
		private Button nextButton;
		private ToolStripStatusLabel statusLabel;
		private ToolStripStatusLabel accountLabel;

		private AbstractWizardElement current;
		private bool busy;
		/// <summary>
		/// -1 hides the maps-remaining text.
		/// </summary>
		private int mapsRemaining = -1;
		/// <summary>
		/// MaxValue hides the expiry text.
		/// </summary>
		private DateTime expiration = DateTime.MaxValue;

		public readonly AppVariables AppSettings;
		public readonly TraStreetConfig TraStreetSettings;
		/// <summary>The report (TRI file) TraLoc was started on.</summary>
		public readonly string ReportFile;
		/// <summary>The Address page New Map Lookup returns to, or null.</summary>
		public AddressControl LastAddressControl;

		public AbstractWizardElement CurrentElement { get { return current; } }
		public ProgressBar ProgressControl { get { return progressBar; } }
		public Label ProgressDescriptionControl { get { return progressDescriptionLabel; } }

		public string StatusBarText
		{
			get { return statusLabel.Text; }
			set { statusLabel.Text = value; }
		}

		/// <summary>The account's maps remaining, or -1 while unknown.</summary>
		public int MapsRemainingCount
		{
			get { return mapsRemaining; }
			set { mapsRemaining = value; ShowAccount(); }
		}

		/// <summary>The account's expiry, or DateTime.MaxValue while unknown.</summary>
		public DateTime ExpirationDate
		{
			get { return expiration; }
			set { expiration = value; ShowAccount(); }
		}

		public ParentWizardForm(AppVariables appSettings, TraStreetConfig settings, string reportFile)
		{
			AppSettings = appSettings;
			TraStreetSettings = settings;
			ReportFile = reportFile;
			InitializeComponent();
			string name = appSettings.VendorInfo.ProductName;
			Text = name.Length > 0 ? name : "TraLoc";
			Size size = settings.WindowSize;
			// A stored size of zero keeps the designer size.
			if (size.Width > 0 && size.Height > 0)
			{
				Size = size;
			}
			StatusBarText = "Ready.";
			// The wizard always starts on a login page that has no previous page.
			ShowElement(new LoginControl(null, this));
		}

		private void ShowElement(AbstractWizardElement element)
		{
			pagePanel.Controls.Clear();
			current = element;
			element.Dock = DockStyle.Fill;
			pagePanel.Controls.Add(element);
			titleLabel.Text = element.Title;
			descriptionLabel.Text = element.Description;
			EnableCommands(true);
			ShowAccount();
			element.InitFocus();
		}

		private void EnableCommands(bool enable)
		{
			// Next stays enabled on every page; only Back and the menu commands depend on the
			// page's flags.
			backButton.Enabled = enable && current.AllowsPrevious;
			nextButton.Enabled = enable;
			changeLoginItem.Enabled = enable && current.SupportsChangeLogin;
			changePasswordItem.Enabled = enable && current.SupportsChangePassword;
			// New Map Lookup is offered only when an Address page is remembered and is not the one
			// already shown.
			newMapLookupItem.Enabled = enable && current.SupportsNewMapLookup && LastAddressControl != null && LastAddressControl != current;
		}

		private void ShowAccount()
		{
			// For example, 12 remaining with an unknown expiry shows "Maps remaining: 12". With an
			// unknown count but a known expiry, Trim removes the leading spaces.
			string text = mapsRemaining >= 0 ? "Maps remaining: " + mapsRemaining : "";
			if (expiration != DateTime.MaxValue)
			{
				text += "  Expires: " + expiration.ToLocalTime().ToShortDateString();
			}
			accountLabel.Text = text.Trim();
			accountLabel.Visible = current != null && current.SupportsMapsRemaining;
		}

		/// <summary>A step or a page's busy call (shown on the progress bar) is running.</summary>
		private bool Busy
		{
			// Any non-null progress-bar Tag counts as busy; cancelButton_Click looks for a
			// BusyControl there.
			get { return busy || progressBar.Tag != null; }
		}

		/// <summary>Runs a step that may make busy calls and shows the page it returns, if any.</summary>
		private void Go(Func<AbstractWizardElement> step, bool back)
		{
			if (Busy)
			{
				// Ignores a second command arriving while a step or a page's call is still
				// running.
				return;
			}
			busy = true;
			EnableCommands(false);
			AbstractWizardElement left = current;
			AbstractWizardElement next = null;
			try
			{
				// A step that throws, returns null or returns the current page leaves the current
				// page shown.
				next = step();
			}
			catch (Exception e)
			{
				Helper.HandleException(this, e);
			}
			finally
			{
				busy = false;
				EnableCommands(true);
			}
			if (next != null && next != left)
			{
				ShowElement(next);
				// Only Back disposes the page it leaves; pages left going forward stay alive,
				// since new pages are constructed with their previous page.
				if (back && left != LastAddressControl)
				{
					left.Dispose();
				}
			}
		}

		private void nextButton_Click(object sender, EventArgs e)
		{
			Go(current.GetNext, false);
		}

		private void backButton_Click(object sender, EventArgs e)
		{
			Go(current.GetPrevious, true);
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			BusyControl call = progressBar.Tag as BusyControl;
			if (call != null)
			{
				// When no call is running, Cancel does nothing.
				call.Cancel();
			}
		}

		private void changeLoginItem_Click(object sender, EventArgs e)
		{
			Go(() => new LoginControl(null, this), false);
		}

		private void changePasswordItem_Click(object sender, EventArgs e)
		{
			Go(() => new ChangePasswordControl(this), false);
		}

		private void newMapLookupItem_Click(object sender, EventArgs e)
		{
			Go(() => LastAddressControl, false);
		}

		private void helpItem_Click(object sender, EventArgs e)
		{
			try
			{
				Branevik.Lib.Util.IOUtility.OpenWithSystem(AppSettings.HelpFile);
			}
			catch (Exception ex)
			{
				Helper.HandleException(this, ex);
			}
		}

		private void aboutItem_Click(object sender, EventArgs e)
		{
			Branevik.Lib.Gui.VendorInfo v = AppSettings.VendorInfo;
			using (AboutDialog about = new AboutDialog(Text, AppSettings.Version, AppSettings.Copyright,
				v.CompanySupportPhone, v.CompanyFax, v.CompanySalesPhone, v.SupportEmail, v.SalesEmail, v.Url))
			{
				about.ShowDialog(this);
			}
		}

		/// <summary>A busy call is cancelled rather than the window closed; otherwise the window's
		/// size is kept for the next start.</summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (Busy)
			{
				cancelButton_Click(this, e);
				// The window stays open; the user must close it again once the call has ended.
				e.Cancel = true;
				return;
			}
			// RestoreBounds gives the normal-state size when the window is maximized or minimized,
			// so that size is what gets stored.
			TraStreetSettings.WindowSize = WindowState == FormWindowState.Normal ? Size : RestoreBounds.Size;
			TraStreetSettings.WriteData();
			base.OnFormClosing(e);
		}

		private void InitializeComponent()
		{
			this.menu = new MenuStrip();
			this.changeLoginItem = new ToolStripMenuItem("Change &Login", null, changeLoginItem_Click, "changeLoginItem");
			this.changePasswordItem = new ToolStripMenuItem("Change &Password", null, changePasswordItem_Click, "changePasswordItem");
			this.newMapLookupItem = new ToolStripMenuItem("&New Map Lookup", null, newMapLookupItem_Click, "newMapLookupItem");
			ToolStripMenuItem exitItem = new ToolStripMenuItem("E&xit", null, delegate { Close(); }, "exitItem");
			ToolStripMenuItem helpItem = new ToolStripMenuItem("&Help", null, helpItem_Click, "helpItem");
			ToolStripMenuItem aboutItem = new ToolStripMenuItem("&About", null, aboutItem_Click, "aboutItem");
			this.titleLabel = new GradientLabel();
			this.descriptionLabel = new Label();
			this.pagePanel = new Panel();
			this.progressDescriptionLabel = new Label();
			this.progressBar = new ProgressBar();
			this.cancelButton = new Button();
			this.backButton = new Button();
			this.nextButton = new Button();
			this.statusLabel = new ToolStripStatusLabel();
			this.accountLabel = new ToolStripStatusLabel();
			Panel headerPanel = new Panel();
			Panel buttonPanel = new Panel();
			StatusStrip statusStrip = new StatusStrip();
			this.SuspendLayout();
			// 
			// menu
			// 
			helpItem.ShortcutKeys = Keys.F1;
			this.menu.Items.Add(new ToolStripMenuItem("&File", null, new ToolStripItem[] {
				this.changeLoginItem, this.changePasswordItem, this.newMapLookupItem, new ToolStripSeparator(), exitItem }));
			this.menu.Items.Add(new ToolStripMenuItem("&Help", null, new ToolStripItem[] { helpItem, aboutItem }));
			// 
			// headerPanel
			// 
			headerPanel.BackColor = SystemColors.Window;
			headerPanel.Dock = DockStyle.Top;
			headerPanel.Height = 72;
			this.titleLabel.Dock = DockStyle.Top;
			this.titleLabel.Font = new Font("Tahoma", 12f, FontStyle.Bold);
			this.titleLabel.Height = 28;
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.TextAlign = ContentAlignment.MiddleLeft;
			this.descriptionLabel.Dock = DockStyle.Fill;
			this.descriptionLabel.Name = "descriptionLabel";
			this.descriptionLabel.Padding = new Padding(8, 4, 8, 4);
			headerPanel.Controls.Add(this.descriptionLabel);
			headerPanel.Controls.Add(this.titleLabel);
			// 
			// pagePanel
			// 
			this.pagePanel.Dock = DockStyle.Fill;
			this.pagePanel.Name = "pagePanel";
			this.pagePanel.Padding = new Padding(8);
			// 
			// buttonPanel
			// 
			buttonPanel.Dock = DockStyle.Bottom;
			buttonPanel.Size = new Size(515, 40);
			this.progressDescriptionLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
			this.progressDescriptionLabel.Location = new Point(8, 2);
			this.progressDescriptionLabel.Name = "progressDescriptionLabel";
			this.progressDescriptionLabel.Size = new Size(250, 16);
			this.progressBar.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
			this.progressBar.Location = new Point(8, 20);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new Size(250, 14);
			this.progressBar.Visible = false;
			this.progressBar.VisibleChanged += delegate { this.cancelButton.Visible = this.progressBar.Visible; };
			this.cancelButton.Anchor = AnchorStyles.Right | AnchorStyles.Top;
			this.cancelButton.Location = new Point(266, 8);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(75, 24);
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Visible = false;
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
			this.backButton.Anchor = AnchorStyles.Right | AnchorStyles.Top;
			this.backButton.Location = new Point(349, 8);
			this.backButton.Name = "backButton";
			this.backButton.Size = new Size(75, 24);
			this.backButton.Text = "< &Back";
			this.backButton.Click += new EventHandler(this.backButton_Click);
			this.nextButton.Anchor = AnchorStyles.Right | AnchorStyles.Top;
			this.nextButton.Location = new Point(432, 8);
			this.nextButton.Name = "nextButton";
			this.nextButton.Size = new Size(75, 24);
			this.nextButton.Text = "&Next >";
			this.nextButton.Click += new EventHandler(this.nextButton_Click);
			buttonPanel.Controls.AddRange(new Control[] { this.progressDescriptionLabel, this.progressBar,
				this.cancelButton, this.backButton, this.nextButton });
			// 
			// statusStrip
			// 
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Spring = true;
			this.statusLabel.TextAlign = ContentAlignment.MiddleLeft;
			this.accountLabel.Name = "accountLabel";
			statusStrip.Items.AddRange(new ToolStripItem[] { this.statusLabel, this.accountLabel });
			// 
			// ParentWizardForm
			// 
			this.AcceptButton = this.nextButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(515, 420);
			this.Controls.Add(this.pagePanel);
			this.Controls.Add(headerPanel);
			this.Controls.Add(buttonPanel);
			this.Controls.Add(statusStrip);
			this.Controls.Add(this.menu);
			this.MainMenuStrip = this.menu;
			this.MinimumSize = new Size(480, 360);
			this.Name = "ParentWizardForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
