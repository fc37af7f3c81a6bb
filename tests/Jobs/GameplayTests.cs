// Jobs 9, 10, 13, 14, 17, 18, 20: debug screens, stars, alerts, the phase 1 computer, phase progress, school assembly.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Exercises the game's screens and progress rules end to end: NewGame builds fresh scriptable
/// databases and player data, places the save objects and loads, and each test then adds the
/// screens and pickups it needs and drives them by calls, clicks and time. Assertions read private
/// labels and fields through Get, and most tests end with AssertNoErrors. SaveObjects is shared
/// with a registered scene load, so reloading the room rebuilds the save objects on the current
/// test's data.
/// </summary>
public class GameplayTests : GameTest
{
    /// <summary>
    /// Set by NewGame and read by the helpers and assertions, so NewGame must run before them.
    /// </summary>
    PlayerGameData data;
    AlertDB alertDB;
    StarDB starDB;
    DocumentDB documentDB;

    /// <summary>A game scene's save objects, then SaveManager.Load on the empty slot: a new game.</summary>
    void NewGame(Alert[] alerts = null, Star[] stars = null, Document[] documents = null)
    {
        data = ScriptableObject.CreateInstance<PlayerGameData>();
        alertDB = ScriptableObject.CreateInstance<AlertDB>();
        // A missing list becomes an empty array, so every database always has a list.
        alertDB.pickables = alerts ?? new Alert[0];
        starDB = ScriptableObject.CreateInstance<StarDB>();
        starDB.pickables = stars ?? new Star[0];
        documentDB = ScriptableObject.CreateInstance<DocumentDB>();
        documentDB.pickables = documents ?? new Document[0];
        SaveObjects();
        // Load runs after the save objects exist; on an empty slot the tests expect a new game in
        // phase 1.
        SaveManager.Load();
    }

    /// <summary>The save objects a game scene holds, on this test's data.</summary>
    void SaveObjects()
    {
        Make<GameMode>(g =>
        {
            Set(g, "ID", "game"); Set(g, "alertDB", alertDB); Set(g, "starDB", starDB);
            Set(g, "documentDB", documentDB); Set(g, "tipDB", ScriptableObject.CreateInstance<TipDB>());
        });
        Make<PlayerMode>(p =>
        {
            Set(p, "ID", "player"); Set(p, "data", data); Set(p, "alerts", alertDB);
            Set(p, "stars", starDB); Set(p, "documents", documentDB);
        });
    }

    static Star NewStar(int phase, string title)
    {
        var star = ScriptableObject.CreateInstance<Star>();
        star.phase = phase; star.title = title; star.description = "Texto de " + title;
        return star;
    }

    static Alert NewAlert(int id, int points = 10, bool inappropriate = false)
    {
        var alert = ScriptableObject.CreateInstance<Alert>();
        alert.id = id; alert.points = points; alert.inappropriate = inappropriate;
        alert.situation = "Alerta " + id;
        alert.products = new[] { new Product { price = 100, quality = 3, reputation = 1, nf = true } };
        return alert;
    }

    /// <summary>UIPhase and its UIProgressLevel, whose first item's click is wired to ShowPhaseDescription, as in the HUD.</summary>
    UIProgressLevel MakePhaseBars()
    {
        return Make<UIPhase>(p =>
        {
            Set(p, "playerGameData", data); Set(p, "alertDB", alertDB); Set(p, "documentDB", documentDB);
            var level = p.GetComponent<UIProgressLevel>();
            var item0 = Make<UIProgressLevelItem>(null, p.transform);
            // Added as persistent because only persistent listeners are carried into Instantiate
            // copies of the item; a runtime AddListener would leave copies unwired.
            Get<UIProgressLevelItem.ProgressLevelEvent>(item0, "onClick")
                .AddPersistentListener((UnityEngine.Events.UnityAction<int>)level.ShowPhaseDescription);
            Set(level, "item0", item0);
        }).GetComponent<UIProgressLevel>();
    }

