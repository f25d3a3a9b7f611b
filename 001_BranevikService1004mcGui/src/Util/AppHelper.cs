using System;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using Branevik.Lib.Gui;
using Branevik.Lib.Util;
using Branevik.Service1004mc.Properties;
using Branevik.TraOleNet;

namespace Branevik.Service1004mc.Util {
  /// <summary>
  /// The program's settings: the vendor details and help link of the shipped config, the user's
  /// choices kept between runs, and TRA's settings.
  /// </summary>
  public class AppHelper {
    private readonly VendorInfo vendorInfo = new VendorInfo();
    private readonly TraSettings traSettings = new TraSettings();

    public VendorInfo VendorInfo {
      get { return vendorInfo; }
    }

    public string HelpUrl {
      get { return Settings.Default.HelpUrl; }
    }

    public TraSettings TraSettings {
      get { return traSettings; }
    }

    public string State {
      get { return Settings.Default.State; }
      set { Settings.Default.State = value; Settings.Default.Save(); }
    }

    public string Mls {
      get { return Settings.Default.Mls; }
      set { Settings.Default.Mls = value; Settings.Default.Save(); }
    }

    /// <summary>
    /// A date never saved reads as today, which the date picker always takes.
    /// </summary>
    public DateTime ListingSearchDate {
      get {
        DateTime date = Settings.Default.ListingSearchDate;
        return date == DateTime.MinValue ? DateTime.Today : date;
      }
      set { Settings.Default.ListingSearchDate = value; Settings.Default.Save(); }
    }

    public bool CountPendingSales {
      get { return Settings.Default.CountPendingSales; }
      set { Settings.Default.CountPendingSales = value; Settings.Default.Save(); }
    }

    public bool TransferToMarketAnalysisCharts {
      get { return Settings.Default.TransferToMarketAnalysisCharts; }
      set { Settings.Default.TransferToMarketAnalysisCharts = value; Settings.Default.Save(); }
    }

    /// <summary>
    /// Shows the error's message. A fault the web service sent is named as such.
    /// </summary>
    public static void HandleException(IWin32Window owner, Exception e) {
      string message = e.Message;
      if (e is SoapException) {
        message = "The web service reported an error: " + message;
      }
      IOUtility.ShowErrorDialog(owner, message);
    }
  }
}
