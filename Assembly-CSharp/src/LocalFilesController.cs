/*
 * Maps remote URLs to a local cache under a remoteData folder beside the application data path,
 * and writes downloaded bytes there. The folder path comes from the URL itself, so each host and
 * directory gets its own local folder. CheckAndModify and GetExtendPath compare a cached file's
 * creation time with a createTime string to choose between the cached copy and the remote URL.
 */
using UnityEngine;
using System.IO;
using HomeTypeCore;
using System;
using System.Collections.Generic;
public class LocalFilesController
{
	public void Save(byte[] bytes, string url)
	{
        FileInfo file = new FileInfo(url);
        string fileName = file.Name;
        string director =ParseDirectories(url);
        // ParseDirectories returns a path that ends with a separator, so the file name can be
        // appended directly. FileMode.Create overwrites any earlier copy.
        FileStream fs = new FileStream(director + fileName, FileMode.Create);
		fs.Write(bytes,0,bytes.Length);
		fs.Flush();
		fs.Close();
	}

    private string GetLocalFilePath(string url)
    {
        FileInfo file = new FileInfo(url);
        string fileName = file.Name;
        string director = Application.dataPath + "/../remoteData" + url.Replace(fileName, string.Empty).Replace("http:/",string.Empty).Replace(":","_");
        return director + fileName;
    }

    private string GetDirectories(string url)
    {
        FileInfo file = new FileInfo(url);
        string fileName = file.Name;
        string director = Application.dataPath + "/../remoteData" + url.Replace(fileName, string.Empty).Replace("http:/", string.Empty).Replace(":", "_");
        return director;
    }

    private string ParseDirectories(string url)
    {
        // The directory is created here if it is missing, so Save can write without checking
        // first.
        DirectoryInfo d = new DirectoryInfo(GetDirectories(url));
        if (!d.Exists)
        {
            d.Create();
        }
        return d.ToString();
    }

    public void CheckAndModify(ref List<ImageData> ids) {
        foreach (ImageData id in ids) {
            string local = GetLocalFilePath(id.icon);
            FileInfo fileLocal = new FileInfo(local);
            string locald = GetLocalFilePath(id.dragIcon);
            FileInfo fileLocald = new FileInfo(locald);

            string localee = GetLocalFilePath(id.modelURL);
            FileInfo fileLocalee = new FileInfo(localee);
            // The local paths are used only if the model file is newer than createTime and both
            // icon files exist. Only the model's timestamp is compared. In every other case,
            // including an empty createTime, the URLs are kept and update is set.
            if (fileLocalee.Exists && !string.IsNullOrEmpty(id.createTime) && fileLocalee.CreationTime > DateTime.Parse(id.createTime) && fileLocal.Exists && fileLocald.Exists)
            {
                id.icon = local;
                id.dragIcon = locald;
                id.modelURL = localee;
            }
            else {
                id.update = true;
            }
        }
    }

    public string GetExtendPath(LoadParams lp,out bool requireUpdate) {     
        string path = lp.url;
        requireUpdate = false;
        string localee = GetLocalFilePath(lp.url);
        FileInfo fileLocalee = new FileInfo(localee);
        // An empty createTime always falls through to the remote URL, with requireUpdate set to
        // true.
        if (!string.IsNullOrEmpty(lp.createTime) &&fileLocalee.Exists && fileLocalee.CreationTime > DateTime.Parse(lp.createTime))
        {
            path = localee;
        }
        else {
            requireUpdate = true;
        }
        return path;
    }
}
