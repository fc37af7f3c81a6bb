/*
 * Drives a school search box: typing sends a search to RemoteSchool at most once per
 * delayBetweenRequests seconds, and a too-early query waits in a coroutine that then sends the
 * latest text. Results arrive through RemoteSchool.onLoad and fill a pool of buttons that grows as
 * needed; clicking one stores the school, writes its name into the field and raises onSelect. An
 * empty query, any mouse release or a selection hides the list, and leaving the field puts back
 * the chosen school's name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[System.Serializable]
public class SelectSchoolEvent : UnityEvent<School> { }

public class UISchoolInput : MonoBehaviour
{
    [SerializeField]
    private int maxOfChars = 34;
    [SerializeField]
    private TMP_InputField input;
    [SerializeField]
    private Transform listView;
    [SerializeField]
    private Button listItemPrefab;
    public SelectSchoolEvent onSelect;
    [SerializeField]
    private float delayBetweenRequests = 0.5f;
    private School[] schools;
    private School currentSchool;
    private List<Button> listItem = new List<Button>();
    private bool isShowList;
    private string searchQuery;
    private float lastRequestTime;

    public void Search(string str)
    {
        // Stopping by name matches the string used in StartCoroutine below, so at most one delayed
        // search waits.
        StopCoroutine("DelayToSearch");

        searchQuery = str;

        if (string.IsNullOrEmpty(searchQuery))
        {
            HideList();
            return;
        }
        if (AllowRequest())
        {
            Request();
            return;
        }
        StartCoroutine("DelayToSearch");
    }

    public School GetCurrentSchool()
    {
        return currentSchool;
    }

    public string GetValue()
    {
        return input.text;
    }

    public void SetValue(string value)
    {
        StopAllCoroutines();
        // Moves lastRequestTime one second ahead, so the onValueChanged raised by setting the text
        // starts a delayed search instead of an immediate one: at time 10 with delay 0.5, requests
        // wait until after 11.5. Callers follow with StopAllCoroutines to cancel that search.
        lastRequestTime = Time.unscaledTime + 1;
        input.text = value;
    }

    IEnumerator DelayToSearch()
    {
        while (!AllowRequest())
        {
            yield return null;
        }

        Request();
    }

    private bool AllowRequest()
    {
        // Unscaled time keeps the throttle running while the game is paused; with delay 0.5 and a
        // last request at 3.0, the first frame after 3.5 passes.
        return Time.unscaledTime - lastRequestTime > delayBetweenRequests;
    }

    private void Request()
    {
        lastRequestTime = Time.unscaledTime;

        // Results come back through RemoteSchool.onLoad, handled by OnLoadComplete.
        RemoteSchool.SearchTest(searchQuery);
    }

    private void Start()
    {
        input.onValueChanged.AddListener(Search);
        RemoteSchool.onLoad += OnLoadComplete;
        // Leaving the field with a school chosen puts its name back over whatever was typed and
        // cancels the search that change starts.
        input.onDeselect.AddListener((str) =>
         {
           if (GetCurrentSchool() != null)
             {
                 SetValue(GetCurrentSchool().name);
                 StopAllCoroutines();
             }
         });
    }

    private void OnDestroy()
    {
        RemoteSchool.onLoad -= OnLoadComplete;
    }

    /// <summary>
    /// In the editor, relabels the pool when fields change; it does nothing until schools has been
    /// filled.
    /// </summary>
    private void OnValidate()
    {
        if (listView && listItemPrefab)
        {
            UpdateListLabels();
        }
    }

    private void Update()
    {
        if(Input.GetKeyUp(KeyCode.DownArrow) && input.isFocused)
        {
            Selectable next = input.FindSelectableOnDown();
            if (next != null)
                EventSystem.current.SetSelectedGameObject(next.gameObject);
        }

        // Any left-button release while the list shows closes it.
        if (Input.GetMouseButtonUp(0) && isShowList)
        {
            HideList();
        }
    }

    private void OnLoadComplete(School[] schools)
    {
        // A reply that comes after the box was cleared is dropped.
        if (string.IsNullOrEmpty(searchQuery)) return;
        this.schools = schools;
        ShowList();
    }

    private void ShowList()
    {
        // criar items conforme necessário
        for (int i = schools.Length - listItem.Count; i > 0; i--)
        {
            int temp = listItem.Count;
            var item = Instantiate(listItemPrefab, listView);

            item.onClick
                .AddListener(() =>
                {
                    SelectSchool(temp);
                });

            listItem.Add(item);
        }

        // ativar todos items necessário
        for (int i = 0; i < listItem.Count; i++)
        {
            // Pooled buttons past the result count stay hidden.
            listItem[i].gameObject.SetActive(i < schools.Length);
        }

        UpdateListLabels();
        isShowList = true;
    }

    private void HideList()
    {
        for (int i = 0; i < listItem.Count; i++)
        {
            listItem[i].gameObject.SetActive(false);
        }

        schools = null;
        isShowList = false;
    }

    private void UpdateListLabels()
    {
        if (schools == null) return;

        for (int i = 0; i < schools.Length; i++)
        {
            string label = schools[i].name;

            // Names longer than maxOfChars are cut and get "...": with 34, a 40-character name
            // shows its first 34 characters plus the dots.
            if (label.Length > maxOfChars)
            {
                label = label.Substring(0, maxOfChars) + "...";
            }

            // Relies on at least schools.Length pooled buttons, which ShowList creates first, each
            // with a Text child.
            listItem[i].GetComponentInChildren<Text>().text = label;
            listItem[i].gameObject.SetActive(true);
        }
    }

    private void SelectSchool(int schoolIndex)
    {
        // Ignores a click when the list was cleared or the button's slot is past the current
        // results.
        if (schools == null || schoolIndex >= schools.Length) return;

        currentSchool = schools[schoolIndex];
        SetValue(currentSchool.name);
        onSelect.Invoke(currentSchool);
        HideList();
        StopAllCoroutines();
    }
}