    static UIProgressLevelItem[] Items(UIProgressLevel level) => Get<UIProgressLevelItem[]>(level, "items");
    /// <summary>
    /// One slider value per item, so Bars gives the phases' progress in item order.
    /// </summary>
    static float[] Bars(UIProgressLevel level) => Items(level).Select(i => Get<Slider>(i, "slider").value).ToArray();

    static Document NewDocument(string title)
    {
        var document = ScriptableObject.CreateInstance<Document>();
        document.title = title;
        return document;
    }

    /// <summary>Phase 2 with both alerts picked and the first planned with its product, then the assembly scene's screen
    /// (shown on Awake) with the document screens it calls on.</summary>
    UIScreenAssembleia Assembly(Alert[] alerts, Document finish, Document plan, int seed)
    {
        NewGame(alerts, documents: new[] { finish, plan });
        data.SetPhase(2);
        // Both alerts are picked, but only the first is planned with a product, which is why only
        // it can end up approved.
        foreach (var alert in alerts) alert.Pickup();
        alerts[0].Planning();
        alerts[0].SetProduct(1);
        Make<UIDialogConfirmDocument>();
        Make<UIScreenCollectDocument>(s =>
        {
            var view = Make<UIDragHandler>(d => { d.gameObject.AddComponent<Image>(); d.gameObject.AddComponent<CanvasGroup>(); Set(d, "TextRef", Make<Image>(null, d.transform)); }, s.transform);
            Set(s, "documentView", view);
            Set(s, "slotView", Make<Image>(null, s.transform));
            Set(s, "tipsView", Make<Image>(null, s.transform));
        });
        // Seeding fixes the assembly's random roll, which the two assembly tests rely on for
        // approval and refusal.
        UnityEngine.Random.InitState(seed);
        return Make<UIScreenAssembleia>(s =>
        {
            // With showOnAwake set, the result is on screen as soon as Make returns, with no frame
            // run.
            Set(s, "showOnAwake", true); Set(s, "alerts", alertDB); Set(s, "playerGameData", data);
            Set(s, "finishDocument", finish); Set(s, "approvedPlanDocument", plan);
        });
    }

    /// <summary>
    /// Calls the handler directly, with no event system involved.
    /// </summary>
    static void Click(Component c) => ((IPointerClickHandler)c).OnPointerClick(new PointerEventData(null));

    static void AssertNoErrors() => Assert.Empty(StandIn.errors);

    static string Text(Component c, string field) => Get<TMP_Text>(c, field).text;

    // Job 9
    [Fact]
    public void ProfilesScreenCreatesTwoProfilesAndDeletesOne()
    {
        Make<PlayerUIExample>();
        // Each round opens the form, types a name, picks the female option and creates, with
        // frames for the GUI to redraw.
        foreach (var name in new[] { "Ana", "Bia" })
        {
            GUIHost.Press("Create");
            Frames(1);
            GUIHost.Type("NOME", name);
            GUIHost.Flip("Feminino");
            GUIHost.Press("Criar");
            Frames(2);
        }
        // Profiles are listed newest first.
        Assert.Equal(new[] { "Bia", "Ana" }, PlayerManager.GetPlayers().Select(p => p.name));
        Assert.Equal("Feminino", PlayerManager.GetPlayers()[0].genre);
        Assert.Contains("Ana", GUIHost.labels);

        GUIHost.Press("delete"); // the oldest is drawn first
        Frames(2);
        Assert.Equal("Bia", PlayerManager.GetPlayers().Single().name);
        Assert.DoesNotContain("Ana", GUIHost.labels);
        // Reloading still gives one profile, so the delete reached what LoadPlayers reads, not
        // just the list in memory.
        PlayerManager.LoadPlayers();
        Assert.Equal("Bia", PlayerManager.GetPlayers().Single().name);
    }

