using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// JSON text and files under Application.persistentDataPath.
/// </summary>
public static class JsonUtil
{
    public static string Encode(object obj)
    {
        return JsonConvert.SerializeObject(obj);
    }

    public static T Decode<T>(string json)
    {
        return JsonConvert.DeserializeObject<T>(json);
    }

    /// <summary>
    /// Gives default(T) when the file does not exist.
    /// </summary>
    public static T Load<T>(string file)
    {
        string path = LocalFullname(file);
        if (!File.Exists(path))
        {
            return default(T);
        }
        return Decode<T>(File.ReadAllText(path));
    }

    public static void Save(object obj, string file)
    {
        File.WriteAllText(LocalFullname(file), Encode(obj));
    }

    public static string LocalFullname(string file)
    {
        return Path.Combine(Application.persistentDataPath, file);
    }
}
