/*
 * Shows a two-tab leaderboard of players or schools fetched from a web service. ShowPlayers and
 * ShowSchools restyle the tabs, stop the other tab's download, hide the current rows and start a
 * coroutine. That coroutine requests numOfLines records, parses them with JsonToArray and passes
 * them to FillByPlayers or FillBySchools. Rows are UIRankingItem clones of a template, held in a
 * pool that only grows and is shared by both tabs. Focus highlights one player row by index or by
 * cpf, and the focus is kept so that a later player download recolors the matching row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UIRanking : MonoBehaviour
{
    /// <summary>
    /// Used both as the record count sent with each request and as the cap on visible rows.
    /// </summary>
    [SerializeField] private int numOfLines = 7;

    [SerializeField] private Button playersButton;
    [SerializeField] private Button schoolsButton;

    [SerializeField] private Sprite tabSelectedSprite;
    [SerializeField] private Sprite tabNormalSprite;

    [SerializeField] private TextMeshProUGUI headerNameField;
    [SerializeField] private TextMeshProUGUI headerStepsField;

    [SerializeField] private UIRankingItem itemTemplate;

    /// <summary>
    /// Pool of cloned rows. Rows are hidden by Clear and reused, never destroyed, so its count is
    /// the largest number of rows shown so far.
    /// </summary>
    private List<UIRankingItem> items = new List<UIRankingItem>();
    /// <summary>
    /// Last downloaded player list, kept so Focus can look up a cpf after the download has
    /// finished.
    /// </summary>
    private PlayerRankingStruct[] players;
    private readonly Color focusColor = new Color(1f, 219f / 255f, 0f);

    /// <summary>
    /// -1 means no row is highlighted. A cpf lookup can replace this index, and the index may point
    /// past the visible rows, in which case no row is colored.
    /// </summary>
    private int lineInFocus = -1;
    private string cpfInFocus = "";

    public void Focus(int line, string cpf)
    {
        lineInFocus = line;
        cpfInFocus = cpf;
        if (players != null && !string.IsNullOrEmpty(cpf))
        {
            for (int i = 0; i < players.Length; i++)
                if (players[i].cpf == cpfInFocus)
                {
                    lineInFocus = i;
                }
        }

        // Recolors every pooled row, hidden ones included, so each row not in focus is reset to
        // white.
        for (int i = 0; i < items.Count; i++)
        {
            items[i].SetColor(i == lineInFocus ? focusColor : Color.white);
        }
    }

    public void Unfocus()
    {
        Focus(-1, "");
    }

    /// <summary>
    /// Marks the players tab as selected: it is made 56 tall and moved to last sibling so it draws
    /// over the 53-tall schools tab.
    /// </summary>
    public void ShowPlayers()
    {
        playersButton.image.sprite = tabSelectedSprite;
        schoolsButton.image.sprite = tabNormalSprite;

        RectTransform playersRect = playersButton.transform as RectTransform;
        Vector2 newSize = playersRect.sizeDelta;
        newSize.y = 56;
        playersRect.sizeDelta = newSize;
        playersRect.SetAsLastSibling();

        RectTransform schoolsRect = schoolsButton.transform as RectTransform;
        newSize = schoolsRect.sizeDelta;
        newSize.y = 53;
        schoolsRect.sizeDelta = newSize;
        schoolsRect.SetAsFirstSibling();

        headerNameField.text = "NOME DO JOGADOR";
        headerStepsField.text = "JOGADAS";

        // Stops a school download still in flight so its result cannot fill the rows after the
        // switch. StopCoroutine by name works here because both coroutines are started by name.
        StopCoroutine("DownloadSchools");
        Clear();
        StartCoroutine("DownloadPlayers");
    }

    /// <summary>
    /// Mirror of ShowPlayers, with the schools tab raised and the schools header texts set.
    /// </summary>
    public void ShowSchools()
    {
        playersButton.image.sprite = tabNormalSprite;
        schoolsButton.image.sprite = tabSelectedSprite;

        RectTransform playersRect = playersButton.transform as RectTransform;
        Vector2 newSize = playersRect.sizeDelta;
        newSize.y = 53;
        playersRect.sizeDelta = newSize;
        playersRect.SetAsFirstSibling();

        RectTransform schoolsRect = schoolsButton.transform as RectTransform;
        newSize = schoolsRect.sizeDelta;
        newSize.y = 56;
        schoolsRect.sizeDelta = newSize;
        schoolsRect.SetAsLastSibling();

        headerNameField.text = "NOME DA ESCOLA";
        headerStepsField.text = "JOGADORES";

        StopCoroutine("DownloadPlayers");
        Clear();
        StartCoroutine("DownloadSchools");
    }

    /// <summary>
    /// Hides the template and every pooled row. Rows from the previous tab stay hidden until a fill
    /// turns them on again.
    /// </summary>
    private void Clear()
    {
        itemTemplate.gameObject.SetActive(false);
        for (int i = 0; i < items.Count; i++)
            items[i].gameObject.SetActive(false);
    }

    /// <summary>
    /// Stores the list for Focus, resolves the kept cpf to an index, grows the pool and then fills
    /// the top rows in order.
    /// </summary>
    private void FillByPlayers(PlayerRankingStruct[] players)
    {
        this.players = players;
        // Example: numOfLines 7 and 3 players gives 3 rows. Pooled rows beyond length stay hidden
        // from Clear.
        int length = Mathf.Min(numOfLines, players.Length);

        // Same cpf lookup as in Focus, so a focus set before the data arrived is applied to the
        // new list. With no cpf, the index set by Focus stays.
        if (!string.IsNullOrEmpty(cpfInFocus))
        {
            for (int i = 0; i < players.Length; i++)
                if (players[i].cpf == cpfInFocus)
                {
                    lineInFocus = i;
                }
        }

        while (items.Count < length)
        {
            // Each clone goes under the template's parent, so the layout places it next to the
            // other rows.
            items.Add(Instantiate(itemTemplate, itemTemplate.transform.parent));
        }

        for (int i = 0; i < length; i++)
        {
            // Rank is the 1-based array position, so the order of the rows is the order of the
            // server's list.
            items[i].SetValue(i + 1, players[i].nome, players[i].score, players[i].numScores);
            items[i].SetColor(i == lineInFocus ? focusColor : Color.white);
            items[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The parsed JSON is read into these fields.
    /// </summary>
    [System.Serializable]
    private struct PlayerRankingStruct
    {
        public int id;
        public string nome;
        public string cpf;
        public int score;
        public string email;
        public int numScores;
    }

    /// <summary>
    /// On a network or HTTP error the error is only logged and the rows stay cleared. The request
    /// is disposed on both paths.
    /// </summary>
    private IEnumerator DownloadPlayers()
    {
        UnityWebRequest www = UnityWebRequest.Get("http://ranking.example/ranking-ws/usuario/score/lista?registros=" + numOfLines);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            PlayerRankingStruct[] players = www.downloadHandler.text.JsonToArray<PlayerRankingStruct>();
            FillByPlayers(players);
        }
        www.Dispose();
    }

    /// <summary>
    /// Same row filling as for players, but with no focus lookup: every row is white and the last
    /// column shows numEstudantes.
    /// </summary>
    private void FillBySchools(SchoolRankingStruct[] schools)
    {
        int length = Mathf.Min(numOfLines, schools.Length);
        while (items.Count < length)
        {
            items.Add(Instantiate(itemTemplate, itemTemplate.transform.parent));
        }

        for (int i = 0; i < length; i++)
        {
            items[i].SetValue(i + 1, schools[i].nome, schools[i].score, schools[i].numEstudantes);
            items[i].SetColor(Color.white);
            items[i].gameObject.SetActive(true);
        }
    }

    [System.Serializable]
    private struct SchoolRankingStruct
    {
        public int id;
        public string nome;
        public int inep;
        public int score;
        public int numScores;
        public int numEstudantes;
    }

    private IEnumerator DownloadSchools()
    {
        UnityWebRequest www = UnityWebRequest.Get("http://ranking.example/ranking-ws/escola/score/lista?registros=" + numOfLines);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            SchoolRankingStruct[] schools = www.downloadHandler.text.JsonToArray<SchoolRankingStruct>();
            FillBySchools(schools);
        }
        www.Dispose();
    }
}
