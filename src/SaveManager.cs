using System;
using System.Collections.Generic;
using System.Text;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Slot based store: each registered object's JSON is kept by ID in jsonObject and written to
/// PlayerPrefs as one object per slot.
/// </summary>
public static class SaveManager
{ 
    public static Action onLoad = () => { };
    public static Action onSave = () => { };
    static int slot = 0;
    static bool isLoaded = false;

    static List<ISaveBase> objects = new List<ISaveBase>();
    /// <summary>
    /// Holds the current slot's keys; loading it again overwrites matching keys but keeps keys
    /// absent from it.
    /// </summary>
    static Dictionary<string, string> jsonObject = new Dictionary<string, string>();

    /// <summary>
    /// setar texto em formato json na chave 'key'
    /// </summary>
    public static void SetTuple(string key, string value)
    {
        if (jsonObject.ContainsKey(key))
        {
            jsonObject[key] = value;
            return;
        }

        jsonObject.Add(key, value);
    }

    /// <summary>
    /// deletar o texto em formato json pela chave 'key'
    /// </summary>
    public static void DeleteTuple(string key)
    {
        if (jsonObject.ContainsKey(key))
        {
            jsonObject.Remove(key);
        }
    }

    /// <summary>
    /// pegar texto em formato json pela chave 'key'
    /// </summary>
    public static string GetTuple(string key)
    {
        string res = string.Empty;
        // Missing keys return null, not empty, because TryGetValue sets the out value to default.
        jsonObject.TryGetValue(key, out res);
        return res;
    }

    #region DATA METHODS

    /// <summary>
    /// setar o slot e marcar os dados como não carregados
    /// </summary>
    public static void SetSlot(int _slot)
    {
        // Switching slot forces a reload; the same slot keeps the current state.
        if (slot == _slot) return;
        slot = _slot;
        jsonObject.Clear();
        isLoaded = false;
    }

    public static int GetSlot()
    {
        return slot;
    }

    public static void Register(ISaveBase ob)
    {
        objects.Add(ob);
    }

    public static void UnRegister(ISaveBase ob)
    {
        objects.Remove(ob);
    }

    public static void TrimRegister()
    {
        for (int i = objects.Count - 1; i >= 0; i--)
        {
            // Uses Unity's overloaded null check to drop destroyed components.
            if ((objects[i] as UnityEngine.Object) == null)
                objects.RemoveAt(i);
        }
    }

    public static void ClearRegister()
    {
        objects.Clear();
    }

    /// <summary>
    /// deletar dados salvos no slot atual
    /// </summary>
    public static void DeleteSave()
    {
        UnityEngine.PlayerPrefs.SetString(GetSlotKey(), "{}");
        jsonObject.Clear();
        // Marked as loaded so objects and later Save calls work on the now empty data.
        isLoaded = true; // liberar a leitura para os dados salvos 'vazios'
        UpdateRegisteredObjectsByData();
    }

    /// <summary>
    /// checar se existe salvo no slot
    /// </summary>
    public static bool ContainsSave()
    {
        // checking if exists values to be loaded
        return PlayerPrefs.GetString(GetSlotKey(), "{}").Length > 5;
    }

    /// <summary>
    /// pegar os dados do objeto
    /// </summary>
    public static object GetDataByObject(ISaveBase savebase)
    {
        if (jsonObject == null) return null;

        string data;
        // Null means this object has no saved entry yet; callers then start fresh.
        if (jsonObject != null && jsonObject.TryGetValue(savebase.GetID(), out data))
            return JsonUtility.FromJson(data, savebase.GetGenericType());

        return null;
    }

    /// <summary>
    /// deletar os dados do objeto
    /// </summary>
    public static void DeleteDataByObject(ISaveBase savebase)
    {
        if (jsonObject.ContainsKey(savebase.GetID()))
        {
            jsonObject.Remove(savebase.GetID());
        }
    }
    #endregion

    /// <summary>
    /// informar se os dados ja foram carregados de 'PlayerPrefs'
    /// </summary>
    public static bool IsLoaded()
    {
        return isLoaded;
    }

    /// <summary>
    /// re-carrega os dados do slot atual
    /// </summary>
    public static void Load()
    {
        // carregar os dados de acordo com o slot
        UpdateCacheDataBySavedData();

        // atualizar os objetos com os dados carregados e atualizados
        UpdateRegisteredObjectsByData();

        // Fired after every registered object received its data.
        onLoad();
    }

