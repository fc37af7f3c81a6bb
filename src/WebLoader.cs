using System;
using UnityEngine;

/// <summary>
/// Downloads a URL and hands the finished WWW on, waiting through UpdateManager's jobs.
/// </summary>
public static class WebLoader
{
    /// <summary>
    /// onComplete gets the finished WWW, also when the request failed; its error tells.
    /// </summary>
    public static void Load(string url, Action<WWW> onComplete)
    {
        WWW www = new WWW(url);
        UpdateManager.Add(() => www.isDone, () => onComplete(www));
    }
}
