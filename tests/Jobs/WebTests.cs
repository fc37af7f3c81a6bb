// Jobs 3, 4, 23 and 24 ([web]): register, school search, accountability and finish, ranking; against the game server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using GameServerStandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Runs the registration, school search, accountability, finish and ranking screens against a
/// GameServer started per test, whose address reaches the game through the UNITY_WEB_BASE
/// environment variable. Each test builds its screens with Make, Get and Set from GameTest, writes
/// to inputs, then advances time with Frames or Seconds. Web requests stay pending until Answer
/// lets WebStandIn complete them, so the tests choose when a reply lands. The accountability tests
/// share the game, documents and alerts fields, and MakeAccountabilityScene fills them before any
/// assertion reads them.
/// </summary>
public class WebTests : GameTest
{
    /// <summary>
    /// One server per test instance; it is started in the constructor and disposed in Dispose.
    /// </summary>
    readonly GameServer server = new GameServer();
    /// <summary>
    /// The variable's value before this test runs, so Dispose can put it back and later tests don't
    /// inherit this test's server address.
    /// </summary>
    readonly string oldBase = Environment.GetEnvironmentVariable("UNITY_WEB_BASE");
    /// <summary>
    /// The parent for every screen built here. It carries a Canvas and a CanvasScaler so the UI
    /// components have a canvas above them.
    /// </summary>
    readonly Transform canvas;

