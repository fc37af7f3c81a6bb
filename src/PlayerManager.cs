using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Static store of player profiles persisted as JSON under the PlayerPrefs key "player".
/// </summary>
public static class PlayerManager
{
    [System.Serializable]
    private struct SaveStruct
    {
        public Player[] players;
    }

    static Player currentPlayer;

    /// <summary>
    ///  coleção de 'Player'
    /// </summary>
    static List<Player> players = new List<Player>();

    /// <summary>
    /// coleção de 'Player' em array, usado como cache,
    /// quando nulo, irá ser atualizado na próxima chamada de 'GetPlayers'
    /// </summary>
    static Player[] cache;

    /// <summary>
    /// callback quando salvar 'PlayerPrefs'
    /// </summary>
    public static Action<Player[]> onSave = (a) => { };

    public static Action<Player[]> onLoad = (a) => { };
    public static Action<Player> onSelect = (a) => { };

    /// <summary>
    /// carregar a  lista de player em 'PlayerPrefs'
    /// </summary>
    public static void LoadPlayers()
    {
        string json = PlayerPrefs.GetString("player");
        // Without saved data an empty list is parsed, so players is never filled from null.
        if (string.IsNullOrEmpty(json)) json = "{ \"players\": [] }";

        SaveStruct saveStruct = (SaveStruct) JsonUtility.FromJson(json, typeof(SaveStruct));
        players.Clear();
        players.AddRange(saveStruct.players);

        // atualizar o cache, pois agora que a lista está atualizada
        cache = players.ToArray();

        onLoad(cache);
    }

    /// <summary>
    /// salvar a lista de player em 'PlayerPrefs'
    /// </summary>
    public static void SavePlayers()
    {
        string json = JsonUtility.ToJson(new SaveStruct() {players = players.ToArray()});
        PlayerPrefs.SetString("player", json);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// pegar o pirmeiro player a não estar oficialmente completo
    /// </summary>
    /// <returns></returns>
    public static Player GetFirstPlayerIncomplete()
    {
        // Checks in list order, which is newest first since CreatePlayer inserts at index 0.
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].complete == false)
                return players[i];
        }

        return null;
    }

    /// <summary>
    /// retorna o último player do array de players
    /// </summary>
    /// <returns></returns>
    public static Player GetLastPlayer()
    {
        // Throws when there are no players; the last element is the oldest, not the newest.
        return GetPlayers()[GetPlayers().Length - 1];
    }

    /// <summary>
    /// retorna Array de player com cache disponível
    /// </summary>
    /// <returns></returns>
    public static Player[] GetPlayers()
    {
        // Every list mutation must null cache, otherwise callers keep seeing a stale array.
        if (cache == null)
            cache = players.ToArray();

        return cache;
    }

    /// <summary>
    /// criar o player como próximo id e salvar o player criado
    /// </summary>
    /// <param name="player">dados do player</param>
    public static int CreatePlayer(Player player)
    {
        // Next id is max existing id plus one, e.g. ids 3 and 7 give 8; ids freed by deletion are
        // reused only if they were the highest.
        player.id = GetID(); // obter o próximo id valido
        // Inserted at the front so the newest player is first in the list.
        players.Insert(0, player);
        cache = null; // limpar o cache
        currentPlayer = player;

        SavePlayers();

        return player.id;
    }

    /// <summary>
    /// deixar todos os players estar completos (gamefinil)
    /// </summary>
    public static void CompleteAllPlayers()
    {
        // Changes only memory; SavePlayers must be called to persist it.
        for (int i = 0; i < players.Count; i++)
            players[i].complete = true;
    }

    public static void DeletePlayer(Player player)
    {
        players.Remove(player);
        cache = null;

        SavePlayers();
    }

    public static void DeletePlayer(int playerID)
    {
        // Backwards loop because DeletePlayer removes from the list; every player with a matching
        // id is removed and saved.
        for (int i = players.Count - 1; i >= 0; i--)
        {
            if (players[i].id != playerID) continue;

            DeletePlayer(players[i]);
        }
    }
    
    /// <summary>
    /// defini o player escolhido no inciial do game
    /// </summary>
    /// <param name="player"></param>
    public static void SelectPlayer(Player player)
    {
        currentPlayer = player;
        onSelect(player);
    }

    public static void SelectPlayer(int playerID)
    {
        foreach (var p in players)
        {
            
            if (p.id != playerID) continue;

            // No break, so with duplicate ids the last match becomes current and onSelect fires
            // once per match.
            SelectPlayer(p);
        }
    }

    public static Player GetCurrentPlayer()
    {
       return currentPlayer;
    }

    /// <summary>
    /// deletar todos os player do 'PlayerPrefs'
    /// </summary>
    public static void DeleteAll()
    {
        players.Clear();
        cache = null;

        SavePlayers();
    }

    static int GetID()
    {
        int id = 0;
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].id > id) id = players[i].id;
        }

        return id + 1;
    }
}
