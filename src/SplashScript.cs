/*
 * Fades each CanvasGroup in turn in and out, then fires onComplete and loads sceneName 1.5 seconds
 * later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SplashScript : MonoBehaviour
{
    public CanvasGroup[] objts;
    public string sceneName;
    public UnityEvent onComplete;

    void Start()
    {
        StartCoroutine("Splash");
    }

    IEnumerator Splash()
    {
        for (int i = 0; i < objts.Length; i++)
        {
            // Each group waits 1s, fades in over 1s while a 2s wait runs, so it stays fully shown
            // about 1s; its fade-out overlaps the next group's 1s wait.
            yield return new WaitForSeconds(1f);
            StartCoroutine(FadeUnscaled(1f, objts[i], 1f));
            yield return new WaitForSeconds(2f);
            StartCoroutine(FadeUnscaled(1f, objts[i], 0f));
        }

        onComplete.Invoke();
        yield return new WaitForSeconds(1.5f);
        SceneManager.LoadScene(sceneName);
    }


    /// <summary>
    /// Unscaled time keeps fades running when timeScale is zero; alpha is set exactly to the target
    /// once t reaches 1.
    /// </summary>
    private IEnumerator FadeUnscaled(float duration, CanvasGroup cGroup, float targetAlpha)
    {
        float initTime = Time.unscaledTime;
        float startAlpha = cGroup.alpha;
        while (true)
        {
            float t = (Time.unscaledTime - initTime) / duration;
            cGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, t);
            if (t >= 1)
            {
                cGroup.alpha = targetAlpha;
                break;
            }
            yield return null;
        }
    }
}
