// Jobs 11 (walk by clicking) and 12 (NPC behaviour).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static CursorController.CURSOR_TYPE;
using static CursorController.CURSOR_STATE;

/// <summary>
/// Checks click-to-walk, avatar spawning, cursor, camera zoom, ground markers, NPC patrols and
/// animator state behaviours by building objects with Make, filling private fields through Set and
/// Get, then advancing time with Frames or Seconds before asserting. Walk targets append request,
/// cancel and complete entries to one shared log, so a single list shows the order of events. Some
/// tests end by asserting StandIn.errors is empty, so an error raised anywhere along the way fails
/// them.
/// </summary>
public class AvatarNpcTests : GameTest
{
    // A prefab: an active object under an inactive holder, so only its copies wake.
    static MovePlayer Avatar(Transform prefabs, string name)
    {
        // A stopping distance of 0.5 is why the avatar may end up to 0.5 short of a target, and
        // why a walk to x = 4 is expected to stop at x = 3.5.
        var avatar = Make<MovePlayer>(m => m.gameObject.AddComponent<NavMeshAgent>().stoppingDistance = 0.5f, prefabs);
        // Instantiate copies keep this name with a (Clone) suffix, which is how the spawn tests
        // tell the female prefab from the male one.
        avatar.name = name;
        return avatar;
    }

    /// <summary>
    /// Each target gets a position and three listeners that append the given name plus the event,
    /// so one list records the order across several targets.
    /// </summary>
    static TargetPlayer Target(Vector3 at, List<string> log, string name) => Make<TargetPlayer>(t =>
    {
        Get<Transform>(t, "targetTransform").position = at;
        Get<UnityEvent>(t, "onRequest").AddListener(() => log.Add(name + " request"));
        Get<UnityEvent>(t, "onCancel").AddListener(() => log.Add(name + " cancel"));
        Get<UnityEvent>(t, "onComplete").AddListener(() => log.Add(name + " complete"));
    });

    /// <summary>
    /// The click time is the current unscaled time, so the press counts as short; a click time
    /// three seconds old is expected to be ignored.
    /// </summary>
    static void Click(TargetPlayer t) => t.OnPointerClick(new PointerEventData(null) { clickTime = Time.unscaledTime });

    [Fact]
    public void ClickedTargetWalksTheSpawnedAvatarThere()
    {
        PlayerManager.SelectPlayer(new Player { genre = "Feminino" });
        var prefabs = new GameObject("prefabs");
        prefabs.SetActive(false);
        var female = Avatar(prefabs.transform, "female");
        Make<PlayerSpawn>(s => { Set(s, "playerFemale", female); Set(s, "playerMale", Avatar(prefabs.transform, "male")); });
        var follower = Make<StartFollowPlayer>();
        var log = new List<string>();
        var a = Target(new Vector3(10, 0, 0), log, "a");
        var b = Target(new Vector3(0, 0, 6), log, "b");
        Make<AutoSave>();
        Frames(1);

        var avatar = MovePlayer.current;
        Assert.Equal("female(Clone)", avatar.name);
        Click(a);
        // Clicking the second target while the first is pending cancels the first, then requests
        // the second.
        Click(b);
        Assert.Equal(new[] { "a request", "a cancel", "b request" }, log);
        // Three seconds are expected to bring the avatar within the 0.5 stopping distance of the
        // second target and log its completion.
        Seconds(3);
        Assert.Equal("b complete", log[^1]);
        Assert.True(Vector3.Distance(avatar.transform.position, new Vector3(0, 0, 6)) <= 0.5f);
        Click(b);
        Assert.Equal(4, log.Count);
        Assert.Same(avatar.transform, follower.transform.parent);
        Assert.Empty(StandIn.errors);
    }

