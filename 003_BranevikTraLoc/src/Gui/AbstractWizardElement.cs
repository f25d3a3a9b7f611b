using System;
using System.Windows.Forms;
using Branevik.Lib.Gui;
using Branevik.Lib.Util;
using Branevik.LocationProxyClient.LocationService;

namespace Branevik.TraLoc.Gui
{
	/// <summary>
	/// A page of the wizard: its title and description, the commands it allows on the window, and
	/// the page that comes after it (GetNext) or before it (GetPrevious).
	/// </summary>
	public abstract class AbstractWizardElement : UserControl
	{
		/// <summary>The window that shows the page.</summary>
		protected readonly ParentWizardForm owner;
		/// <summary>Flags the fields whose input a page refuses.</summary>
		protected ErrorProvider errorShower = new ErrorProvider();
		/// <summary>The page GetNext last returned, or null to stay.</summary>
		protected AbstractWizardElement NextControl;

		private readonly AbstractWizardElement previous;
		private ToolTip helpTips;

		public string Title;
		public string Description;

		public virtual bool SupportsNewMapLookup { get { return true; } }
		public virtual bool SupportsChangeLogin { get { return true; } }
		public virtual bool SupportsChangePassword { get { return true; } }
		public virtual bool SupportsChangePasswordRecovery { get { return false; } }
		public virtual bool SupportsMapsRemaining { get { return true; } }
		/// <summary>Back never returns to a page that shows only once.</summary>
		public virtual bool ShowOnlyOnce { get { return false; } }
		public virtual bool AllowsPrevious { get { return true; } }

		protected AbstractWizardElement(AbstractWizardElement previous, ParentWizardForm owner)
		{
			this.previous = previous;
			this.owner = owner;
			this.errorShower.ContainerControl = this;
		}

		/// <summary>The page to go on to, or null to stay on this one.</summary>
		public abstract AbstractWizardElement GetNext();

		/// <summary>The page this one was reached from, skipping those shown only once.</summary>
		public virtual AbstractWizardElement GetPrevious()
		{
			AbstractWizardElement p = this.previous;
			while (p != null && p.ShowOnlyOnce)
			{
				p = p.previous;
			}
			return p;
		}

		/// <summary>Called each time the page is shown.</summary>
		public virtual void InitFocus()
		{
		}

		protected void InitHelpHelper(Control control, string text)
		{
			if (this.helpTips == null)
			{
				this.helpTips = new ToolTip();
				this.Disposed += delegate { this.helpTips.Dispose(); };
			}
			this.helpTips.SetToolTip(control, text);
		}

		/// <summary>
		/// False, with the reason in the status bar, when the busy call was cancelled or failed (its
		/// error shown to the user).
		/// </summary>
		protected bool CheckThreadedRetrieverHelper<T>(BusyControlThreadedRetriever<T> retriever,
			string cancelMessage, string errorMessage)
		{
			if (retriever.Cancelled)
			{
				this.owner.StatusBarText = cancelMessage;
				return false;
			}
			if (retriever.Error != null)
			{
				this.owner.StatusBarText = errorMessage;
				Helper.HandleException(this.owner, retriever.Error);
				return false;
			}
			return true;
		}

		/// <summary>
		/// False, with the reason shown to the user, for a service message, an invalid login, an
		/// expired account or, when mapsRequired, no maps remaining. A valid login's maps remaining
		/// and expiry are recorded on the window when recordAccount is set.
		/// </summary>
		protected bool CheckLoginResultHelper(LoginResultProxy result, bool mapsRequired, bool recordAccount)
		{
			string phone = this.owner.AppSettings.VendorInfo.CompanySalesPhone;
			string msg = null;
			if (result.ErrorMessage != null)
			{
				msg = "BRANEVIK Service Message:  " + result.ErrorMessage;
			}
			else if (!result.LoginIsValid)
			{
				msg = "The username and/or password you entered is invalid.";
			}
			else
			{
				if (recordAccount)
				{
					this.owner.MapsRemainingCount = result.MapsRemainingAfterOp;
					this.owner.ExpirationDate = result.ExpireDate;
				}
				if (result.Expired)
				{
					msg = string.Format("Your account has expired as of {0}{1}.{0}{0}" +
						"Please contact the sales department at{0}{2} to renew your account.",
						Environment.NewLine, result.ExpireDate.ToLocalTime(), phone);
				}
				else if (mapsRequired && result.MapsRemainingAfterOp <= 0)
				{
					msg = string.Format("Your account has no map lookups remaining.{0}{0}" +
						"Please contact the sales department at{0}{1} to obtain additional map lookups.",
						Environment.NewLine, phone);
				}
			}
			if (msg == null)
			{
				return true;
			}
			this.owner.StatusBarText = string.Join(" ", msg.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
			IOUtility.ShowErrorDialog(this.owner, msg);
			return false;
		}
	}
}
