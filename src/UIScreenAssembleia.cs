/*
 * Judges the player's planning each time the screen shows, and presents approval or rejection.
 * Prepare collects picked alerts and planning alerts with a product index above 0, then passes
 * them with the player's money to AlertSolution.Solve. On success it turns off further planning,
 * makes a new version of the approved plan document and approves the planning alerts. From there
 * the player either collects the finish document, which then returns to a scene, or returns
 * straight away; a rejected plan always returns straight away.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class UIScreenAssembleia : UIScreen {

    [SerializeField]
    TextMeshProUGUI descriptionLabel;

    [SerializeField]
    Image descriptionBackground;

    [SerializeField]
    Selectable assignButton;

    [SerializeField]
    Color approvedColor = new Color(39 / 255f, 213 / 255f, 25 / 255f);

    [SerializeField]
    Color disapprovedColor = new Color(234 / 255f, 27 / 255f, 66 / 255f);

    [SerializeField]
    string approvedMessage = "PLANEJAMENTO APROVADO";

    [SerializeField]
    string disapprovedMessage = "PLANEJAMENTO REPROVADO";

    [Header("Data"), SerializeField]
    AlertDB alerts;

    [SerializeField]
    Document finishDocument;

    [SerializeField]
    PlayerGameData playerGameData;

    [SerializeField]
    Document approvedPlanDocument;

    bool isSuccess;

    public void Cancel()
    {
        RollBack();
    }

    /// <summary>
    /// A rejected plan has no document to collect; on success, RollBack is run when the collect
    /// screen completes.
    /// </summary>
    public void RequestDocument()
    {
        if (!isSuccess)
        {
            Cancel();
            return;
        }

        UIScreenCollectDocument collectDocumentScreen = UIScreen.InvokeScreen<UIScreenCollectDocument>();

        if (collectDocumentScreen)
        {
            collectDocumentScreen.SetValue(finishDocument);
            collectDocumentScreen.onComplete.AddListener(RollBack);
        }
    }

    protected override void Prepare()
    {
        List<Alert> passedAlerts = new List<Alert>();
        List<Alert> alertsWithProduct = new List<Alert>();
        List<Product> products = new List<Product>();

        for (int i = 0; i < alerts.pickables.Length; i++)
        {
            Alert alert = alerts.pickables[i];

            if (alert.picked)
            {
                passedAlerts.Add(alert);
            }

            // Alerts with currentProduct 0 are excluded; alertsWithProduct and products stay
            // parallel, so the nth product belongs to the nth alert.
            if(alert.isPlanning && alert.currentProduct > 0) {

                alertsWithProduct.Add(alert);
                products.Add(alert.GetCurrentProduct());
            }
        }

        AlertSolutionResult result = AlertSolution.Solve(
            passedAlerts.ToArray(),
            alertsWithProduct.ToArray(),
            products.ToArray(),
            playerGameData.GetMoney());

        Debug.Log("Rate of success: " + result.rate);

        isSuccess = result.result;
        // These changes happen on every show that succeeds; ApproveAlerts skips alerts that are
        // already approved.
        if (isSuccess)
        {
            playerGameData.AllowPlanning(false);
            approvedPlanDocument.NewVersion();
            SetupSuccess();
            ApproveAlerts();
        }else
        {
            SetupFail();
        }
    }

    /// <summary>
    /// Loads the scene stored in the player data, or RoomRedirect when that name is null or empty.
    /// </summary>
    void RollBack()
    {
        Hide();

        if (string.IsNullOrEmpty(playerGameData.GetSceneName()))
        {
            SceneLoader.Load("RoomRedirect");
        }
        else
        {
            SceneLoader.Load(playerGameData.GetSceneName());
        }
    }

    void SetupSuccess()
    {
        descriptionLabel.text = approvedMessage;
        descriptionLabel.color = approvedColor;
        descriptionBackground.color = approvedColor;
        // The assign button is usable only after a successful evaluation.
        assignButton.interactable = true;
    }

    void SetupFail()
    {
        descriptionLabel.text = disapprovedMessage;
        descriptionLabel.color = disapprovedColor;
        descriptionBackground.color = disapprovedColor;
        assignButton.interactable = false;
    }

    void ApproveAlerts()
    {
        for (int i = 0; i < alerts.pickables.Length; i++)
        {
            if(alerts.pickables[i].isPlanning && !alerts.pickables[i].isApproved)
            {
                alerts.pickables[i].Approve();
            }
        }
    }
}