    [Fact]
    public void SpawnGivesTheMaleAvatarAtOnceWhenAlreadyLoaded()
    {
        PlayerManager.SelectPlayer(new Player { genre = "Masculino" });
        // The save is loaded before PlayerSpawn exists, so the male copy is expected as soon as
        // Make returns, with no frame run.
        SaveManager.Load();
        var prefabs = new GameObject("prefabs");
        prefabs.SetActive(false);
        Make<PlayerSpawn>(s => { Set(s, "playerFemale", Avatar(prefabs.transform, "female")); Set(s, "playerMale", Avatar(prefabs.transform, "male")); });
        Assert.Equal("male(Clone)", MovePlayer.current.name);
        Seconds(1);
        Assert.Equal(new Vector3(0, 0, 1.5f), MovePlayer.current.transform.position);

        // A profile made on the profiles screen with the female option gets the female avatar on the next load.
        Make<PlayerUIExample>();
        GUIHost.Press("Create");
        Frames(1);
        GUIHost.Flip("Feminino");
        GUIHost.Press("Criar");
        Frames(2);
        // Profiles are listed newest first, as the profiles screen test shows, so index 0 is the
        // one just created.
        PlayerManager.SelectPlayer(PlayerManager.GetPlayers()[0]);
        SaveManager.Load();
        Assert.Equal("female(Clone)", MovePlayer.current.name);
    }

    [Fact]
    public void ClickIgnoresLongOrDraggedPressesAndWalksToTheHitPoint()
    {
        var avatar = Make<MovePlayer>(m => m.gameObject.AddComponent<NavMeshAgent>().stoppingDistance = 0.5f);
        var log = new List<string>();
        var t = Target(Vector3.zero, log, "t");
        // With no target transform, the walk goes to the click's raycast hit point instead.
        Set(t, "targetTransform", null);
        Get<Transform>(t, "targetLookTransform").position = new Vector3(4, 0, 10);
        Frames(1);
        var hit = new RaycastResult { worldPosition = new Vector3(4, 0, 0) };
        t.OnPointerClick(new PointerEventData(null) { clickTime = Time.unscaledTime - 3, pointerCurrentRaycast = hit });
        // This press differs only by a current position of (200, 0) and is expected to be ignored
        // as a drag.
        t.OnPointerClick(new PointerEventData(null) { clickTime = Time.unscaledTime, position = new Vector2(200, 0), pointerCurrentRaycast = hit });
        Assert.Empty(log);
        t.OnPointerClick(new PointerEventData(null) { clickTime = Time.unscaledTime, pointerCurrentRaycast = hit });
        Seconds(3);
        Assert.Equal(new[] { "t request", "t complete" }, log);
        // Hit at x = 4 with a stopping distance of 0.5: the avatar is expected to stop at x = 3.5.
        Assert.Equal(new Vector3(3.5f, 0, 0), avatar.transform.position);
        // It faces the look transform: (4, 0, 10) minus the stop point (3.5, 0, 0) gives the
        // direction (0.5, 0, 10), checked within one degree.
        Assert.True(Quaternion.Angle(avatar.transform.rotation, Quaternion.LookRotation(new Vector3(0.5f, 0, 10))) < 1);
        Assert.Contains(Object.FindObjectsOfType<Transform>(), m => m.name == "spawnPrefabInPoint(Clone)" && m.position == new Vector3(4, 0, 0));
    }

    static CursorController.CursorData Look(CursorController.CURSOR_TYPE type, CursorController.CURSOR_STATE state, Texture2D texture)
        => new CursorController.CursorData { cursorType = type, cursorState = state, cursorTexture = texture };