    // Job 10
    [Fact]
    public void DebugScenesListsBuildScenesAndLoadsThePressedOne()
    {
        StandIn.SetBuildScenes("Menu", "Sala Diretoria", "Debug");
        bool built = false;
        StandIn.RegisterScene("Sala Diretoria", () => built = true);
        // Debug is left out of the list, and no button is drawn until Mapa is flipped on.
        Make<DebugScenes>(d => Set(d, "ignore", new[] { "Debug" }));
        Frames(1);
        Assert.Empty(GUIHost.buttons);

        GUIHost.Flip("Mapa");
        Frames(1);
        Assert.Equal(new[] { "Menu", "Sala Diretoria" }, GUIHost.buttons);

        GUIHost.Press("Sala Diretoria");
        Frames(2);
        // Pressing loads the scene, running its registered builder and making it the active scene.
        Assert.True(built);
        Assert.Equal("Sala Diretoria", SceneManager.GetActiveScene().name);
        Assert.False(GUIHost.toggles["Mapa"]); // the menu survived the load, closed
    }

    // Job 13
    [Fact]
    public void StarShowsFromItsPhaseIsPickedAfterTheScreenAndIsListed()
    {
        // Only the middle star, of phase 2, has a pickup; the three stars make the 3 in the counts
        // below.
        var stars = new[] { NewStar(1, "Carta A"), NewStar(2, "Carta B"), NewStar(1, "Carta C") };
        NewGame(stars: stars);
        data.SetPhase(1);
        var pickup = Make<StarPickup>(p => { Set(p, "data", stars[1]); Set(p, "playerGameData", data); });
        Frames(1);
        SaveManager.Load(); // loaded again before the pick
        data.SetPhase(1);
        int points = data.GetPoints(), explosions = 0;
        pickup.onPickup.AddListener(() => explosions++);
        var screen = Make<UIScreenStar>(s => Set(s, "stars", starDB));
        var details = Make<UIScreenLettersDetails>(s => Set(s, "starDBs", starDB));
        var letters = Make<UIScreenLetters>(s =>
        {
            Set(s, "starDBs", starDB);
            Set(s, "prefabWidget", Make<UILetterItem>());
        });
        Frames(1);
        // In phase 1 the phase 2 star is hidden, and raising the phase shows it at once, with no
        // frame.
        Assert.False(pickup.gameObject.activeSelf);
        data.SetPhase(2);
        Assert.True(pickup.gameObject.activeSelf);

        // Picking only opens the star screen; the star counts as picked after ReadCard.
        pickup.Pick();
        Seconds(0.5f);
        Assert.False(stars[1].picked);
        Assert.Equal("1 de 3", Text(screen, "amountLabel1"));
        screen.ReadCard();
        Seconds(0.5f);
        Assert.True(stars[1].picked);
        Assert.False(pickup.gameObject.activeSelf);
        // Reading the card fires onPickup once and adds 15 points.
        Assert.Equal((1, points + 15), (explosions, data.GetPoints()));
        Assert.Equal("Carta B", Text(details, "title"));
        // The details count covers picked stars only: 1 of 1.
        Assert.Equal("1 de 1", Text(details, "TxtqtdLettersCol"));

        letters.Show();
        // The letters screen counts picked against all stars, in capitals.
        Assert.Equal("1 DE 3", Text(letters, "qtdLetters"));
        var item = Get<Transform>(letters, "content").GetComponentsInChildren<UILetterItem>(true).Single();
        Assert.Equal("Carta B", Text(item, "title"));
        AssertNoErrors();
    }

