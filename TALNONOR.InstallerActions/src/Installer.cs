/*
 * Installer custom action that, on uninstall, offers to remove the current user's TALNONOR
 * settings folders under roaming AppData. After the standard uninstall, a Yes answer deletes the
 * TALNONOR folder and every folder matching TALNONOR.exe_Url_*; any exception is reported with the
 * paths to delete by hand. The dump helpers show dictionary contents in a message box.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Windows.Forms;

namespace TALNONOR.InstallerActions
{
    [RunInstaller(true)]
    public partial class Installer : System.Configuration.Install.Installer
    {
        public Installer()
        {
            InitializeComponent();
        }

        public override void Install(System.Collections.IDictionary stateSaver)
        {
            base.Install(stateSaver);
        }

        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            // The base uninstall finishes before the prompt, so answering No skips only the
            // settings cleanup.
            base.Uninstall(savedState);
            if (MessageBox.Show("Do you want to delete TALNONOR preferences and settings?",
                "Delete settings", MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
                DialogResult.No)
                return;
            // Declared outside the try so the catch can report the matched folders; it stays null
            // if the failure happens before GetDirectories returns.
            string[] paths = null;
            try
            {
                // Delete TALNONOR out-of-box settings
                if (System.IO.Directory.Exists(TALNONORFolder))
                    System.IO.Directory.Delete(TALNONORFolder, true);

                // Delete C:\Users\<username>\AppData\Roaming\TALNONOR.exe_Url_*\
                paths = System.IO.Directory.GetDirectories(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "TALNONOR.exe_Url_*");
                foreach (var path in paths)
                {
                    System.IO.Directory.Delete(path, true);
                }
            }
            catch(Exception)
            {
                string pathToDelete = "An error occured when deleting settings directories. Please delete them by yourself:\r\n" + TALNONORFolder;
                // Only the first matched folder is named: with three matches, the message lists
                // TALNONORFolder and paths[0].
                if (paths != null && paths.Length > 0)
                    pathToDelete += "\r\n" + paths[0];
                MessageBox.Show(pathToDelete,
                    "Error when deleting settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public static string TALNONORFolder
        {
            // Resolved again on each access, so it follows the user the process runs as.
            get { return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TALNONOR"); }
        }

        #region Dump methods for debugging

        /// <summary>
        /// Each entry becomes one "key=value" line, and all lines appear in a single message box.
        /// </summary>
        private void DumpDictionary(System.Collections.IDictionary dictionary)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            foreach (var key in dictionary.Keys)
            {
                sb.Append(string.Format("{0}={1}\r\n", key, dictionary[key]));
            }

            MessageBox.Show(sb.ToString());
        }

        private void DumpDictionary(System.Collections.Specialized.StringDictionary dictionary)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            foreach (string key in dictionary.Keys)
            {
                sb.Append(string.Format("{0}={1}\r\n", key, dictionary[key]));
            }

            MessageBox.Show(sb.ToString());
        }

        #endregion
    }
}
