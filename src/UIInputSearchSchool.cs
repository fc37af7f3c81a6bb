/*
 * Looks up schools by name from a web service as the user types and offers the results in a
 * UIListSelect. Typing clears the current choice and restarts DelayedSearch, which waits out the
 * throttle before DownloadSchools posts the name as JSON. The reply is parsed into SchoolStruct
 * entries that fill the list, and picking an entry stores its index and raises onSelect. While the
 * field has focus, a transparent full-screen blocker sits just under it; the blocker is removed
 * half a second after focus is lost.
 */
using System;
using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Events;
using System.Collections;

public class UIInputSearchSchool : MonoBehaviour
{
    [Serializable] public struct SchoolStruct
    {
        public int id;
        public string nome;
        public int inep;
        public string municipioNome;
        public string municipioEstadoSigla;
        public int numEstudantes;
    }
    [Serializable] public class UIInputSearchSchoolEvent : UnityEvent<SchoolStruct>{ }
    [Serializable] public class UIInputSearchSchoolStringEvent : UnityEvent<string>{ }

    [SerializeField] private TMP_InputField inputField;
    [SerializeField] private UIListSelect selectList;
    [SerializeField] private UIInputSearchSchoolEvent _onSelect;
    [SerializeField] private UIInputSearchSchoolStringEvent _onChange;

    /// <summary>
    /// Index into schools of the chosen school, or -1 when none is chosen; HasSchool and GetSchool
    /// read it.
    /// </summary>
    private int currentSchoolIndex = -1;
    /// <summary>
    /// Set when a download starts, and read by DelayedSearch to space searches at least two seconds
    /// apart.
    /// </summary>
    private float lastSearchTime;
    private UnityWebRequest currentRequest;
    private SchoolStruct[] schools;
    private GameObject blocker;
    private Tween tweenBlocker;

    public UIInputSearchSchoolEvent onSelect
    {
        get
        {
            return _onSelect;
        }
    }

    public UIInputSearchSchoolStringEvent onChange
    {
        get
        {
            return _onChange;
        }
    }

    public void SetValue(SchoolStruct value)
    {
        // The value becomes a one-entry result set, so the text set below matches it and
        // OnInputValueChanged keeps the selection.
        schools = new SchoolStruct[] { value };
        currentSchoolIndex = 0;
        inputField.text = schools[0].nome;
    }

    public void Search()
    {
        Search(inputField.text);
    }

    public void Search(string value)
    {
        if (string.IsNullOrEmpty(value))
            return;

        // Coroutines started by name can only be stopped by name, so a running download is dropped
        // before the new one begins.
        StopCoroutine("DownloadSchools");
        StartCoroutine("DownloadSchools", value);
    }

    public void Abort()
    {
        if (currentRequest != null)
        {
            currentRequest.Abort();
            currentRequest = null;
        }
    }

    public void Cancel()
    {
        Abort();
        StopCoroutine("DownloadSchools");
        StopCoroutine("DelayedSearch");
    }

    public bool HasSchool()
    {
        return currentSchoolIndex != -1;
    }

    public SchoolStruct GetSchool()
    {
        // With no choice made, a default struct is returned, with zero numbers and null strings.
        if (!HasSchool()) return new SchoolStruct();
        return schools[currentSchoolIndex];
    }

    void Start()
    {
        inputField.onValueChanged.AddListener(OnInputValueChanged);
        inputField.onSelect.AddListener(OnSelect);
        inputField.onDeselect.AddListener(OnDeselect);
        selectList.onSelect.AddListener(OnListSelect);

        // Search returns at once on empty text, so a query only runs here if the field starts with
        // text.
        Search();
    }

    void OnDestroy()
    {
        inputField.onValueChanged.RemoveListener(OnInputValueChanged);
        inputField.onSelect.RemoveListener(OnSelect);
        inputField.onDeselect.RemoveListener(OnDeselect);
        selectList.onSelect.RemoveListener(OnListSelect);
    }

    void OnSelect(string value)
    {
        // Focusing again within half a second cancels the pending unblock, and BlockCanvas then
        // returns early because the blocker still exists.
        if(tweenBlocker != null)
        {
            tweenBlocker.Kill();
            tweenBlocker = null;
        }

        BlockCanvas();
        if(schools==null || schools.Length == 0)
            Search();
    }

    void OnDeselect(string value)
    {
        tweenBlocker = DOVirtual.DelayedCall(0.5f, UnblockCanvas);
    }