    [Fact]
    public void LetterDetailsPageThroughThePickedStarsOnly()
    {
        var stars = Enumerable.Range(1, 4).Select(i => NewStar(1, "Carta " + i)).ToArray();
        NewGame(stars: stars);
        // Stars 1, 3 and 4 are picked, so the list and the details page through those three only.
        foreach (var i in new[] { 0, 2, 3 }) stars[i].Pickup();
        var details = Make<UIScreenLettersDetails>(s => Set(s, "starDBs", starDB));
        var letters = Make<UIScreenLetters>(s =>
        {
            Set(s, "starDBs", starDB);
            Set(s, "prefabWidget", Make<UILetterItem>());
        });
        letters.Show();
        Frames(1);
        var items = Get<Transform>(letters, "content").GetComponentsInChildren<UILetterItem>(true);
        Assert.Equal(new[] { "Carta 1", "Carta 3", "Carta 4" }, items.Select(i => Text(i, "title")));

        // Opening the second item shows its star as 2 of 3.
        Click(Get<Button>(items[1], "moreDetails"));
        Assert.Equal("Carta 3", Text(details, "title"));
        Assert.Equal("2 de 3", Text(details, "TxtqtdLettersCol"));
        details.RightLetter();
        Assert.Equal("Carta 4", Text(details, "title"));
        // At the last picked star the right button hides; two steps left reach the first, where
        // left hides and right shows again.
        Assert.False(Get<Transform>(details, "butRight").gameObject.activeSelf);
        details.LeftLetter();
        details.LeftLetter();
        Assert.Equal("1 de 3", Text(details, "TxtqtdLettersCol"));
        Assert.False(Get<Transform>(details, "butLeft").gameObject.activeSelf);
        Assert.True(Get<Transform>(details, "butRight").gameObject.activeSelf);

        letters.Show(); // reopened: the list is rebuilt, not doubled
        Frames(1);
        Assert.Equal(3, Get<Transform>(letters, "content").childCount);
        AssertNoErrors();
    }

    [Fact]
    public void InventoryBehaviourCollectsOnlyItsOwnStarsOnContact()
    {
        var star = NewStar(1, "Carta A");
        NewGame(stars: new[] { star });
        var inventory = ScriptableObject.CreateInstance<StarInventory>();
        inventory.database = starDB;
        Call(inventory, "Awake"); // as when Unity loads the asset with its database set
        var collector = Make<StarInventoryBehaviour>(b => Set(b, "inventory", inventory));
        PickableData changed = null;
        collector.onChange.AddListener(d => changed = d);
        // This star is not in the inventory's database, unlike the next one.
        var stranger = Make<StarPickup>(p => Set(p, "data", NewStar(1, "Outra")));
        var pickup = Make<StarPickup>(p => Set(p, "data", star));
        Frames(1);

        // Contact is simulated by calling OnTriggerEnter with a collider added to the pickup's
        // object.
        Call(collector, "OnTriggerEnter", stranger.gameObject.AddComponent<Collider>());
        Assert.False(stranger.GetData().picked);
        Call(collector, "OnTriggerEnter", pickup.gameObject.AddComponent<Collider>());
        Assert.True(star.picked);
        // onChange receives the picked star, which is now the inventory's only item, and its
        // pickup is hidden.
        Assert.Same(star, changed);
        Assert.Equal(new[] { star }, inventory.GetPickedItems());
        Assert.False(pickup.gameObject.activeSelf);
    }

    [Fact]
    public void ActiveAlertShowsFromPhaseTwoAndIsPickedAfterConfirming()
    {
        var alert = NewAlert(7);
        NewGame(new[] { alert });
        data.SetPhase(1);
        var pickup = Make<AlertPickup>(p => { Set(p, "data", alert); Set(p, "playerGameData", data); });
        // Without an alert this pickup stays hidden in phase 2, and destroying it later is
        // expected to raise no error.
        var empty = Make<AlertPickup>(p => Set(p, "playerGameData", data)); // no alert assigned
        var screen = Make<UIScreenAlert>(s => Set(s, "alerts", alertDB));
        Frames(1);
        Assert.False(pickup.gameObject.activeSelf);
        data.SetPhase(2);
        Assert.True(pickup.gameObject.activeSelf);
        Assert.False(empty.gameObject.activeSelf);

        // Pick only shows the alert's situation; the alert becomes picked after Confirm.
        pickup.Pick();
        Seconds(0.5f);
        Assert.Equal("Alerta 7", Text(screen, "descriptionLabel"));
        Assert.False(alert.picked);
        screen.Confirm();
        Seconds(0.5f);
        Assert.True(alert.picked);
        Assert.False(pickup.gameObject.activeSelf);
        Object.Destroy(empty.gameObject);
        Frames(1);
        AssertNoErrors();
    }

