/*
 * Shows one alert's situation, ambient and current product details, with a buy button that is
 * either active or locked with a check sprite. Execute asks for confirmation; confirming solves
 * the alert, subtracts the product's price from the player's money, locks the button and raises
 * onBuy.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIInventoryExecutionItem : MonoBehaviour {
    
    [SerializeField] TextMeshProUGUI descriptionLabel;
    [SerializeField] TextMeshProUGUI ambientLabel;
    [SerializeField] TextMeshProUGUI providerNameLabel;
    [SerializeField] TextMeshProUGUI providerQualityLabel;
    [SerializeField] TextMeshProUGUI providerReputationLabel;
    [SerializeField] TextMeshProUGUI providerNFLabel;
    [SerializeField] TextMeshProUGUI coustLabel;
    [SerializeField] Button buyButton;
    [SerializeField] Sprite buyButtonImage;
    [SerializeField] Sprite checkButtonImage;
    public UnityEvent onBuy;

    Alert currentAlert;

    PlayerGameData playerGameData;

    public void SetValue (Alert alert, PlayerGameData playerGameData) {
        
        this.currentAlert = alert;
        this.playerGameData = playerGameData;

        descriptionLabel.text = alert.situation;
        ambientLabel.text = alert.ambient;
        providerNameLabel.text = $"Fornecedor {alert.currentProduct}";
        providerQualityLabel.text = alert.GetCurrentProduct().getQualityTitle();
        providerReputationLabel.text = alert.GetCurrentProduct().getReputationTitle();
        providerNFLabel.text = alert.GetCurrentProduct().getNFTitle();
        coustLabel.text = alert.GetCurrentProduct().price.ToMoney();

        // The button state follows alert.solved, so an alert that is already solved cannot be
        // bought again from this row.
        if(alert.solved) {
            this.Check();
        } else {
            this.Uncheck();
        }
    }

    public void Check() {
        // Disabling the component stops clicks, interactable false is set as well, and the sprite
        // swap marks the item as bought.
        buyButton.enabled = false;
        buyButton.interactable = false;
        buyButton.image.sprite = checkButtonImage;
    }

    public void Uncheck() {
        buyButton.enabled = true;
        buyButton.interactable = true;
        buyButton.image.sprite = buyButtonImage;
    }

    public void Execute() {
        
        UIDialogConfirm dialog = UIScreen.InvokeScreen<UIDialogConfirm>();

        // If InvokeScreen returns no dialog, nothing is bought.
        if(dialog) {
            dialog.SetValue("Deseja realmente comprar este item?", "");
            // Nothing changes until the dialog confirms; a price of 150 is passed to AddMoney as
            // -150.
            dialog.onConfirm.AddListener(() => {
                currentAlert.Solve();
                playerGameData.AddMoney(-currentAlert.GetCurrentProduct().price);
                this.Check();
                onBuy.Invoke();
            });
        }
    }

}
