using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Branevik.TraOleNet;

namespace Branevik.Lib.Install
{
    /// <summary>
    /// Integration of the suite's tools with TRA: its settings file, the scripts its Services
    /// menu runs and the menu itself, which TRA keeps in tra.ini, section "Services", key "Menu",
    /// as a comma-separated list of tool names.
    /// </summary>
    public static class Helper
    {
        public static string GetTraIniPath()
        {
            return TraSettings.IniPath;
        }

        public static string RemoveTrailingSlash(string path)
        {
            return path.TrimEnd('\\', '/');
        }

        /// <summary>
        /// Writes basFileName into the scripts folder beside tra.ini: a Services-menu script titled
        /// productName that starts installDir\exeName with the customer id, password hash and
        /// report file that TRA passes.
        /// </summary>
        public static void WriteIntegrationBasFile(string traIniPath, string installDir, string exeName, string basFileName, string productName)
        {
            string scriptsDir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(traIniPath)), "scripts");
            Directory.CreateDirectory(scriptsDir);
            string script = string.Join(Environment.NewLine, new string[] {
                "' " + productName,
                "Sub Main",
                string.Format("    Shell \"\"\"{0}\\{1}\"\" \" & CustomerId & \" \" & PasswordHash & \" \"\"\" & ReportFile & \"\"\"\", 1", installDir, exeName),
                "End Sub",
                "" });
            File.WriteAllText(Path.Combine(scriptsDir, basFileName), script);
        }

        /// <summary>Adds each tool that the Services menu does not list yet.</summary>
        public static void UpdateServicesMenu(string traIniPath, string[] tools)
        {
            IniConfigManager config = new IniConfigManager(traIniPath);
            List<string> menu = new List<string>();
            foreach (string item in config.GetPrivateProfileString("Services", "Menu").Split(','))
            {
                if (item.Trim().Length > 0)
                {
                    menu.Add(item.Trim());
                }
            }
            foreach (string tool in tools)
            {
                if (!menu.Contains(tool))
                {
                    menu.Add(tool);
                }
            }
            config.WritePrivateProfileString("Services", "Menu", string.Join(",", menu.ToArray()));
        }

        public static void ShowErrorDialog(string message, Exception e)
        {
            MessageBox.Show(message + Environment.NewLine + Environment.NewLine + e.Message, "Installation",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
