// Jobs 22 documents, 26 HUD, 27 pause and info screens, 28 sound and music, 29 scene reactions, 32 button effects.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// These tests build each screen's parts through reflection and fill in the shared assets. Each
/// test then calls a screen's methods or pointer handlers and checks what is shown, the scene, the
/// save or the sound.
/// </summary>
public class ScreensTests : GameTest
{
    /// <summary>
    /// Each test gets fresh assets, and Feed hands them to every part whose field is still empty.
    /// </summary>
    readonly PlayerGameData data = Asset<PlayerGameData>();
    readonly AlertDB alerts = Asset<AlertDB>();
    readonly StarDB stars = Asset<StarDB>();
    readonly DocumentDB documents = Asset<DocumentDB>();
    readonly TipDB tips = Asset<TipDB>();
    readonly SceneMap map = Asset<SceneMap>();

    /// <summary>
    /// The only map scene is Sala Diretoria, the scene the HUD tests load.
    /// </summary>
    public ScreensTests() =>
        map.scenes = new[] { new SceneData { sceneName = "Sala Diretoria", title = "Sala da\nDiretoria", description = "" } };

    // ---- helpers: what a scene would hold ----

    static T Asset<T>() where T : ScriptableObject => ScriptableObject.CreateInstance<T>();
    static string ActiveScene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Includes non-public instance fields so that serialized private fields can be read and
    /// filled.
    /// </summary>
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>A new player's slot, cleared as UIScreenRegister does; the game's modes then start a new game.</summary>
    void NewGame()
    {
        // Slot 1 is cleared before the modes are made, so they find no save.
        SaveManager.SetSlot(1);
        SaveManager.DeleteSave();
        // Each mode gets its ID and the shared assets before it starts.
        Make<GameMode>(g => { Set(g, "ID", "game"); Feed(g); });
        Make<PlayerMode>(p => { Set(p, "ID", "player"); Feed(p); });
    }

    /// <summary>A closed screen: as Make, plus child objects for its parts of the game's types, and the assets.</summary>
    T Screen<T>(Action<T> setup = null, Transform parent = null) where T : UIScreen => Make<T>(s =>
    {
        // Gives every empty serialized field whose type is a concrete MonoBehaviour a child object
        // named after the field, holding that component. Abstract types are skipped because a
        // component of them cannot be added.
        foreach (var f in typeof(T).GetFields(Fields))
            if (f.GetValue(s) == null && f.IsDefined(typeof(SerializeField)) && !f.FieldType.IsAbstract && typeof(MonoBehaviour).IsAssignableFrom(f.FieldType))
            {
                // Parts get a RectTransform, as UI children have.
                var part = new GameObject(f.Name, typeof(RectTransform));
                part.transform.SetParent(s.transform, false);
                f.SetValue(s, part.AddComponent(f.FieldType));
                Wire((Component)f.GetValue(s));
            }
        // Passing true also feeds inactive children, such as parts under the hidden modal.
        foreach (var c in s.GetComponentsInChildren<MonoBehaviour>(true)) Feed(c);
        // Every button ends up with a target graphic. An Image is added only where none is set.
        foreach (var b in s.GetComponentsInChildren<Button>(true)) b.targetGraphic ??= b.gameObject.AddComponent<Image>();
        // The modal is hidden so every screen starts closed and Shown can detect it opening.
        Get<CanvasGroup>(s, "modal").gameObject.SetActive(false);
        setup?.Invoke(s);
    }, parent);

    static bool Shown(UIScreen s) => Get<CanvasGroup>(s, "modal").gameObject.activeSelf;

    /// <summary>
    /// Fills only fields that are still null, and only with an asset whose type exactly equals the
    /// field type. A field declared as a base type is left empty, and a set field is never
    /// overwritten.
    /// </summary>
    void Feed(object c)
    {
        var assets = new Object[] { data, alerts, stars, documents, tips, map };
        foreach (var f in c.GetType().GetFields(Fields))
            if (f.GetValue(c) == null && assets.FirstOrDefault(a => a.GetType() == f.FieldType) is Object a) f.SetValue(c, a);
    }

    static Image NewImage(Transform parent) => Make<Image>(null, parent);

