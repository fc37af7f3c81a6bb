using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Downloads a URL with a coroutine on a hidden GameObject that is created on demand and survives
/// scene loads.
/// </summary>
public static class WebLoader
{
    private static MonoBehaviour coroutineHolder;

    private static MonoBehaviour GetHolder()
    {
        // Unity's null check also covers a destroyed holder, which gets recreated.
        if (!coroutineHolder)
        {
            coroutineHolder = new GameObject("Web Loader Holder").AddComponent<WebLoaderBehaviour>();
            GameObject.DontDestroyOnLoad(coroutineHolder.gameObject);
        }

        return coroutineHolder;
    }

    private class WebLoaderBehaviour : MonoBehaviour
    {
    }

    /// <summary>
    /// onComplete gets the finished WWW, also when the request failed; its error tells.
    /// </summary>
    public static void Load(string url, Action<WWW> onComplete)
    {
        GetHolder().StartCoroutine(LoadCoroutine(url, onComplete));
    }

    private static IEnumerator LoadCoroutine(string url, Action<WWW> onComplete)
    {
        WWW www = new WWW(url);
        yield return www;
        onComplete(www);
    }
}
