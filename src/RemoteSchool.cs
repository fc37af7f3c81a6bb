using System.Collections.Generic;
using UnityEngine;

#region School API

using MiniJSON;
/// <summary>
/// Fetches a school listing, filters it by the last searched name and reports at most five matches
/// through onLoad.
/// </summary>
public static class RemoteSchool
{
    private static List<School> schools = new List<School>();
    private static string currentString;

    /// <summary>
    /// callback evento quando finalizar a busca de escolas
    /// </summary>
    public static System.Action<School[]> onLoad = (a) => { };

    /// <summary>
    /// guarda o nome da escola usado nas buscas
    /// </summary>
    /// <param name="str">nome completo da escola</param>
    public static void Search(string str)
    {
        // Only stores the term; no request is made here.
        currentString = str;
    }

    /// <summary>
    /// Método de busca de escola remoto usando o 'mock' lançado
    /// </summary>
    /// <param name="str">nome da escola</param>
    public static void SearchTest(string str)
    {
        currentString = str;
        // The term must be set before the request so OnLoadComplete filters by it.
        WebLoader.Load("https://api.myjson.com/bins/ws020", OnLoadComplete);
    }
    
    /// <summary>
    /// evento, quando requisição de busca retornar
    /// </summary>
    /// <param name="www"></param>
    private static void OnLoadComplete(UnityEngine.WWW www)
    {
        // Each response replaces previous results rather than appending.
        schools.Clear();
        
        Dictionary<string, object> dict = Json.Deserialize(www.text) as Dictionary<string, object>;
        // Expects a root object with an "escolas" array; each item needs uf, alunos, codigo and
        // nomeDaEscola, and int.Parse throws on non-numeric counts or codes. A failed request or
        // text that is not an object gives no schools.
        List<object> array = dict != null ? dict["escolas"] as List<object> : new List<object>();
        for (int i = 0; i < array.Count; i++)
        {
            Dictionary<string, object> item = array[i] as Dictionary<string, object>;
            School school = new School();
            school.uf = item["uf"].ToString();
            school.students = int.Parse(item["alunos"].ToString());
            school.inep = int.Parse(item["codigo"].ToString());
            school.name = item["nomeDaEscola"].ToString();
            schools.Add(school);
        }

        FilterBySchoolName(currentString);
        LimitNumberOfElements(5);
        
        onLoad(schools.ToArray());
    }

    /// <summary>
    /// remove elementos que não seja igual nome da 'schooName' informado 
    /// </summary>
    /// <param name="schoolName">nome da escola</param>
    static void FilterBySchoolName(string schoolName)
    {
        // Iterates backwards so removals do not shift unvisited items.
        for (int i = schools.Count - 1; i >= 0; i--)
        {
            School school = schools[i];
            // Case-insensitive substring match; an empty term keeps every school.
            if (!school.name.ToLower().Contains(schoolName.ToLower()))
                schools.Remove(school);
        }
    }

    /// <summary>
    /// remove elementos da lista quando a lista's posuir maior que a qtd máxima
    /// </summary>
    /// <param name="max">qtd. máxima de elementos na lista</param>
    static void LimitNumberOfElements(int max)
    {
        // Keeps the first max entries in response order, e.g. 8 matches with max 5 drops the last
        // 3.
        while (schools.Count > max)
            schools.RemoveAt(schools.Count - 1);
    }
}
#endregion