    /// <summary>
    /// The pointer reports the object it is over and a horizontal move of dx.
    /// </summary>
    static PointerEventData Pointer(GameObject over = null, float dx = 0) =>
        new PointerEventData(null) { pointerEnter = over, delta = new Vector2(dx, 0) };

    /// <summary>
    /// Input fields are read through their text, and any other field as a TMP_Text.
    /// </summary>
    static string Text(Component c, string field) => Get(c, field) is TMP_InputField input ? input.text : Get<TMP_Text>(c, field).text;

    // ---- 22 Documents ----

    /// <summary>The collect screen with its slot and confirm dialog, opened by UIDialogDocuments for doc.</summary>
    UIDragHandler Collect(Document doc, out UISlotHandler slot, out UIDialogConfirmDocument confirm)
    {
        // The slot and the collect screen share a canvas with a scaler, so a drag moves the view
        // in the same space as the slot.
        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(CanvasScaler)).transform;
        var s = slot = Make<UISlotHandler>(h => Set(h, "open", new Sprite()), canvas);
        // The document view gets an Image and a CanvasGroup and starts at x -200. That is the home
        // position it must return to when dropped off the slot.
        var collect = Screen<UIScreenCollectDocument>(c =>
        {
            var view = Get<UIDragHandler>(c, "documentView");
            view.gameObject.AddComponent<Image>();
            view.gameObject.AddComponent<CanvasGroup>();
            ((RectTransform)view.transform).anchoredPosition = new Vector2(-200, 0);
            Set(view, "TextRef", NewImage(c.transform));
            Set(c, "slotView", s.gameObject.AddComponent<Image>());
            Set(c, "tipsView", NewImage(c.transform));
        }, canvas);
        // The confirm dialog exists before the document is collected, so dropping on the slot can
        // open it.
        confirm = Screen<UIDialogConfirmDocument>();
        // The test waits 0.5 s after CollectDocument before checking that the collect screen is
        // open.
        Screen<UIDialogDocuments>().CollectDocument(doc);
        Seconds(0.5f);
        Assert.True(Shown(collect));
        return Get<UIDragHandler>(collect, "documentView");
    }

    /// <summary>A prefab (outside the live scene) with two signature buttons.</summary>
    static UIDocumentView SigningView(AssignDB signatures)
    {
        // The view sits under an inactive root, so it is not live in the scene. Each of its two
        // buttons holds a hidden child image for the signature it will show.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        return Make<UIDocumentView>(v =>
        {
            v.assignDB = signatures;
            Set(v, "assignButton", Enumerable.Range(0, 2).Select(_ =>
            {
                var button = NewImage(v.transform).gameObject.AddComponent<Button>();
                button.targetGraphic = button.GetComponent<Image>();
                NewImage(button.transform).enabled = false;
                return button;
            }).ToArray());
        }, prefabs.transform);
    }

    [Fact]
    public void DocumentIsSignedDraggedToItsSlotConfirmedPickedAndShown()
    {
        // Three signatures are available for two buttons. The drag stays disabled until both
        // buttons are clicked. After that, two distinct non-negative indices into assigns are
        // stored on the document.
        var signatures = Asset<AssignDB>();
        signatures.assigns = new[] { new Sprite(), new Sprite(), new Sprite() };
        var doc = Asset<Document>();
        doc.sprite = new Sprite();
        doc.documentView = SigningView(signatures);
        var button = Make<CTRLButtonByDocument>(b => Set(b, "document", doc));
        var drag = Collect(doc, out var slot, out var confirm);
        Assert.False(drag.enabled);
        foreach (var sign in drag.GetComponentsInChildren<Button>()) sign.OnPointerClick(Pointer());
        Assert.True(drag.enabled);
        Assert.Equal(2, doc.assigns.Distinct().Count(a => a >= 0));

        var overSlot = Pointer(slot.gameObject, 50);
        drag.OnBeginDrag(overSlot);
        drag.OnDrag(overSlot);
        // While the document is held over the slot, the slot's image switches to its open sprite.
        Assert.Same(Get<Sprite>(slot, "open"), Get<Image>(slot, "componentImg").sprite);
        drag.OnEndDrag(overSlot);
        // 1.3 s after the drop the confirm dialog is open. The document is only marked picked on
        // Confirm, and that disables the button bound to it.
        Seconds(1.3f);
        Assert.True(Shown(confirm));
        Assert.False(doc.picked);
        confirm.Confirm();
        Assert.True(doc.picked);
        Assert.False(button.GetComponent<Selectable>().interactable);

        // The viewer's modal gets an Image for the document sprite. Its copy of the document view
        // must show, in order, the signatures the document picked.
        var viewer = Screen<UIScreenDocument>(s => Get<CanvasGroup>(s, "modal").gameObject.AddComponent<Image>());
        var item = Make<UIAccountabilityItem>();
        item.SetValue(doc);
        item.ShowDocument();
        Assert.True(Shown(viewer));
        var modal = Get<CanvasGroup>(viewer, "modal");
        Assert.Same(doc.sprite, modal.GetComponent<Image>().sprite);
        var shownSignatures = modal.GetComponentInChildren<UIDocumentView>().GetComponentsInChildren<Button>()
            .Select(b => b.transform.GetChild(0).GetComponent<Image>().sprite);
        Assert.Equal(doc.assigns.Select(a => signatures.assigns[a]), shownSignatures);
    }

    [Fact]
    public void UnsignedDocumentDragsAtOnceAndReturnsOffTheSlotNewVersionReopensButton()
    {
        // A document without signatures can be dragged at once. Dropped off the slot, it returns
        // to (-200, 0) within 1.3 s and opens no dialog.
        var doc = Asset<Document>();
        var drag = Collect(doc, out _, out var confirm);
        var rect = (RectTransform)drag.transform;
        Assert.True(drag.enabled);
        var offSlot = Pointer(null, 120);
        drag.OnBeginDrag(offSlot);
        drag.OnDrag(offSlot);
        Assert.True(rect.anchoredPosition.x > -200);
        drag.OnEndDrag(offSlot);
        Seconds(1.3f);
        Assert.True(rect.anchoredPosition == new Vector2(-200, 0));
        Assert.False(Shown(confirm));
        Assert.False(doc.picked);

        // After a pick and a new version, the plain button stays disabled. The button with
        // compareVersion set becomes usable again.
        doc.Pickup();
        doc.NewVersion();
        var plain = Make<CTRLButtonByDocument>(b => Set(b, "document", doc));
        var versioned = Make<CTRLButtonByDocument>(b => { Set(b, "document", doc); Set(b, "compareVersion", true); });
        Assert.False(plain.GetComponent<Selectable>().interactable);
        Assert.True(versioned.GetComponent<Selectable>().interactable);
    }

    // ---- 26 HUD ----

    [Fact]
    public void HudCountsTheScoreFillsTheStarBarAndShowsTheScene()
    {
        // A new game in Sala Diretoria shows the scene name, a score of 20, a hidden star bar and
        // a disabled tip button. Picking a star counts the score up to 35 over about 2 s, with a
        // value in between at 1 s.
        stars.pickables = Enumerable.Range(0, 4).Select(_ => Asset<Star>()).ToArray();
        SceneManager.LoadScene("Sala Diretoria");
        Frames(1);
        NewGame();
        var hud = Screen<UIScreenHUD>();
        var score = Get<UIScore>(hud, "scoreView");
        var bar = Get<RectTransform>(hud, "starbarBackground");
        Frames(1);
        Assert.Equal("Sala Diretoria", Text(hud, "sceneLabel"));
        Assert.Equal("20", Text(score, "label"));
        Assert.False(bar.gameObject.activeSelf);
        Assert.False(Get<Button>(hud, "starTipButton").interactable);

        stars.pickables[0].Pickup();
        Seconds(1f);
        Assert.InRange(int.Parse(Text(score, "label")), 21, 34);
        Seconds(1.1f);
        Assert.Equal("35", Text(score, "label"));
        Assert.Equal("1", Text(hud, "docStarLabel"));
        Assert.True(bar.gameObject.activeSelf);
        // With one of four stars held the slide is 13 + (100 - 13) / 4 = 34.75 high. Using it
        // drops the height to 0, and using the other three stars right after they are picked
        // leaves it at 0.
        Assert.Equal(13 + (100 - 13) / 4f, Get<RectTransform>(hud, "starbarSlide").sizeDelta.y, 3);
        Assert.True(Get<Button>(hud, "starTipButton").interactable);
        stars.pickables[0].Use();
        Assert.Equal(0f, Get<RectTransform>(hud, "starbarSlide").sizeDelta.y);
        foreach (var star in stars.pickables.Skip(1)) { star.Pickup(); star.Use(); } // no star left to use
        Assert.Equal(0f, Get<RectTransform>(hud, "starbarSlide").sizeDelta.y);
    }

    /// <summary>
    /// Each HUD method must open its own screen. The screen's name is passed to the asserts to
    /// identify which one failed.
    /// </summary>
    [Fact]
    public void HudButtonsOpenTheirScreens()
    {
        SceneManager.LoadScene("Sala Diretoria");
        Frames(1);
        NewGame();
        var hud = Screen<UIScreenHUD>();
        var opens = new (Action show, UIScreen screen)[]
        {
            (hud.ShowAccountability, Screen<UIScreenAccountability>()),
            (hud.ShowInventory, Screen<UIScreenInventory>()),
            (hud.ShowMap, Screen<UIScreenMap>(m =>
                Get<UIMapItem>(m, "itemTemplate").gameObject.AddComponent<UIButtonComplex>().gameObject.AddComponent<CanvasGroup>())),
            (hud.ShowStarList, Screen<UIScreenLetters>()),
            (hud.ShowTips, Screen<UIScreenTips>()),
            (hud.ShowPause, Screen<UIScreenPause>()),
            (hud.ShowSceneDescription, Screen<UIScreenNewScene>()),
        };
        foreach (var (show, screen) in opens)
        {
            Assert.False(Shown(screen), screen.name);
            show();
            Assert.True(Shown(screen), screen.name);
        }
    }

    /// <summary>
    /// Three tutorial steps are used, and the planning object is hidden in phase 1.
    /// </summary>
    [Fact]
    public void HudTutorialStepsAroundAndPhaseRulesHideOrAdvance()
    {
        NewGame();
        var planning = new GameObject("Planning");
        var steps = Enumerable.Range(0, 3).Select(_ => NewImage(null).gameObject.AddComponent<CanvasGroup>()).ToArray();
        var hud = Screen<UIScreenHUD>(h => { Set(h, "tutorialSteps", steps); Set(h, "hideObjectInPhase1", new[] { planning }); });
        var accountability = Screen<UIScreenAccountability>();
        Frames(1);
        // Waits 0.4 s, then writes each step as 1 if shown and 0 if not. For example, "010" means
        // only the second step is shown.
        string Visible() { Seconds(0.4f); return string.Concat(steps.Select(s => s.gameObject.activeSelf ? "1" : "0")); }

        data.SetPhase(1);
        Assert.False(planning.activeSelf);
        hud.ShowTutorial();
        Assert.True(planning.activeSelf);
        Assert.Equal("100", Visible());
        hud.NextTutorial();
        Assert.Equal("010", Visible());
        // Going back from step 1 twice reaches step 0 and then wraps to step 2. The next
        // NextTutorial wraps from 2 back to step 0.
        hud.PrevTutorial();
        hud.PrevTutorial();
        Assert.Equal("001", Visible());
        hud.NextTutorial();
        Assert.Equal("100", Visible());
        hud.HideTutorial();
        Assert.Equal("000", Visible());
        Assert.False(Get<Image>(hud, "tutorialBackground").gameObject.activeSelf);
        Assert.False(planning.activeSelf);

        // In phase 3, opening accountability advances the phase to 4 and still shows the screen.
        data.SetPhase(3);
        hud.ShowAccountability();
        Assert.Equal(4, data.GetPhase());
        Assert.True(Shown(accountability));
    }

    // ---- 27 Pause and info screens ----

    UIDialogConfirm ConfirmDialog() => Screen<UIDialogConfirm>(d => Set(d, "bodyLayout", d.gameObject.AddComponent<VerticalLayoutGroup>()));

    /// <summary>
    /// Setting the pause field on the pause screen stops the game. The player data screen must show
    /// each registered value in its field. Confirming the exit loads MainMenu with the time scale
    /// back at 1.
    /// </summary>
    [Fact]
    public void PauseShowsPlayerDataCreditsDataSheetAndQuitsToMenuAfterConfirming()
    {
        PlayerManager.CreatePlayer(new Player { name = "Ana", cpf = "12345678909", position = "Diretora", school = new School { name = "EM Sol", inep = 77 } });
        var hud = Screen<UIScreenHUD>();
        var pause = Screen<UIScreenPause>(p => Set(p, "pause", true));
        var playerData = Screen<UIScreenPlayerData>();
        var credits = Screen<UIScreenCredits>();
        var sheet = Screen<UIScreenDataSheet>();
        var confirm = ConfirmDialog();

        hud.ShowPause();
        Assert.True(Shown(pause));
        pause.ShowRegister();
        Assert.True(Shown(playerData));
        Assert.Equal(new[] { "Ana", "12345678909", "Diretora", "EM Sol", "77" },
            new[] { "nameField", "cpfField", "positionField", "schoolField", "schoolInepField" }.Select(f => Text(playerData, f)));
        pause.ShowCredits();
        Assert.True(Shown(credits));
        credits.ShowDataSheet();
        Assert.True(Shown(sheet));

        pause.ShowUIScreenExitConfirm();
        Assert.True(Shown(confirm));
        Assert.Equal("Deseja realmente desistir da Partida?", Text(confirm, "descriptionLabel"));
        confirm.Confirm();
        Frames(1);
        Assert.Equal("MainMenu", ActiveScene);
        Assert.Equal(1f, Time.timeScale); // the menu runs again
    }

    [Fact]
    public void PauseCancelStaysAndHelpGoesToTheTutorialRememberingTheScene()
    {
        // Cancelling the exit keeps Patio. Help reuses the same confirm dialog, and confirming it
        // stores Patio under "scene-goback" before loading Tutorial_1.
        SceneManager.LoadScene("Patio");
        Frames(1);
        var pause = Screen<UIScreenPause>();
        var confirm = ConfirmDialog();
        pause.ShowUIScreenExitConfirm();
        confirm.Cancel();
        Frames(1);
        Assert.Equal("Patio", ActiveScene);
        pause.ShowHelp();
        confirm.Confirm();
        Frames(1);
        Assert.Equal("Patio", PlayerPrefs.GetString("scene-goback"));
        Assert.Equal("Tutorial_1", ActiveScene);
    }

    // ---- 28 Sound settings and music ----

    static float Volume(AudioMixer mixer, string name) => mixer.GetFloat(name, out var v) ? v : float.NaN;

    /// <summary>
    /// Both toggles start on. Clicking each turns off music and effects and sets both mixer volumes
    /// to -80 dB. A new mixer and a new screen in another scene read the settings back as off, so
    /// the choice outlives the scene change.
    /// </summary>
    [Fact]
    public void SettingsTogglesMuteMusicAndEffectsAndAreRemembered()
    {
        var mixer = new AudioMixer();
        Make<SoundSettings>(s => Set(s, "mixer", mixer));
        var settings = Screen<UIScreenSettings>();
        var music = Get<Toggle>(settings, "musicToggle");
        var effect = Get<Toggle>(settings, "effectToggle");
        settings.Show();
        Assert.True(music.isOn && effect.isOn);

        music.OnPointerClick(Pointer());
        effect.OnPointerClick(Pointer());
        Assert.False(SoundSettings.current.music || SoundSettings.current.effect);
        Assert.Equal((-80f, -80f), (Volume(mixer, "MusicVolume"), Volume(mixer, "SFXVolume")));

        SceneManager.LoadScene("Patio");
        Frames(1);
        mixer = new AudioMixer();
        Make<SoundSettings>(s => Set(s, "mixer", mixer));
        settings = Screen<UIScreenSettings>();
        settings.Show();
        Assert.False(Get<Toggle>(settings, "musicToggle").isOn || Get<Toggle>(settings, "effectToggle").isOn);
        Assert.Equal(-80f, Volume(mixer, "MusicVolume"));
    }

    [Fact]
    public void MusicPlaysItsLayerFadesAndANewClipReplacesItUntilRolledBack()
    {
        // The first clip plays on the background layer and reaches volume 1 by 1.1 s. The
        // MusicFade's 0.3 takes hold even after its object is deactivated.
        var first = AudioClip.Create("a", 60f);
        var second = AudioClip.Create("b", 60f);
        var older = Make<Music>(m => Set(m, "clip", first));
        var source = MusicManager.GetMusic("background");
        Assert.True(source.isPlaying && source.clip == first);
        Seconds(1.1f);
        Assert.Equal(1f, source.volume, 3);
        Make<MusicFade>(f => Set(f, "fadeValue", 0.3f)).gameObject.SetActive(false);
        Seconds(1.1f);
        Assert.Equal(0.3f, source.volume, 3);

        // A newer Music stops the older source. Once the older object is destroyed, the background
        // layer plays the second clip. Rollback brings the first clip back, and Stop silences the
        // layer.
        var newer = Make<Music>(m => Set(m, "clip", second));
        Seconds(1.1f);
        Assert.False(source.isPlaying);
        Object.Destroy(older.gameObject);
        Frames(1);
        Assert.Same(second, MusicManager.GetMusic("background").clip);
        newer.Rollback();
        Seconds(1.1f);
        var restored = MusicManager.GetMusic("background");
        Assert.True(restored.isPlaying && restored.clip == first);
        newer.Stop();
        Seconds(1.1f);
        Assert.False(restored.isPlaying);
    }

    [Fact]
    public void ButtonSoundsPlayOnlyWhileTheButtonIsInteractable()
    {
        // Hover and an interactable press each play once. The press after interactable is cleared
        // adds nothing, so exactly two one-shots are recorded.
        var press = AudioClip.Create("press", 0.2f);
        var hover = AudioClip.Create("hover", 0.2f);
        var sound = Make<UIButtonSound>(b => { Set(b, "pressClip", press); Set(b, "hoverClip", hover); b.gameObject.AddComponent<Button>(); });
        Frames(1);
        sound.OnPointerEnter(Pointer());
        sound.OnPointerDown(Pointer());
        sound.GetComponent<Button>().interactable = false;
        sound.OnPointerDown(Pointer());
        Assert.Equal(new[] { hover, press }, sound.GetComponent<AudioSource>().oneShots);
    }

    // ---- 29 Scene reactions to alerts ----

    static void Watch(CTRL c, Alert alert, bool activated = false, bool picked = false, bool solved = false)
    {
        // Ties the controller to the alert and lists the alert states it reacts to.
        Set(c, "alert", alert);
        Set(c, "condition", new CTRL.CTRLCondition { ifActivated = activated, ifPicked = picked, ifSolved = solved });
    }

    [Fact]
    public void SceneObjectsReactWhenTheirAlertIsActivatedPickedOrSolved()
    {
        // Starting the game fires onActived once. Picking the alert shows the target and grows the
        // object's scale from 0 to 1 within 1.5 s. Only solving spawns the prefab at the spawner's
        // position (3, 0, 1), after which every event count is 1.
        var alert = Asset<Alert>();
        alerts.pickables = new[] { alert };
        var prefab = new GameObject("Chair");
        int activated = 0, picked = 0, solved = 0, complete = 0;
        Make<CTRLDelegateEvent>(c =>
        {
            Watch(c, alert, true, true, true);
            c.onActived.AddListener(() => activated++);
            c.onPicked.AddListener(() => picked++);
            c.onSolved.AddListener(() => solved++);
            c.onComplete.AddListener(() => complete++);
        });
        var shows = Make<CTRLGameObjectActive>(c => { Watch(c, alert, picked: true); Set(c, "activated", true); });
        var spawn = Make<CTRLSpawn>(c => { Watch(c, alert, solved: true); Set(c, "prefab", prefab); });
        spawn.transform.position = new Vector3(3, 0, 1);
        var target = Get<GameObject>(shows, "_target");
        Assert.False(target.activeSelf);

        NewGame();
        Assert.Equal((1, 0, 0, 0), (activated, picked, solved, complete));
        alert.Pickup();
        Assert.True(target.activeSelf);
        Assert.Equal(Vector3.zero, shows.transform.localScale);
        Seconds(1.5f);
        Assert.True(shows.transform.localScale == Vector3.one);
        Assert.Null(GameObject.Find("Chair(Clone)"));
        alert.Solve();
        Assert.True(GameObject.Find("Chair(Clone)").transform.position == new Vector3(3, 0, 1));
        Assert.Equal((1, 1, 1, 1), (activated, picked, solved, complete));
    }

    [Fact]
    public void LateObjectsReplayAnimateOnceAndDestroyedOnesStopListening()
    {
        // The alert is picked before any controller exists, so the first one shows its target at
        // once. After it has animated and is destroyed, a second controller appears already at
        // full scale. A spawner destroyed before the solve spawns nothing.
        var alert = Asset<Alert>();
        alert.Pickup();
        var first = Make<CTRLGameObjectActive>(c => { Watch(c, alert, picked: true); Set(c, "activated", true); });
        Assert.True(Get<GameObject>(first, "_target").activeSelf);
        Seconds(1.5f);
        Object.Destroy(first.gameObject);
        var again = Make<CTRLGameObjectActive>(c => { Watch(c, alert, picked: true); Set(c, "activated", true); });
        Assert.True(again.transform.localScale == Vector3.one);

        var spawn = Make<CTRLSpawn>(c => { Watch(c, alert, solved: true); Set(c, "prefab", new GameObject("Chair")); });
        Object.Destroy(spawn.gameObject);
        Frames(1);
        alert.Solve();
        Assert.Null(GameObject.Find("Chair(Clone)"));
    }

    [Fact]
    public void ApprovedPlanShowsItsObjectsOnTheNextLoad()
    {
        // The object stays hidden after a new game. It only shows once the approval is saved and
        // loaded back.
        var alert = Asset<Alert>();
        alerts.pickables = new[] { alert };
        NewGame();
        var approvedOnly = Make<CTRLActivateIfApproved>(c => Set(c, "alertDB", alerts));
        Frames(1);
        Assert.False(approvedOnly.gameObject.activeSelf);

        alert.Approve();
        SaveManager.Save();
        SaveManager.Load();
        Assert.True(approvedOnly.gameObject.activeSelf);
    }

    // ---- 32 Button effects ----

    [Fact]
    public void ButtonsReactToThePointerAndPanelsSlide()
    {
        // Hover shows yellow. A press shows red, which stays after the pointer leaves while still
        // held, and release returns to white. Scale goes to 1.1 on hover, 0.95 on press, back to
        // 1.1 on release and to 1 on exit, each within 0.4 s.
        var p = Pointer();
        var color = Make<UIButtonColor>(b => { b.graphic = b.gameObject.AddComponent<Image>(); b.hoverColor = Color.yellow; b.pressColor = Color.red; });
        color.OnPointerEnter(p);
        Assert.Equal(Color.yellow, color.graphic.color);
        color.OnPointerDown(p);
        color.OnPointerExit(p);
        Assert.Equal(Color.red, color.graphic.color);
        color.OnPointerUp(p);
        Assert.Equal(Color.white, color.graphic.color);

        var scale = Make<UIButtonScale>();
        float Scaled() { Seconds(0.4f); return Get<Transform>(scale, "target").localScale.x; }
        scale.OnPointerEnter(p);
        Assert.Equal(1.1f, Scaled(), 3);
        scale.OnPointerDown(p);
        Assert.Equal(0.95f, Scaled(), 3);
        scale.OnPointerUp(p);
        Assert.Equal(1.1f, Scaled(), 3);
        scale.OnPointerExit(p);
        Assert.Equal(1f, Scaled(), 3);

        // The outline turns yellow on hover and back to white on exit, each within 0.4 s.
        var outline = Make<UIButtonMeshOutline>();
        outline.OnPointerEnter(p);
        Seconds(0.4f);
        Assert.Equal(Color.yellow, outline.GetComponent<Outline>().OutlineColor);
        outline.OnPointerExit(p);
        Seconds(0.4f);
        Assert.Equal(Color.white, outline.GetComponent<Outline>().OutlineColor);

        // The slide lives in a vertical layout. Each Toggle moves its height between 0 and
        // maxValue 200 within 0.4 s.
        var list = new GameObject("List", typeof(RectTransform), typeof(VerticalLayoutGroup));
        var slide = Make<RectTransformSlideTween>(s => Set(s, "maxValue", 200f), list.transform);
        var rect = (RectTransform)slide.transform;
        rect.sizeDelta = Vector2.zero;
        slide.Toggle();
        Seconds(0.4f);
        Assert.Equal(200f, rect.sizeDelta.y, 3);
        slide.Toggle();
        Seconds(0.4f);
        Assert.Equal(0f, rect.sizeDelta.y, 3);
    }
}
