/*
 * These tests check the post-install action and the ini reader it relies on. Each test writes a
 * tra.ini into a fresh folder from Ui.NewTraDir and runs the action through Ui.Run. The tests then
 * check the .bas scripts it writes, the Services Menu value it extends, and the dialog it raises
 * when a setting is empty. The last test pins down the IniConfigManager lookup and write rules
 * that the action depends on.
 */
using System.Collections;
using System.IO;
using Branevik.Install.ServicesSetupPostInstaller;
using Branevik.Lib.Install;
using Xunit;

namespace Branevik.Tests.Install
{
    public class InstallTests
    {
        /// <summary>
        /// Gives each of the four tools a display name and a WebAppPath ending in a backslash. The
        /// expected executable paths, such as C:\Web\Flood\TRAMap.exe, are WebAppPath plus a tool
        /// folder.
        /// </summary>
        private const string Temp = "[Temp]\nFloodName=Flood Maps\nSwiftName=Swift Estimator\nLocationName=Location Maps\n1004mcName=Market Conditions\nWebAppPath=C:\\Web\\\n";

        /// <summary>
        /// Returns the folder so callers can read the scripts and ini written there; the Hashtable
        /// is an empty install state.
        /// </summary>
        private static string Install(string ini)
        {
            string dir = Ui.NewTraDir();
            File.WriteAllText(Path.Combine(dir, "tra.ini"), ini);
            Ui.Run(() => new PostInstallCustomAction().Install(new Hashtable()));
            return dir;
        }

        [Fact]
        public void InstallWritesScriptsAndMenuOnceEach()
        {
            string dir = Install("[Services]\nMenu=Sketch,SwiftEst\n" + Temp);
            // Running the action a second time must not append the tools again, so the final Menu
            // lists each entry exactly once after the existing Sketch,SwiftEst.
            Ui.Run(() => new PostInstallCustomAction().Install(new Hashtable()));

            Assert.Empty(Ui.Dialogs);
            string scripts = Path.Combine(dir, "scripts");
            // The TRAMap path must appear wrapped in doubled quotes inside the script text.
            Assert.Contains("\"\"\"C:\\Web\\Flood\\TRAMap.exe\"\" \"", File.ReadAllText(Path.Combine(scripts, "tramap.bas")));
            Assert.Contains("C:\\Web\\Swift\\SEInt.exe", File.ReadAllText(Path.Combine(scripts, "swiftest.bas")));
            Assert.StartsWith("' Location Maps", File.ReadAllText(Path.Combine(scripts, "traloc.bas")));
            Assert.Contains("C:\\Web\\Location\\TraLoc.exe", File.ReadAllText(Path.Combine(scripts, "traloc.bas")));
            Assert.Contains("C:\\Web\\1004mc\\1004mc.exe", File.ReadAllText(Path.Combine(scripts, "1004mc.bas")));
            IniConfigManager config = new IniConfigManager(Path.Combine(dir, "tra.ini"));
            Assert.Equal("Sketch,SwiftEst,FloodMaps,LocationMaps,1004mc", config.GetPrivateProfileString("Services", "Menu"));
        }

        [Fact]
        public void EmptyTempSettingNamesFileSectionAndKeyAndWritesNoScript()
        {
            // One empty name stops the whole install. There must be exactly one dialog, no scripts
            // folder, and no Menu value, which reads back as the empty string.
            string dir = Install(Temp.Replace("SwiftName=Swift Estimator", "SwiftName="));

            Assert.Single(Ui.Dialogs);
            string message = Ui.Dialogs[0];
            Assert.Contains("File:  " + Path.Combine(dir, "tra.ini"), message);
            Assert.Contains("Section:  Temp", message);
            Assert.Contains("Key:  SwiftName", message);
            Assert.False(Directory.Exists(Path.Combine(dir, "scripts")));
            Assert.Equal("", new IniConfigManager(Path.Combine(dir, "tra.ini")).GetPrivateProfileString("Services", "Menu"));
        }

        [Fact]
        public void IniLookupRules()
        {
            string path = Path.Combine(Ui.NewTraDir(), "tra.ini");
            // Each line here isolates one rule: a ;-commented copy of the key, a lowercase key
            // padded with spaces, and FloodName present only under another section.
            File.WriteAllText(path, "[Temp]\n; WebAppPath=commented\n  webapppath = C:\\Web\\ \n[Other]\nFloodName=Elsewhere\n");
            IniConfigManager config = new IniConfigManager(path);

            // Section and key match regardless of case, and the padding around the value is
            // trimmed. The value comes from the uncommented line, not the ; line.
            Assert.Equal("C:\\Web\\", config.GetPrivateProfileString("TEMP", "WebAppPath"));
            // A key from another section, a missing section and a missing file all read as the
            // empty string.
            Assert.Equal("", config.GetPrivateProfileString("Temp", "FloodName"));
            Assert.Equal("", config.GetPrivateProfileString("Missing", "WebAppPath"));
            Assert.Equal("", new IniConfigManager(path + ".none").GetPrivateProfileString("Temp", "WebAppPath"));

            // Writing under a lowercase section name updates the existing Temp section and leaves
            // Other's FloodName as it is.
            config.WritePrivateProfileString("temp", "FloodName", "Flood");
            config.WritePrivateProfileString("Other", "FloodName", "Again");
            Assert.Equal("Flood", config.GetPrivateProfileString("Temp", "FloodName"));
            Assert.Equal("Again", config.GetPrivateProfileString("Other", "FloodName"));
        }
    }
}
