/*
 * Displays one alert as a list row whose check state mirrors the alert's planning flag, and lets
 * the pointer toggle it. SetValue binds the row to an alert, detaching from any earlier one, and
 * subscribes to its planning and product events to redraw the toggle, background and cost.
 * Pressing the row flips isOn, which calls the alert's Planning or Unplanning, then raises
 * onClick; the definition button raises onDefinition. Pointer handlers do nothing while the row is
 * not interactable.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class UIAlertaItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public UIAlertItemEvent onClick;
    public UIAlertItemEvent onDefinition;

    [HeaderAttribute("Internal Settings")]
    [SerializeField]
    private Image BackgroundImage;
    [SerializeField]
    private Image toggleImage;
    [SerializeField]
    private TextMeshProUGUI situacao;
    [SerializeField]
    private TextMeshProUGUI hambient;
    [SerializeField]
    private TextMeshProUGUI coast;
    [SerializeField]
    private Button definitionButton;

    [SerializeField]
    private Sprite backgroundNormal;
    [SerializeField]
    private Sprite backgroundNormalChecked;
    [SerializeField]
    private Sprite backgroundHover;

    [SerializeField]
    private Sprite toggleNormal;
    [SerializeField]
    private Sprite toggleChecked;

    [SerializeField]
    private GameObject markerTutorial;

    public Alert currentAlert { get; private set; }

    private bool _interactable;
    /// <summary>
    /// Setting true only takes effect when the alert has a product chosen (currentProduct above 0),
    /// otherwise it stays false; setting true needs currentAlert assigned.
    /// </summary>
    public bool interactable
    {
        
        get
        {
            return _interactable;
        }
        set
        {
            if (value && currentAlert.currentProduct > 0)
            {
                _interactable = true;
            }
            else
            {
                _interactable = false;
            }
        }
    }

    /// <summary>
    /// The getter reads the alert's isPlanning directly. The setter does nothing while the row is
    /// not interactable and does not redraw itself; redrawing comes from onAlertPlanning,
    /// subscribed to the alert's onPlanning.
    /// </summary>
    public bool isOn
    {
        get
        {
            return currentAlert.isPlanning;
        }
        set
        {
            if (value)
            {
                if (!interactable) return;
                currentAlert.Planning();
            }
            else
            {
                if (!interactable) return;
                currentAlert.Unplanning();
            }
        }
    }

    public void SetValue(Alert alert)
    {
        // On a reused row, detaches from the previous alert so its events no longer redraw this
        // row.
        if (currentAlert)
        {
            this.currentAlert.onPlanning.RemoveListener(onAlertPlanning);
            this.currentAlert.onProductSelect.RemoveListener(onAlertProductSelect);
        }

        currentAlert = alert;
        situacao.text = alert.situation;
        hambient.text = alert.ambient;
        // Refreshes cost and interactable, then the toggle and background, for the new alert
        // before subscribing to its events.
        onAlertProductSelect();
        onAlertPlanning();

        currentAlert.onPlanning.AddListener(onAlertPlanning);
        currentAlert.onProductSelect.AddListener(onAlertProductSelect);

        // A row without a product gets a faint toggle (alpha 40 of 255), overriding the color
        // UpdateView just set.
        if (!interactable) toggleImage.color = new Color32(108, 108, 241, 40);
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {
        if (!interactable) return;
        BackgroundImage.color = new Color32(108, 108, 241, 255);
        BackgroundImage.sprite = backgroundHover;
    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {
        if (!interactable) return;
        CheckBackground();
    }

    public void OnPointerDown(PointerEventData pointerEventData)
    {
        if (!interactable) return;
        // onClick is raised after isOn has been set, so listeners see the row's new state.
        isOn = !isOn;
        onClick.Invoke(this);
    }

    public void ShowTip()
    {
        markerTutorial.SetActive(true);
    }

    public void HideTip()
    {
        markerTutorial.SetActive(false);
    }

    [System.Serializable]
    public class UIAlertItemEvent : UnityEvent<UIAlertaItem>
    {
    }

    private void onAlertPlanning()
    {
        UpdateView();
    }

    private void onAlertProductSelect()
    {
        // currentProduct counts from 1 with 0 meaning none: currentProduct 2 reads products[1],
        // and at 0 the index is -1, so the price lookup is guarded and the text shows Indefinido
        // in purple instead.
        int selectedProductIndex = currentAlert.currentProduct - 1;

        coast.text = currentAlert.currentProduct > 0 ? IntExtension.ToMoney(currentAlert.products[selectedProductIndex].price) : "<color=#6e6cf5>Indefinido";

        // A row without a product is disabled, also when reused or when the product is cleared.
        interactable = currentAlert.currentProduct > 0;
    }

    /// <summary>
    /// Checked rows get the checked sprite in white, others the normal sprite tinted purple; the
    /// background follows the same state.
    /// </summary>
    private void UpdateView()
    {
        if (isOn)
        {
            toggleImage.sprite = toggleChecked;
            toggleImage.color = Color.white;
        }
        else
        {
            toggleImage.sprite = toggleNormal;
            toggleImage.color = new Color32(108, 108, 241, 255);
        }
        CheckBackground();
    }

    private void Start()
    {
        definitionButton.onClick.AddListener(onDefinitionHandler);
    }

    /// <summary>
    /// Unsubscribes from the button and from the bound alert so a destroyed row is no longer called
    /// by that alert's events.
    /// </summary>
    private void OnDestroy()
    {
        definitionButton.onClick.RemoveListener(onDefinitionHandler);
        if (currentAlert)
        {
            currentAlert.onPlanning.RemoveListener(onAlertPlanning);
            currentAlert.onProductSelect.RemoveListener(onAlertProductSelect);
        }
    }

    private void onDefinitionHandler()
    {
        onDefinition.Invoke(this);
    }

    /// <summary>
    /// Also restores the background after a hover, since OnPointerExit calls this.
    /// </summary>
    private void CheckBackground()
    {
        // verifica fundo de escolha
        if(isOn)
        {
            BackgroundImage.sprite = backgroundNormalChecked;
            BackgroundImage.color = new Color32(78, 213, 234, 255);
        }
        else
        {
            BackgroundImage.sprite = backgroundNormal;
            BackgroundImage.color = new Color32(108, 108, 241, 255);
        }
    }

}
