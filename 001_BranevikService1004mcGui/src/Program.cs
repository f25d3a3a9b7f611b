/*
 * Starts the service wizard. With at least three arguments, it builds the settings, the TRA
 * toolkit and a web-service client aimed at the configured URL, then passes them, the window and
 * the first three arguments to the intro page. With fewer arguments, it shows an error and ends
 * the program.
 */
using System;
using System.Windows.Forms;
using Branevik.Lib.Util;
using Branevik.Service1004mc.Gui;
using Branevik.Service1004mc.Util;
using Branevik.Service1004mc.WebService;
using Branevik.TraOleNet;

namespace Branevik.Service1004mc {
  static class Program {
    /// <summary>
    /// TRA's Services-menu script starts the wizard with the customer id, the password hash and
    /// the open report's file, in that order.
    /// </summary>
    [STAThread]
    static void Main(string[] args) {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      if (args.Length < 3) {
        IOUtility.ShowErrorDialog(null, "Please start this service from the Services menu of your report program; it passes the customer id, password hash and report file.");
        return;
      }

      AppHelper settings = new AppHelper();
      TraToolkit traTool = new TraToolkit();
      Service webService = new Service();
      webService.Url = Properties.Settings.Default.ServiceUrl;
      WizardForm form = new WizardForm(settings);
      IntroWizardControl introControl = new IntroWizardControl(settings, traTool, form, webService, args[0], args[1], args[2]);
      // The window has no page yet, so nothing is replaced and the dispose flag has no effect.
      form.SetCurrentControl(introControl, false);
      Application.Run(form);
    }
  }
}
