// AutoUpdate.Core: the updater's process helpers and the password of its update archives.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace AutoUpdate
{
    public static class Core
    {
        // Password of the downloaded update archives: the AUTOUPDATE_ZIP_PASSWORD environment variable, empty when unset.
        public static string zipPassword = Environment.GetEnvironmentVariable("AUTOUPDATE_ZIP_PASSWORD") ?? string.Empty;

        // Whether another instance of this program runs. Under the dotnet host the program is the entry assembly,
        // found in the other process's command line (Linux /proc).
        public static bool IsRunning()
        {
            string exe = Environment.ProcessPath;
            if (Path.GetFileNameWithoutExtension(exe) != "dotnet")
            {
                return IsRunning(exe);
            }
            string entry = Assembly.GetEntryAssembly().Location;
            return Others(exe, p => CommandLine(p).Contains(entry));
        }

        // Whether a process other than this one runs the program file at path.
        public static bool IsRunning(string path)
        {
            return Others(Path.GetFullPath(path), p => true);
        }

        // Starts the program with the arguments, in its own directory.
        public static void GotoEXE(string exePath, string args)
        {
            string exe = Path.GetFullPath(exePath);
            if (!OperatingSystem.IsWindows()) File.SetUnixFileMode(exe, (UnixFileMode)0x1ED); // rwxr-xr-x: unzipping drops the execute bit
            Process.Start(new ProcessStartInfo(exe, args) { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(exe) });
        }

        private static bool Others(string exe, Func<Process, bool> match)
        {
            bool found = false;
            foreach (Process p in Process.GetProcesses())
            {
                try
                {
                    found = found || (p.Id != Environment.ProcessId && p.MainModule != null
                        && string.Equals(p.MainModule.FileName, exe, StringComparison.OrdinalIgnoreCase) && match(p));
                }
                catch (Exception)
                {
                    // Processes of other users, or ones that have ended, cannot be looked into.
                }
                p.Dispose();
            }
            return found;
        }

        private static string CommandLine(Process p)
        {
            string file = "/proc/" + p.Id + "/cmdline";
            return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
        }
    }
}