    void BlockCanvas()
    {
        if (blocker) return;

        Canvas parentCanvas = gameObject.GetComponentInParent<Canvas>();

        // The blocker is a clear Image on its own sorting canvas at order 29999. It is stretched
        // over the parent canvas, so it catches clicks outside the field.
        blocker = new GameObject("Blocker", new Type[] { typeof(Canvas), typeof(GraphicRaycaster) });
        blocker.transform.SetParent(parentCanvas.transform);
        blocker.AddComponent<Image>().color = Color.clear;
        Canvas blockerCanvas = blocker.GetComponent<Canvas>();
        blockerCanvas.overrideSorting = true;
        blockerCanvas.sortingOrder = 29999;

        RectTransform rect = blocker.GetComponent<RectTransform>();
        rect.anchorMax = new Vector2(1, 1);
        rect.anchorMin = new Vector2(0, 0);
        rect.sizeDelta = Vector2.zero;
        rect.anchoredPosition = Vector2.zero;

        // A canvas at order 30000 lifts this field above the blocker so it still receives input.
        // It is added only when none exists, and UnblockCanvas removes it.
        if (!gameObject.GetComponent<Canvas>())
        {
            Canvas ownCanvas = gameObject.AddComponent<Canvas>();
            ownCanvas.overrideSorting = true;
            ownCanvas.sortingOrder = 30000;
            gameObject.AddComponent<GraphicRaycaster>();
        }
    }

    void UnblockCanvas()
    {
        if (blocker)
        {
            selectList.Hide();
            Destroy(blocker);
            Destroy(gameObject.GetComponent<GraphicRaycaster>());
            Destroy(gameObject.GetComponent<Canvas>());
            // Turning the object off and on again reruns OnDisable and OnEnable on its components
            // once the destroyed canvas is gone.
            DOVirtual.DelayedCall(0.1f, () =>
            {
                gameObject.SetActive(false);
                gameObject.SetActive(true);
            });
        }
    }

    void OnListSelect(int index, string value)
    {
        currentSchoolIndex = index;
        inputField.text = value;
        onSelect.Invoke(schools[currentSchoolIndex]);
    }

    void OnInputValueChanged(string value)
    {
        // A change equal to the chosen school's name, as when SetValue or a list pick sets the
        // text, keeps the selection and starts no search.
        if (currentSchoolIndex >= 0 && currentSchoolIndex < schools.Length && schools[currentSchoolIndex].nome == value) return;

        currentSchoolIndex = -1;
        StopCoroutine("DelayedSearch");
        StartCoroutine("DelayedSearch");
        
        onChange.Invoke(inputField.text);
    }

    void FillBySchools(SchoolStruct[] schools)
    {
        this.schools = schools;

        string[] list = new string[schools.Length];
        for(int i=0; i<schools.Length; i++)
        {
            list[i] = schools[i].nome;
        }

        selectList.SetValue(list);
        selectList.Show();
    }

    IEnumerator DelayedSearch()
    {
        // Example: if the last search started at 10 seconds and typing happens at 11, the search
        // runs at 12; if two seconds have already passed, it runs at once.
        while (Time.unscaledTime - lastSearchTime < 2)
        {
            yield return null;
        }

        Search(inputField.text);
    }

    IEnumerator DownloadSchools(string schoolName)
    {
        Abort();

        lastSearchTime = Time.unscaledTime;
        string url = "http://api.example/pdde-ws/escola/lista";
        // Backslashes and quotes in the name are escaped so the name stays one JSON string.
        string body = "{\"nome\":\"" + schoolName.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}";

        
        // On a network or HTTP error, only the error is logged and the list is left as it was.
        yield return Post(url, body, (x) => {
            if (x.isNetworkError || x.isHttpError)
            {
                Debug.Log(x.error);
            }
            else
            {
                SchoolStruct[] schools = x.downloadHandler.text.JsonToArray<SchoolStruct>();
                FillBySchools(schools);
            }
        });
    }

    IEnumerator Post(string url, string bodyJsonString, Action<UnityWebRequest> onComplete)
    {
        currentRequest = new UnityWebRequest(url, "POST");
        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(bodyJsonString);
        currentRequest.uploadHandler = new UploadHandlerRaw(bodyRaw);
        currentRequest.downloadHandler = new DownloadHandlerBuffer();
        currentRequest.SetRequestHeader("Content-Type", "application/json");

        // currentRequest stays set while the request is in flight, so a newer search or Cancel can
        // abort it through Abort.
        yield return currentRequest.SendWebRequest();
        onComplete(currentRequest);
    }
}
