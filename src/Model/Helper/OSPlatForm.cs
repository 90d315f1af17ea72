using System;
using System.Runtime.CompilerServices;
using Install.Common.Log;
using Microsoft.Win32;

[assembly: InternalsVisibleTo("Install.Tests")]

namespace Install.Model
{
    /// <summary>
    /// Tells which Windows this program runs on, for the server's OS and architecture filters.
    /// </summary>
    public static class OSPlatForm
    {
        /// <summary>
        /// Gets or sets where the Windows version is read from: the running system, or null on a
        /// system that is not Windows. Tests that run elsewhere set a Windows version here.
        /// </summary>
        internal static Func<System.Version> ReadWindowsVersion { get; set; } = () => OperatingSystem.IsWindows() ? Environment.OSVersion.Version : null;

        /// <summary>
        /// Gets the Windows version, or null when it is not one of OSVersion.
        /// </summary>
        /// <returns>OSVersion or null</returns>
        public static OSVersion? GetOS()
        {
            System.Version version = ReadWindowsVersion();
            OSVersion? os = null;
            if (version != null && version.Major == 6)
            {
                switch (version.Minor)
                {
                    case 1:
                        os = OSVersion.Win7;
                        break;
                    case 2:
                        os = OSVersion.Win8;
                        break;
                    case 3:
                        os = OSVersion.Win81;
                        break;
                }
            }
            else if (version != null && version.Major == 10)
            {
                // Windows 11 still reports 10.0; its builds start at 22000.
                os = version.Build >= 22000 ? OSVersion.Win11 : OSVersion.Win10;
            }

            Logger.WriteDebugging("OS : {0} {1}", version, os);
            return os;
        }

        /// <summary>
        /// Gets the architecture of the OS.
        /// </summary>
        /// <returns>x64 on a 64-bit OS, else x86</returns>
        public static OSArchitect GetArchitect()
        {
            return Environment.Is64BitOperatingSystem ? OSArchitect.x64 : OSArchitect.x86;
        }

        /// <summary>
        /// Tells whether the OS is a Windows Server edition.
        /// </summary>
        /// <returns>true on Windows Server</returns>
        public static bool IsWindowsServer()
        {
            if (!OperatingSystem.IsWindows())
            {
                return false;
            }

            // InstallationType is "Client" on desktop editions, "Server" or "Server Core" on servers.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
            {
                string type = key?.GetValue("InstallationType") as string;
                return type != null && type.StartsWith("Server", StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