    [Fact]
    public void InappropriateAlertAsksTwiceAndClosingCancels()
    {
        // With the inappropriate flag set, confirming on the alert screen leads to a second
        // question in the confirm dialog.
        var alert = NewAlert(3, points: -5, inappropriate: true);
        NewGame(new[] { alert });
        data.SetPhase(2);
        var screen = Make<UIScreenAlert>(s => Set(s, "alerts", alertDB));
        var dialog = Make<UIDialogConfirm>(d => Set(d, "bodyLayout", Make<UnityEngine.UI.VerticalLayoutGroup>(parent: d.transform)));
        int cancels = 0;
        alert.onCancelTryPickup.AddListener(_ => cancels++);

        // First try: hiding the alert screen without confirming fires onCancelTryPickup once.
        alert.TryPickup();
        Seconds(0.5f);
        screen.Hide(); // closed without confirming
        Seconds(0.5f);
        Assert.Equal(1, cancels);

        // Second try: confirming the screen is not enough; the dialog's warning comes up and its
        // Cancel fires the second cancel.
        alert.TryPickup();
        Seconds(0.5f);
        screen.Confirm();
        Seconds(0.5f);
        Assert.False(alert.picked);
        Assert.StartsWith("Não existe projeto pedagógico", Text(dialog, "descriptionLabel"));
        dialog.Cancel();
        Assert.Equal(2, cancels);

        // Third try: confirming both the screen and the dialog picks the alert with no further
        // cancel.
        alert.TryPickup();
        Seconds(0.5f);
        screen.Confirm();
        Seconds(0.5f);
        dialog.Confirm();
        Assert.True(alert.picked);
        Assert.Equal(2, cancels);
        AssertNoErrors();
    }

    // Job 17
    [Fact]
    public void ComputerChecklistSubmittedGivesTheMoneyAndStartsPhaseTwo()
    {
        NewGame();
        data.SetPhase(1);
        data.SetMoney(0);
        UIButtonComplex ok = null;
        Button submit = null;
        UICheckboxUEX[] checks = null;
        Image[] glyphs = null;
        var computer = Make<UIScreenComputer>(c =>
        {
            var modal = Get<CanvasGroup>(c, "modal");
            // The modal starts hidden, and the checklist screen starts inactive beside the login
            // screen under it.
            modal.gameObject.SetActive(false);
            var login = new GameObject("login", typeof(RectTransform));
            var checklist = new GameObject("checklist", typeof(RectTransform));
            login.transform.SetParent(modal.transform, false);
            checklist.transform.SetParent(modal.transform, false);
            checklist.SetActive(false);
            // ok and submit start non-interactable and call NextScreen through persistent
            // listeners.
            ok = Make<UIButtonComplex>(b => { b.gameObject.AddComponent<Image>(); b.interactable = false; b.onClick.AddPersistentListener((UnityEngine.Events.UnityAction)c.NextScreen); }, login.transform);
            glyphs = new[] { Make<Image>(null, login.transform, false), Make<Image>(null, login.transform, false) };
            // FakeLoging gets ok and the two glyph lists, one name glyph and one password glyph.
            Make<FakeLoging>(f => { Set(f, "btnOkay", ok); Set(f, "listName", glyphs.Take(1).ToList()); Set(f, "listPassword", glyphs.Skip(1).ToList()); }, login.transform);
            checks = new[] { Make<UICheckboxUEX>(null, checklist.transform), Make<UICheckboxUEX>(null, checklist.transform) };
            submit = Make<Button>(b => { b.interactable = false; b.onClick.AddPersistentListener((UnityEngine.Events.UnityAction)c.NextScreen); }, checklist.transform);
            Set(c, "screens", new[] { login, checklist });
            Set(c, "checkboxes", checks);
            Set(c, "submitButton", submit);
            Set(c, "playerGameData", data);
        });
        var dialogPhase = Make<UIDialogPhase>();
        var dialogCredits = Make<UIDialogCredits>(d => d.playerGameData = data);
        var desk = Make<ObjectComputer>(o => { Set(o, "computer", computer); Set(o, "playerGameData", data); });
        Frames(1);

        desk.OpenComputer();
        Click(ok);
        Assert.Equal(0, computer.GetCurrentScreenIndex()); // not before the login is typed
        Seconds(1.5f);
        // After 1.5 seconds every glyph is shown, and only then does ok advance to the checklist.
        Assert.All(glyphs, g => Assert.True(g.gameObject.activeSelf));
        Click(ok);
        Frames(1);
        Assert.Equal(1, computer.GetCurrentScreenIndex());

        Click(Get<Button>(checks[0], "button"));
        // Submit turns interactable only once both checkboxes are ticked.
        Assert.False(submit.interactable);
        Click(Get<Button>(checks[1], "button"));
        Assert.True(submit.interactable);
        Click(submit);
        Seconds(0.5f);
        dialogPhase.Confirm();
        Seconds(0.5f);
        // Confirming the phase dialog keeps phase 1; the phase and the 2000000 money change only
        // after the credits dialog is confirmed, which also hides the desk.
        Assert.Equal(1, data.GetPhase());
        dialogCredits.Confirm();
        Assert.Equal(2, data.GetPhase());
        Assert.Equal(2000000, data.GetMoney());
        Assert.False(desk.gameObject.activeSelf);
        AssertNoErrors();
    }

