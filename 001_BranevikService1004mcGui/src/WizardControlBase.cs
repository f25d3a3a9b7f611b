/*
 * Base for every wizard page, fixed at 477 by 401. It holds the shared context: settings, toolkit,
 * owning form, web service proxy, credentials and active report. Each page passes this context
 * unchanged to the next page's constructor, with itself as the previous page, which chains pages
 * backward. Virtual properties tell the form how to set its buttons. The protected helpers show a
 * busy page, update the status bar, marshal work to the UI thread and recover from errors.
 */
using System;
using System.Windows.Forms;
using Branevik.Service1004mc.WebService;
using Branevik.Service1004mc.Util;
using Branevik.Lib.Util;

namespace Branevik.Service1004mc.Gui {
  public class WizardControlBase : UserControl {
    /// <summary>
    /// Returns the page given at construction. This is null for the first page or for one made with
    /// the parameterless constructor.
    /// </summary>
    public WizardControlBase GetPrevious() {
      return previousControl;
    }

    /// <summary>
    /// Called to advance the wizard. The default does nothing, so a page that does not override it
    /// stays current.
    /// </summary>
    public virtual void BeginGetNext() { }

    protected readonly AppHelper settings;
    protected readonly Branevik.TraOleNet.TraToolkit traTool;
    protected readonly WizardForm parentWizardForm;
    protected readonly WizardControlBase previousControl;
    protected readonly Service webService;
    protected readonly string customerId;
    protected readonly string passwordHash;
    protected readonly string activeReport;

    /// <summary>
    /// The busy page records this page as its previous control. The text, the cancel flag and
    /// userState are handed to it unchanged.
    /// </summary>
    protected void SetBusy(string descriptionText, bool isCancellable, object userState) {
      BusyWizardControl busyControl = new BusyWizardControl(settings, traTool, parentWizardForm, this, webService, customerId, passwordHash, activeReport, descriptionText, isCancellable, userState);
      parentWizardForm.SetCurrentControl(busyControl, false);
    }

    protected void UpdateStatusText(LoginResult login) {
      DateTime expireDate = login.ExpireDate;
      int lookupsRemaining = login.LookupsRemaining;
      parentWizardForm.SetStatus(expireDate, lookupsRemaining);
    }

    /// <summary>
    /// Invoke blocks until the delegate has run on the form's UI thread. The call is skipped once
    /// the form is disposed or disposing, because Invoke would throw then.
    /// </summary>
    protected void InvokeIfNotDisposed(Delegate del) {
      if (!parentWizardForm.IsDisposed && !parentWizardForm.Disposing) {
        parentWizardForm.Invoke(del);
      }
    }

    /// <summary>
    /// Reports the error, then makes this page current again. This replaces a busy page shown
    /// through SetBusy.
    /// </summary>
    protected void ExceptionHandler(Exception e) {
      AppHelper.HandleException(this.ParentForm, e);
      parentWizardForm.SetCurrentControl(this, false);
    }

    protected WizardControlBase(AppHelper settings, Branevik.TraOleNet.TraToolkit traTool, WizardForm parentWizardForm, WizardControlBase previousControl, Service webService, string customerId, string passwordHash, string activeReport) {
      InitializeComponent();
      this.settings = settings;
      this.traTool = traTool;
      this.parentWizardForm = parentWizardForm;
      this.previousControl = previousControl;
      this.webService = webService;
      this.customerId = customerId;
      this.passwordHash = passwordHash;
      this.activeReport = activeReport;
    }

    /// <summary>
    /// Sets up only the layout and leaves every context field null.
    /// </summary>
    protected WizardControlBase() {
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
            this.SuspendLayout();
            // 
            // WizardControlBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.MaximumSize = new System.Drawing.Size(477, 401);
            this.MinimumSize = new System.Drawing.Size(477, 401);
            this.Name = "WizardControlBase";
            this.Size = new System.Drawing.Size(477, 401);
            this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// By default, a page allows Back and Next and cannot be cancelled.
    /// </summary>
    public virtual bool AllowsBack {
      get { return true; }
    }

    public virtual bool AllowsNext {
      get { return true; }
    }

    public virtual bool IsCancelable {
      get { return false; }
    }

    /// <summary>
    /// The ampersand makes Alt+N the mnemonic for the button.
    /// </summary>
    public virtual string NextButtonText {
      get { return "&Next"; }
    }

    /// <summary>
    /// Defaults to false; pages can override it.
    /// </summary>
    public virtual bool AlwaysDispose {
      get { return false; }
    }
    #endregion
  }

}
