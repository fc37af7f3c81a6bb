// Job 16: NPC dialogue.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives NPC dialogue through the dialogue screen: Scene builds the player's data, the screen and
/// an NPC whose conditional dialogue depends on an alert and the phase. Each test then starts a
/// dialogue, picks answers with Choose and reads the screen's labels and active buttons. The shared
/// PlayerGameData lets tests compare points before and after a dialogue completes.
/// </summary>
public class DialogueTests : GameTest
{
    /// <summary>
    /// A fresh PlayerGameData per test, since xUnit builds a new instance of the class for each
    /// test.
    /// </summary>
    readonly PlayerGameData data = ScriptableObject.CreateInstance<PlayerGameData>();
    UIScreenDialogue screen;

    // Three sentences: the first answers "Sim" (to the second) or "Não" (to the last); the second reads on to the last.
    static Dialogue Graph(string speaker)
    {
        var d = ScriptableObject.CreateInstance<Dialogue>();
        var s = Enumerable.Range(0, 3).Select(_ => d.AddNode<DialogueSentence>()).ToArray();
        // The blank line splits the text into balloons and {{USER}} is replaced, so for a female
        // profile the first balloon is expected to read Olá, gestora!
        s[0].data = new DialogueSentenceData { name = speaker, Text = "Olá, {{USER}}!\n\nTemos um problema." };
        s[0].answers = new[] { "Sim", "Não" };
        // A single line break stays inside one balloon.
        s[1].data = new DialogueSentenceData { name = speaker, Text = "Vamos ver.\nVenha comigo." };
        // One empty answer is expected to show as Ler mais, and a sentence with no answers as
        // Concluir.
        s[1].answers = new[] { "" };
        s[2].data = new DialogueSentenceData { name = speaker, Text = "Até logo." };
        s[0].GetOutputPort("answers 0").Connect(s[1].GetInputPort("input"));
        s[0].GetOutputPort("answers 1").Connect(s[2].GetInputPort("input"));
        s[1].GetOutputPort("answers 0").Connect(s[2].GetInputPort("input"));
        return d;
    }

    // The scene: the player's stats, the dialogue screen and an NPC whose alert has a dialogue of its own.
    NPCDialogue Scene(Alert alert, Dialogue forAlert, Dialogue byDefault, int phase)
    {
        PlayerManager.SelectPlayer(new Player { genre = "Feminino" });
        Make<PlayerMode>(p =>
        {
            Set(p, "data", data);
            Set(p, "alerts", ScriptableObject.CreateInstance<AlertDB>());
            Set(p, "stars", ScriptableObject.CreateInstance<StarDB>());
            Set(p, "documents", ScriptableObject.CreateInstance<DocumentDB>());
        });
        Make<AutoSave>();
        data.SetPhase(phase);
        var maps = ScriptableObject.CreateInstance<SceneMap>();
        // The line break in the scene title is expected to show as a space in the ambient label.
        maps.scenes = new[] { new SceneData { sceneName = SceneManager.GetActiveScene().name, title = "Sala da\nDiretoria" } };
        screen = Make<UIScreenDialogue>(s =>
        {
            Set(s, "maps", maps);
            Get<CanvasGroup>(s, "bodyGroup").gameObject.AddComponent<VerticalLayoutGroup>();
            // Each template gets a TextMeshProUGUI child, which is where the tests read a button's
            // answer and a balloon's text.
            foreach (var field in new[] { "buttonTemplate", "balloonTemplate" })
                new GameObject("label", typeof(TextMeshProUGUI)).transform.SetParent(((Component)Get(s, field)).transform, false);
        });
        // The alert's dialogue applies only while the alert is activated; otherwise, or in phase 1
        // as the second test shows, the default dialogue is used.
        var condition = new NPCDialogue.DialogueByCondition { alert = alert, dialogue = forAlert, condition = new NPCDialogue.AlertCondition { activated = true } };
        var npc = Make<NPCDialogue>(n =>
        {
            Set(n, "dialogues", new[] { condition });
            Set(n, "defaultDialogue", byDefault);
            Set(n, "playerGameData", data);
        });
        Frames(1);
        return npc;
    }

    /// <summary>
    /// Only active buttons count, so answer indexes match the buttons the player sees.
    /// </summary>
    Button[] Buttons() => Get<Button[]>(screen, "buttons").Where(b => b.gameObject.activeSelf).ToArray();
    string[] Answers() => Buttons().Select(b => b.GetComponentInChildren<TextMeshProUGUI>().text).ToArray();
    string Label(string field) => Get<TextMeshProUGUI>(screen, field).text;
    bool Shown => Get<CanvasGroup>(screen, "modal").gameObject.activeSelf;