    /// <summary>
    /// salva os dados na chave do slot atual, sem nenhum input do developer
    /// </summary>
    public static void Save()
    {
        // assegura de sempre carregar os dados caso venha salvar
        if (!IsLoaded()) UpdateCacheDataBySavedData();

        UpdateCacheDataByRegisteredObjects();

        string data = Json.Serialize(jsonObject);
        PlayerPrefs.SetString(GetSlotKey(), data);
        onSave();
    }

    static string GetSlotKey()
    {
        return "SaveSlot_" + slot.ToString();
    }

    /// <summary>
    /// atualizar os 'ISaveBase' com os dados salvos e 
    /// que já foram carregados para 'jsonObject'
    /// </summary>
    static void UpdateRegisteredObjectsByData()
    {
        // atualizar todos os objets registrados
        foreach (var ob in objects)
        {
            string id = ob.GetID();
            string json;
            if (jsonObject.TryGetValue(id, out json))
            {
                // Objects get a typed instance built from their generic type, or null when no
                // entry exists.
                ob.Load(JsonUtility.FromJson(json, ob.GetGenericType()));
            }
            else
            {
                // carregar sem dados
                ob.Load(null);
            }
        }
    }

    /// <summary>
    /// atualizar os dados com os dados do ultimo save pd seleção de slot
    /// </summary>
    static void UpdateCacheDataBySavedData()
    {
        // pegar os dados salvos que estão na chave de acordo com o slot
        var savedData = Json.Deserialize(PlayerPrefs.GetString(GetSlotKey(), "{}"));
        // Assumes the slot string is a JSON object; other content makes this cast null and throws.
        foreach (var pair in (savedData as Dictionary<string, object>))
        {
            if (jsonObject.ContainsKey(pair.Key))
                jsonObject[pair.Key] = pair.Value.ToString();
            else
                jsonObject.Add(pair.Key, pair.Value.ToString());
        }

        isLoaded = true;
    }

    static void UpdateCacheDataByRegisteredObjects()
    {
        // salvar de volta os dados dos objetos até aqui
        for (int i = 0; i < objects.Count; i++)
        {
            string id = objects[i].GetID();
            // JsonUtility serialises the value returned by Save; Json.Serialize later stores it as
            // a string field.
            string jsonValue = ToJson(objects[i].Save());
            // salvar
            if (jsonObject.ContainsKey(id))
            {
                jsonObject[id] = jsonValue;
            }
            else
            {
                jsonObject.Add(id, jsonValue);
            }
        }
    }

    /// <summary>
    /// serializa a instância em json com JsonUtility
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    static string ToJson(object obj)
    {
        return JsonUtility.ToJson(obj);
    }

    // functions for read and write data
    #region MiniJson

    static bool NeedEscape(string src, int i)
        {
        char c = src[i];
        // Escapes control chars, quote, backslash, a slash following "<", unpaired surrogates and
        // U+2028/U+2029.
        return c < 32 || c == '"' || c == '\\' || c == '/' && i > 0 && src[i - 1] == '<'
            // Broken lead surrogate
            || (c >= '\uD800' && c <= '\uDBFF' &&
                (i == src.Length - 1 || src[i + 1] < '\uDC00' || src[i + 1] > '\uDFFF'))
            // Broken tail surrogate
            || (c >= '\uDC00' && c <= '\uDFFF' &&
                (i == 0 || src[i - 1] < '\uD800' || src[i - 1] > '\uDBFF'))
            // To produce valid JavaScript
            || c == '\u2028' || c == '\u2029';
    }

    public static string EscapeString(string src)
    {
        var sb = new StringBuilder();
        var start = 0;
        for (var i = 0; i < src.Length; i++)
            if (NeedEscape(src, i))
            {
                // Copies the unescaped run before the current character, then only the escape.
                sb.Append(src, start, i - start);
                switch (src[i])
                {
                    case '\b':
                        sb.Append("\\b");
                        break;
                    case '\f':
                        sb.Append("\\f");
                        break;
                    case '\n':
                        sb.Append("\\n");
                        break;
                    case '\r':
                        sb.Append("\\r");
                        break;
                    case '\t':
                        sb.Append("\\t");
                        break;
                    case '\"':
                        sb.Append("\\\"");
                        break;
                    case '\\':
                        sb.Append("\\\\");
                        break;
                    case '/':
                        sb.Append("\\/");
                        break;
                    default:
                        sb.Append("\\u");
                        sb.Append(((int) src[i]).ToString("x04"));
                        break;
                }

                start = i + 1;
            }

        // Appends the tail after the last escape; for no escapes this is the whole string.
        sb.Append(src, start, src.Length - start);
        return sb.ToString();
    }
    #endregion
}
