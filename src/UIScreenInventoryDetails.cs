/*
 * Shows one alert's text and its product options, with one UIProductProvider per product. SetAlert
 * fills the view and remembers the alert; choosing a provider stores that choice on the alert and
 * hides the screen. currentProduct numbers products from 1, so provider i matches product i+1.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIScreenInventoryDetails : UIScreen
{
    [SerializeField]
    private TextMeshProUGUI descriptionLabel;
    [SerializeField]
    private TextMeshProUGUI alertTypeLabel;
    [SerializeField]
    private TextMeshProUGUI ambientLabel;
    [SerializeField]
    private TextMeshProUGUI hintLabel; 

    [SerializeField]
    private UIProductProvider[] providers;

    private Alert currentAlert;

    public void SetAlert(Alert alert)
    {
        descriptionLabel.text = alert.details;
        alertTypeLabel.text = alert.alertType;
        ambientLabel.text = alert.ambient;
        hintLabel.text = alert.hint;

        // providers needs at least as many entries as alert.products; a currentProduct matching no
        // index leaves every provider unchecked.
        for (int i = 0; i < alert.products.Length; i++)
        {
            providers[i].SetValue(alert.products[i]);

            if(alert.currentProduct == i+1)
            {
                providers[i].Check();
            }
            else
            {
                providers[i].UnCkeck();
            }
        }

        currentAlert = alert;
    }

    void Start()
    {
        for (int i = 0; i < providers.Length; i++)
        {
            // Per-iteration copy so each listener passes its own provider index.
            int temp = i;
            providers[i].onSelect.AddListener(() =>
            {
                OnProviderSelect(temp);
                Hide();
            });
        }
    }

    private void OnProviderSelect(int index)
    {
        currentAlert.SetProduct(index + 1);

        // Checks are rebuilt from currentProduct after SetProduct, so the view shows what the
        // alert actually stored.
        for (int i = 0; i < currentAlert.products.Length; i++)
        {
            if (currentAlert.currentProduct == i + 1)
            {
                providers[i].Check();
            }
            else
            {
                providers[i].UnCkeck();
            }
        }
    }
}
