using System;
using System.IO;
using System.Windows.Forms;
using Branevik.Lib.Util;
using Branevik.TraLoc.Data;
using Branevik.TraLoc.Gui;
using Branevik.TraLoc.Settings;

namespace Branevik.TraLoc
{
    public static class Program
    {
        /// <summary>
        /// Starts TraLoc on the report file that TRA's Services-menu script passes as the last
        /// argument (after the customer id and password hash, which TraLoc does not use). A missing
        /// or unreadable report is reported and TraLoc ends.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string report = args.Length > 0 ? args[args.Length - 1] : null;
            try
            {
                if (report == null)
                {
                    throw new ArgumentException("No report was given.  Start TraLoc from TRA's Services menu.");
                }
                TriFileReader.ReadAddresses(report);
            }
            catch (Exception e)
            {
                IOUtility.ShowErrorDialog(null, "The report could not be read.  " + e.Message);
                return 1;
            }
            using (ParentWizardForm form = new ParentWizardForm(new AppVariables(), new TraStreetConfig(), Path.GetFullPath(report)))
            {
                Application.Run(form);
            }
            return 0;
        }
    }
}
