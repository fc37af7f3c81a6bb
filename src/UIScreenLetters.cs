/*
 * Lists every picked star as a letter widget, rebuilding the list on each Prepare, and shows how
 * many are picked out of the total.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIScreenLetters : UIScreen {
    [SerializeField] private StarDB starDBs;
    [SerializeField] private UILetterItem prefabWidget;
    [SerializeField] private Transform content;
    [SerializeField] private TextMeshProUGUI qtdLetters;


    protected override void Prepare() {
        Clear();

        // The picked total is counted first because each widget receives it along with its index
        // in the full star list.
        int total = 0;
        foreach (var star in starDBs.pickables) {
            if (star.picked) total++;
        }
            

        for (int i = 0; i < starDBs.pickables.Length; i++) {
            if (starDBs.pickables[i].picked) {
                UILetterItem item = Instantiate(prefabWidget, content);
                item.SetValue (starDBs.pickables[i], i, total);
            }
        }


        qtdLetters.text = total.ToString() + " DE " + starDBs.pickables.Length;
    }

    private void Clear() {
        // Old widgets are removed before rebuilding; Unity destroys them at the end of the frame.
        for (int i = content.childCount - 1; i >= 0; i--) {
            Destroy(content.GetChild(i).gameObject);
        }
    }
}
