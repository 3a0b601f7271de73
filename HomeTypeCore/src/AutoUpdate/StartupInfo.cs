// AutoUpdate.StartupInfo: where the program and its updater live, the key=value arguments the program was started
// with, and the file operations that install a downloaded update.
using System;
using System.Collections.Generic;
using System.IO;

namespace AutoUpdate
{
    public enum DirPos
    {
        Parent, Return
    }

    public class StartupInfo
    {
        // The program to hand over to (the updater).
        public string ReturnPath;
        // The key=value arguments (VersionInfo.CreateParam writes them, the updater passes "update=succeed");
        // null when the program was started without any. Options starting with '-' are not among them.
        public Dictionary<string, string> ArgsList;
        // The program's own directory.
        public DirectoryInfo selfDir = new DirectoryInfo(AppContext.BaseDirectory);

        public StartupInfo()
        {
            string[] args = Environment.GetCommandLineArgs();
            for (int i = 1; i < args.Length; i++)
            {
                int eq = args[i].IndexOf('=');
                if (eq > 0 && args[i][0] != '-')
                {
                    ArgsList = ArgsList ?? new Dictionary<string, string>();
                    ArgsList[args[i].Substring(0, eq)] = args[i].Substring(eq + 1);
                }
            }
        }

        // The directory above selfDir (Parent) or the one holding ReturnPath (Return), with sub under it; it is
        // created when missing. The callers add "\name" to the result.
        public string SetDirectory(DirPos pos, string sub)
        {
            string root = pos == DirPos.Parent ? selfDir.Parent.FullName : Path.GetDirectoryName(Path.GetFullPath(Local(ReturnPath)));
            string dir = string.IsNullOrEmpty(sub) ? root : Path.Combine(root, Local(sub));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Empties the directory, creating it when missing.
        public void ClearDirectory(string dir)
        {
            DirectoryInfo d = Directory.CreateDirectory(Local(dir));
            foreach (FileInfo f in d.GetFiles())
            {
                f.Delete();
            }
            foreach (DirectoryInfo s in d.GetDirectories())
            {
                s.Delete(true);
            }
        }

        // Copies the directory tree over the target, replacing files of the same name; a missing source copies nothing.
        public void BackupDirectory(string from, string to)
        {
            DirectoryInfo src = new DirectoryInfo(Local(from));
            if (!src.Exists)
            {
                return;
            }
            string dst = Directory.CreateDirectory(Local(to)).FullName;
            foreach (FileInfo f in src.GetFiles())
            {
                f.CopyTo(Path.Combine(dst, f.Name), true);
            }
            foreach (DirectoryInfo s in src.GetDirectories())
            {
                BackupDirectory(s.FullName, Path.Combine(dst, s.Name));
            }
        }

        // Copies the file over the target; a missing source copies nothing.
        public void BackupFile(string from, string to)
        {
            if (File.Exists(Local(from)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Local(to))));
                File.Copy(Local(from), Local(to), true);
            }
        }

        // Whether an unpacked update is whole: a non-empty program file and its data directory.
        public bool Check(string exe, string data)
        {
            FileInfo f = new FileInfo(Local(exe));
            return f.Exists && f.Length > 0 && Directory.Exists(Local(data));
        }

        // The callers build Windows paths ("\Update.exe"); elsewhere the backslashes become the separator.
        private static string Local(string path)
        {
            return Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