    public WebTests()
    {
        // The canvas exists before any screen is made, because every Make call below passes it as
        // the parent.
        canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler)).transform;
        server.Start();
        // Set after Start, because BaseUrl is only read once the server is running.
        Environment.SetEnvironmentVariable("UNITY_WEB_BASE", server.BaseUrl);
    }

    public override void Dispose()
    {
        // The base class tears down the scene first; the server is only stopped after that.
        base.Dispose();
        server.Dispose();
        // Restoring the old value also clears the variable when it was unset before, since oldBase
        // is then null.
        Environment.SetEnvironmentVariable("UNITY_WEB_BASE", oldBase);
    }

    /// <summary>
    /// The cast throws if the component does not handle pointer clicks. Button and Toggle do, and
    /// those are the only components passed here.
    /// </summary>
    static void Click(Component c) => ((IPointerClickHandler)c).OnPointerClick(new PointerEventData(null));

    /// <summary>The request ends on the next frame; the coroutine waiting for it resumes on the one after.</summary>
    static void Answer()
    {
        // Fails the test if no request was waiting, so every Answer call also checks that the
        // screen really sent something.
        Assert.True(WebStandIn.WaitForPending());
        Frames(2);
    }

    static TextMeshProUGUI Label(Component parent)
    {
        // TextMeshProUGUI needs a RectTransform, so both are added when the object is created.
        var go = new GameObject("Label", typeof(RectTransform), typeof(TextMeshProUGUI));
        go.transform.SetParent(parent.transform, false);
        return go.GetComponent<TextMeshProUGUI>();
    }

    // ---- 3 Register a player

    UIScreenRegister MakeRegister()
    {
        // The profile list's item template needs a Toggle with a label under m_template, so the
        // list can copy it for each saved player.
        var users = Make<UIToggleGroupList>(l =>
        {
            var item = new GameObject("Item", typeof(RectTransform), typeof(Toggle));
            item.transform.SetParent(Get<RectTransform>(l, "m_template"), false);
            Label(item.transform);
        }, canvas);
        // The search box writes its results into this list, so the list is built first and handed
        // to the search box.
        var list = Make<UIListSelect>(l => Label(Get<Button>(l, "template")), canvas);
        var search = Make<UIInputSearchSchool>(s => Set(s, "selectList", list), canvas);
        return Make<UIScreenRegister>(r =>
        {
            Set(r, "userSelect", users);
            Set(r, "schoolSelect", search);
            Set(r, "nextScene", "Escola");
            // The dropdown gets its own labels and two options. Index 0 is the first option and
            // index 1 the second; the recent-profile test relies on index 1.
            var position = Get<TMP_Dropdown>(r, "userPosition");
            position.captionText = Label(position);
            position.placeholder = Label(position);
            position.AddOptions(new List<string> { "Diretor(a)", "Professor(a)" });
            // Starts with no position chosen. The DropdownPlaceholder below is handed the
            // placeholder label, which it shows in that state.
            position.value = -1;
            Set(position.gameObject.AddComponent<DropdownPlaceholder>(), "placeholder", position.placeholder);
        }, canvas);
    }

    static TMP_InputField Field(UIScreenRegister r, string name) => Get<TMP_InputField>(r, name);
    /// <summary>
    /// Reads whether the confirm button is enabled, which is how the form reports that all its
    /// fields pass its checks.
    /// </summary>
    static bool CanConfirm(UIScreenRegister r) => Get<Selectable>(r, "confirmButton").interactable;

    [Fact]
    public void RegisterSearchesSchoolAndConfirmStoresPlayerAndLoadsTutorial()
    {
        // An earlier profile and old save data in slot 2 let the test check that registering takes
        // slot 2, resets it, and leaves the earlier profile marked complete.
        PlayerManager.CreatePlayer(new Player { name = "Antigo", cpf = "11144477735" });
        PlayerPrefs.SetString("SaveSlot_2", "{\"old\":\"data\"}");
        var r = MakeRegister();
        Frames(1);
        // An empty form can't be confirmed.
        Assert.False(CanConfirm(r));

        Field(r, "nameField").text = "Ana Souza";
        Field(r, "cpfField").text = "52998224725";
        Field(r, "emailField").text = "ana@escola.br";
        Get<Toggle>(r, "genreFemaleToggle").isOn = true;
        var search = Get<UIInputSearchSchool>(r, "schoolSelect");
        Get<TMP_InputField>(search, "inputField").text = "escola estadual";
        // Waits just past the search box's delay so the query is sent, then Answer delivers the
        // server's reply.
        Seconds(2.1f);
        Answer();

        var list = Get<UIListSelect>(search, "selectList");
        // The list keeps hidden buttons for reuse, so only the active ones count as results.
        var items = Get<List<Button>>(list, "items").Where(b => b.gameObject.activeSelf).ToList();
        Assert.True(list.isShow);
        Assert.Equal(new[] { "Escola Estadual Professora Maria José da Silva", "Escola Estadual Tiradentes", "Escola Estadual Rui Barbosa" },
            items.Select(b => b.GetComponentInChildren<TextMeshProUGUI>().text));
        // Picking the second result fills city, state, INEP code and student count from that
        // school's record.
        Click(items[1]);
        Assert.Equal(new[] { "Juiz de Fora", "MG", "31023456", "1120" },
            new[] { "cityLabel", "stateLabel", "inepLabel", "studentsLabel" }.Select(n => Get<TextMeshProUGUI>(r, n).text));
        Assert.True(CanConfirm(r));

        // The Return key confirms the form, the same as pressing the button, once CanConfirm is
        // true.
        Input.SetKey(KeyCode.Return, true);
        Frames(1);

        Assert.Equal("Tutorial_1", SceneManager.GetActiveScene().name);
        PlayerManager.LoadPlayers();
        var player = PlayerManager.GetPlayers()[0];
        // The new player gets id 2 after the earlier one, and keeps school id 4 from the chosen
        // result.
        Assert.Equal(("Ana Souza", "52998224725", "Feminino", 4, 2), (player.name, player.cpf, player.genre, player.school.id, player.id));
        Assert.False(player.complete);
        Assert.True(PlayerManager.GetPlayers()[1].complete);
        Assert.Equal(2, SaveManager.GetSlot());
        // The new player's save slot is reset to an empty JSON object, replacing the old data put
        // there at the start.
        Assert.Equal("{}", PlayerPrefs.GetString("SaveSlot_2"));
        // The form's nextScene value is kept as the scene to return to, while the active scene
        // becomes the tutorial.
        Assert.Equal("Escola", PlayerPrefs.GetString("scene-goback"));
    }

    [Fact]
    public void RegisterRefusesBadCpfEmailNameAndMissingPosition()
    {
        var r = MakeRegister();
        Frames(1);
        Field(r, "nameField").text = "Ana";
        Field(r, "cpfField").text = "52998224725";
        Field(r, "emailField").text = "ana@escola.br";
        Get<Toggle>(r, "genreMaleToggle").isOn = true;
        Assert.True(CanConfirm(r));

        // Each bad value breaks one field: a CPF with its tenth digit changed, a CPF with its last
        // digit changed, a ten-digit CPF, a partly punctuated CPF, an email with no dot after the
        // at sign, and an empty name. Each field is restored before the next case, so only one
        // rule fails at a time.
        foreach (var (field, bad) in new[] { ("cpfField", "52998224715"), ("cpfField", "52998224724"), ("cpfField", "5299822472"),
                                             ("cpfField", "529.982.247"), ("emailField", "ana@escola"), ("nameField", "") })
        {
            string good = Field(r, field).text;
            Field(r, field).text = bad;
            Assert.False(CanConfirm(r), field + " " + bad);
            Field(r, field).text = good;
            Assert.True(CanConfirm(r));
        }
        // An invalid CPF also shows the CPF message label, not just a disabled confirm button.
        Field(r, "cpfField").text = "52998224724";
        Assert.True(Get<Transform>(r, "msgCpfLabel").gameObject.activeSelf);

        Field(r, "cpfField").text = "52998224725";
        var position = Get<TMP_Dropdown>(r, "userPosition");
        // Turning on the position toggle makes a position required. With the dropdown still at -1
        // the form can't be confirmed, and the placeholder is shown.
        Get<Toggle>(r, "userPositionToggle").isOn = true;
        Assert.False(CanConfirm(r));
        Assert.True(position.GetComponent<DropdownPlaceholder>().isActive);
        position.value = 0;
        Assert.True(CanConfirm(r));
        Assert.False(position.GetComponent<DropdownPlaceholder>().isActive);
        // The school toggle then requires a school, and none has been picked in this test.
        Get<Toggle>(r, "schoolToggle").isOn = true;
        Assert.False(CanConfirm(r));
    }

    [Fact]
    public void RecentProfileFillsTheFormUntilTyping()
    {
        // Two saved profiles; only the first has email, position and school, so choosing it fills
        // every field.
        PlayerManager.CreatePlayer(new Player { name = "Ana", cpf = "52998224725", email = "ana@escola.br", genre = "Feminino", position = "Professor(a)",
            school = new School { id = 2, inep = 33045678, name = "Escola Municipal Cecília Meireles", city = "Niterói", uf = "RJ", students = 415 } });
        PlayerManager.CreatePlayer(new Player { name = "Bruno", cpf = "11144477735", genre = "Masculino" });
        var r = MakeRegister();
        Frames(1);
        var users = Get<UIToggleGroupList>(r, "userSelect");

        // The list must be opened with its toggle button before its items can be clicked.
        Click(Get<Button>(users, "toggleButton"));
        // The newest profile comes first, so the first profile created is at index 1 here and at
        // index 2 after a third is added below.
        Click(Get<List<Toggle>>(users, "items")[1]);

        Assert.Equal(1, users.value);
        Assert.Equal(new[] { "Ana", "52998224725", "ana@escola.br", "Escola Municipal Cecília Meireles", "Niterói", "33045678" },
            new[] { Field(r, "nameField").text, Field(r, "cpfField").text, Field(r, "emailField").text,
                    Get<TMP_InputField>(Get<UIInputSearchSchool>(r, "schoolSelect"), "inputField").text,
                    Get<TextMeshProUGUI>(r, "cityLabel").text, Get<TextMeshProUGUI>(r, "inepLabel").text });
        Assert.True(Get<Toggle>(r, "genreFemaleToggle").isOn && !Get<Toggle>(r, "genreMaleToggle").isOn);
        // The saved position fills the dropdown as index 1, the second option added in
        // MakeRegister.
        Assert.Equal(1, Get<TMP_Dropdown>(r, "userPosition").value);
        Assert.Equal(2, Get<UIInputSearchSchool>(r, "schoolSelect").GetSchool().id);
        Assert.True(CanConfirm(r));

        Field(r, "nameField").text = "Ana Maria";
        // Editing any field detaches the form from the chosen profile, so the list selection goes
        // back to -1.
        Assert.Equal(-1, users.value);

        // Turning the screen off and on again rebuilds the profile list, so the profile created in
        // between appears.
        r.enabled = false;
        PlayerManager.CreatePlayer(new Player { name = "Carla", cpf = "39053344705" });
        r.enabled = true;
        Click(Get<Button>(users, "toggleButton"));
        Click(Get<List<Toggle>>(users, "items")[2]);
        Assert.Equal("Ana", Field(r, "nameField").text);
        PlayerManager.DeleteAll();
        r.gameObject.SetActive(false);
        // With every profile deleted, reopening the form leaves the profile list unusable, and
        // nothing is logged as an error.
        r.gameObject.SetActive(true); // the form opened again with no profile left
        Assert.False(users.interactable);
        Assert.Empty(StandIn.errors);
    }

    // ---- 4 School search, older control

    UISchoolInput MakeSchoolInput()
    {
        // The list item prefab needs a legacy Text child, because this control reads result names
        // from Text rather than TextMeshPro.
        var ui = Make<UISchoolInput>(u => new GameObject("Text", typeof(RectTransform), typeof(Text)).transform
            .SetParent(Get<Button>(u, "listItemPrefab").transform, false));
        // One frame lets the control's setup run before a test types into it.
        Frames(1);
        return ui;
    }

    static List<Button> Shown(UISchoolInput ui) => Get<List<Button>>(ui, "listItem").Where(b => b.gameObject.activeSelf).ToList();

    [Fact]
    public void SchoolInputListsUpToFiveMatchesAndSelects()
    {
        var ui = MakeSchoolInput();
        School chosen = null;
        ui.onSelect.AddListener(s => chosen = s);

        // Matching ignores case here, since the upper-case query still returns schools.
        Get<TMP_InputField>(ui, "input").text = "ESCOLA";
        Seconds(0.6f);
        Answer();

        var items = Shown(ui);
        // At most five results are shown, and a name longer than the button allows is cut and ends
        // with three dots.
        Assert.Equal(new[] { "Escola Estadual Professora Maria J...", "Escola Municipal Cecília Meireles", "Escola Estadual Tiradentes",
                             "Escola Municipal Paulo Freire", "Escola Estadual Rui Barbosa" },
            items.Select(b => b.GetComponentInChildren<Text>().text));
        Click(items[2]);
        Assert.Equal(("Escola Estadual Tiradentes", 31023456, "MG", 1120), (chosen.name, chosen.inep, chosen.uf, chosen.students));
        Assert.Equal("Escola Estadual Tiradentes", ui.GetValue());
        // Choosing a school raises onSelect with the whole record, puts its name in the input, and
        // hides the list.
        Assert.Empty(Shown(ui));
    }

    [Fact]
    public void SchoolInputThrottlesToTheLastTextAndClearsOnEmpty()
    {
        int requests = 0;
        // Counts every request that reaches the server, so the test can see that quick typing
        // sends one query.
        server.Log = _ => requests++;
        var ui = MakeSchoolInput();
        var input = Get<TMP_InputField>(ui, "input");

        input.text = "escola";
        // Both texts are set within the delay, so only the last one is searched and it returns a
        // single school.
        input.text = "tiradentes";
        Seconds(0.6f);
        Answer();
        Assert.Equal(1, requests);
        Assert.Equal("Escola Estadual Tiradentes", Shown(ui).Single().GetComponentInChildren<Text>().text);

        // Clearing the input hides the results at once, without asking the server.
        input.text = "";
        Assert.Empty(Shown(ui));
        Seconds(0.6f);
        // After a full delay has passed with no query, new text is sent straight away, so one
        // request is already pending before any time passes.
        input.text = "paulo";
        Assert.Equal(1, WebStandIn.pendingCount);
        Answer();

        // Selects the input and presses then releases the down arrow over two frames, driving the
        // list's keyboard navigation.
        input.OnSelect(new BaseEventData(null));
        Input.SetKey(KeyCode.DownArrow, true);
        Frames(1);
        Input.SetKey(KeyCode.DownArrow, false);
        Frames(1);
        // With the server stopped the next query fails, and the control ends with no results and
        // no logged error.
        server.Stop();
        Seconds(0.6f);
        input.text = "rui";
        Answer();
        Assert.Empty(Shown(ui));
        Assert.Empty(StandIn.errors);
    }

    // ---- 23 Accountability and finish; 24 Ranking

    void Upload(string cpf, string nome, int escolaId, int score)
    {
        // Sends one score to the server directly, the way the game uploads it, so rankings can be
        // filled before a screen is built.
        using var client = new HttpClient();
        var body = new StringContent($"{{\"cpf\":\"{cpf}\",\"email\":\"\",\"escolaId\":{escolaId},\"nome\":\"{nome}\",\"score\":{score}}}");
        // Blocks on the result and fails the test unless the server answers with a success status.
        Assert.True(client.PutAsync(server.BaseUrl + "/pdde-ws/usuario/manter", body).Result.IsSuccessStatusCode);
    }

    UIRanking MakeRanking() => Make<UIRanking>(r =>
    {
        // Each tab button gets an Image as its target graphic, so the ranking can recolour the
        // active tab.
        foreach (var name in new[] { "playersButton", "schoolsButton" })
            Get<Button>(r, name).targetGraphic = Get<Button>(r, name).gameObject.AddComponent<Image>();
        // The row template sits under the ranking; rows are made from it as results arrive.
        Set(r, "itemTemplate", Make<UIRankingItem>(parent: r.transform));
    }, canvas);

    /// <summary>
    /// Each active row becomes one string of position, name, value and count, for example "1º Bruno
    /// 300 1".
    /// </summary>
    static string[] Rows(UIRanking ranking) => Get<List<UIRankingItem>>(ranking, "items").Where(i => i.gameObject.activeSelf)
        .Select(i => string.Join(" ", new[] { "positionLabel", "nameLabel", "valueLabel", "numValueLabel" }.Select(l => Get<TextMeshProUGUI>(i, l).text)))
        .ToArray();

    static T Data<T>(Action<T> setup) where T : ScriptableObject
    {
        // Instances are made in memory and filled by the setup callback, so each test gets its own
        // data with nothing saved.
        var data = ScriptableObject.CreateInstance<T>();
        setup(data);
        return data;
    }

    static Alert NewAlert(string situation, int points, bool solved, bool nf) => Data<Alert>(a =>
    {
        (a.situation, a.points, a.products) = (situation, points, new[] { new Product { nf = nf } });
        a.SetProduct(1);
        if (solved) a.Solve();
    });

    static Document NewDocument(string title, bool picked) => Data<Document>(d =>
    {
        d.title = title;
        if (picked) d.Pickup();
    });

    PlayerGameData game;
    DocumentDB documents;
    AlertDB alerts;

    /// <summary>The game scene's HUD and the screens it opens for accountability and finish.</summary>
    UIScreenHUD MakeAccountabilityScene()
    {
        // The game starts at phase 3 with 100 points; opening accountability moves it to phase 4
        // in the submit test.
        game = Data<PlayerGameData>(g => { g.SetPhase(3); g.SetPoints(100); });
        // One picked and one unpicked document, so the test can check that only picked ones are
        // offered.
        documents = Data<DocumentDB>(d => d.pickables = new[] { NewDocument("Ata da assembleia", true), NewDocument("Rascunho", false) });
        // Three alerts: solved with nf set, solved without it, and unsolved. Only the first
        // reaches the available slot in the tests below.
        alerts = Data<AlertDB>(d => d.pickables = new[] { NewAlert("Janela quebrada", 50, true, true), NewAlert("Goteira", 30, true, false),
                                                          NewAlert("Carteira solta", 70, false, true) });
        var prefabs = new GameObject("Prefabs");
        // The inactive parent keeps the row template hidden and out of the slots' children.
        prefabs.SetActive(false);
        var template = Make<UIAccountabilityItem>(parent: prefabs.transform);
        Make<UIScreenAccountability>(a =>
        {
            Set(a, "documentDB", documents);
            Set(a, "alertDB", alerts);
            Set(a, "template", template);
            Set(a, "slotDocumentsAvailable", Make<UIAccountabilitySlot>(s => s.gameObject.AddComponent<Image>(), canvas));
            Set(a, "slotDocumentsSelected", Make<UIAccountabilitySlot>(s => s.gameObject.AddComponent<Image>(), canvas));
        }, canvas);
        Make<UIDialogConfirm>(d => Set(d, "bodyLayout", d.gameObject.AddComponent<VerticalLayoutGroup>()), canvas);
        Make<UIDialogFinish>(null, canvas);
        var ranking = MakeRanking();
        // The finish screen shares the game data and alerts with the HUD, so it reads the points
        // and alerts that accountability changed.
        Make<UIScreenFinish>(f => { Set(f, "playerGameData", game); Set(f, "alerts", alerts); Set(f, "ranking", ranking); }, canvas);
        var hud = Make<UIScreenHUD>(h =>
        {
            Set(h, "playerGameData", game);
            Set(h, "alerts", alerts);
            // An empty star list, so the HUD has no stars to handle.
            Set(h, "stars", Data<StarDB>(d => d.pickables = new Star[0]));
        }, canvas);
        // One frame lets the screens register before the HUD is asked to open one.
        Frames(1);
        return hud;
    }

    static UIAccountabilityItem[] Items(UIScreenAccountability screen, string slot) =>
        Get<UIAccountabilitySlot>(screen, slot).container.GetComponentsInChildren<UIAccountabilityItem>();

    static string[] Titles(UIScreenAccountability screen, string slot) =>
        Items(screen, slot).Select(i => Get<TextMeshProUGUI>(i, "labelField").text).ToArray();

    /// <summary>The pointer drags the item over the slot and lets go, as the EventSystem sends it.</summary>
    static void Drag(UIAccountabilityItem item, UIAccountabilitySlot slot)
    {
        // The same event object goes through every step, with pointerDrag naming the dragged item
        // as the slot expects.
        var e = new PointerEventData(null) { pointerDrag = item.gameObject, dragging = true, delta = new Vector2(40, -20) };
        // The order is begin, drag, enter the slot, drop on it, end, then leave it; the drop has
        // to come before the drag ends.
        item.OnBeginDrag(e);
        item.OnDrag(e);
        slot.OnPointerEnter(e);
        slot.OnDrop(e);
        item.OnEndDrag(e);
        slot.OnPointerExit(e);
    }

    [Fact]
    public void AccountabilitySubmitOpensFinishWithScoreUploadAndPosition()
    {
        // The player is at school 4, and one other score of 500 is already on the server, so the
        // player should rank second.
        PlayerManager.CreatePlayer(new Player { name = "Ana Souza", cpf = "52998224725", email = "ana@escola.br", school = new School { id = 4 } });
        Upload("11144477735", "Bruno", 1, 500);
        var hud = MakeAccountabilityScene();

        hud.ShowAccountability();
        // Waits for the screen's opening transition before reading its slots.
        Seconds(0.5f);
        var screen = UIScreen.GetScreen<UIScreenAccountability>();
        var submit = Get<Selectable>(screen, "submitButton");
        Assert.Equal(4, game.GetPhase());
        Assert.Equal(new[] { "Ata da assembleia", "Janela quebrada" }, Titles(screen, "slotDocumentsAvailable"));
        // Submit stays off until something has been moved to the selected slot.
        Assert.False(submit.interactable);

        foreach (var item in Items(screen, "slotDocumentsAvailable"))
            Drag(item, Get<UIAccountabilitySlot>(screen, "slotDocumentsSelected"));
        // Gives the drop animations a second to finish before the titles are read.
        Seconds(1f);
        Assert.Equal(new[] { "Ata da assembleia", "Janela quebrada" }, Titles(screen, "slotDocumentsSelected"));
        Assert.True(submit.interactable);

        // Submit opens a confirm dialog, and confirming that opens the finish dialog. Confirming
        // that opens the finish screen, which makes two server round trips one after the other.
        screen.Submit();
        UIScreen.GetScreen<UIDialogConfirm>().Confirm();
        UIScreen.GetScreen<UIDialogFinish>().Confirm();
        var finish = UIScreen.GetScreen<UIScreenFinish>();
        Answer();
        Answer();

        // 180 equals the starting 100 plus the 50 and 30 of the two solved alerts; the unsolved 70
        // isn't included. The score field shows it as four digits, "0180".
        Assert.Equal(180, game.GetPoints());
        Assert.Equal("0180", Get<TextMeshProUGUI>(finish, "scoreField").text);
        PlayerManager.LoadPlayers();
        Assert.True(PlayerManager.GetPlayers()[0].complete);
        Assert.Equal(new[] { "2º", "Ana Souza", "1", "180" },
            new[] { "cellPositionField", "cellNameField", "cellNumScoreField", "cellScoreField" }.Select(n => Get<TextMeshProUGUI>(finish, n).text));
        var ranking = Get<UIRanking>(finish, "ranking");
        Assert.Equal(new[] { "1º Bruno 500 1", "2º Ana Souza 180 1" }, Rows(ranking));
        // The player's own row is coloured differently from the other rows.
        Assert.NotEqual(Color.white, Get<TextMeshProUGUI>(Get<List<UIRankingItem>>(ranking, "items")[1], "nameLabel").color);
    }

    [Fact]
    public void AccountabilityDeclaresTheSelectedOnCloseAndKeepsThemSelected()
    {
        var hud = MakeAccountabilityScene();
        // Starting at phase 4, opening the screen again leaves the phase where it is.
        game.SetPhase(4);
        hud.ShowAccountability();
        Seconds(0.5f);
        var screen = UIScreen.GetScreen<UIScreenAccountability>();
        Drag(Items(screen, "slotDocumentsAvailable")[0], Get<UIAccountabilitySlot>(screen, "slotDocumentsSelected"));
        Seconds(1f);
        // Closing the screen marks what is in the selected slot as declared; the alert left in the
        // available slot stays undeclared.
        screen.Hide();
        Assert.True(documents.pickables[0].declared);
        Assert.False(alerts.pickables[0].declared);

        hud.ShowAccountability();
        Seconds(0.5f);
        Assert.Equal(4, game.GetPhase());
        // Reopening rebuilds both slots from the declared flags, so the earlier choice is still
        // there.
        Assert.Equal(new[] { "Ata da assembleia" }, Titles(screen, "slotDocumentsSelected"));
        Assert.Equal(new[] { "Janela quebrada" }, Titles(screen, "slotDocumentsAvailable"));
        Drag(Items(screen, "slotDocumentsSelected")[0], Get<UIAccountabilitySlot>(screen, "slotDocumentsAvailable"));
        Seconds(1f);
        Assert.False(Get<Selectable>(screen, "submitButton").interactable);
        screen.Hide();
        // Moving the document back and closing again clears its declared flag.
        Assert.False(documents.pickables[0].declared);
    }

    [Fact]
    public void FinishWithoutPlayerOrServerShowsTenthPlace()
    {
        MakeAccountabilityScene();
        // With no saved player and the server stopped, the finish screen still fills its row:
        // tenth place, a name that starts with "Jogador ", a count of 1 and 180 points, and an
        // empty ranking.
        server.Stop();
        var finish = UIScreen.InvokeScreen<UIScreenFinish>();
        Answer();
        Answer();
        Assert.Equal(new[] { "10º", "1", "180" },
            new[] { "cellPositionField", "cellNumScoreField", "cellScoreField" }.Select(n => Get<TextMeshProUGUI>(finish, n).text));
        Assert.StartsWith("Jogador ", Get<TextMeshProUGUI>(finish, "cellNameField").text);
        Assert.Empty(Rows(Get<UIRanking>(finish, "ranking")));
    }

    [Fact]
    public void DragDropLandsInTheSlotItOverlapsElseGoesBack()
    {
        var body = new GameObject("BodyAccountability", typeof(RectTransform)).transform;
        var list = new GameObject("List", typeof(RectTransform), typeof(VerticalLayoutGroup)).transform;
        // The slot is found through its SlotUI tag and its 2D collider, which the item's trigger
        // callbacks receive.
        var slot = new GameObject("Slot", typeof(RectTransform), typeof(BoxCollider2D)) { tag = "SlotUI" };
        var wrapper = new GameObject("Wrapper", typeof(RectTransform)).transform;
        list.SetParent(body);
        slot.transform.SetParent(body);
        wrapper.SetParent(list);
        var item = Make<DragDrop>(d => d.gameObject.AddComponent<BoxCollider2D>(), wrapper);
        Frames(1);

        var e = new PointerEventData(null) { delta = new Vector2(30, 0) };
        // The first pass leaves the slot before letting go, so the item goes back to the list. The
        // second stays over the slot, so the item lands in it.
        foreach (bool leaves in new[] { true, false })
        {
            item.OnPointerDown(e);
            // Pressing on the item turns off the list's layout, so the layout can't move the item
            // while it is dragged.
            Assert.False(list.GetComponent<VerticalLayoutGroup>().enabled);
            item.OnDrag(e);
            // While dragging, the wrapper is moved up to the body, so it is not clipped or laid
            // out by the list.
            Assert.Equal(body, wrapper.parent);
            Call(item, "OnTriggerStay2D", slot.GetComponent<BoxCollider2D>());
            if (leaves) Call(item, "OnTriggerExit2D", slot.GetComponent<BoxCollider2D>());
            item.OnEndDrag(e);
            item.OnPointerUp(e);
            Assert.Equal(leaves ? list : slot.transform, wrapper.parent);
            // Wherever it ends up, the item is reset to the centre of its wrapper.
            Assert.Equal(Vector3.zero, item.transform.localPosition);
        }
        // After both drags the list's layout is turned back on.
        Assert.True(list.GetComponent<VerticalLayoutGroup>().enabled);
    }

    [Fact]
    public void RankingShowsPlayersThenSchoolsInServerOrder()
    {
        // Four uploads: one player twice at school 4 (120 and 100), one at school 1 (300), and
        // another at school 4 (50).
        Upload("52998224725", "Ana", 4, 120);
        Upload("11144477735", "Bruno", 1, 300);
        Upload("52998224725", "Ana", 4, 100);
        Upload("39053344705", "Carla", 4, 50);
        var ranking = MakeRanking();
        var screen = Make<UIScreenRanking>(s => Set(s, "ranking", ranking), canvas);
        Frames(1);

        screen.Show();
        Answer();
        // A player's scores add up, 120 plus 100 making 220, and the count column counts that
        // player's uploads.
        Assert.Equal(new[] { "1º Bruno 300 1", "2º Ana 220 2", "3º Carla 50 1" }, Rows(ranking));
        Assert.Equal("JOGADAS", Get<TextMeshProUGUI>(ranking, "headerStepsField").text);

        ranking.ShowSchools();
        Answer();
        // School 4 sums 120, 100 and 50 to 270, with a count of 2 matching its two distinct
        // players. School 1 keeps its 300, and rows go in the server's order.
        Assert.Equal(new[] { "1º Escola Estadual Professora Maria José da Silva 300 1", "2º Escola Estadual Tiradentes 270 2" }, Rows(ranking));
        Assert.Equal("NOME DA ESCOLA", Get<TextMeshProUGUI>(ranking, "headerNameField").text);

        ranking.ShowPlayers();
        // Switching tabs twice before any reply must still end with school rows, so the rows
        // follow the tab chosen last.
        ranking.ShowSchools();
        Answer();
        Assert.Equal(new[] { "1º Escola Estadual Professora Maria José da Silva 300 1", "2º Escola Estadual Tiradentes 270 2" }, Rows(ranking));

        server.Stop();
        ranking.ShowPlayers();
        Answer();
        // With the server stopped, the failed request leaves no rows at all.
        Assert.Empty(Rows(ranking));
    }
}
