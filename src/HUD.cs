/*
 * Keeps a single HUD alive across scene loads. It shows the active scene's name and switches two
 * inventory panels on and off. Awake keeps the first instance as the shared one and destroys any
 * later copy before that copy subscribes to scene changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class HUD : MonoBehaviour
{
    public GameObject inv1;
    public GameObject inv2;
    public TextMeshProUGUI SceneName;


    public static HUD instance;

    public void OpenIventary1()
    {
        inv1.SetActive(true);
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }
    void ChangeSceneName(Scene current, Scene next)
    {
        SceneName.text = next.name;
    }
    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
        } else
        {
            Destroy(this.gameObject);

            return;
        }

        DontDestroyOnLoad(this);


        // Only the surviving instance reaches this line, so each change of active scene updates
        // the label once, using the newly active scene's name.
        SceneManager.activeSceneChanged += ChangeSceneName;
    }

    public void OpenIventary2()
    {
        inv1.SetActive(false);
        inv2.SetActive(true);
    }
    public void ColseAll()
    {
        inv1.SetActive(false);
        inv2.SetActive(false);
    }
}
