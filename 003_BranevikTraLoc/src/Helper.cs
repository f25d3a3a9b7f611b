using System;
using System.Windows.Forms;
using System.Web.Services.Protocols;

using Branevik.Lib.Gui;
using Branevik.Lib.Net;
using Branevik.Lib.Util;
 
namespace Branevik.TraLoc
{
    /// <summary>
    /// Helper methods for dialogs and error handling.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Connects the cancel event of busyData with downloader.Cancel
        /// and the download sizes events of downloader with the properties
        /// of busyData.
        /// </summary>
        /// <param name="busyData">The busy data.</param>
        /// <param name="downloader">The downloader to connect with.</param>
        internal static void ConnectBusyDialog(ProgressData busyData, UrlDownloader downloader)
        {
            //On busyData.CancelEvent                call downloader.Cancel()
            //On downloader.SetTotalSizeEvent        call busyData.SetTotalSize()
            //On downloader.SetDownloadedSizeEvent   call busyData.SetDownloadedSize()

            downloader.SetTotalSizeEvent += new SetSizeEventHandler(busyData.SetTotalSize);
            // Each size event updates busyData directly, so progress appears as soon as the
            // downloader raises it.
            downloader.SetDownloadedSizeEvent += new SetSizeEventHandler(busyData.SetDownloadedSize);

            // The downloader is never unsubscribed here, so busyData keeps a reference to it for
            // as long as busyData lives.
            busyData.CancelEvent += new MethodInvoker(downloader.Cancel);
        }

        /// <summary>
        /// Shows a dialog with an error message from an exception.
        /// </summary>
        /// <param name="e">Exception which caused the error</param>
        /// <param name="owner">Owner of the dialog</param>
        internal static void HandleException(IWin32Window owner, Exception e)
        {
            string msg = null;
            // SoapException messages get a service prefix so the user can tell remote failures
            // from local ones; all other exceptions show their own message.
            if (e is SoapException)
            {
                //Error from BRANEVIK
                msg = GetSoapExceptionMessage((SoapException) e);
            }
            else
            {
                msg = e.Message;
            }

            IOUtility.ShowErrorDialog(owner, msg);
        }


        private static string GetSoapExceptionMessage(SoapException e)
        {
            // Two spaces follow the colon, and the message is used as received.
            return string.Format("BRANEVIK Service Error:  {0}", e.Message);
        }
    }
}
