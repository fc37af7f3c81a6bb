/*
 * Shows one picked star's letter at a time and pages only through picked stars. SetValue builds
 * idsCol from the indices of picked stars and opens at the requested letter. Right and Left move
 * one position, and the arrow buttons are hidden at each end.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIScreenLettersDetails : UIScreen {
    [SerializeField] private StarDB starDBs;
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private TextMeshProUGUI description;
    [SerializeField] private TextMeshProUGUI TxtqtdLettersCol;

    [SerializeField] private Scrollbar scroolVertical;
    [SerializeField] private Transform butRight, butLeft;

    private List<int> idsCol = new List<int>();

    private int currentIndex;

    public void SetValue(int letterId) {
        idsCol.Clear();

        int startID = 0;
        for (int i = 0; i < starDBs.pickables.Length;i++) {
            // Position the letter takes in idsCol, which is the list count before index letterId
            // is reached. With picked stars 0, 2 and 5 and letterId 5, startID is 2.
            if (i == letterId) startID = idsCol.Count;

            if (starDBs.pickables[i].picked) {
                idsCol.Add(i);
            }
        }

        ShowLetter(startID);
    }

    public void RightLetter() { ShowLetter(++currentIndex); }
    public void LeftLetter() { ShowLetter(--currentIndex); }

    private void ShowLetter(int index) {
        currentIndex = index;
        Star star = starDBs.pickables[idsCol[index]];

        scroolVertical.value = 1;

        // One-based counter, so position 2 of three picked letters reads "3 de 3".
        TxtqtdLettersCol.text = (currentIndex + 1).ToString() + " de " + idsCol.Count.ToString();

        title.text = star.title;
        description.text = star.description;

        CheckNavigationButtons();
    }

    private void CheckNavigationButtons()
    {
        // Hiding the arrows at the ends keeps Right and Left within idsCol.
        butRight.gameObject.SetActive(currentIndex < idsCol.Count - 1);
        butLeft.gameObject.SetActive(currentIndex > 0);
    }
}
