/*
 * Ends a session by totalling the points of solved alert pickables into playerGameData, marking
 * the player complete and saving all players. It then shows the player's first name and score. A
 * coroutine sends a PUT with a hand-built JSON body to register the score, filling the player's
 * ranking row with placeholders until the reply arrives. The reply sets the real position and
 * focuses the ranking on the player, and the ranking list is shown whether or not the request
 * succeeded.
 */
using System;
using System.Collections;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIScreenFinish : UIScreen
{
    [SerializeField]
    private PlayerGameData playerGameData;
    [SerializeField]
    private AlertDB alerts;

    [SerializeField]
    private TextMeshProUGUI nameField;
    [SerializeField]
    private TextMeshProUGUI scoreField;

    [SerializeField]
    private TextMeshProUGUI cellPositionField;
    [SerializeField]
    private TextMeshProUGUI cellNameField;
    [SerializeField]
    private TextMeshProUGUI cellNumScoreField;
    [SerializeField]
    private TextMeshProUGUI cellScoreField;

    [SerializeField]
    private UIRanking ranking;

    [SerializeField]
    private string menuSceneName = "MainMenu";

    [SerializeField]
    private string registerSceneName = "Register";

    public void GoToMenu() => SceneLoader.Load(menuSceneName);

    public void GoToRegister() => SceneLoader.Load(registerSceneName);

    protected override void Prepare()
    {
        base.Prepare();
        Player player = PlayerManager.GetCurrentPlayer();

        if (player == null)
        {
            // When there is no current player, a placeholder is made from a number between 1 and
            // 9998. The cpf is padded to 11 digits, so 42 becomes "00000000042".
            int number = UnityEngine.Random.Range(1, 9999);
            player = new Player
                    {
                        cpf = number.ToString("D11"),
                        email = "jogador" + number + "@gmail.com",
                        name = "Jogador " + number
                    };
        }

        int points = 0;
        for (int i = 0; i < alerts.pickables.Length; i++)
            if (alerts.pickables[i].solved)
                points += alerts.pickables[i].points;

        // Points are added, not set, so a second Prepare on the same playerGameData would add them
        // again.
        playerGameData.AddPoints(points);
        player.complete = true;
        PlayerManager.SavePlayers();

        string[] names = player.name.Split(' ');

        nameField.text = (names.Length > 0 ? names[0] : "Jogador") + "<color=white>, sua pontuação total foi:";
        // The score is padded to four digits, so 75 shows as "0075".
        scoreField.text = playerGameData.GetPoints().ToString("D4");

        // Started by name so the player is passed as the coroutine's argument.
        StartCoroutine("RegisterPlayer", player);
    }

    private void SetPlayerCellLine(int playerPosition, string playerName, int playerNumScore, int playerScore)
    {
        SetPlayerCellLine(playerPosition.ToString(), playerName, playerNumScore.ToString(), playerScore.ToString());
    }

    private void SetPlayerCellLine(string playerPosition, string playerName, string playerNumScore, string playerScore)
    {
        cellPositionField.text = $"{playerPosition}º";
        cellNameField.text = playerName;
        cellNumScoreField.text = playerNumScore;
        cellScoreField.text = playerScore;
    }

    private IEnumerator RegisterPlayer(Player player)
    {
        string url = "https://dev.gameapi.example/pdde-ws/usuario/manter";
        // Text fields go through JsonEscape, while the school id and score are written as bare
        // numbers.
        string bodyJsonString = "{\"cpf\": \"" + JsonEscape(player.cpf) + 
            "\",\"email\": \"" + JsonEscape(player.email) + 
            "\",\"escolaId\": " + player.school.id + 
            ",\"nome\": \"" + JsonEscape(player.name) + 
            "\",\"score\": " +playerGameData.GetPoints() + "}";

        // "?" placeholders hold the row until the server answers.
        SetPlayerCellLine("?", 
                player.name,
                "?",
                playerGameData.GetPoints().ToString());

        ranking.Unfocus();

        yield return Put(url, bodyJsonString, (request) =>
        {
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log(request.error);
                // When the request fails the row shows position 10 and count 1 with the local
                // score.
                SetPlayerCellLine(10, 
                        player.name, 
                        1, 
                        playerGameData.GetPoints());
            }
            else
            {
                Response res = JsonUtility.FromJson<Response>(request.downloadHandler.text);
                SetPlayerCellLine(res.posicao, 
                        player.name, 
                        res.numScores, 
                        playerGameData.GetPoints());

                // posicao is 1-based, so posicao 3 focuses ranking entry 2, matched by cpf.
                ranking.Focus(res.posicao - 1, res.cpf);
            }
        });

        // Runs after the callback on both the success and the failure path.
        ranking.ShowPlayers();
    }

    private static string JsonEscape(string value)
    {
        // Null becomes empty, so the field is still sent as an empty JSON string.
        if (value == null)
            return "";

        StringBuilder sb = new StringBuilder(value.Length);
        foreach (char c in value)
        {
            if (c == '"')
                sb.Append("\\\"");
            else if (c == '\\')
                sb.Append("\\\\");
            else if (c < 0x20)
                sb.Append("\\u").Append(((int)c).ToString("x4"));
            else
                sb.Append(c);
        }
        return sb.ToString();
    }

    IEnumerator Put(string url, string bodyJsonString, Action<UnityWebRequest> onComplete)
    {
        UnityWebRequest currentRequest = new UnityWebRequest(url, "PUT");

        byte[] body = Encoding.UTF8.GetBytes(bodyJsonString);
        currentRequest.uploadHandler = new UploadHandlerRaw(body);

        currentRequest.downloadHandler = new DownloadHandlerBuffer();
        currentRequest.SetRequestHeader("Content-Type", "application/json");

        // Yields until the request completes or fails.
        yield return currentRequest.SendWebRequest();

        onComplete(currentRequest);
        // Disposed right after the callback, so onComplete has to read the response before it
        // returns.
        currentRequest.Dispose();
    }

    private class Response
    {
        /// <summary>
        /// Field names match the JSON keys for JsonUtility. Only posicao, numScores and cpf are
        /// read.
        /// </summary>
        public string nome;
        public string cpf;
        public int score;
        public string email;
        public int escolaId;
        public int id;
        public int numScores;
        public int posicao;
    }
}
