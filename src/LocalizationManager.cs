/*
 * Keeps one shared instance whose Awake reads fileName from the streaming assets into a
 * key-to-text table that GetLocalizedValue answers from.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance = null;

    public string fileName;

    private Dictionary<string, string> localizedText = new Dictionary<string, string>();

    /// <summary>
    /// Loads the key=text lines of fileName from the streaming assets.
    /// </summary>
    private void Awake()
    {
        //Making LocalizationManager as a Singleton
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }

        foreach (string line in File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, fileName)))
        {
            // Split at the first '=' only: "title=a=b" maps title to "a=b"; every line, even a
            // blank one, needs an '='.
            string[] pair = line.Split('=', 2);
            localizedText[pair[0]] = pair[1];
        }
    }

    public string GetLocalizedValue(string key)
    {
        // A key not loaded throws KeyNotFoundException.
        return localizedText[key];
    }
}
