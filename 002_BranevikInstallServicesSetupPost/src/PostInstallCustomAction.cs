/*
 * Performs a post-install step that integrates four products with TRA after the base install has
 * run. It reads each product's name and a web application path from the "Temp" section of an INI
 * file whose path Helper supplies. It then writes an integration .bas file for each product's
 * executable, pointing at a subfolder of that web path, and finally adds the products to a
 * services menu. A missing setting aborts the remaining steps. Every failure is shown in an error
 * dialog and never rethrown, so the installation itself does not fail here.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Windows.Forms;
using Branevik.Lib.Install;
namespace Branevik.Install.ServicesSetupPostInstaller
{
    [RunInstaller(true)]
    public class PostInstallCustomAction : Installer
    {
        public override void Install(IDictionary stateSaver)
        {
            // The base installation runs first and sits outside the try, so an exception from it
            // still propagates.
            base.Install(stateSaver);
            try
            {
                string traIniPath = Helper.GetTraIniPath();
                IniConfigManager config = new IniConfigManager(traIniPath);

                // Get the temporary settings
                string flood = GetTempSetting(config, "FloodName");
                string swift = GetTempSetting(config, "SwiftName");
                string location = GetTempSetting(config, "LocationName");
                string mc1004 = GetTempSetting(config, "1004mcName");
                string webAppPath = GetTempSetting(config, "WebAppPath");

                // Write the executable and .bas files
                webAppPath = Helper.RemoveTrailingSlash(webAppPath);
                // Each product folder is the web path plus a fixed subfolder, e.g. Web\ becomes
                // Web, then Web\Flood. Removing the trailing slash first avoids a doubled
                // backslash.
                string tramapPath = string.Format(@"{0}\{1}", webAppPath, "Flood");
                string swiftestPath = string.Format(@"{0}\{1}", webAppPath, "Swift");
                string locationPath = string.Format(@"{0}\{1}", webAppPath, "Location");
                string mc1004Path = string.Format(@"{0}\{1}", webAppPath, "1004mc");
                // Each call catches its own failure, so one bad .bas file still lets the later
                // ones and the menu update run.
                WriteBasFileHelper(traIniPath, "TRAMap.exe", "tramap.bas", flood, tramapPath);
                WriteBasFileHelper(traIniPath, "SEInt.exe", "swiftest.bas", swift, swiftestPath);
                WriteBasFileHelper(traIniPath, "TraLoc.exe", "traloc.bas", location, locationPath);
                WriteBasFileHelper(traIniPath, "1004mc.exe", "1004mc.bas", mc1004, mc1004Path);

                // Configure the TRA Services Menu
                UpdateServicesMenu(traIniPath);
            }
            catch (Exception ex)
            {
                Helper.ShowErrorDialog("An error occurred while integrating with TRA.", ex);
            }
        }

        // Helper Methods
        private string GetTempSetting(IniConfigManager config, string key)
        {
            string tempSetting = config.GetPrivateProfileString("Temp", key);
            // An empty value counts as missing. The throw skips every later step of Install and
            // lands in its catch.
            if (tempSetting.Length == 0)
            {
                // {0} is the newline, so the file, section and key each appear on their own line
                // after a blank line.
                string[] tempSettingDetails = { Environment.NewLine, config.ConfigFile, @"Temp", key };
                string msg = string.Format("A temporary setting was not correctly written:{0}{0}File:  {1}{0}Section:  {2}{0}Key:  {3}", tempSettingDetails);
                throw new BranevikInstallException(msg);
            }

            return tempSetting;
        }

        private void WriteBasFileHelper(string traIniPath, string exeName, string basFileName, string productName, string installDir)
        {
            try
            {
                Helper.WriteIntegrationBasFile(traIniPath, installDir, exeName, basFileName, productName);
            }
            catch (Exception ex)
            {
                string msg = "An error ocurred while writing " + basFileName + ".";
                Helper.ShowErrorDialog(msg, ex);
            }
        }

        private void UpdateServicesMenu(string traIniPath)
        {
            // A failure here is reported but not rethrown, so Install still completes.
            try
            {
                string[] newTraTools = { "FloodMaps", "SwiftEst", "LocationMaps", "1004mc" };
                Helper.UpdateServicesMenu(traIniPath, newTraTools);
            }
            catch (Exception ex)
            {
                Helper.ShowErrorDialog("An error occurred while configuring the Services menu.", ex);
            }
        }
    }
}
