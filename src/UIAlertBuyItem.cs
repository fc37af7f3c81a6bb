/*
 * Shows one alert as a row the player can switch between added and not added, and lists its
 * products with price, quality, reputation and NF. SetAlert fills the texts, Start wires the
 * button and each product toggle, and OnEnable resets the row to normal. Each state change and
 * each product toggle change raises onChange, so a listener can read IsSelected and
 * GetSelectedProductIndex.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class UIAlertBuyItem : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI label;

    [SerializeField]
    private Button button;

    [SerializeField]
    private Image background;

    /// <summary>
    /// Given as 0 to 255 bytes, which Color32 converts to Color's 0 to 1 components.
    /// </summary>
    [SerializeField]
    private Color normalColor = new Color32(51, 51, 51, 255);
    [SerializeField]
    private Color selectedColor = new Color32(30, 101, 23, 255);

    [SerializeField]
    private TextMeshProUGUI[] productLabels;

    [SerializeField]
    private ToggleGroup productContainer;

    public UnityEvent onChange;

    private Alert alert;

    private bool isSelected;

    public void SetAlert(Alert alert)
    {
        this.alert = alert;
        this.label.text = alert.situation;

        // Assumes productLabels has at least as many entries as alert.products; labels past the
        // product count keep whatever text they had.
        for (int i = 0; i < alert.products.Length; i++)
        {
            Product product = alert.products[i];

            productLabels[i].text =
                "Preço : " + StringParse.ToMoney(product.price) + "\n" +
                "Qualidade : " + product.quality + "\n" +
                "Reputação : " + product.reputation + "\n" +
                "NF : " + product.nf;
        }
    }

    public bool IsSelected()
    {
        return isSelected;
    }

    /// <summary>
    /// Returns the position of the label whose Toggle is on, or -1 when no toggle in the group is
    /// on or the active one belongs to no label; with the second product's toggle on it returns 1.
    /// </summary>
    public int GetSelectedProductIndex()
    {
        if (!productContainer.AnyTogglesOn())
            return -1;

        foreach (Toggle toggle in productContainer.ActiveToggles())
            for (int i = 0; i < productLabels.Length; i++)
                if (productLabels[i].GetComponentInParent<Toggle>() == toggle)
                    return i;

        return -1;
    }

    private void Start()
    {
        button.onClick.AddListener(ClickHandler);

        for (int i = 0; i < productLabels.Length; i++)
        {
            // Expects each label's direct parent to carry its Toggle, the same object
            // GetSelectedProductIndex finds with GetComponentInParent.
            Toggle toggle = productLabels[i].transform.parent.GetComponent<Toggle>();

            toggle.onValueChanged.AddListener(ProductChangeHandler);
        }
    }

    private void OnEnable()
    {
        // Every enable starts the row unselected with the product group hidden.
        SetNormal();
    }

    /// <summary>
    /// The one button flips between the two states, and its caption follows.
    /// </summary>
    private void ClickHandler()
    {
        if (isSelected)
            SetNormal();
        else
            SetSelected();
    }

    /// <summary>
    /// The new toggle value is ignored; listeners read the selection through
    /// GetSelectedProductIndex.
    /// </summary>
    private void ProductChangeHandler(bool value)
    {
        onChange.Invoke();
    }

    private void SetNormal()
    {
        isSelected = false;
        background.color = normalColor;
        button.GetComponentInChildren<TextMeshProUGUI>().text = "Adicionar";
        // The product choices are only shown while the row is selected.
        productContainer.gameObject.SetActive(false);
        onChange.Invoke();
    }

    private void SetSelected()
    {
        isSelected = true;
        background.color = selectedColor;
        button.GetComponentInChildren<TextMeshProUGUI>().text = "Remove";
        productContainer.gameObject.SetActive(true);
        onChange.Invoke();
    }
}
