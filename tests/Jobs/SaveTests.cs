// Jobs 7 (save and load progress), 8 (numbered save files), 30 (alert spreadsheet import), 31 (points for chosen
// alerts) and the assembly's roll (AlertSolution).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveTests : GameTest
{
    /// <summary>
    /// All five assets are rebuilt by LoadAssets on every Boot, so after a Restart these fields
    /// point to fresh instances.
    /// </summary>
    AlertDB alerts; StarDB stars; DocumentDB docs; TipDB tips; PlayerGameData data;

    /// <summary>
    /// Price defaults to 100 unless a test passes its own.
    /// </summary>
    static Product P(int quality, int reputation, bool nf, int price = 100) =>
        new Product { quality = quality, reputation = reputation, nf = nf, price = price };

    static Alert NewAlert(int id, int points, params Product[] products)
    {
        var a = ScriptableObject.CreateInstance<Alert>();
        a.id = id; a.points = points; a.products = products;
        return a;
    }

    static T[] Many<T>(int n) where T : ScriptableObject =>
        Enumerable.Range(0, n).Select(_ => ScriptableObject.CreateInstance<T>()).ToArray();

    // The game's assets as a fresh player loads them.
    void LoadAssets()
    {
        alerts = ScriptableObject.CreateInstance<AlertDB>();
        // There are three alerts, ids 1 to 3, each worth 10 points. Each has products of quality 1
        // (no nf) and quality 3 (nf).
        alerts.pickables = Enumerable.Range(1, 3).Select(id => NewAlert(id, 10, P(1, 0, false), P(3, 1, true))).ToArray();
        stars = ScriptableObject.CreateInstance<StarDB>(); stars.pickables = Many<Star>(2);
        docs = ScriptableObject.CreateInstance<DocumentDB>(); docs.pickables = Many<Document>(1);
        tips = ScriptableObject.CreateInstance<TipDB>(); tips.pickables = Many<Tip>(1);
        data = ScriptableObject.CreateInstance<PlayerGameData>();
        // Both rooms are listed as build scenes and registered with BuildRoom, so loading either
        // rebuilds the same modes around the shared assets.
        StandIn.SetBuildScenes("Sala Diretoria", "Sala B");
        StandIn.RegisterScene("Sala Diretoria", BuildRoom);
        StandIn.RegisterScene("Sala B", BuildRoom);
    }

    // What each room holds: the game and player modes, and AutoSave, which loads the slot on Awake.
    void BuildRoom()
    {
        Make<GameMode>(g =>
        {
            // numberOfAlerts 2 is why exactly two of the three alerts end up activated at 310.
            Set(g, "ID", "game"); Set(g, "numberOfAlerts", 2);
            Set(g, "alertDB", alerts); Set(g, "starDB", stars); Set(g, "documentDB", docs); Set(g, "tipDB", tips);
        });
        Make<PlayerMode>(p =>
        {
            Set(p, "ID", "player"); Set(p, "data", data);
            Set(p, "alerts", alerts); Set(p, "stars", stars); Set(p, "documents", docs);
        });
        Make<AutoSave>();
    }

    // A real restart: statics and assets start over, objects are gone, PlayerPrefs stay.
    void Restart()
    {
        // The slot string is read before the reset and written back after it, so the saved
        // progress is all that survives the restart.
        var saved = PlayerPrefs.GetString("SaveSlot_0");
        StandIn.Reset();
        ResetGameStatics();
        PlayerPrefs.SetString("SaveSlot_0", saved);
        Boot();
    }

    /// <summary>
    /// Assets must exist before BuildRoom, because BuildRoom wires them into the modes.
    /// </summary>
    void Boot()
    {
        LoadAssets();
        BuildRoom();
        Frames();
    }

    [Fact]
    public void EmptySlotStartsNewGameAndSavedProgressComesBackAfterRestart()
    {
        Boot();
        var kept = alerts.pickables.Where(a => a.activated).Select(a => a.id).ToArray();
        Assert.Equal(2, kept.Length);
        Assert.Equal(2000000, data.GetMoney());
        Assert.Equal(20, data.GetPoints()); // first visit to the start room

        // kept[1] is the second activated id. After the restart it is looked up again by id,
        // because the Alert instances are new.
        var alert = alerts.GetAlertByID(kept[1]);
        // SetProduct(2) chooses products[1], and that product is also marked as quoted.
        alert.Pickup(); alert.Planning(); alert.SetProduct(2); alert.products[1].SetState(Product.STATE.QUOTED);
        stars.pickables[1].Pickup();
        docs.pickables[0].Pickup(); docs.pickables[0].assigns = new[] { 4, 7 };
        tips.pickables[0].Pickup();
        data.AddMoney(-1500); data.SetPhase(2);
        // 20 for the start room plus 75 from the alert (10 points), star, document and tip
        // pickups, 95 in all.
        Assert.Equal(20 + 10 + 15 + 50, data.GetPoints());
        SaveManager.Save();

        Restart();
        Assert.Equal(2000000 - 1500, data.GetMoney());
        Assert.Equal(95, data.GetPoints()); // the room and the reloaded pickups give nothing again
        Assert.Equal("Sala Diretoria", data.GetSceneName());
        Assert.Equal(2, data.GetPhase());
        // The restart keeps the same activated ids instead of choosing alerts again.
        Assert.Equal(kept, alerts.pickables.Where(a => a.activated).Select(a => a.id));
        alert = alerts.GetAlertByID(kept[1]);
        Assert.True(alert.picked && alert.isPlanning);
        Assert.Equal(2, alert.currentProduct);
        Assert.Equal(Product.STATE.QUOTED, alert.products[1].state);
        Assert.Equal(new[] { false, true }, stars.pickables.Select(s => s.picked));
        Assert.True(docs.pickables[0].picked);
        Assert.Equal(new[] { 4, 7 }, docs.pickables[0].assigns);
        Assert.True(tips.pickables[0].picked);
        Assert.Empty(StandIn.errors);
    }

    [Fact]
    public void ChangingRoomSavesItAndGivesItsPointsOnce()
    {
        Boot();
        // The Preloader is made as a child of the loader's transform.
        var loader = Make<UILoadingScene>(l =>
        {
            Set(l, "playerGameData", data);
            Set(l, "preloader", Make<Preloader>(parent: l.transform));
        });

        loader.LoadScene("Sala B");
        Seconds(3); // fade, load, fade back
        Assert.Equal("Sala B", SceneManager.GetActiveScene().name);
        // 40 = 20 for the start room + 20 for the first visit to "Sala B".
        Assert.Equal(40, data.GetPoints());
        loader.LoadScene("Sala Diretoria");
        Seconds(3);
        Assert.Equal("Sala Diretoria", SceneManager.GetActiveScene().name);
        Assert.Equal(40, data.GetPoints()); // a visited room gives nothing

        // Pickups after a room change still count once.
        alerts.pickables.First(a => a.activated).Pickup();
        // 40 + the picked alert's 10 points = 50, and the saved total comes back unchanged after
        // the restart.
        Assert.Equal(50, data.GetPoints());
        SaveManager.Save();

        Restart();
        Assert.Equal("Sala Diretoria", data.GetSceneName());
        Assert.Equal(50, data.GetPoints());
        Assert.Empty(StandIn.errors);
    }

    /// <summary>
    /// The dialogue has one sentence node, so Next(0) completes the dialogue with that name.
    /// </summary>
    void CompleteDialogue(string name)
    {
        var dialogue = ScriptableObject.CreateInstance<Dialogue>();
        dialogue.name = name;
        dialogue.AddNode<DialogueSentence>();
        DialogueManager.instance.SetDialogue(dialogue);
        DialogueManager.instance.Next(0);
    }

    [Fact]
    public void KeysKeepTheirLastSavedValueInTheirOwnSlotAndADialogueRewardsOnceAcrossRestarts()
    {
        Boot();
        CompleteDialogue("Diretora");
        // 20 comes from the start room, so completing "Diretora" adds 5.
        Assert.Equal(25, data.GetPoints());
        // The second Save overwrites "dica" with "2" and drops "mapa". Only the last saved values
        // are read back after the restart.
        SaveManager.SetTuple("dica", "1"); SaveManager.SetTuple("mapa", "1");
        SaveManager.Save();
        SaveManager.SetTuple("dica", "2"); SaveManager.DeleteTuple("mapa");
        SaveManager.Save();

        Restart();
        Assert.Equal(("2", null), (SaveManager.GetTuple("dica"), SaveManager.GetTuple("mapa")));
        CompleteDialogue("Diretora"); // the same dialogue, a new session
        Assert.Equal(25, data.GetPoints());

        // Another slot holds only its own keys.
        SaveManager.SetSlot(1);
        SaveManager.Save();
        Assert.DoesNotContain("dica", PlayerPrefs.GetString("SaveSlot_1"));
        Assert.Empty(StandIn.errors);
    }

    [Fact]
    public void NumberedSaveFileKeepsEachObjectUnderItsIdAndIsDeleted()
    {
        Make<SaveSystem>();
        var ui = Make<SaveUITeste>();
        var player = Make<TesteSaveSystem>(t => t.ID = "player");
        var door = Make<TesteSaveTwo>(t => { t.ID = "door"; t.uiRef = ui; });
        ui.saveTwoRef = door;
        // The "vaso" object is destroyed before any save is made. The remaining objects must still
        // save and load under their own IDs.
        UnityEngine.Object.Destroy(Make<TesteSaveTwo>(t => { t.ID = "vaso"; t.uiRef = ui; }).gameObject);
        Frames(1); // one object gone, the others still saved
        door.isClosed = true; door.transform.position = new Vector3(1, 2, 3); ui.textTosend.text = "porta fechada";

        // NewSave creates numbered file 1, and SaveSystem.instance.Save then writes the current
        // state into it.
        ui.NewSave();               // file 1
        SaveSystem.instance.Save(); // the Save button, wired to SaveSystem
        door.isClosed = false; door.text = "";
        // The door's state is changed after the save. Selecting file 1 and loading must bring back
        // isClosed and the saved position.
        ui.indexEntrace.text = "1"; ui.ChangeIndex();
        SaveSystem.instance.Load(); // the Load button
        Assert.True(door.isClosed);
        Assert.Equal(new Vector3(1, 2, 3), door.height);
        Assert.Equal(new Vector3(1.4f, 2.2f, 3.6f), player.transform.position);
        Frames(1);
        Assert.Equal("porta fechada", ui.ShowValueExample.text);
        Assert.Equal("0_1", ui.savedIndex.text);

        // Deleting file 1 removes its key, and the list shows only "0".
        ui.DeleteSave();
        Frames(1);
        Assert.Equal("0", ui.savedIndex.text);
        Assert.False(PlayerPrefs.HasKey("SaveCurrentFile_1"));
        // Deleting file 0 empties the list. A NewSave after that must still leave the list showing
        // "0".
        ui.indexEntrace.text = "0"; ui.DeleteSave();
        ui.NewSave(); // the list was empty
        Frames(1);
        Assert.Equal("0", ui.savedIndex.text);
        Assert.Empty(StandIn.errors);
    }

    [Fact]
    public void SheetRowsBecomeAlertsWithThreeProductsAndReuseAnAlertById()
    {
        var existing = NewAlert(7, 0);
        // Cells in order: id, situation, type, an "x" for inappropriate, place, points, three size
        // flags, then three groups of price, quality, reputation and nf ("1" means true), and
        // finally details.
        const string sheet = @"{""values"": [
            [""7"", ""Telhado com goteira"", ""Manutenção"", """", ""Pátio"", ""30"", """", ""x"", """",
             ""R$ 1.234,50"", ""3"", ""1"", ""1"",  ""R$ 900,00"", ""2"", ""0"", ""0"",  ""sem preço"", ""1"", ""1"", """",
             ""Chove na sala""],
            [""8"", ""Cadeira quebrada"", ""Mobiliário"", ""x"", ""Sala"", ""10""]]}";

        // Row id 7 matches the existing alert, so that instance is reused rather than replaced.
        var parsed = AlertSpreadSheetParse.Parse(sheet, new[] { existing });

        Assert.Equal(2, parsed.Length);
        Assert.Same(existing, parsed[0]);
        // The name joins place and situation: "[Pátio] Telhado com goteira". An empty
        // inappropriate cell gives false.
        Assert.Equal(("Telhado com goteira", "Manutenção", false, 30, "Chove na sala", "[Pátio] Telhado com goteira"),
            (existing.situation, existing.alertType, existing.inappropriate, existing.points, existing.details, existing.name));
        // Only the second size cell holds "x", so only medium is set.
        Assert.Equal(new Alert.SchoolSize { medium = true }, existing.schoolSize);
        // Prices are read in cents: "R$ 1.234,50" becomes 123450 and "R$ 900,00" becomes 90000,
        // while "sem preço" gives 0. Product ids run 1 to 3.
        Assert.Equal(new[] { (1, 123450, 3, 1, true), (2, 90000, 2, 0, false), (3, 0, 1, 1, false) },
            existing.products.Select(p => (p.id, p.price, p.quality, p.reputation, p.nf)));
        // A short row (trailing cells absent) still gets three empty products.
        var fresh = parsed[1];
        // Row 8 ends after its points cell, yet it still gets a false-free inappropriate flag from
        // "x", empty details and three zeroed products.
        Assert.Equal((8, true, ""), (fresh.id, fresh.inappropriate, fresh.details));
        Assert.Equal(3, fresh.products.Length);
        Assert.All(fresh.products, p => Assert.Equal((0, 0), (p.price, p.quality)));
    }

    [Fact]
    public void ChosenAlertsGivePointsLoweredByQualityAndByAForcedChoice()
    {
        // The alerts are worth 100 and 60 points, so the full total is 160.
        var alerts = new[] { NewAlert(1, 100, P(1, 0, false), P(3, 1, true)), NewAlert(2, 60, P(2, 1, false), P(3, 1, true)) };
        var best = alerts.Select(a => a.products[1]).ToArray();

        var r = AlertToPoints.ToPoints(alerts, best);
        // With the best products nothing is lost: 100% of 160 is 160.
        Assert.Equal((160, 100f, 160), (r.total, r.percent, r.result));
        r = AlertToPoints.ToPoints(alerts, best, forced: true);
        // A forced choice alone costs 15%: 85% of 160 = 136.
        Assert.Equal((85f, 136), (r.percent, r.result));
        // Worse products: 4 of the best 10 quality points lose 15%; forced loses 15% more.
        r = AlertToPoints.ToPoints(alerts, new[] { 0, 0 });
        Assert.Equal((85f, 136), (r.percent, r.result));
        r = AlertToPoints.ToPoints(alerts, new[] { 0, 0 }, forced: true);
        // Worse products and a forced choice together lose 30%: 70% of 160 = 112.
        Assert.Equal((70f, 112), (r.percent, r.result));
    }

    [Fact]
    public void AssemblyRollAddsItsRatesAndSucceedsAfterThreeFailures()
    {
        // sequenceOfFailures is static and persists across Solve calls, so it is reset before each
        // scenario.
        AlertSolution.sequenceOfFailures = 0;
        // Seeding Unity's random generator makes each run draw the same values.
        UnityEngine.Random.InitState(7);
        Alert a = NewAlert(1, 30, P(1, 0, false, 100), P(3, 1, true, 500)), b = NewAlert(2, 20, P(1, 0, false, 100), P(3, 1, true, 500)),
              c = NewAlert(3, 10, P(1, 0, false, 100), P(3, 1, true, 500));

        // The two top alerts with their best products, within budget.
        var r = AlertSolution.Solve(new[] { c, b, a }, new[] { a, b }, new[] { a.products[1], b.products[1] }, 1000);
        // The rate is the sum of its parts minus the price decrease: 20 + 35 + 25 − 0 = 80. The
        // result holds only when the random draw is below that rate.
        Assert.Equal((20f, 35f, 25f, 0f, 80f), (r.rateBySequence, r.rateByPriority, r.rateByQuality, r.decreaseByPrice, r.rate));
        Assert.Equal(r.randomValue < 80f, r.result);

        // The lowest alert with its worst product, over budget: 20 + 10 per failure (up to 40) + 0 + 5 - 10.
        AlertSolution.sequenceOfFailures = 0;
        // The loop runs until three failures have accumulated, with a cap of 50 tries. Each
        // expected rate uses the failure count from before that call: 20 + 10·failures + 0 + 5 −
        // 10.
        for (int i = 0; i < 50 && AlertSolution.sequenceOfFailures < 3; i++)
        {
            int failures = AlertSolution.sequenceOfFailures;
            r = AlertSolution.Solve(new[] { a, b, c }, new[] { c }, new[] { c.products[0] }, 50);
            Assert.Equal((0f, 5f, -10f, 15f + 10 * failures), (r.rateByPriority, r.rateByQuality, r.decreaseByPrice, r.rate));
        }
        Assert.Equal(3, AlertSolution.sequenceOfFailures);
        // After three failures in a row the rate is forced to 100, the roll succeeds and the
        // failure count returns to 0.
        r = AlertSolution.Solve(new[] { a, b, c }, new[] { c }, new[] { c.products[0] }, 50);
        Assert.Equal((100f, true, 0), (r.rate, r.result, r.sequenceOfFailures));
    }
}
