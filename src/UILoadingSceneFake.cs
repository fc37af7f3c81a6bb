/*
 * Fakes a room change inside the current scene: each SceneFake entry lists renderers and the
 * shared materials to put on them. Prev, next and index loads run the same fade-and-preloader
 * transition as a real scene load. Instead of loading, they apply the entry's material swaps
 * behind the opaque foreground and wait one second. Awake applies entry 0 when there is one.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UILoadingSceneFake : MonoBehaviour
{
    [System.Serializable]
    public struct ChangeFake
    {
        public Renderer target;
        public Material newMaterial;
    }

    [System.Serializable]
    public struct SceneFake
    {
        public ChangeFake[] changes;
    }

    public static UILoadingScene instance;

    [SerializeField] private Image foregroundImage;
    [SerializeField] private Preloader preloader;

    [SerializeField] private int _currentScene;
    public int currentScene => _currentScene;

    [SerializeField] private SceneFake[] scenes;

    [SerializeField] public UnityEvent onLoad;
    [SerializeField] public UnityEvent onLoaded;

    public void LoadPrevRoom()
    {
        // Wraps around like the real loader: with 3 entries, index 0 goes back to 2, and
        // LoadNextRoom takes 2 to 0.
        int previousIndex = currentScene > 0 ? currentScene - 1 : scenes.Length - 1;
        LoadScene(previousIndex);
    }

    public void LoadNextRoom()
    {
        int nextIndex = currentScene < scenes.Length - 1 ? currentScene + 1 : 0;
        LoadScene(nextIndex);
    }

    public void LoadScene(int index)
    {
        StopCoroutine("LoadSceneCoroutine");
        StartCoroutine("LoadSceneCoroutine", index);
    }

    public void ApplyFakeScene(int index)
    {
        _currentScene = index;
        foreach (var c in scenes[index].changes)
        {
            // Assigning sharedMaterial puts the material asset itself on the renderer rather than
            // a per-renderer copy.
            c.target.sharedMaterial = c.newMaterial;
        }
    }

    private void Awake()
    {
        if (scenes.Length > 0)
            ApplyFakeScene(0);
    }

    private IEnumerator LoadSceneCoroutine(int index)
    {
        Time.timeScale = 1f;

        SaveManager.Save();

        foregroundImage.DOKill();
        if (!foregroundImage.gameObject.activeInHierarchy)
        {
            foregroundImage.gameObject.SetActive(true);
        }

        Tween tween = foregroundImage.DOFade(1, 1f);
        preloader.Show();
        onLoad.Invoke();

        yield return tween.WaitForCompletion();

        // Runs only after the fade-in completes, so the swap is hidden from view.
        ApplyFakeScene(index);
        yield return new WaitForSeconds(1);

        preloader.Hide();

        yield return new WaitForSeconds(0.2f);

        foregroundImage.DOFade(0, 1f).OnComplete(() => foregroundImage.gameObject.SetActive(false));
        yield return tween.WaitForCompletion();
        onLoaded.Invoke();
    }
}
