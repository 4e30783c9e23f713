// Replacement for the ZPlayerPrefs add-on, which keeps encrypted player prefs: this one keeps the
// ints in a plain text file, key=value a line, in the folder named by FOURTILES_PREFS_DIR (by
// default the working directory). Initialize reads the file and Save writes it.
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class ZPlayerPrefs
{
    public static string folder = System.Environment.GetEnvironmentVariable("FOURTILES_PREFS_DIR") ?? ".";
    private static Dictionary<string, int> ints = new Dictionary<string, int>();

    private static string FilePath
    {
        get { return Path.Combine(folder, "prefs.txt"); }
    }

    public static void Initialize(string password, string salt)
    {
        ints.Clear();
        if (File.Exists(FilePath))
        {
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] pair = line.Split('=');
                ints[pair[0]] = int.Parse(pair[1]);
            }
        }
    }

    public static int GetInt(string key)
    {
        int value;
        ints.TryGetValue(key, out value);
        return value;
    }

    public static void SetInt(string key, int value)
    {
        ints[key] = value;
    }

    public static void Save()
    {
        File.WriteAllLines(FilePath, ints.Select(pair => pair.Key + "=" + pair.Value));
    }
}
