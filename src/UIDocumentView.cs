/*
 * Fills a row of buttons with sprites from assignDB and keeps in assigns one sprite index per
 * button, with -1 for an empty slot. Clicking a button picks a random index, shows that sprite in
 * the button's first child Image and hides the button. Once every slot holds an index, onComplete
 * receives the array. SetAssigns can restore a saved array through the same Assign path.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIDocumentView : MonoBehaviour
{
    [SerializeField] Button[] assignButton;
    [SerializeField] public AssignDB assignDB;
    [SerializeField] public DocumentViewEvent onComplete;

    private int[] assigns;
    public bool isComplete
    {
        get
        {
            // Only slots that have both a button and an array entry are checked, so extra entries
            // in a longer array are ignored.
            int count = Mathf.Min(assigns.Length, assignButton.Length);
            for (int i = 0; i < count; i++)
            {
                if (assigns[i] < 0) return false;
            }
            return true;
        }
    }

    public void SetAssigns(int[] assigns)
    {
        this.assigns = assigns;

        int count = Mathf.Min(assigns.Length, assignButton.Length);
        for (int i = 0; i < count; i++)
        {
            Assign(i, this.assigns[i]);
        }
    }

    public void Assign(int i)
    {
        int assignIndex = UnityEngine.Random.Range(0, assignDB.assigns.Length);
        int retries = 10;
        // Up to 10 redraws try to avoid an index already held by any slot. For example, if all 3
        // sprites are already taken, the loop gives up and a duplicate is kept.
        while(assigns != null && Array.IndexOf(assigns, assignIndex) != -1 && retries-- > 0)
        {
            assignIndex = UnityEngine.Random.Range(0, assignDB.assigns.Length);
        }

        Assign(i, assignIndex);
    }

    public void Assign(int i, int assignIndex)
    {
        if (assignIndex < 0)
        {
            Unassign(i);
            return;
        }

        Image img = assignButton[i].transform.GetChild(0).GetComponent<Image>();
        img.sprite = assignDB.assigns[assignIndex];
        img.enabled = true;

        assignButton[i].interactable = false;
        assignButton[i].image.enabled = false;
        assigns[i] = assignIndex;

        if (isComplete) onComplete.Invoke(assigns);
    }

    public void Unassign(int i)
    {
        Image img = assignButton[i].transform.GetChild(0).GetComponent<Image>();
        img.enabled = false;

        assignButton[i].interactable = true;
        assignButton[i].image.enabled = true;
    }

    void Awake()
    {
        if (assigns == null)
        {
            assigns = new int[assignButton.Length];

            for (int i=0; i<assigns.Length; i++)
            {
                assigns[i] = -1;
            }
        }

        if (assigns.Length < assignButton.Length)
        {
            Array.Resize(ref assigns, assignButton.Length);
            for (int i=0; i< assigns.Length; i++)
            {
                assigns[i] = -1;
            }
        }

        for (int i=0; i<assignButton.Length; i++)
        {
            // All the lambdas share one loop variable, so each captures its own copy; without it,
            // every button would call Assign with assignButton.Length.
            int temp = i;
            assignButton[i].onClick.AddListener(() => { Assign(temp); });
        }
    }

    [Serializable] public class DocumentViewEvent : UnityEvent<int[]>
    {

    }
}
