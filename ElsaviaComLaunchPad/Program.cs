/*
 * Entry point that shows the main form, plus helpers that start companion executables from an
 * install folder read from the registry. Both RunSoftware overloads call ReadInstallPath on every
 * call; when it yields null they show an error box and return without starting anything.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Diagnostics;

namespace ElsaviaComLaunchPad
{
	static class Program
    {
		/// <summary>
		/// Windows Forms needs its UI thread in a single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new FormMain());

        }

        public static void RunSoftware(string softwareExeFile)
		{
			string installPath = ReadInstallPath();
			if (installPath == null)
			{
				MessageBox.Show("Failed to read install path of ElsaviaCom system.\nPossible ElsaviaCom System is not installed.",
					"ElsaviaCom Launch pad", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// The executable is resolved against the install folder, not the current directory.
			installPath = installPath + "\\" + softwareExeFile;
			Process.Start(installPath);
		}

        public static void RunSoftware(string softwareExeFile, string paramsString)
        {
            string installPath = ReadInstallPath();
            if (installPath == null)
            {
                MessageBox.Show("Failed to read install path of ElsaviaCom system.\nPossible ElsaviaCom System is not installed.",
                    "ElsaviaCom Launch pad", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            installPath = installPath + "\\" + softwareExeFile;
            ProcessStartInfo psi = new ProcessStartInfo();
            // Arguments are passed through unchanged, so callers must quote paths that contain
            // spaces.
            psi.Arguments = paramsString;
            psi.FileName = installPath;
            Process.Start(psi);
        }

        public static string ReadInstallPath()
		{
            // The default registry view is tried first; for a 64-bit process the fallback looks in
            // the 32-bit view, where a 32-bit installer writes its keys.
            RegistryKey WowKey = Registry.LocalMachine.OpenSubKey("Software\\BrimeNia\\ELSAVIA-COM");
            if (WowKey == null)
            {
                WowKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey("Software\\BrimeNia\\ELSAVIA-COM");
            }
            if (WowKey == null)
                return null;

            // Yields null when the value is missing; a value that is not a string makes the cast
            // throw.
            string str = (string)WowKey.GetValue("InstallPath", null);
            return str;
		}


	} // end class
} // end namespace
