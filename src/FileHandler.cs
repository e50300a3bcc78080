/*
 * Saves objects and lists as JSON text under Unity's persistentDataPath and reads them back. Lists
 * go through JsonHelper's Items wrapper because JsonUtility cannot serialize a bare array, while
 * single objects use JsonUtility directly. A missing file reads as an empty string, so the read
 * methods return an empty list or default(T) instead of throwing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

using UnityEngine;

public static class FileHandler
{
    public static void SaveToJSON<T>(List<T> toSave, string filename)
    {
        // ToArray feeds JsonHelper, which nests the elements under an Items field, so two elements
        // are written as {"Items":[...,...]}.
        string content = JsonHelper.ToJson<T>(toSave.ToArray());
        WriteFile(GetPath(filename), content);
    }

    public static void SaveToJSON<T>(T toSave, string filename)
    {
        string content = JsonUtility.ToJson(toSave);
        WriteFile(GetPath(filename), content);
    }

    public static List<T> ReadListFromJSON<T>(string filename)
    {
        string content = ReadFile(GetPath(filename));

        // An empty object is handled like a missing file.
        if (string.IsNullOrEmpty(content) || content == "{}")
        {
            return new List<T>();
        }

        List<T> res = JsonHelper.FromJson<T>(content).ToList();

        return res;
    }

    public static T ReadFromJSON<T>(string filename)
    {
        string content = ReadFile(GetPath(filename));

        if (string.IsNullOrEmpty(content) || content == "{}")
        {
            return default(T);
        }

        T res = JsonUtility.FromJson<T>(content);

        return res;
    }

    private static string GetPath(string filename)
    {
        return Application.persistentDataPath + "/" + filename;
    }

    private static void WriteFile(string path, string content)
    {
        // FileMode.Create truncates an existing file, so each save replaces the old content;
        // disposing the writer also closes this stream.
        FileStream fileStream = new FileStream(path, FileMode.Create);

        using (StreamWriter writer = new StreamWriter(fileStream))
        {
            writer.Write(content);
        }
    }

    private static string ReadFile(string path)
    {
        if (File.Exists(path))
        {
            using (StreamReader reader = new StreamReader(path))
            {
                string content = reader.ReadToEnd();
                return content;
            }
        }
        return "";
    }
}
