using System;
using Microsoft.Win32;

namespace SelveLix.Common
{
    /// <summary>
    /// Module to handle windows Powershell functions
    /// </summary>
    public static class PowerShell
    {
        /// <summary>
        /// Checks for Powershell registry keys.
        /// </summary>
        public static Boolean IsInstalled()
        {
            bool isInstalled = false;

            // Only the version 1 engine key under HKLM is checked. A missing key means not
            // installed, and the Install value must read as the string 1.
            RegistryKey powerShellKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\PowerShell\1");
            if (powerShellKey != null)
            {
                if (powerShellKey.GetValue("Install").ToString() == "1")
                {
                    isInstalled = true;
                }
                powerShellKey.Close();
            }

            return isInstalled;
        }
    }
}
