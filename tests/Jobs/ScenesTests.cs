// Jobs 1, 2, 5, 6, 25: splash, main menu, intro video, tutorial, map and rooms.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

/// <summary>
/// These tests reach each scene's screens through their public methods and private fields. Each
/// check reads the active scene name or object state after a set number of frames or seconds.
/// </summary>
public class ScenesTests : GameTest
{
    /// <summary>
    /// This instance's data, alerts and map are shared by Hud, Room, Loader and MapScreen, so a
    /// phase set on data here is the phase the map screen and the room loader read.
    /// </summary>
    readonly PlayerGameData data = ScriptableObject.CreateInstance<PlayerGameData>();
    readonly AlertDB alerts = ScriptableObject.CreateInstance<AlertDB>();
    readonly SceneMap map = ScriptableObject.CreateInstance<SceneMap>();

    public ScenesTests()
    {
        // Builds rooms A, B and C. Each title holds a line break, so the tests can tell which
        // labels keep it ("Sala\nB" on the map item) and which drop it ("SalaB" on the new-scene
        // screen).
        map.scenes = new[] { "A", "B", "C" }.Select(n => new SceneData { sceneName = n, title = "Sala\n" + n, description = "Sobre " + n }).ToArray();
    }

    // An exception the game logged (as Unity would) fails the test.
    public override void Dispose() { var e = StandIn.errors.ToList(); base.Dispose(); Assert.Empty(e); }

    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// A load is only seen after a frame has passed, so every load in these tests is followed by
    /// Frames or Seconds before Scene is read.
    /// </summary>
    static void Load(string scene) { SceneManager.LoadScene(scene); Frames(1); }

    /// <summary>
    /// Traces the splash timeline. At 2.5 s the first logo is fully in and the second not yet. At
    /// 5.5 s the first is out and the second in. By 7.3 s onComplete has fired and the second logo
    /// is out again. The main menu only becomes active by 8.0 s, so completion comes before the
    /// load.
    /// </summary>
    [Fact]
    public void SplashFadesEachLogoInAndOutThenLoadsItsScene()
    {
        // Both logos start transparent, so reaching alpha 1 proves the fade-in ran.
        var logos = new[] { Make<CanvasGroup>(), Make<CanvasGroup>() };
        foreach (var l in logos) l.alpha = 0;
        bool completed = false;
        var splash = Make<SplashScript>(s => { s.objts = logos; s.sceneName = "MainMenu"; });
        splash.onComplete.AddListener(() => completed = true);

        Seconds(2.5f);
        Assert.Equal(1f, logos[0].alpha);
        Assert.Equal(0f, logos[1].alpha);
        Seconds(3f);
        Assert.Equal(0f, logos[0].alpha);
        Assert.Equal(1f, logos[1].alpha);
        Assert.False(completed);
        Seconds(1.8f);
        Assert.True(completed);
        Assert.Equal(0f, logos[1].alpha);
        Assert.NotEqual("MainMenu", Scene);
        Seconds(0.7f);
        Assert.Equal("MainMenu", Scene);
    }

    /// <summary>
    /// NewGame and ContinueGame load the scene names set here.
    /// </summary>
    static UIScreenMainMenu MainMenu() => Make<UIScreenMainMenu>(m =>
    {
        Set(m, "newGameSceneName", "Register");
        Set(m, "continueGameSceneName", "Game");
    });

    /// <summary>
    /// Gives the ranking an item template and images for its two tab buttons before the ranking
    /// screen shows it.
    /// </summary>
    static UIRanking Ranking() => Make<UIRanking>(r =>
    {
        Set(r, "itemTemplate", Make<UIRankingItem>());
        foreach (var b in new[] { "playersButton", "schoolsButton" }) Get<Button>(r, b).image = Make<Image>();
    });

    [Fact]
    public void MainMenuContinuesTheIncompletePlayerAndOpensItsScreens()
    {
        // Only a completed player exists, so Continue must start disabled.
        PlayerManager.CreatePlayer(new Player { name = "Bia", complete = true });
        var menu = MainMenu();
        Assert.False(Get<Selectable>(menu, "continueButton").interactable);
        menu.NewGame();
        Frames(1);
        Assert.Equal("Register", Scene);

        // An incomplete player is created and then deselected. ContinueGame must find and select
        // it on its own and restore the save slot that CreatePlayer returned.
        int open = PlayerManager.CreatePlayer(new Player { name = "Ana" });
        PlayerManager.SelectPlayer((Player)null);
        menu = MainMenu();
        Assert.True(Get<Selectable>(menu, "continueButton").interactable);
        menu.ContinueGame();
        Frames(1);
        Assert.Equal("Ana", PlayerManager.GetCurrentPlayer().name);
        Assert.Equal(open, SaveManager.GetSlot());
        Assert.Equal("Game", Scene);

        menu = MainMenu();
        var shown = new List<UIScreen>();
        var screens = new UIScreen[] { Make<UIScreenTutorialMessage>(), Make<UIScreenSettings>(), Make<UIScreenRanking>(r => Set(r, "ranking", Ranking())) };
        // Each screen records itself when shown. The Equal on the list checks that every menu
        // button opened its own screen, and in call order.
        foreach (var s in screens) s.onShow.AddListener(() => shown.Add(s));
        menu.ShowHelp();
        menu.ShowSettings();
        menu.ShowRanking();
        Assert.Equal(screens, shown);
    }

