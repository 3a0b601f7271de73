// Stand-in for the Unify wiki's IMGUI FileBrowser (API surface used by this project): lists a directory through GUILayout and calls back with the chosen path (null on cancel).
using System.IO;
using UnityEngine;

public delegate void FinishedCallback(string path);

public class FileBrowser
{
    Rect m_screenRect;
    string m_name;
    FinishedCallback m_callback;
    string m_currentDirectory = Directory.GetCurrentDirectory();
    string m_selectedFile;
    public string SelectionPattern;
    public Texture2D DirectoryImage;
    public Texture2D FileImage;

    public FileBrowser(Rect screenRect, string name, FinishedCallback callback)
    {
        m_screenRect = screenRect;
        m_name = name;
        m_callback = callback;
    }

    public void OnGUI()
    {
        string next = null;
        GUILayout.BeginArea(m_screenRect);
        GUILayout.Label(m_name);
        GUILayout.Label(m_currentDirectory);
        DirectoryInfo parent = Directory.GetParent(m_currentDirectory);
        if (parent != null && GUILayout.Button("..")) next = parent.FullName;
        foreach (string dir in Directory.GetDirectories(m_currentDirectory))
        {
            if (GUILayout.Button(Path.GetFileName(dir))) next = dir;
        }
        foreach (string file in Directory.GetFiles(m_currentDirectory, string.IsNullOrEmpty(SelectionPattern) ? "*" : SelectionPattern))
        {
            if (GUILayout.Button(Path.GetFileName(file))) m_selectedFile = file;
        }
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        if (GUILayout.Button("Cancel")) m_callback(null);
        if (m_selectedFile != null && GUILayout.Button("Select")) m_callback(m_selectedFile);
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
        if (next != null)
        {
            m_currentDirectory = next;
            m_selectedFile = null;
        }
    }
}
