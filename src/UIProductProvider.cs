/*
 * Shows one product offer as a card with its price, quality, reputation and note flags, and
 * switches between an empty look (button quotes) and a filled look (button selects). SetValue
 * binds the card to a product and subscribes to its onState, so the card re-renders through
 * SetState whenever that event fires; the previous subscription is dropped first and the last one
 * on destroy. Clicking moves an EMPTY product to QUOTED or otherwise raises onSelect, while Check
 * and UnCkeck mark the card as chosen and lock or unlock its button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Perfil do Fornecedor
/// </summary>
public class UIProductProvider : MonoBehaviour
{
    /// <summary>
    /// Indexed by product.quality (1..3); index 0 is never meant to be shown.
    /// </summary>
    private readonly string[] quality = new string[] { "", "RUIM", "MÉDIA", "ÓTIMA" };
    private readonly Color markColor = new Color32(231, 170, 40, 255);
    private readonly Color normalColor = new Color32(108, 108, 241, 255);

    [SerializeField] private GameObject bodyObject;
    [SerializeField] private GameObject emptyObject;
    [SerializeField] private Button button;
    [SerializeField] private TextMeshProUGUI moneyLabel;
    [SerializeField] private TextMeshProUGUI qualityLabel;
    [SerializeField] private TextMeshProUGUI reputationLabel;
    [SerializeField] private TextMeshProUGUI noteLabel;
    [SerializeField] private Image borderImage;
    [SerializeField] private Image headerImage;

    public UnityEvent onSelect;

    private Product product;

    public void SetValue(Product product)
    {
        // Unsubscribes from the previously bound product so a reused card stops reacting to a
        // product it no longer shows.
        if(this.product != null)
        {
            this.product.onState.RemoveListener(OnProductState);
        }


        // The argument must not be null, since it is dereferenced right away.
        this.product = product;
        this.product.onState.AddListener(OnProductState);

        moneyLabel.text = product.price.ToMoney();
        // quality is used directly as an index, so only 0 to 3 are valid; for example 2 shows
        // "MÉDIA".
        qualityLabel.text = quality[product.quality];
        // Only 0 maps to "MÁ"; any other reputation value shows "BOA".
        reputationLabel.text = product.reputation == 0 ? "MÁ" : "BOA";
        noteLabel.text = product.nf ? "SIM" : "NÃO";
        // Renders the current state at once instead of waiting for onState.
        SetState(this.product.state);
    }

    public void Check()
    {
        borderImage.color = markColor;
        headerImage.color = markColor;
        // A marked card cannot be clicked until UnCkeck restores it.
        button.interactable = false;
    }

    public void UnCkeck()
    {
        borderImage.color = normalColor;
        headerImage.color = normalColor;
        button.interactable = true;
    }

    private void SetState(Product.STATE state)
    {
        switch(state)
        {
            // EMPTY hides the details and labels the button for quoting; every other state falls
            // to default and shows them.
            case Product.STATE.EMPTY:
                bodyObject.SetActive(false);
                emptyObject.SetActive(true);
                button.GetComponentInChildren<TextMeshProUGUI>().text = "Cotar";
                break;
            default:
                bodyObject.SetActive(true);
                emptyObject.SetActive(false);
                button.GetComponentInChildren<TextMeshProUGUI>().text = "Escolher";
                break;
        }
    }

    private void Start()
    {
        // Paired with the removal in OnDestroy.
        button.onClick.AddListener(ButtonOnClick);
    }

    private void OnDestroy()
    {
        button.onClick.RemoveListener(ButtonOnClick);
        if(product != null)
        {
            product.onState.RemoveListener(OnProductState);
        }
    }

    private void OnProductState()
    {
        SetState(product.state);
    }

    private void ButtonOnClick()
    {
        // Relies on SetValue having run first; with no product bound this throws.
        switch(product.state)
        {
            case Product.STATE.EMPTY:
                // The card is not redrawn here; it updates through OnProductState if the product
                // raises onState.
                product.SetState(Product.STATE.QUOTED);
                break;
            default:
                onSelect.Invoke();
                break;
        }
    }
}