    /// <summary>
    /// Sets one streaming URL per gender and Tutorial_1 as the scene that follows the video.
    /// </summary>
    static VideoController Video(string man, string woman) => Make<VideoController>(v =>
    {
        Set(v, "streamingUrlForMan", man);
        Set(v, "streamingUrlForWoman", woman);
        Set(v, "nextScene", "Tutorial_1");
    });

    [Fact]
    public void IntroVideoPlaysThePlayersGenderThenLoadsTheNextScene()
    {
        // With "Feminino" selected, the URL chosen must be the one for woman.
        PlayerManager.SelectPlayer(new Player { genre = "Feminino" });
        var video = Video("man.mp4", "woman.mp4");
        var player = video.GetComponent<VideoPlayer>();
        // Playback is only checked at 2.1 s, because the other video test shows the controller
        // acts about 2 s after it starts, not at once.
        Seconds(2.1f);
        Assert.True(player.isPlaying);
        Assert.EndsWith("woman.mp4", player.url);
        // At 0.2 s before the clip's length no scene is loaded yet. By 0.1 s after it, Tutorial_1
        // is active and the video object is disabled.
        Seconds((float)player.length - 0.2f);
        Assert.Equal("", Scene);
        Seconds(0.3f);
        Assert.Equal("Tutorial_1", Scene);
        Assert.False(video.gameObject.activeSelf);
    }

    [Fact]
    public void IntroVideoEndsOnSkipOrWithoutAUrlForTheGender()
    {
        int loads = 0;
        // The registered callback runs on each load of Tutorial_1, so loads counts scene loads.
        StandIn.RegisterScene("Tutorial_1", () => loads++);
        var video = Video("man.mp4", "woman.mp4");
        Seconds(2.1f);
        video.Skip();
        Frames(1);
        Assert.Equal(1, loads);

        // With an empty URL for the selected gender nothing plays. The next scene loads at the
        // same delay: none at 1.9 s, one more by 2.1 s.
        PlayerManager.SelectPlayer(new Player { genre = "Masculino" });
        video = Video("", "woman.mp4");
        Seconds(1.9f);
        Assert.Equal(1, loads);
        Seconds(0.2f);
        Assert.Equal(2, loads);
    }

    /// <summary>
    /// The finish screen starts with its continue group hidden. Completed treats that group
    /// becoming active as the tutorial being done.
    /// </summary>
    static UIScreenTutorialFinish FinishScreen() =>
        Make<UIScreenTutorialFinish>(f => Get<CanvasGroup>(f, "continueGroup").gameObject.SetActive(false));

    static bool Completed(UIScreenTutorialFinish f) => Get<CanvasGroup>(f, "continueGroup").gameObject.activeSelf;

