/*
 * Shows a scene's title and one star for each alert pickable whose ambient matches that title,
 * compared in lowercase after trimming and removing line breaks. Picked alerts get the checked
 * star sprite, and the background becomes checked when all are picked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIMapItem : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI label;
    [SerializeField] Image background;
    [SerializeField] Sprite backgroundNormal;
    [SerializeField] Sprite backgroundChecked;
    [SerializeField] Image[] stars;
    [SerializeField] Sprite starNormal;
    [SerializeField] Sprite starChecked;
    [SerializeField] AlertDB alerts;

    public void SetValue(SceneData data)
    {
        label.text = data.title;

        string sceneName = data.title.Trim().Replace("\n", "").ToLower();

        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(false);
        }

        int starCount = 0;
        int starCountChecked = 0;
        for (int i=0; i<alerts.pickables.Length; i++)
        {
            if(alerts.pickables[i].ambient.ToLower() == sceneName)
            {
                stars[starCount].sprite = starNormal;
                // Checked sprites fill from the first star, so 2 picked out of 3 show the first
                // two checked whatever their order. The stars array must hold at least as many
                // images as there are matching alerts.
                if (alerts.pickables[i].picked) stars[starCountChecked++].sprite = starChecked;
                stars[starCount++].gameObject.SetActive(true);
            }
        }

        // With no matching alerts, 0 equals 0, so the background shows as checked.
        background.sprite = starCount == starCountChecked ? backgroundChecked : backgroundNormal;
    }
}
