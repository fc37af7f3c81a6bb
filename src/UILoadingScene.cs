/*
 * A scene-transition singleton that survives scene loads. Awake keeps one instance per uniqueID.
 * LoadPrevRoom, LoadNextRoom and LoadScene all end in LoadSceneCoroutine, which saves the target
 * scene, fades a foreground image in with a preloader, loads the scene and fades the image out,
 * firing onLoad and onLoaded around the change.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class UILoadingScene : MonoBehaviour
{
    public static UILoadingScene instance;

    [SerializeField] private string uniqueID;
    [SerializeField] private Image foregroundImage;
    [SerializeField] private Preloader preloader;
    [SerializeField] private int loadSceneIndex = -1;
    [SerializeField] private int[] ignoreIndexes;

    [SerializeField] private PlayerGameData playerGameData;
    [SerializeField] private SceneMap map;

    [SerializeField] public UnityEvent onLoad;
    [SerializeField] public UnityEvent onLoaded;

    public void LoadPrevRoom()
    {
        string currentSceneName = SceneManager.GetActiveScene().name;
        int currentIndex = map.IndexOfByScene(currentSceneName);
        if (currentIndex == -1)
        {
            return;
        }

        // Indices wrap around the map: with 4 scenes, index 0 goes back to 3, and LoadNextRoom
        // takes index 3 forward to 0.
        int previousIndex = currentIndex > 0 ? currentIndex - 1 : map.scenes.Length - 1;
        LoadScene(map.scenes[previousIndex].sceneName);
    }

    public void LoadNextRoom()
    {
        string currentSceneName = SceneManager.GetActiveScene().name;
        int currentIndex = map.IndexOfByScene(currentSceneName);
        if (currentIndex == -1)
        {
            return;
        }

        int nextIndex = currentIndex < map.scenes.Length - 1 ? currentIndex + 1 : 0;
        LoadScene(map.scenes[nextIndex].sceneName);
    }

    public void LoadScene(string sceneName)
    {
        // Stopping by name first means a second request restarts the transition instead of running
        // two at once.
        StopCoroutine("LoadSceneCoroutine");
        StartCoroutine("LoadSceneCoroutine", sceneName);
    }

    private void Awake()
    {
        if (instance != null)
        {
            // A newer instance with a different uniqueID replaces the old one; one with the same
            // ID is a duplicate and removes itself.
            if (uniqueID != instance.uniqueID)
            {
                Destroy(instance.gameObject);
            }
            else
            {
                Destroy(gameObject);
                return;
            }
        }

        instance = this;

        // DontDestroyOnLoad applies only to root objects, so the object is detached from its
        // parent first.
        transform.SetParent(null);
        DontDestroyOnLoad(gameObject);
    }

    private IEnumerator LoadSceneCoroutine(string sceneName)
    {
        // WaitForSeconds runs on scaled time, so resetting the time scale keeps the transition
        // from stalling when the game was paused.
        Time.timeScale = 1f;

        playerGameData.SetScene(sceneName);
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

        yield return SceneManager.LoadSceneAsync(sceneName);

        preloader.Hide();

        yield return new WaitForSeconds(0.2f);

        foregroundImage.DOFade(0, 1f).OnComplete(() => foregroundImage.gameObject.SetActive(false));
        yield return tween.WaitForCompletion();
        onLoaded.Invoke();
    }
}