    [Fact]
    public void TutorialRunsFromTheMessageAndGoesBackToTheSceneItLeft()
    {
        MovePlayer avatar = null;
        UIScreenTutorialFinish finish = null;
        // Scene callbacks build each tutorial's contents when it loads, so avatar and finish
        // always point at the objects of the scene now active.
        StandIn.RegisterScene("Tutorial_1", () =>
        {
            avatar = Make<MovePlayer>(m => m.gameObject.AddComponent<NavMeshAgent>());
            Make<UIScreenTutorial1>();
            finish = FinishScreen();
        });
        StandIn.RegisterScene("Tutorial_2", () => finish = FinishScreen());
        // Starting in MainMenu makes it the scene to go back to, which is why the exit button is
        // shown here but hidden in the next test.
        Load("MainMenu");
        Make<UIScreenTutorialMessage>().LoadScene();
        Frames(2);
        Assert.Equal("Tutorial_1", Scene);
        Assert.True(Get<Button>(finish, "exitButton").gameObject.activeSelf);
        Assert.False(Completed(finish));
        // One move of the avatar is enough to complete Tutorial 1.
        avatar.MoveTo(Vector3.forward);
        Assert.True(Completed(finish));

        finish.NextTutorial();
        Frames(1);
        Assert.Equal("Tutorial_2", Scene);
        // GoBack still knows MainMenu after passing through two tutorial scenes.
        finish.GoBack();
        Frames(1);
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void TutorialFinishRoutesWithoutASceneToGoBackTo()
    {
        // Tutorial_7 is loaded directly, with no scene to go back to, so the skip button shows and
        // the exit button stays hidden.
        Load("Tutorial_7");
        var finish = FinishScreen();
        Assert.True(Get<Button>(finish, "skipButton").gameObject.activeSelf);
        Assert.False(Get<Button>(finish, "exitButton").gameObject.activeSelf);
        // NextTutorial after the last tutorial wraps round to Tutorial_1.
        finish.NextTutorial();
        Frames(1);
        Assert.Equal("Tutorial_1", Scene);
        FinishScreen().GoBack();
        Frames(1);
        Assert.Equal("MainMenu", Scene);
        // MainMenu is now active and is no tutorial, so NextTutorial from there also leads to
        // MainMenu.
        FinishScreen().NextTutorial();
        Frames(1);
        Assert.Equal("MainMenu", Scene);

        var steps = Make<UIScreenTutorialSteps>();
        bool shown = false;
        steps.onShow.AddListener(() => shown = true);
        FinishScreen().ShowSteps();
        Assert.True(shown);
        steps.LoadScene("Tutorial_4");
        Frames(1);
        Assert.Equal("Tutorial_4", Scene);
    }

    [Fact]
    public void TutorialStepsFinishOnTheirActions()
    {
        // The finish screen is made first so the step screens made later can report to it.
        var finish = FinishScreen();
        var room = new GameObject().AddComponent<Renderer>();
        var wall = new Material();
        var preloader = Make<Preloader>(active: false);
        var fake = Make<UILoadingSceneFake>(f =>
        {
            Set(f, "preloader", preloader);
            // Of three fake rooms only the second changes a material. Seeing the wall material on
            // the room therefore shows the second room was entered.
            Set(f, "scenes", new[] { FakeRoom(), FakeRoom(new UILoadingSceneFake.ChangeFake { target = room, newMaterial = wall }), FakeRoom() });
        });
        var label = Make<TextMeshProUGUI>();
        var step2 = Make<UIScreenTutorial2>(t => { Set(t, "loadFake", fake); Set(t, "sceneNameField", label); });
        // One frame passes before the click so step2 has started.
        Frames(1);
        // Timeline: at 1.5 s the preloader is on and the second room's change is applied. By 2.5 s
        // the preloader is off and the label shows that room's title.
        step2.OnClickNextButton();
        Seconds(1.5f);
        Assert.True(preloader.gameObject.activeSelf);
        Assert.Equal(wall, room.sharedMaterial);
        Seconds(1f);
        Assert.False(preloader.gameObject.activeSelf);
        Assert.Equal("Sala do\n Tutorial B", label.text);
        Assert.False(Completed(finish));
        step2.OnDragRequest();
        Assert.True(Completed(finish));

        var hide = new GameObject();
        var show = new GameObject();
        show.SetActive(false);
        // Hides the continue group again before each Finish, so each assertion proves that step
        // completed the tutorial on its own.
        Get<CanvasGroup>(finish, "continueGroup").gameObject.SetActive(false);
        Make<UIScreenTutorial3>(t => Set(t, "hideObjectsInFinish", new[] { hide })).Finish();
        Assert.True(Completed(finish));
        Assert.False(hide.activeSelf);
        hide.SetActive(true);
        Get<CanvasGroup>(finish, "continueGroup").gameObject.SetActive(false);
        Make<UIScreenTutorial4>(t => { Set(t, "hideObjectsInFinish", new[] { hide }); Set(t, "showObjectsInFinish", new[] { show }); }).Finish();
        Assert.True(Completed(finish));
        Assert.False(hide.activeSelf);
        Assert.True(show.activeSelf);
    }

    /// <summary>
    /// Bar reads slider i of the items the progress view builds from item0.
    /// </summary>
    static UIProgressLevel Progress() => Make<UIProgressLevel>(p => Set(p, "item0", Make<UIProgressLevelItem>()));

    static float Bar(UIProgressLevel p, int i) => Get<Slider>(Get<UIProgressLevelItem[]>(p, "items")[i], "slider").value;

    UIScreenHUD Hud() => Make<UIScreenHUD>(h =>
    {
        Set(h, "progressView", Progress());
        Set(h, "playerGameData", data);
        Set(h, "alerts", alerts);
        Set(h, "stars", ScriptableObject.CreateInstance<StarDB>());
        Set(h, "map", map);
        Set(h, "scoreView", Make<UIScore>());
    });

    /// <summary>
    /// Tutorial 6 fills its own bars with 1 and 0.5. Tutorial 7 sets the HUD's second bar to 0.2,
    /// brings back the tutorial background, and makes the close button lead to MainMenu.
    /// </summary>
    [Fact]
    public void TutorialSixSeedsItsBarAndSevenClosesToTheMainMenu()
    {
        var progress = Progress();
        Make<UIScreenTutorial6>(t => Set(t, "progress", progress));
        var hud = Hud();
        Get<Image>(hud, "tutorialBackground").gameObject.SetActive(false);
        Make<UIScreenTutorial7>();
        Seconds(0.5f);
        Assert.Equal(new[] { 1f, 0.5f }, new[] { Bar(progress, 0), Bar(progress, 1) });
        Assert.Equal(0.2f, Bar(hud.GetProgress(), 1));
        Assert.True(Get<Image>(hud, "tutorialBackground").gameObject.activeSelf);
        hud.GetTutorialCloseButton().onClick.Invoke();
        Frames(1);
        Assert.Equal("MainMenu", Scene);
    }

    static UILoadingSceneFake.SceneFake FakeRoom(params UILoadingSceneFake.ChangeFake[] changes) => new UILoadingSceneFake.SceneFake { changes = changes };

    /// <summary>
    /// Menu is first in the build list and D is not on the map. Loading A, B or C builds a room,
    /// and D loads empty. The test then starts in A.
    /// </summary>
    void Rooms()
    {
        StandIn.SetBuildScenes("Menu", "A", "B", "C", "D");
        foreach (var n in map.scenes) StandIn.RegisterScene(n.sceneName, Room);
        StandIn.RegisterScene("D", () => { });
        Load("A");
    }

    /// <summary>
    /// Holds what a room scene contains. PlayerMode falls back to A, and the new-scene screen reads
    /// the shared map, data and alerts.
    /// </summary>
    void Room()
    {
        Make<AutoSave>();
        Make<PlayerMode>(m =>
        {
            Set(m, "data", data);
            Set(m, "fallbackSceneName", "A");
            Set(m, "alerts", alerts);
            Set(m, "stars", ScriptableObject.CreateInstance<StarDB>());
            Set(m, "documents", ScriptableObject.CreateInstance<DocumentDB>());
        });
        Make<UIScreenNewScene>(n => { Set(n, "map", map); Set(n, "playerGameData", data); Set(n, "alertDB", alerts); });
    }

    UILoadingScene Loader() => Make<UILoadingScene>(l =>
    {
        // The preloader is a child of the loader and starts inactive, so its becoming active marks
        // a load in progress.
        Set(l, "preloader", Make<Preloader>(parent: l.transform, active: false));
        Set(l, "playerGameData", data);
        Set(l, "map", map);
    });

    UIScreenMap MapScreen() => Make<UIScreenMap>(s =>
    {
        Set(s, "data", map);
        Set(s, "playerGameData", data);
        // The template sits under the map's modal. UIButtonComplex receives clicks and the
        // CanvasGroup alpha shows whether the room is locked.
        Set(s, "itemTemplate", Make<UIMapItem>(i =>
        {
            i.gameObject.AddComponent<UIButtonComplex>();
            i.gameObject.AddComponent<CanvasGroup>();
            Set(i, "alerts", alerts);
        }, Get<CanvasGroup>(s, "modal").transform));
    });

    static void Click(Component item) => item.GetComponent<UIButtonComplex>().OnPointerClick(new PointerEventData(null));

    /// <summary>
    /// In phase 1 room B shows at alpha 0.2 and a click is ignored. In phase 2 it shows at 1, and a
    /// click turns the preloader on the next frame. At 0.5 s the scene is still A, by 1.1 s it is
    /// B, and the fade is fully opaque. After 1.5 s more the preloader and fade are gone, and the
    /// new-scene screen shows the title without its line break.
    /// </summary>
    [Fact]
    public void MapOpensARoomFromPhaseTwoThroughTheLoader()
    {
        Rooms();
        var loader = Loader();
        var preloader = Get<Preloader>(loader, "preloader").gameObject;
        var fade = Get<Image>(loader, "foregroundImage");
        var hud = Hud();
        var mapScreen = MapScreen();
        Seconds(1f);
        data.SetPhase(1);
        hud.ShowMap();
        var items = Get<List<UIMapItem>>(mapScreen, "items");
        Assert.Equal("Sala\nB", Get<TextMeshProUGUI>(items[1], "label").text);
        Assert.Equal(0.2f, items[1].GetComponent<CanvasGroup>().alpha);
        Click(items[1]); // locked below phase 2
        Seconds(2f);
        Assert.Equal("A", Scene);

        data.SetPhase(2);
        hud.ShowMap();
        Assert.Equal(1f, items[1].GetComponent<CanvasGroup>().alpha);
        Click(items[1]);
        Frames(1);
        Assert.True(preloader.activeSelf);
        Seconds(0.5f);
        Assert.Equal("A", Scene);
        Seconds(0.6f);
        Assert.Equal("B", Scene);
        // Runs after the room's data is reloaded, so the save made before leaving must have
        // recorded B.
        Assert.Equal("B", data.GetSceneName()); // read back from the save made before leaving
        Assert.Equal(1f, fade.color.a);
        Seconds(1.5f);
        Assert.False(preloader.activeSelf);
        Assert.False(fade.gameObject.activeSelf);
        var about = UIScreen.GetScreen<UIScreenNewScene>();
        Assert.Equal("SalaB", Get<TextMeshProUGUI>(about, "titleLabel").text);
        Assert.Equal("Sobre B", Get<TextMeshProUGUI>(about, "descriptionLabel").text);
    }

    /// <summary>
    /// The drag request's two gradients are sized 200 by 100. A left request is wired to the
    /// previous room and a right request to the next. An event system with the custom input module
    /// receives the pointer.
    /// </summary>
    EventSystem Swiper(UILoadingScene loader)
    {
        Make<UIDraggingRequest>(d =>
        {
            foreach (var g in new[] { "leftGradient", "rightGradient" }) Get<RectTransform>(d, g).sizeDelta = new Vector2(200, 100);
            Get<UnityEvent>(d, "onLeftRequest").AddPersistentListener((UnityAction)loader.LoadPrevRoom);
            Get<UnityEvent>(d, "onRightRequest").AddPersistentListener((UnityAction)loader.LoadNextRoom);
        });
        return Make<EventSystem>(e => e.gameObject.AddComponent<CustomStandaloneInputModule>());
    }

    /// <summary>
    /// Presses at x 500 and waits two frames. The pointer then moves 60 px in the swipe's
    /// direction, then dx further. For dx 400 that is 500, 560, then 960. The button is released
    /// and 2 s pass.
    /// </summary>
    static void Swipe(float dx, System.Action press = null)
    {
        Input.SetMousePosition(new Vector3(500, 300));
        Input.SetMouseButton(0, true);
        press?.Invoke();
        Frames(2);
        Input.SetMousePosition(new Vector3(500 + Mathf.Sign(dx) * 60, 300));
        Frames(1);
        Input.SetMousePosition(new Vector3(500 + Mathf.Sign(dx) * 60 + dx, 300));
        Frames(1);
        Input.SetMouseButton(0, false);
        Seconds(2f);
    }

    [Fact]
    public void SwipesAskForTheNeighbourRoomsWhichWrap()
    {
        Rooms();
        var loader = Loader();
        var events = Swiper(loader);
        // A press that a control claims, or one over the UI layer, is no swipe.
        var control = Make<UIInputEventUse>();
        // The control claims the press, so this swipe must change nothing.
        Swipe(400, () => control.OnPointerDown(new PointerEventData(events)));
        // Clears the selection left by that press so it cannot block the next swipes.
        events.SetSelectedGameObject(null);
        var module = events.GetComponent<CustomStandaloneInputModule>();
        // Layer 5 is Unity's built-in UI layer, so a press over that object is not a swipe either.
        module.GetPointerData().pointerEnter = new GameObject { layer = 5 };
        Swipe(400);
        Assert.Equal("A", Scene);
        module.GetPointerData().pointerEnter = null;
        Swipe(400);
        Assert.Equal("C", Scene); // back from the first room wraps to the last

        // Builds a fresh drag request before swiping the other way.
        Swiper(loader);
        Swipe(-400);
        Assert.Equal("A", Scene); // and on from the last to the first, a room already seen: no description
        Seconds(1f);
        // A 1 s wait lets the new-scene screen appear before its title is read.
        Assert.Equal("", Get<TextMeshProUGUI>(UIScreen.GetScreen<UIScreenNewScene>(), "titleLabel").text);

        // D is not on the map, so LoadNextRoom has no neighbour and D stays loaded.
        Load("D"); // not on the map
        loader.LoadNextRoom();
        Seconds(2f);
        Assert.Equal("D", Scene);
    }
}
