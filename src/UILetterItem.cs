/*
 * Shows a Star's title and description and makes the details button open UIScreenLettersDetails
 * for the given id; each call adds one more click listener.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UILetterItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private TextMeshProUGUI description;
    [SerializeField] private Button moreDetails;

    public void SetValue(Star star, int id, int qtdLettersCol)
    {
        title.text = star.title;
        description.text = star.description;
        moreDetails.onClick.AddListener(()=>
        {
            UIScreen.InvokeScreen<UIScreenLettersDetails>().SetValue(id);
        });
    }
}
