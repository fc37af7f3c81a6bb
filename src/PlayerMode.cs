/*
 * Keeps the player's run stats (money, points, phase, visited count and scene name) in
 * PlayerGameData and passes them through SaveManager as a SaveStruct. Awake sets default stats
 * before the base class can load saved data. Load restores the stats, can award points for a new
 * scene and can switch to the saved scene. After SaveManager reports a load, each pickup from the
 * alert, star and document collections adds a fixed number of points, and so does the first
 * completion of each dialogue.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerMode : SaveBase<PlayerMode.SaveStruct>
{
    /// <summary>
    /// JsonUtility writes this struct under this component's ID, so renaming a field changes the
    /// saved JSON key and old saves lose that value.
    /// </summary>
    [System.Serializable]
    public struct SaveStruct
    {
        public int money;
        public string sceneName;
        public int points;
        public int visited;
        public int phase;
        public bool allowPlanning;
    }

    /// <summary>
    /// The points added for a newly visited scene, and for each alert, star or document pick or new
    /// dialogue completion.
    /// </summary>
    const int POINTS_NEW_SCENE = 20;
    const int POINTS_NEW_ALERT = 10;
    const int POINTS_NEW_STAR = 15;
    const int POINTS_NEW_DOCUMENT = 50;
    const int POINTS_NEW_DIALOGUE = 5;

    /// <summary>
    /// Used as the starting scene and whenever a save has no scene name.
    /// </summary>
    [SerializeField] string fallbackSceneName = "Sala Diretoria";

    [SerializeField] PlayerGameData data = default;
    [SerializeField] AlertDB alerts = default;
    [SerializeField] StarDB stars = default;
    [SerializeField] DocumentDB documents = default;
    [SerializeField] bool autoLoadSceneIndex = default;

    protected override void Awake()
    {
        // This runs before base.Awake, which calls Load right away if SaveManager is already
        // loaded, so saved values override these defaults.
        data.SetStats(new PlayerGameData.Stats()
        {
            money = 0,
            points = 0,
            phase = 0,
            visited = 0,
            sceneName = fallbackSceneName,
            allowPlanning = true
        });

        base.Awake();
    }

    public override void Load(object parametro)
    {
        // A null or non-SaveStruct argument, such as the null that SaveManager passes when the
        // slot has no entry for this ID, starts a new game with 2000000 money and 0 points.
        SaveStruct save = parametro != null && (parametro is SaveStruct) ?
                          ((SaveStruct) (parametro)) :
                          new SaveStruct()
                          {
                              visited = 0,
                              phase = 0,
                              money = 2000000,
                              sceneName = fallbackSceneName,
                              allowPlanning = true
                          };

        // This covers saves that hold an empty scene name, so later steps always get a real name.
        if (string.IsNullOrEmpty(save.sceneName))
            save.sceneName = fallbackSceneName;

        data.SetStats(new PlayerGameData.Stats()
        {
            money = save.money,
            points = save.points,
            phase = save.phase,
            visited = save.visited,
            sceneName = save.sceneName,
            allowPlanning = save.allowPlanning
        });

        // IsNewScene is checked only after the scene has been set as visited, and a true result
        // adds 20 points during this load.
        data.SetVisitedByScene(save.sceneName);

        if (data.IsNewScene()) data.AddPoints(POINTS_NEW_SCENE);

        // When this flag is set, Load also switches Unity to the saved scene, which is the
        // fallback scene if the name was empty.
        if (autoLoadSceneIndex)
        {
            data.SetScene(save.sceneName);
            SceneManager.LoadScene(string.IsNullOrEmpty(save.sceneName) ?
                                   fallbackSceneName : save.sceneName);
        }
    }

    /// <summary>
    /// SaveManager.Save calls this. Every field is read from the current data, so points and money
    /// gained since the load are persisted.
    /// </summary>
    public override object Save()
    {
        return new SaveStruct()
        {
            money = data.GetMoney(),
            points = data.GetPoints(),
            visited = data.GetVisited(),
            sceneName = data.GetSceneName(),
            phase = data.GetPhase(),
            allowPlanning = data.AllowPlanning()
        };
    }

    void Start()
    {
        // Removing before adding keeps a single subscription. If the load already happened before
        // Start, the handler is called here directly because that onLoad was missed.
        SaveManager.onLoad -= OnLoadComplete;
        SaveManager.onLoad += OnLoadComplete;

        if (SaveManager.IsLoaded()) OnLoadComplete();
    }

    protected override void OnDestroy()
    {
        // This undoes what OnLoadComplete subscribed, plus the base class's unregistration.
        // Removing a listener that was never added has no effect.
        base.OnDestroy();

        SaveManager.onLoad -= OnLoadComplete;

        for (int i = 0; i < alerts.pickables.Length; i++)
            alerts.pickables[i].onPicked.RemoveListener(OnAlertPicked);

        for (int i = 0; i < stars.pickables.Length; i++)
            stars.pickables[i].onPicked.RemoveListener(OnStarPicked);

        for (int i = 0; i < documents.pickables.Length; i++)
            documents.pickables[i].onPicked.RemoveListener(OnDocumentPicked);

        DialogueManager.instance.onComplete -= OnDialogueComplete;
    }

    void OnLoadComplete()
    {
        // Removing before adding keeps one listener per pickable when onLoad fires again, so one
        // pick awards its points once.
        for (int i = 0; i < alerts.pickables.Length; i++)
        {
            alerts.pickables[i].onPicked.RemoveListener(OnAlertPicked);
            alerts.pickables[i].onPicked.AddListener(OnAlertPicked);
        }

        for (int i = 0; i < stars.pickables.Length; i++)
        {
            stars.pickables[i].onPicked.RemoveListener(OnStarPicked);
            stars.pickables[i].onPicked.AddListener(OnStarPicked);
        }

        for (int i = 0; i < documents.pickables.Length; i++)
        {
            documents.pickables[i].onPicked.RemoveListener(OnDocumentPicked);
            documents.pickables[i].onPicked.AddListener(OnDocumentPicked);
        }

        // The dialogue event uses the same remove-then-add pattern as the pickables.
        DialogueManager.instance.onComplete -= OnDialogueComplete;
        DialogueManager.instance.onComplete += OnDialogueComplete;
    }
    
    /// <summary>
    /// The three pick handlers add 10, 15 or 50 points for every onPicked invocation they receive.
    /// </summary>
    private void OnAlertPicked(PickableData pickableData)
    {
        data.AddPoints(POINTS_NEW_ALERT);
    }
    
    private void OnStarPicked(PickableData pickableData)
    {
        data.AddPoints(POINTS_NEW_STAR);
    }
    
    private void OnDocumentPicked(PickableData pickableData)
    {
        data.AddPoints(POINTS_NEW_DOCUMENT);
    }

    void OnDialogueComplete()
    {
        // The dialogue asset's name stays the same across runs, as instance IDs do not.
        string id = DialogueManager.instance.GetDialogue().name;
        // Points are added only while this dialogue has no tuple. The "1" marker blocks repeats
        // and is written with the slot on the next SaveManager.Save.
        if (string.IsNullOrEmpty(SaveManager.GetTuple(id))) data.AddPoints(POINTS_NEW_DIALOGUE);
        SaveManager.SetTuple(id, "1");
    }
}