    void Choose(int answer)
    {
        Buttons()[answer].OnPointerClick(new PointerEventData(null));
        // Each click is followed by one second before the screen is read again.
        Seconds(1);
    }

    [Fact]
    public void NpcDialogueRunsSentenceBySentenceThenCompletesOnce()
    {
        var alert = ScriptableObject.CreateInstance<Alert>();
        alert.Active();
        var npc = Scene(alert, Graph("Diretora"), Graph("Zelador"), 2);
        int completions = 0;
        Get<UnityEvent>(npc, "onComplete").AddListener(() => completions++);
        int points = data.GetPoints();

        npc.StartDialogue();
        Seconds(1);
        Assert.True(Shown);
        Assert.Equal("FALA 1 DE 3", Label("amountLabel"));
        Assert.Equal("Diretora", Label("headerLabel"));
        Assert.Equal("Sala da Diretoria", Label("ambientLabel"));
        Assert.Equal("Olá, gestora!", Get<List<RectTransform>>(screen, "balloons")[0].GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.Equal(new[] { "Sim", "Não" }, Answers());

        Choose(0);
        Assert.Equal("FALA 2 DE 3", Label("amountLabel"));
        Assert.Equal("Vamos ver.\nVenha comigo.", Get<List<RectTransform>>(screen, "balloons")[0].GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.Equal(new[] { "Ler mais" }, Answers());
        Choose(0);
        Assert.Equal("FALA 3 DE 3", Label("amountLabel"));
        Assert.Equal(new[] { "Concluir" }, Answers());
        Choose(0);
        Assert.False(Shown);
        Assert.Equal(1, completions);
        Assert.Equal(points + 5, data.GetPoints());

        // The rerun takes Não straight to the third sentence and completes again, but the points
        // stay where the first completion left them.
        npc.StartDialogue();
        Seconds(1);
        Choose(1);
        Choose(0);
        Assert.Equal(2, completions);
        Assert.Equal(points + 5, data.GetPoints());
        Assert.Empty(StandIn.errors);
    }

    [Fact]
    public void DefaultDialogueInPhaseOneOrWhenTheAlertStateDoesNotMatch()
    {
        var alert = ScriptableObject.CreateInstance<Alert>();
        alert.Active();
        var npc = Scene(alert, Graph("Diretora"), Graph("Zelador"), 1);
        npc.StartDialogue();
        Seconds(1);
        Assert.Equal("Zelador", Label("headerLabel"));
        screen.Cancel();
        data.SetPhase(2);
        // Once solved, the alert no longer matches activated = true, so the default speaker is
        // expected again.
        alert.Solve();
        npc.StartDialogue();
        Seconds(1);
        Assert.Equal("Zelador", Label("headerLabel"));
    }

    [Fact]
    public void CancelEndsTheNpcDialogueAndATriggerStartsItsOwn()
    {
        // With no alert and no conditional dialogue, only the default applies.
        var npc = Scene(null, null, Graph("Zelador"), 2);
        int completions = 0;
        Get<UnityEvent>(npc, "onComplete").AddListener(() => completions++);
        int points = data.GetPoints();
        npc.StartDialogue();
        Seconds(1);
        // Cancelling counts as a completion but adds no points.
        screen.Cancel();
        Seconds(1);
        Assert.False(Shown);
        Assert.Equal(1, completions);
        Assert.Equal(points, data.GetPoints());

        // A sentence that carries an item hands it over, with the speaker as suggestion, and is skipped.
        var dialogue = Graph("Vigia");
        var star = ScriptableObject.CreateInstance<Star>();
        ((DialogueSentence)dialogue.nodes[1]).data.item = star;
        var trigger = Make<DialogueTrigger>(t => t.dialogueFull = dialogue);
        Frames(1);
        trigger.TriggerDialogue();
        Seconds(1);
        Assert.True(Shown);
        Assert.Equal("Vigia", Label("headerLabel"));
        Choose(0);
        Assert.Equal("Vigia", star.suggestion);
        Assert.Equal("FALA 3 DE 3", Label("amountLabel"));
        Choose(0);
        Assert.False(Shown);
        Assert.Equal(1, completions);
        // The trigger's own dialogue gives the 5 points but leaves the NPC's completion count at
        // 1.
        Assert.Equal(points + 5, data.GetPoints());
    }
}