    [Fact]
    public void CursorShowsTheHandOverInteractableButtonsAndPressedWhileHeld()
    {
        Texture2D arrow = new Texture2D(1, 1), hand = new Texture2D(1, 1), pressed = new Texture2D(1, 1);
        Make<CursorController>(c => Set(c, "cursors", new[] { Look(ARROW, UP, arrow), Look(HAND, UP, hand), Look(HAND, DOWN, pressed) }));
        var on = Make<UIButtonCursor>(b => b.gameObject.AddComponent<Button>());
        var off = Make<UIButtonCursor>(b => b.gameObject.AddComponent<Button>().interactable = false);
        Frames(1);
        Assert.Same(arrow, Cursor.texture);
        off.OnPointerEnter(null);
        Assert.Same(arrow, Cursor.texture);
        on.OnPointerEnter(null);
        Assert.Same(hand, Cursor.texture);
        // Holding mouse button 0 over the button switches from the HAND UP texture to the HAND
        // DOWN one after a frame.
        Input.SetMouseButton(0, true);
        Frames(1);
        Assert.Same(pressed, Cursor.texture);
        Input.SetMouseButton(0, false);
        Frames(1);
        // Disabling the hovered button restores the arrow at once, with no pointer exit and no
        // further frame.
        on.gameObject.SetActive(false);
        Assert.Same(arrow, Cursor.texture);
    }

    [Fact]
    public void CameraZoomsByScrollWithinItsLimitsAndPansToAZoomTarget()
    {
        var zoom = Make<CameraZoom>(z => z.gameObject.AddComponent<Cinemachine.CinemachineVirtualCamera>());
        var lens = zoom.GetComponent<Cinemachine.CinemachineVirtualCamera>();
        Input.SetAxis("Mouse ScrollWheel", -1);
        // Thirty frames of scrolling down are expected to end at an orthographic size of 10, and
        // scrolling up at 5: the limits in the test name.
        Frames(30);
        Assert.Equal(10, lens.m_Lens.OrthographicSize);
        Input.SetAxis("Mouse ScrollWheel", 1);
        Frames(30);
        Assert.Equal(5, lens.m_Lens.OrthographicSize);
        var target = new GameObject("target").transform;
        target.position = new Vector3(3, 0, 0);
        zoom.ZoomIn(target, 2, 1);
        Seconds(1);
        Assert.Equal(target.position, lens.m_Follow.position);
        Assert.Equal(2, lens.m_Lens.OrthographicSize);
        zoom.ZoomOut(1);
        Seconds(1);
        Assert.Same(Get<Transform>(zoom, "player"), lens.m_Follow);
        Assert.Equal(5, lens.m_Lens.OrthographicSize);
    }

    [Fact]
    public void MarkersSitOnTheGroundBelowAndOverTheirWorldPoint()
    {
        // SetHit sets what the next raycast reports: a hit 30 units below leaves the new marker at
        // the origin, while one 3 units below moves it there on Apply.
        Physics.SetHit(new RaycastHit { point = new Vector3(1, -30, 0) });
        var marker = Make<PositionInGround>(p => Set(p, "groundMask", (LayerMask)(-1)));
        Assert.Equal(Vector3.zero, marker.transform.position);
        Physics.SetHit(new RaycastHit { point = new Vector3(1, -3, 0) });
        marker.Apply();
        Assert.Equal(new Vector3(1, -3, 0), marker.transform.position);

        Camera.SetMain(Make<Camera>());
        var canvas = Make<Canvas>(c => ((RectTransform)c.transform).sizeDelta = new Vector2(1000, 500));
        // The target sits at half the screen width and a quarter of its height, expected as
        // anchored position (500, 125) on a 1000 by 500 canvas.
        var label = Make<WorldToCanvas>(w => Get<Transform>(w, "target").position = new Vector3(Screen.width / 2f, Screen.height / 4f, 0), canvas.transform);
        Frames(1);
        Assert.Equal(new Vector2(500, 125), ((RectTransform)label.transform).anchoredPosition);
    }

    static FSMBehaviour Npc(FSMBehaviour.InitState mode) => Make<FSMBehaviour>(f =>
    {
        f.gameObject.AddComponent<NavMeshAgent>();
        f.initState = mode;
        f.pos = new List<Vector4> { new Vector4(7, 0, 0, 90), new Vector4(7, 0, 7, 0) };
        f.tempStandByMin = f.tempStandByMax = 0.5f;
    });

