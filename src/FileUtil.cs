/*
 * Static helpers for paths under the Unity data folder and for directory work: building full
 * paths, converting between full and "Assets"-relative paths, listing files by pattern, finding a
 * file by its name without extension, and deleting or creating folders. Most methods return early,
 * returning null or their input unchanged, when given empty input or a missing folder.
 */
using UnityEngine;
using System.IO;

public class FileUtil
{
	public static string GetFullPath(string srcName)
	{
		// An empty name yields the data folder itself, with no trailing slash.
		if (srcName.Equals(string.Empty))
		{
			return Application.dataPath;
		}

		// One leading slash is dropped so the join below has no double slash, e.g. "/Res/a.png"
		// gives dataPath + "/Res/a.png".
		if (srcName[0].Equals('/')) 
		{
			srcName = srcName.Remove(0, 1);
		}

		return Application.dataPath + "/" + srcName;
	}

    public static string Full2AssetPath(string srcName)
    {
        if (string.IsNullOrEmpty(srcName))
        {
            return srcName;
        }
        // Every occurrence of the data path is replaced, e.g. dataPath + "/Res/a.png" becomes
        // "Assets/Res/a.png".
        return srcName.Replace(Application.dataPath, "Assets");
    }

    public static string Asset2FullPath(string srcName)
    {
        if (string.IsNullOrEmpty(srcName))
        {
            return srcName;
        }
        // Only the leading "Assets" is replaced, not one inside a folder or file name.
        return srcName.StartsWith("Assets") ? Application.dataPath + srcName.Substring("Assets".Length) : srcName;
    }

    public static FileInfo[] GetFileInfos(string fullPath, string suffix)
    {
        if (string.IsNullOrEmpty(fullPath) || !Directory.Exists(fullPath))
        {
            return null;
        }
        DirectoryInfo info = new DirectoryInfo(fullPath);
        // suffix is a GetFiles search pattern, so a value such as "*.png" is expected; null is
        // returned when the folder is missing.
        return info.GetFiles(suffix);
    }

    public static FileInfo FindFileInfoByName(FileInfo[] fileInfos, string name)
    {
        if (fileInfos == null || string.IsNullOrEmpty(name))
        {
            return null;
        }

        for (int i = 0; i < fileInfos.Length; i++)
        {
            if (null == fileInfos[i])
            {
                continue;
            }

            // 替换文件后缀名
            string fileName = fileInfos[i].Name.Replace(fileInfos[i].Extension, string.Empty);
            // Replace strips the extension text wherever it appears in the name, not only at the
            // end; the comparison is exact and case-sensitive, and the first match is returned.
            if (null != fileInfos[i] && fileName == name)
            {
                Debug.LogWarning("---- FindFileInfoByName ----:    imageName - " + name + "    soundName - " + fileName);
                return fileInfos[i];
            }
        }
        return null;
    }

    public static void DeleteFolder(string fullPath)
    {
        if (string.IsNullOrEmpty(fullPath) || !Directory.Exists(fullPath))
        {
            return;
        }

        DirectoryInfo info = new DirectoryInfo(fullPath);
        // The true argument deletes recursively, including all files and subfolders.
        info.Delete(true);
    }

    public static void CreateFolder(string fullPath)
    {
        // An existing folder is left as is; CreateDirectory also makes any missing parent folders.
        if (string.IsNullOrEmpty(fullPath) || Directory.Exists(fullPath))
        {
            return;
        }

        Directory.CreateDirectory(fullPath);
    }
} 
