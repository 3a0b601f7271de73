// The company's GUI-less file browser: lists the drives, or the sub-directories and the files matching Pattern of CurrentDirectory.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class FileBrowserBase
{
    private FinishedCallback callback;

    // "*.jpg|*.png": several patterns split by '|'.
    public string Pattern = "*";

    // Empty while the drive list ("my computer") is shown; Directories and Files are null then.
    public string CurrentDirectory { get; private set; }
    public string[] Directories { get; private set; }
    public string[] Files { get; private set; }

    public string[] Drives
    {
        get { return Directory.GetLogicalDrives(); }
    }

    public FileBrowserBase(FinishedCallback callback)
    {
        this.callback = callback;
        CurrentDirectory = string.Empty;
    }

    // The window rect and title are for a drawn browser; this one draws nothing.
    public FileBrowserBase(Rect screenRect, string name, FinishedCallback callback) : this(callback)
    {
    }

    // Lists the directory at path (names only, sorted); a file path is handed to the callback
    // instead. A directory that can't be read leaves the listing as it was.
    public void IntoDirectory(string path)
    {
        path = Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar));
        if (File.Exists(path))
        {
            callback(path);
            return;
        }
        try
        {
            List<string> files = new List<string>();
            foreach (string p in Pattern.Split('|'))
            {
                foreach (string f in Directory.GetFiles(path, p))
                {
                    if (!files.Contains(Path.GetFileName(f))) files.Add(Path.GetFileName(f));
                }
            }
            files.Sort(StringComparer.OrdinalIgnoreCase);
            string[] dirs = Directory.GetDirectories(path);
            for (int i = 0; i < dirs.Length; i++) dirs[i] = Path.GetFileName(dirs[i]);
            Array.Sort(dirs, StringComparer.OrdinalIgnoreCase);
            Directories = dirs;
            Files = files.ToArray();
            CurrentDirectory = path;
        }
        catch (IOException)
        {
        }
        catch (UnauthorizedAccessException)
        {
        }
    }

    // Goes to the parent directory, or from a drive root to the drive list; false at the drive
    // list, where there is nothing above.
    public bool ReturnDirectory()
    {
        if (CurrentDirectory == string.Empty) return false;
        ReturnUpLevel();
        return true;
    }

    // Goes to the parent directory; false when there is none, and the drive list is shown then.
    public bool ReturnUpLevel()
    {
        DirectoryInfo parent = CurrentDirectory == string.Empty ? null : Directory.GetParent(CurrentDirectory);
        if (parent == null)
        {
            CurrentDirectory = string.Empty;
            Directories = null;
            Files = null;
            return false;
        }
        IntoDirectory(parent.FullName);
        return true;
    }
}
