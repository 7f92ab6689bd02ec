using System.Collections;

namespace UninstallExample
{
    /// <summary>
    /// Does the host's part of an uninstall, which Mono's installutil.exe can't (its /u calls
    /// Install): runs the uninstall action with an empty saved state.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            new TALNONOR.InstallerActions.Installer().Uninstall(new Hashtable());
        }
    }
}
