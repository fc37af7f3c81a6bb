/*
 * Inventory screen with a planning tab and an execution tab, both fed from the same AlertDB and
 * PlayerGameData. Prepare picks a tab each time it runs. The tab header appears only while alerts
 * are in execution; otherwise only planning is offered. Each Show method sets currentTab before
 * SetupData pushes the data into it. Choosing a definition in planning opens the details screen,
 * and when that screen hides, the tab is refreshed and a one-time submit hint may appear.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIScreenInventory : UIScreen
{
    [SerializeField] private AlertDB alerts;
    [SerializeField] private PlayerGameData playerGameData;
    [SerializeField] private UIScreenInventoryDetails screenDetails;

    [Header("Alerts")]
    [SerializeField] private CanvasGroup alertSubmitTip;
    [SerializeField] private CanvasGroup alertRemakeTip;

    [Header("Manager Tabs")]
    [SerializeField] private GameObject headerTitle;
    [SerializeField] private GameObject headerTab;
    [SerializeField] private Sprite tabSelectedSprite;
    [SerializeField] private Sprite tabNormalSprite;
    [SerializeField] private Button planningButton;
    [SerializeField] private Button executionButton;
    [SerializeField] private UIInventoryTabPlanning planning;
    [SerializeField] private UIInventoryTabExecution execution;
    /// <summary>
    /// The tab that SetupData fills; it must be assigned before SetupData runs.
    /// </summary>
    private UIInventoryTabAbstract currentTab;

    public void ShowPlanning()
    {
        currentTab = planning;
        planning.gameObject.SetActive(true);
        execution.gameObject.SetActive(false);
        planningButton.image.sprite = tabSelectedSprite;
        executionButton.image.sprite = tabNormalSprite;


        // The selected tab is made 56 tall and moved to last sibling so it draws over the other
        // tab, which shrinks to 53 and moves first.
        RectTransform tabRect = planningButton.transform as RectTransform;
        Vector2 sizeDelta = tabRect.sizeDelta;
        sizeDelta.y = 56;
        tabRect.sizeDelta = sizeDelta;
        tabRect.SetAsLastSibling();

        tabRect = executionButton.transform as RectTransform;
        sizeDelta = tabRect.sizeDelta;
        sizeDelta.y = 53;
        tabRect.sizeDelta = sizeDelta;
        tabRect.SetAsFirstSibling();

        SetupData();

        // From phase 3 on, when planning is no longer allowed, the remake hint fades in every time
        // this tab is shown.
        if (playerGameData.GetPhase() >= 3 && !playerGameData.AllowPlanning()) {
            alertRemakeTip.gameObject.SetActive(true);
            alertRemakeTip.DOFade(1f, 0.7f).SetUpdate(true);
        }
    }

    public void ShowExecution()
    {
        currentTab = execution;
        planning.gameObject.SetActive(false);
        execution.gameObject.SetActive(true);
        planningButton.image.sprite = tabNormalSprite;
        executionButton.image.sprite = tabSelectedSprite;

        RectTransform tabRect = planningButton.transform as RectTransform;
        Vector2 sizeDelta = tabRect.sizeDelta;
        sizeDelta.y = 53;
        tabRect.sizeDelta = sizeDelta;
        tabRect.SetAsFirstSibling();

        tabRect = executionButton.transform as RectTransform;
        sizeDelta = tabRect.sizeDelta;
        sizeDelta.y = 56;
        tabRect.sizeDelta = sizeDelta;
        tabRect.SetAsLastSibling();

        SetupData();
    }

    protected override void Prepare()
    {
        base.Prepare();

        if (alerts.isInExecution)
        {
            headerTitle.SetActive(false);
            headerTab.SetActive(true);

            // While in execution, planning still takes priority as long as the player data allows
            // it.
            if (playerGameData.AllowPlanning()) ShowPlanning();
            else ShowExecution();
        }
        else
        {
            headerTitle.SetActive(true);
            headerTab.SetActive(false);
            ShowPlanning();
        }
    }

    private void Start() {
        if (screenDetails) {
            screenDetails.onHide.AddListener(OnHideScreenDetails);
        }

        planning.onDetail.AddListener(OnClickDefinition);
    }

    protected override void OnDestroy() {
        // Removes the listeners that Start added.
        base.OnDestroy();
        if (screenDetails) {
            screenDetails.onHide.RemoveListener(OnHideScreenDetails);
        }

        planning.onDetail.RemoveListener(OnClickDefinition);
    }

    private void OnClickDefinition(Alert alert) {
        screenDetails.SetAlert(alert);
        screenDetails.Show();
    }

    private void OnHideScreenDetails() {
        SetupData();
        if(playerGameData.AllowPlanning())
        {
            // Weighted count: +1 per alert with a product or approval and +10 per alert in
            // planning. It equals 1 only when exactly one alert has a product or approval and none
            // is planning; two products give 2, and any planning alert gives at least 10.
            int count = 0;
            foreach (var alert in alerts.pickables)
            {
                if(alert.GetCurrentProduct() != null || alert.isApproved)
                {
                    count++;
                }

                if (alert.isPlanning)
                {
                    count += 10;
                }
            }

            string key = "inventory-alert";
            // The tuple is persisted through SaveManager, so once it is set the submit hint does
            // not show again for that save.
            if(count == 1 && string.IsNullOrEmpty(SaveManager.GetTuple(key)))
            {
                SaveManager.SetTuple(key, "1");
                alertSubmitTip.gameObject.SetActive(true);
                alertSubmitTip.DOFade(1f, 0.7f).SetUpdate(true);
            }
        }
    }

    private void SetupData()
    {
        currentTab.SetValue(alerts, playerGameData);
    }
}