    // Job 18
    [Fact]
    public void PhaseBarsFollowTheComputerAndAlertsAndAnItemOpensItsPhaseCard()
    {
        var alerts = new[] { NewAlert(1), NewAlert(2) };
        NewGame(alerts);
        var descriptions = ScriptableObject.CreateInstance<PhasesDescriptions>();
        descriptions.phases = new[] { "Computador", "Alertas", "Compras", "Contas" }
            .Select(n => new PhasesDescriptions.PhaseInfo { name = n, description = "Sobre " + n, objective = "Fazer " + n }).ToArray();
        var computer = Make<UIScreenComputer>(c => Set(c, "screens", new[] { new GameObject("login") }));
        var card = Make<UIScreenPhase>(s =>
        {
            Get<CanvasGroup>(s, "TextCG").gameObject.AddComponent<TextMeshProUGUI>();
            Set(s, "phasesDescriptions", descriptions); Set(s, "playerGameData", data); Set(s, "alertDB", alertDB);
        });
        var badge = Make<CTRLByPlayerGameData>(c => { Set(c, "playerGameData", data); Set(c, "active", true); });
        var bars = MakePhaseBars();
        Seconds(0.5f);
        Assert.Equal(1, data.GetPhase()); // a new game starts phase 1
        Assert.Equal(new[] { 0f, 0, 0, 0 }, Bars(bars));
        Assert.False(badge.gameObject.activeSelf);

        // Showing the computer fills the first bar to 0.25.
        computer.Show();
        Seconds(0.5f);
        Assert.Equal(0.25f, Bars(bars)[0]);

        data.SetPhase(2);
        Seconds(0.5f);
        // In phase 2 the first bar is full and the second, with no alert picked, shows 0.05; the
        // CTRLByPlayerGameData object turns active.
        Assert.Equal(new[] { 1f, 0.05f, 0, 0 }, Bars(bars));
        Assert.True(badge.gameObject.activeSelf);
        alerts[0].Pickup();
        Seconds(0.5f);
        // One of two alerts picked fills the second bar to 0.5.
        Assert.Equal(new[] { 1f, 0.5f, 0, 0 }, Bars(bars));

        // The first item's click is expected to open the phase 1 card, with its text and the
        // finished label.
        Click(Items(bars)[0]);
        Assert.Equal("Sobre Computador", Text(card, "content"));
        Assert.Equal("FASE 1 - <color=white>Computador", Text(card, "header"));
        Assert.Equal("Fase Concluída", Get<CanvasGroup>(card, "TextCG").GetComponent<TextMeshProUGUI>().text);
        AssertNoErrors();
    }

