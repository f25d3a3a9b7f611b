/*
 * Lets the user choose a state and then an MLS provider in that state. On load, the saved state is
 * selected and the first provider fetch starts; each committed state change starts another
 * asynchronous web service call. The completion handler fills the list, adds two fixed entries,
 * and reselects the saved provider. That selection, like any user selection, turns the Next button
 * on or off. BeginGetNext stores both choices in settings and opens the options page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Branevik.Service1004mc.Util;
using Branevik.Service1004mc.WebService;
using Branevik.Lib.Util;

namespace Branevik.Service1004mc.Gui {
  public class MlsWizardControl : WizardControlBase {
    private ListBox providersListBox;
    private ComboBox statesDropDown;

    public override void BeginGetNext() {
      MlsDirectoryItem directoryItem = providersListBox.SelectedItem as MlsDirectoryItem;
      // A null selection or an item with an empty MlsName stops here with a message, and the
      // wizard stays on this page.
      if (directoryItem == null || directoryItem.MlsName.Length == 0) {
        IOUtility.ShowInfoDialog(this.ParentForm, "An MLS provider must be selected from the list before proceeding.");
        return;
      }

      // Both choices are saved as the display text (ToString) of the selected items. That is the
      // form later compared by the load handler and the completion handler.
      string stateSelection = statesDropDown.SelectedItem.ToString();
      string mlsSelection = providersListBox.SelectedItem.ToString();
      settings.State = stateSelection;
      settings.Mls = mlsSelection;
      string mlsName = directoryItem.MlsName;

      // The options page gets this control as its previous control. It also gets the item's
      // MlsName, not the saved display text.
      OptionsWizardControl optionsControl = new OptionsWizardControl(settings, traTool, parentWizardForm, this, webService, customerId, passwordHash, activeReport, mlsName);
      parentWizardForm.SetCurrentControl(optionsControl, false);
    }

    private void statesDropDown_SelectionChangeCommitted(object sender, EventArgs e) {
      try {
        UpdateMlsProviderList();
      } catch (Exception ex) {
        AppHelper.HandleException(this.ParentForm, ex);
      }
    }

    /// <summary>
    /// Next is enabled only when an item is selected and its MlsFullName is non-empty. Clearing the
    /// list or making no selection disables it.
    /// </summary>
    private void providersListBox_SelectedIndexChanged(object sender, EventArgs e) {
      try {
        MlsDirectoryItem directoryItem = providersListBox.SelectedItem as MlsDirectoryItem;
        bool newEnabledState = directoryItem != null && directoryItem.MlsFullName.Length != 0;
        parentWizardForm.EnableDisableNextButton(newEnabledState);
      } catch (Exception ex) {
        AppHelper.HandleException(this.ParentForm, ex);
      }
    }

    private void UpdateMlsProviderList() {
      // Clearing first means the list stays empty while a request is pending. It also stays empty
      // when no state is selected.
      providersListBox.Items.Clear();
      object selectedState = statesDropDown.SelectedItem;
      if (selectedState != null) {
        string state = selectedState.ToString();
        if (state.Length > 0) {
          // The drop-down and the wait cursor stay in this state until the completion handler
          // resets them. This stops another state from being chosen during a request.
          statesDropDown.Enabled = false;
          parentWizardForm.Cursor = Cursors.WaitCursor;
          // The handler is attached for each request and detached again when that request
          // completes. A pending call is cancelled before the new one is issued.
          webService.GetMlsDirectoryListingCompleted += new GetMlsDirectoryListingCompletedEventHandler(webService_GetMlsDirectoryListingCompleted);
          webService.CancelAsync(null);
          webService.GetMlsDirectoryListingAsync(customerId, passwordHash, state);
        }
      }
    }

    /// <summary>
    /// The UI is restored before the result is checked, so the page is usable again after
    /// cancellation, errors or a failed login. A cancelled call leaves the list empty. An error
    /// goes to the common exception handler, and a login error message appears in a dialog.
    /// Otherwise each returned item is wrapped, and the list is filled.
    /// </summary>
    private void webService_GetMlsDirectoryListingCompleted(object sender, GetMlsDirectoryListingCompletedEventArgs e) {
      try {
        statesDropDown.Enabled = true;
        parentWizardForm.Cursor = Cursors.Default;
        webService.GetMlsDirectoryListingCompleted -= new GetMlsDirectoryListingCompletedEventHandler(webService_GetMlsDirectoryListingCompleted);
        if (!e.Cancelled) {
          if (e.Error != null) {
            AppHelper.HandleException(this.ParentForm, e.Error);
          } else {
            GetMlsDirectoryListingResult result = e.Result;
            LoginResult login = result.Login;
            if (login.ErrorMessage != null) {
              IOUtility.ShowErrorDialog(this.ParentForm, login.ErrorMessage);
            } else {
              clsMlsDirectoryArrayItem[] arrayItems = result.MlsDirectory;
              if (arrayItems != null) {
                MlsDirectoryItem[] items = new MlsDirectoryItem[arrayItems.Length];
                for (int i = 0; i < arrayItems.Length; i++) {
                  items[i] = new MlsDirectoryItem(arrayItems[i]);
                }
                providersListBox.Items.AddRange(items);
              }

              // These two entries are added after every successful lookup, even when the service
              // returns no directory. A successful lookup therefore always shows at least the
              // blank entry and the verification-file entry.
              MlsDirectoryItem blankEntry = new MlsDirectoryItem("", "", "", "");
              providersListBox.Items.Add(blankEntry);
              MlsDirectoryItem verificationEntry = new MlsDirectoryItem("", "Calculation Verification File", "verify", "");
              providersListBox.Items.Add(verificationEntry);

              // The first item whose text equals the saved provider is selected, and the loop
              // stops there. Selecting it raises SelectedIndexChanged, which updates the Next
              // button.
              string mlsSetting = settings.Mls;
              foreach (object item in providersListBox.Items) {
                if (mlsSetting.Equals(item.ToString())) {
                  providersListBox.SelectedItem = item;
                  break;
                }
              }
            }
          }
        }
      } catch (Exception ex) {
        AppHelper.HandleException(this.ParentForm, ex);
      }
    }

    private void MlsWizardControl_Load(object sender, EventArgs e) {
      try {
        // The saved state is selected only if it is in the list. If it is not, nothing is
        // selected, and UpdateMlsProviderList clears the list without calling the service.
        string stateSetting = settings.State;
        if (statesDropDown.Items.Contains(stateSetting)) {
          statesDropDown.SelectedItem = stateSetting;
        }

        UpdateMlsProviderList();
      } catch (Exception ex) {
        AppHelper.HandleException(this.ParentForm, ex);
      }
    }

    public MlsWizardControl(AppHelper settings, Branevik.TraOleNet.TraToolkit traTool, WizardForm parentWizardForm, WizardControlBase previousControl, Service webService, string customerId, string passwordHash, string activeReport, string[] mlsStates) : base(settings, traTool, parentWizardForm, previousControl, webService, customerId, passwordHash, activeReport) {
      InitializeComponent();
      // These strings become the drop-down items, which the saved state is matched against on
      // load.
      statesDropDown.Items.AddRange(mlsStates);
    }

    private MlsWizardControl() {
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
            this.providersListBox = new System.Windows.Forms.ListBox();
            this.statesDropDown = new System.Windows.Forms.ComboBox();
            System.Windows.Forms.Panel headingPanel = new System.Windows.Forms.Panel();
            System.Windows.Forms.Label descriptionlabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label titleLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label stateLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label providerLabel = new System.Windows.Forms.Label();
            headingPanel.SuspendLayout();
            this.SuspendLayout();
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
            headingPanel.TabIndex = 0;
            // 
            // descriptionlabel
            // 
            descriptionlabel.AutoSize = true;
            descriptionlabel.Location = new System.Drawing.Point(20, 34);
            descriptionlabel.Name = "descriptionlabel";
            descriptionlabel.Size = new System.Drawing.Size(264, 13);
            descriptionlabel.TabIndex = 1;
            descriptionlabel.Text = "Select your multiple listing service provider from the list.";
            // 
            // titleLabel
            // 
            titleLabel.AutoSize = true;
            titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            titleLabel.Location = new System.Drawing.Point(3, 10);
            titleLabel.Name = "titleLabel";
            titleLabel.Size = new System.Drawing.Size(190, 13);
            titleLabel.TabIndex = 0;
            titleLabel.Text = "Multiple Listing Service Provider";
            // 
            // stateLabel
            // 
            stateLabel.AutoSize = true;
            stateLabel.Location = new System.Drawing.Point(50, 86);
            stateLabel.Name = "stateLabel";
            stateLabel.Size = new System.Drawing.Size(35, 13);
            stateLabel.TabIndex = 1;
            stateLabel.Text = "State:";
            // 
            // providerLabel
            // 
            providerLabel.AutoSize = true;
            providerLabel.Location = new System.Drawing.Point(36, 125);
            providerLabel.Name = "providerLabel";
            providerLabel.Size = new System.Drawing.Size(49, 13);
            providerLabel.TabIndex = 2;
            providerLabel.Text = "Provider:";
            // 
            // providersListBox
            // 
            this.providersListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.providersListBox.FormattingEnabled = true;
            this.providersListBox.Location = new System.Drawing.Point(91, 125);
            this.providersListBox.Name = "providersListBox";
            this.providersListBox.Size = new System.Drawing.Size(365, 251);
            this.providersListBox.TabIndex = 4;
            this.providersListBox.SelectedIndexChanged += new System.EventHandler(this.providersListBox_SelectedIndexChanged);
            // 
            // statesDropDown
            // 
            this.statesDropDown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.statesDropDown.FormattingEnabled = true;
            this.statesDropDown.Location = new System.Drawing.Point(91, 86);
            this.statesDropDown.Name = "statesDropDown";
            this.statesDropDown.Size = new System.Drawing.Size(193, 21);
            this.statesDropDown.TabIndex = 3;
            this.statesDropDown.SelectionChangeCommitted += new System.EventHandler(this.statesDropDown_SelectionChangeCommitted);
            // 
            // MlsWizardControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.statesDropDown);
            this.Controls.Add(this.providersListBox);
            this.Controls.Add(providerLabel);
            this.Controls.Add(stateLabel);
            this.Controls.Add(headingPanel);
            this.Name = "MlsWizardControl";
            this.Load += new System.EventHandler(this.MlsWizardControl_Load);
            headingPanel.ResumeLayout(false);
            headingPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

    }
    #endregion
    #endregion
  }
}
