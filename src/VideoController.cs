/*
 * Waits startDelay seconds, then plays a StreamingAssets video picked by the current player's
 * genre, or skips at once if no URL is set. Skip runs when the video ends, when no URL is set, or
 * when called from outside; it fires onComplete, loads nextScene if one is set, and deactivates
 * this object.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Video;

[RequireComponent(typeof(VideoPlayer))]
public class VideoController : MonoBehaviour
{
    [SerializeField] private float startDelay = 2f;
    [SerializeField] private string streamingUrlForMan;
    [SerializeField] private string streamingUrlForWoman;
    [SerializeField] private string nextScene;

    [SerializeField] private UnityEvent onComplete;
    [SerializeField] private UnityEvent onStart;

    public void Skip()
    {
        onComplete.Invoke();

        if (!string.IsNullOrEmpty(nextScene))
        {
            SceneLoader.Load(nextScene);
        }

        gameObject.SetActive(false);
    }

    IEnumerator Start()
    {
        float time = Time.unscaledTime;
        // Unscaled time lets the delay finish even when timeScale is zero.
        while (Time.unscaledTime - time < startDelay)
        {
            yield return null;
        }

        if (string.IsNullOrEmpty(GetUrl()))
        {
            Debug.LogWarning("VideoController => Nenhum vídeo encontrado!");
            Skip();
        }
        else
        {
            VideoPlayer videoPlayer = GetComponent<VideoPlayer>();
            videoPlayer.url = GetUrl();
            videoPlayer.loopPointReached += OnVideoComplete;
            videoPlayer.Play();

            onStart.Invoke();
        }
    }

    private void OnVideoComplete(VideoPlayer source)
    {
        Skip();
    }

    private string GetUrl()
    {
        // Only a genre of exactly "Feminino" picks the woman URL; a missing player or any other
        // value uses the man URL.
        string streamingUrl = PlayerManager.GetCurrentPlayer() != null && PlayerManager.GetCurrentPlayer().genre == "Feminino" ? streamingUrlForWoman : streamingUrlForMan;

        if (string.IsNullOrEmpty(streamingUrl))
        {
            return string.Empty;
        }

        // The configured value is relative to StreamingAssets, so intro.mp4 becomes
        // streamingAssetsPath/intro.mp4.
        return Path.Combine(Application.streamingAssetsPath, streamingUrl);
    }
}
