// Jobs 19 (planning), 21 (buying) and 15 (buy tips with stars), opened from the HUD's buttons.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class InventoryTests : GameTest
{
    readonly PlayerGameData data;
    readonly AlertDB alerts;
    readonly StarDB stars;
    readonly TipDB tips;
    UIInventoryTabPlanning planning;
    UIInventoryTabExecution execution;
    UIProductProvider[] providers;
    UIScreenInventoryDetails details;
    UIDialogConfirm dialog;
    UIScreenTips tipsScreen;
    UIScreenTipsDetails tipsDetails;
    UIScreenInventory inventory;

    public InventoryTests() // after the base constructor has reset the stand-in
    {
        data = ScriptableObject.CreateInstance<PlayerGameData>();
        alerts = ScriptableObject.CreateInstance<AlertDB>();
        stars = ScriptableObject.CreateInstance<StarDB>();
        tips = ScriptableObject.CreateInstance<TipDB>();
    }

    /// <summary>
    /// Button.OnPointerClick invokes onClick only while the button is active and interactable, so a
    /// click on a disabled button does nothing, and the test at 219 relies on that. No raycast is
    /// involved: the event goes straight to the button.
    /// </summary>
    static void Click(Button b) => b.OnPointerClick(new PointerEventData(EventSystem.current));
    /// <summary>
    /// Rows toggle planning on pointer down rather than on a click, so the tests press them through
    /// OnPointerDown.
    /// </summary>
    static void Press(UIAlertaItem row) => row.OnPointerDown(new PointerEventData(EventSystem.current));

    /// <summary>
    /// Products get ids 0, 1, 2… by position and quality 1 + position, and every product has
    /// reputation 1. For example, prices 50000, 30000, 80000 give qualities 1, 2 and 3. When picked
    /// is true, Pickup runs before the alert is returned.
    /// </summary>
    static Alert NewAlert(string situation, bool picked, params int[] prices)
    {
        var a = ScriptableObject.CreateInstance<Alert>();
        a.situation = situation;
        a.products = prices.Select((p, i) => new Product { id = i, price = p, quality = 1 + i, reputation = 1 }).ToArray();
        if (picked) a.Pickup();
        return a;
    }

    /// <summary>
    /// Setting Selectable.image also makes the new Image the button's target graphic, so the button
    /// has something to tint.
    /// </summary>
    static Button ImageButton(Component c, string field)
    {
        var b = Get<Button>(c, field);
        b.image = b.gameObject.AddComponent<Image>();
        return b;
    }

    /// <summary>
    /// The child TextMeshProUGUI is the label that GetComponentInChildren finds when a test reads
    /// the button's text, as at 113.
    /// </summary>
    static Button LabelledButton(Component c, string field)
    {
        var b = ImageButton(c, field);
        new GameObject("Label", typeof(RectTransform), typeof(TextMeshProUGUI)).transform.SetParent(b.transform, false);
        return b;
    }

    /// <summary>
    /// Only active children of the tab's "content" are counted, so inactive templates are skipped.
    /// Unity's bool conversion on the component drops children without a T and destroyed
    /// components.
    /// </summary>
    static T[] Rows<T>(Component tab) where T : Component =>
        Get<Transform>(tab, "content").Cast<Transform>().Where(t => t.gameObject.activeSelf)
            .Select(t => t.GetComponent<T>()).Where(r => r).ToArray();

    /// <summary>The HUD and the screens the game scene holds, with the row templates a prefab would give.</summary>
    UIScreenHUD Scene()
    {
        // The template is created inactive, so Rows never counts it as a planning row.
        var rowTemplate = Make<UIAlertaItem>(active: false);
        planning = Make<UIInventoryTabPlanning>(t => Set(t, "template", rowTemplate));
        // A persistent listener is serialized with the template and copied into each instantiated
        // row, which a runtime AddListener would not be. The listener calls that row's own
        // Execute.
        var buyTemplate = Make<UIInventoryExecutionItem>(r =>
            LabelledButton(r, "buyButton").onClick.AddPersistentListener((UnityAction)r.Execute));
        execution = Make<UIInventoryTabExecution>(t => Set(t, "template", buyTemplate));
        // There are three provider cards, one for each of the three products every alert in these
        // tests has.
        providers = Enumerable.Range(0, 3).Select(_ => Make<UIProductProvider>(p => LabelledButton(p, "button"))).ToArray();
        details = Make<UIScreenInventoryDetails>(d => Set(d, "providers", providers));
        dialog = Make<UIDialogConfirm>(d => Set(d, "bodyLayout", new GameObject("Body", typeof(RectTransform)).AddComponent<VerticalLayoutGroup>()));
        inventory = Make<UIScreenInventory>(s =>
        {
            Set(s, "alerts", alerts); Set(s, "playerGameData", data); Set(s, "screenDetails", details);
            Set(s, "planning", planning); Set(s, "execution", execution);
            ImageButton(s, "planningButton"); ImageButton(s, "executionButton");
        });
        // The card template gets one Star child under starContainer, the piece each tip card can
        // repeat.
        var card = Make<UITipsItem>(c =>
        {
            Set(c, "starDB", stars);
            new GameObject("Star", typeof(RectTransform)).transform.SetParent(Get<RectTransform>(c, "starContainer"), false);
        });
        tipsScreen = Make<UIScreenTips>(s => { Set(s, "tipDB", tips); Set(s, "starDB", stars); Set(s, "prefabWidget", card); });
        tipsDetails = Make<UIScreenTipsDetails>(s => Set(s, "tipDBs", tips));
        var hud = Make<UIScreenHUD>(h => { Set(h, "playerGameData", data); Set(h, "alerts", alerts); Set(h, "stars", stars); });
        // One frame passes before the HUD is returned, so the created objects have run their
        // start-up callbacks before a test calls into them.
        Frames(1);
        return hud;
    }

    [Fact]
    public void PickedAlertIsQuotedChosenAndPlanned()
    {
        var roof = NewAlert("Telhado com goteiras", true, 50000, 30000, 80000);
        roof.details = "Chove na sala";
        // The door alert is not picked, so the roof is the only planning row that Assert.Single
        // accepts at 102.
        alerts.pickables = new[] { roof, NewAlert("Porta quebrada", false, 100, 200, 300) };
        Scene().ShowInventory();
        Frames(1);

        var row = Assert.Single(Rows<UIAlertaItem>(planning));
        Assert.Same(roof, row.currentAlert);
        Press(row);
        // Pressing a row whose alert has no chosen product leaves isPlanning unchanged.
        Assert.False(roof.isPlanning); // no product yet

        // The definition button opens the details screen's modal and fills it with the alert's
        // details text.
        Click(Get<Button>(row, "definitionButton"));
        Assert.True(Get<CanvasGroup>(details, "modal").gameObject.activeSelf);
        Assert.Equal("Chove na sala", Get<TextMeshProUGUI>(details, "descriptionLabel").text);
        var second = Get<Button>(providers[1], "button");
        // The first click on a provider only quotes its product (index 1), and the button's label
        // changes to "Escolher". currentProduct stays 0, meaning nothing has been chosen yet.
        Click(second);
        Assert.Equal(Product.STATE.QUOTED, roof.products[1].state);
        Assert.Equal("Escolher", second.GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.Equal(0, roof.currentProduct);
        // The second click chooses the product. currentProduct counts from 1, so products[1]
        // becomes 2.
        Click(second);
        Assert.Equal(2, roof.currentProduct);
        // The row's cost shows the chosen product's price: products[1] is 30000, formatted by
        // ToMoney.
        Assert.Equal(30000.ToMoney(), Get<TextMeshProUGUI>(row, "coast").text);
        Assert.True(Get<CanvasGroup>(inventory, "alertSubmitTip").gameObject.activeSelf);

        // With a product chosen, each press flips isPlanning, first on and then off again.
        Press(row);
        Assert.True(roof.isPlanning);
        Press(row);
        Assert.False(roof.isPlanning);

        // Rows and cards are gone with the screen; their alert and products live on.
        Object.Destroy(planning.gameObject);
        foreach (var card in providers) Object.Destroy(card.gameObject);
        Frames(1);
        // The views are destroyed, but the alert and its products are still changed afterwards. No
        // error may be logged, so the models must not call back into destroyed rows or cards.
        roof.Planning();
        roof.products[0].SetState(Product.STATE.QUOTED);
        Assert.Empty(StandIn.errors);
    }

    [Fact]
    public void PlanningRowsFollowPickedAlertsAndClosedPlanning()
    {
        var roof = NewAlert("Telhado com goteiras", true, 50000, 30000, 80000);
        var door = NewAlert("Porta quebrada", false, 100, 200, 300);
        // The roof already has products[0] chosen before the scene exists. Its row toggles at 151
        // because of this choice, unlike the door's.
        roof.SetProduct(1);
        alerts.pickables = new[] { door, roof };
        var hud = Scene();
        hud.ShowInventory();
        // The door is picked only after the first ShowInventory. The second call must add its row
        // and reuse the existing one.
        door.Pickup();
        hud.ShowInventory();
        Frames(1);

        var rows = Rows<UIAlertaItem>(planning);
        // Rows follow the order of alerts.pickables (door, then roof), not the order in which the
        // alerts were picked.
        Assert.Equal(new[] { door, roof }, rows.Select(r => r.currentAlert));
        // The door row shows the undefined-cost text because none of its products has been chosen.
        Assert.Equal("<color=#6e6cf5>Indefinido", Get<TextMeshProUGUI>(rows[0], "coast").text);
        Assert.Equal(new Color32(108, 108, 241, 40), (Color32)Get<Image>(rows[0], "toggleImage").color); // reused row, no product
        Press(rows[1]);
        Assert.True(roof.isPlanning);

        // Phase 3 with planning disallowed, followed by ShowPlanning, closes planning for every
        // row.
        data.SetPhase(3);
        data.AllowPlanning(false);
        inventory.ShowPlanning();
        Press(rows[1]);
        Assert.True(roof.isPlanning); // planning closed: the row no longer toggles
        Assert.True(Get<CanvasGroup>(inventory, "alertRemakeTip").gameObject.activeSelf);
    }

    [Fact]
    public void ApprovedAlertIsBoughtAfterConfirmingOnlyOnce()
    {
        var roof = NewAlert("Telhado com goteiras", true, 50000, 30000, 80000);
        var door = NewAlert("Porta quebrada", true, 100, 200, 300);
        // The roof's chosen product is products[1], price 30000, and only approved alerts reach
        // the execution tab.
        roof.SetProduct(2); roof.Approve();
        // The door is planned but not approved, which is why Assert.Single sees only the roof's
        // row.
        door.SetProduct(1); // planned but not approved
        alerts.pickables = new[] { door, roof };
        data.AllowPlanning(false);
        Scene().ShowInventory();

        var row = Assert.Single(Rows<UIInventoryExecutionItem>(execution));
        var buy = Get<Button>(row, "buyButton");
        // Cancelling the confirm dialog leaves the alert unsolved and the starting 2000000
        // untouched.
        Click(buy);
        dialog.Cancel();
        Assert.False(roof.solved);
        Assert.Equal(2000000, data.GetMoney());

        Click(buy);
        // Confirming solves the roof and subtracts its chosen price: 2000000 − 30000 = 1970000.
        dialog.Confirm();
        Assert.True(roof.solved);
        Assert.Equal(2000000 - 30000, data.GetMoney());

        // After the purchase the buy button is no longer interactable, so a third click charges
        // nothing.
        Click(buy);
        Assert.False(buy.interactable);
        Assert.Equal(2000000 - 30000, data.GetMoney());
    }

    [Fact]
    public void TipIsBoughtWithStarsAndShown()
    {
        // Stars 0 and 2 are picked and unused, so exactly two tips can be bought.
        stars.pickables = Enumerable.Range(0, 3).Select(_ => ScriptableObject.CreateInstance<Star>()).ToArray();
        stars.pickables[0].Pickup(); stars.pickables[2].Pickup();
        tips.pickables = new[] { "Pesquise preços", "Guarde as notas", "Ouça o conselho" }.Select(t =>
        {
            var tip = ScriptableObject.CreateInstance<Tip>();
            tip.title = t; tip.description = t + "!";
            return tip;
        }).ToArray();
        Scene().ShowTips();

        var cards = Rows<UITipsItem>(tipsScreen);
        Button BuyOf(int i) => Get<Button>(cards[i], "buyButton");
        Assert.Equal(3, cards.Length);
        Assert.All(cards, c => Assert.True(Get<Button>(c, "buyButton").interactable));

        cards[0].SetValue(tips.pickables[0], 0); // a refresh keeps one buy
        Click(BuyOf(0));
        Assert.True(tips.pickables[0].picked);
        // A purchase marks the first picked, unused star as used, here star 0.
        Assert.Equal(new[] { true, false, false }, stars.pickables.Select(s => s.used));
        Assert.False(BuyOf(0).gameObject.activeSelf);
        Assert.True(Get<Button>(cards[0], "detailsButton").gameObject.activeSelf);
        Assert.True(BuyOf(2).interactable);

        // The second purchase uses star 2, because star 1 was never picked. With no picked, unused
        // star left, every remaining buy button turns non-interactable.
        Click(BuyOf(1));
        Assert.True(stars.pickables[2].used);
        Assert.False(BuyOf(2).interactable); // no unused star left
        // The click goes to a non-interactable button, so Button ignores it and the third tip
        // stays unpicked.
        Click(BuyOf(2));
        Assert.False(tips.pickables[2].picked);

        // A bought card's details button opens the details screen with that card's tip.
        Click(Get<Button>(cards[1], "detailsButton"));
        Assert.Equal("Guarde as notas", Get<TextMeshProUGUI>(tipsDetails, "title").text);

        // Show is called one frame after Hide, while the screen is still closing. A second later
        // the modal must still be active, so the pending close must not hide the reopened screen.
        tipsScreen.Hide();
        Frames(1);
        tipsScreen.Show(); // opened again while closing
        Seconds(1);
        Assert.True(Get<CanvasGroup>(tipsScreen, "modal").gameObject.activeSelf);
    }
}
