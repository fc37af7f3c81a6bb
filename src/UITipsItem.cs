/*
 * Fills one tip card and switches it between a buy state and a detail state. The buy state shows
 * the star price and a buy button, the detail state a details button. Buying picks up the tip,
 * spends picked but unused stars from starDB, moves the card to the detail state and raises onBuy.
 * The details button opens the tips details screen for the card's id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class UITipsItem : MonoBehaviour
{
   [SerializeField]
    private TextMeshProUGUI title;
    [SerializeField]
    private TextMeshProUGUI description;
    [SerializeField]
    private RectTransform starContainer;
    [SerializeField]
    private Button buyButton;
    [SerializeField]
    private Button detailsButton;
    [SerializeField]
    public UnityEvent onBuy;
    [SerializeField]
    private StarDB starDB;

    /// <summary>
    /// The tip's picked flag decides the state, so a tip bought earlier opens straight in the
    /// detail state.
    /// </summary>
    public void SetValue(Tip tip, int id)
    {
        title.text = tip.title;
        description.text = tip.description;
        if (tip.picked)
            DetailMode(tip, id);
        else
            BuyMode(tip, id);
    }

    public void SetAllowBuy(bool allowBuy)
    {
        buyButton.interactable = allowBuy;
    }

    private void BuyMode(Tip tip, int id)
    {
        starContainer.gameObject.SetActive(true);
        buyButton.gameObject.SetActive(true);
        detailsButton.gameObject.SetActive(false);
        ShowPrice(tip);

        // A card set again keeps a single buy listener.
        buyButton.onClick.RemoveAllListeners();
        // The lambda captures tip and id, so a later SetValue has to replace this listener, which
        // the RemoveAllListeners call above does.
        buyButton.onClick.AddListener(() =>
            {
                tip.Pickup();

                int taken = 0;
                // Walks starDB in array order and uses each picked, unused star until taken
                // reaches starPrice. Example: price 2 with stars at 0 and 2 free uses those two.
                // If fewer stars are free, it uses every one it finds.
                for (int i = 0; i < starDB.pickables.Length; i++)
                    if (starDB.pickables[i].picked && !starDB.pickables[i].used)
                    {
                        taken++;
                        starDB.pickables[i].Use();
                        if (taken >= tip.starPrice)
                            break;
                    }

                this.DetailMode(tip, id);
                this.onBuy.Invoke();
            });
    }

    private void DetailMode(Tip tip, int id)
    {
        starContainer.gameObject.SetActive(false);
        buyButton.gameObject.SetActive(false);
        detailsButton.gameObject.SetActive(true);

        // As with the buy button, this clears any earlier listener so that only this card's id
        // opens the details screen.
        detailsButton.onClick.RemoveAllListeners();
        detailsButton.onClick.AddListener(() =>
            {
                UIScreen.InvokeScreen<UIScreenTipsDetails>().SetValue(id);
            });
    }

    /// <summary>
    /// Uses child 0 as the star template, so the container needs at least one child. It clones
    /// until there are starPrice children, then shows only the first starPrice. Example: price 3
    /// with 1 child clones 2, and a later price 1 hides 2.
    /// </summary>
    private void ShowPrice(Tip tip)
    {
        var template = starContainer.GetChild(0);
        for (int i = starContainer.childCount; i < tip.starPrice; i++)
        {
            Instantiate(template, starContainer);
        }

        for (int i = 0; i < starContainer.childCount; i++)
        {
            starContainer.GetChild(i).gameObject.SetActive(i < tip.starPrice);
        }
    }
}