    [Fact]
    public void WalkingNpcIdlesThenPatrolsItsPoints()
    {
        var walker = Npc(FSMBehaviour.InitState.walk);
        var sitter = Npc(FSMBehaviour.InitState.idle);
        // The walker is expected to stay put for 0.9 seconds, then to be 2 to 5 units along x by
        // the two-second mark.
        Seconds(0.9f);
        Assert.Equal(Vector3.zero, walker.transform.position);
        Seconds(1.1f);
        float x = walker.transform.position.x;
        Assert.InRange(x, 2f, 5f);
        walker.StopMov();
        Seconds(1);
        Assert.Equal(x, walker.transform.position.x);
        walker.ResumeMov();
        Seconds(5);
        Assert.Equal(new Vector3(7, 0, 7), walker.transform.position);
        Seconds(2.25f); // the patrol's end sends it back to idle, and the next patrol starts at the first point
        Assert.Equal(new Vector3(7, 0, 0), walker.transform.position);
        Assert.Equal(Vector3.zero, sitter.transform.position);
        Assert.Empty(StandIn.errors);
    }

    [Fact]
    public void AnimatorStatesPickAnAnimationRestoreTheirSpeedAndSoundTheirMarks()
    {
        var anim = Make<Animator>();
        var pick = ScriptableObject.CreateInstance<RandomAni>();
        pick.qtdAnim = 3;
        pick.tempAnimMin = pick.tempAnimMax = 0.5f;
        pick.OnStateEnter(anim, default, 0);
        // Each step calls OnStateUpdate and then advances one frame, because the loop's increment
        // part runs Frames(1) after the body.
        void Run(int frames) { for (int i = 0; i < frames; i++, Frames(1)) pick.OnStateUpdate(anim, default, 0); }
        // Twenty-five updates keep id at -1; ten more are expected to pick one of the qtdAnim = 3
        // animations, 0 to 2.
        Run(25);
        Assert.Equal(-1, anim.GetInteger("id"));
        Run(10);
        Assert.InRange(anim.GetInteger("id"), 0, 2);

        ScriptableObject.CreateInstance<DelaySpeedBehaviour>().OnStateEnter(anim, default, 0);
        Assert.Equal(0, anim.speed);
        Seconds(4.1f);
        Assert.Equal(1, anim.speed);

        var sound = ScriptableObject.CreateInstance<AnimationSoundByTimeBehaviour>();
        var step = AudioClip.Create("passo", 0.1f);
        Set(sound, "data", new[] { new AnimationSoundByTimeBehaviour.AnimationSoundData { normalizedTime = 0.5f, randomClips = new[] { step } } });
        // Entering at normalized time 2.3 and updating to 2.4 stays below this cycle's 0.5 mark,
        // so nothing plays and no AudioSource exists yet.
        sound.OnStateEnter(anim, new AnimatorStateInfo { normalizedTime = 2.3f }, 0);
        sound.OnStateUpdate(anim, new AnimatorStateInfo { normalizedTime = 2.4f }, 0);
        Assert.Null(anim.GetComponent<AudioSource>());
        sound.OnStateUpdate(anim, new AnimatorStateInfo { normalizedTime = 2.6f }, 0);
        Assert.Equal(new[] { step }, anim.GetComponent<AudioSource>().oneShots);
        // A mark near the cycle's end sounds on the frame that wraps past it.
        Set(sound, "data", new[] { new AnimationSoundByTimeBehaviour.AnimationSoundData { normalizedTime = 0.98f, randomClips = new[] { step } } });
        sound.OnStateUpdate(anim, new AnimatorStateInfo { normalizedTime = 2.95f }, 0);
        // From 2.95 to 3.05 the cycle fraction goes from 0.95 and wraps to 0.05, passing the 0.98
        // mark, so a second one-shot is expected.
        sound.OnStateUpdate(anim, new AnimatorStateInfo { normalizedTime = 3.05f }, 0);
        Assert.Equal(2, anim.GetComponent<AudioSource>().oneShots.Count);
    }
}
