using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace TALNONOR.Tests
{
    /// <summary>
    /// Runs the uninstall host with ApplicationData ($XDG_CONFIG_HOME under Mono) in a new folder
    /// and answers its prompts with xdotool on the display that xvfb-run opens.
    /// </summary>
    public class UninstallTests
    {
        private readonly string configHome = Path.Combine(Path.GetTempPath(), "talnonor-uninstall-" + Guid.NewGuid().ToString("N"));

        private string[] CreateSettingsFolders()
        {
            string[] folders = { Path.Combine(configHome, "TALNONOR", "charts"), Path.Combine(configHome, "TALNONOR.exe_Url_a1"), Path.Combine(configHome, "TALNONOR.exe_Url_b2") };
            foreach (string folder in folders)
                Directory.CreateDirectory(folder);
            return folders;
        }

        /// <summary>
        /// Answers each window title in turn with its key and waits for the host to end.
        /// </summary>
        private void Uninstall(params string[] titlesAndKeys)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "UninstallExample.exe");
            info.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            info.UseShellExecute = false;
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = configHome;
            using (Process host = Process.Start(info))
            {
                for (int i = 0; i < titlesAndKeys.Length; i += 2)
                {
                    // A window that closes while xdotool searches fails the search, so it is tried again.
                    int exitCode = 1;
                    for (int attempt = 0; attempt < 3 && exitCode != 0; attempt++)
                    {
                        Process answer = Process.Start("timeout", "30 xdotool search --sync --name \"^" + titlesAndKeys[i] + "$\" key --window %1 " + titlesAndKeys[i + 1]);
                        answer.WaitForExit();
                        exitCode = answer.ExitCode;
                    }
                    Assert.Equal(0, exitCode);
                }
                Assert.True(host.WaitForExit(30000));
            }
        }

        [Fact]
        public void YesDeletesTheSettingsFolders()
        {
            CreateSettingsFolders();
            Directory.CreateDirectory(Path.Combine(configHome, "Other"));
            Uninstall("Delete settings", "Return");
            Assert.Equal(new[] { Path.Combine(configHome, "Other") }, Directory.GetDirectories(configHome));
        }

        [Fact]
        public void NoKeepsTheFoldersAndAFailedDeleteIsReported()
        {
            string[] folders = CreateSettingsFolders();
            Uninstall("Delete settings", "Tab Return");
            foreach (string folder in folders)
                Assert.True(Directory.Exists(folder));

            // With no ApplicationData folder the roaming folders can't be listed.
            Directory.Delete(configHome, true);
            Uninstall("Delete settings", "Return", "Error when deleting settings", "Return");
        }
    }
}