    [Fact]
    public void LaterPhaseBarsFollowApprovedSolvedAndDeclaredItems()
    {
        var alerts = new[] { NewAlert(1), NewAlert(2), NewAlert(3) };
        var document = NewDocument("Ata");
        NewGame(alerts, documents: new[] { document });
        data.SetPhase(3);
        var bars = MakePhaseBars();
        Seconds(0.5f);
        Assert.Equal(0.05f, Bars(bars)[2]); // nothing approved yet
        // All three alerts go through pickup, planning, product and approval, and only the first
        // is then solved and declared.
        foreach (var alert in alerts) { alert.Pickup(); alert.Planning(); alert.SetProduct(1); alert.Approve(); }
        alerts[0].Solve();
        alerts[0].Declare();
        document.Pickup();
        data.SetPhase(4);
        Seconds(0.5f);
        // At this point one of three approved alerts is solved and declared, and the document is
        // picked but not declared.
        Assert.Equal(new[] { 1f, 1f, 1f / 3, 0.5f }, Bars(bars));

        // Declaring the document and solving a second alert move both later bars to 2/3.
        document.Declare();
        alerts[1].Solve();
        Seconds(0.5f);
        Assert.Equal(new[] { 1f, 1f, 2f / 3, 2f / 3 }, Bars(bars));
        AssertNoErrors();
    }

    // Job 20
    [Fact]
    public void AssemblyApprovesThePlanAndTheApprovalDocumentIsCollected()
    {
        var alerts = new[] { NewAlert(1, points: 30), NewAlert(2, points: 10) };
        Document finish = NewDocument("Ata"), plan = NewDocument("Plano");
        var assembly = Assembly(alerts, finish, plan, seed: 1); // rolls 24.9 against a rate of 80
        // The planned alert is approved, the other is not, planning closes and the plan document
        // moves to version 2.
        Assert.Equal("PLANEJAMENTO APROVADO", Text(assembly, "descriptionLabel"));
        Assert.True(Get<Selectable>(assembly, "assignButton").interactable);
        Assert.True(alerts[0].isApproved);
        Assert.False(alerts[1].isApproved);
        Assert.False(data.AllowPlanning());
        Assert.Equal(2, plan.version);
        // Loading the room scene rebuilds the save objects and AutoSave on this test's data, so
        // the reload reads this test's databases.
        StandIn.RegisterScene("Sala Diretoria", () => { SaveObjects(); Make<AutoSave>(); });

        assembly.RequestDocument();
        Seconds(0.5f);
        var collect = UIScreen.GetScreen<UIScreenCollectDocument>();
        var view = Get<UIDragHandler>(collect, "documentView");
        // Dragging the document view and dropping it on a UISlotHandler starts the collection; the
        // confirm dialog is answered after 1.5 seconds.
        view.OnBeginDrag(new PointerEventData(null));
        view.OnEndDrag(new PointerEventData(null) { pointerEnter = Make<UISlotHandler>().gameObject });
        Seconds(1.5f);
        UIScreen.GetScreen<UIDialogConfirmDocument>().Confirm();
        Frames(1);
        Assert.True(finish.picked);
        Assert.Equal("Sala Diretoria", SceneManager.GetActiveScene().name); // back to the player's room
        Assert.False(data.AllowPlanning()); // the room reloaded the approval
        Assert.Equal(2, plan.version);
        Assert.True(alerts[0].isApproved);
        AssertNoErrors();
    }

    [Fact]
    public void RefusedPlanApprovesNothingAndRequestGoesBack()
    {
        var alerts = new[] { NewAlert(1, points: 30), NewAlert(2, points: 10) };
        Document finish = NewDocument("Ata"), plan = NewDocument("Plano");
        var assembly = Assembly(alerts, finish, plan, seed: 8); // rolls 90.6 against a rate of 80
        Assert.Equal("PLANEJAMENTO REPROVADO", Text(assembly, "descriptionLabel"));
        Assert.False(Get<Selectable>(assembly, "assignButton").interactable);
        Assert.False(alerts[0].isApproved);
        Assert.True(data.AllowPlanning());
        Assert.Equal(1, plan.version);
        // A refusal leaves planning open, the plan at version 1, and sets
        // AlertSolution.sequenceOfFailures to 1.
        Assert.Equal(1, AlertSolution.sequenceOfFailures);

        // With no approval the request returns straight to the room, collecting no document.
        assembly.RequestDocument();
        Frames(1);
        Assert.False(finish.picked);
        Assert.Equal("Sala Diretoria", SceneManager.GetActiveScene().name);
        AssertNoErrors();
    }
}
