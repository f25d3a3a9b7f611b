using System;
using System.IO;
using System.Windows.Forms;

namespace Branevik.Lib.Util
{
    public static class IOUtility
    {
        public static void ShowErrorDialog(IWin32Window owner, string message)
        {
            MessageBox.Show(owner, message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowInfoDialog(IWin32Window owner, string message)
        {
            MessageBox.Show(owner, message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Opens a file or address with the system's program for it. Mono can't hand one to the
        /// system's viewer itself; the desktop's opener does.
        /// </summary>
        public static void OpenWithSystem(string target)
        {
            if (Path.DirectorySeparatorChar == '/')
            {
                System.Diagnostics.Process.Start("xdg-open", "\"" + target.Replace('\\', '/') + "\"");
            }
            else
            {
                System.Diagnostics.Process.Start(target);
            }
        }

        /// <summary>
        /// Returns prefix + a number + "." + extension for the first number whose file does not
        /// exist yet, and creates that file so no other caller takes the same path.
        /// </summary>
        public static string CreateUniqueFilePath(string prefix, string extension)
        {
            for (int i = 0; ; i++)
            {
                string path = string.Format("{0}{1}.{2}", prefix, i, extension);
                try
                {
                    using (new FileStream(path, FileMode.CreateNew)) { }
                    return path;
                }
                catch (IOException) when (File.Exists(path))
                {
                }
            }
        }
    }
}
