/*
 * Collects ISave objects and stores their state in PlayerPrefs slots. Saving serializes each
 * registered object with JsonUtility, nests each result as an escaped string under that object's
 * ID in one JSON object, and writes it under a key built from currentIndex. Loading reads that
 * key, parses it with MiniJSON and gives each object its deserialized data, or null when its ID is
 * absent. An underscore-joined list of slot numbers is kept under IndexList; NewSave appends to it
 * and DeleteSave removes from it.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

public class SaveSystem : MonoBehaviour
{
    public static SaveSystem instance;

    public UnityEvent OnLoadedFilesEvent;

    public UnityEvent OnSavedFilesEvent;
    
    public UnityEvent DeletedFileCompletEvent;

    /// <summary>
    /// Objects that are written on save and filled on load; each supplies its ID, its data and the
    /// type used to deserialize that data.
    /// </summary>
    List<ISave> objsTOSave = new List<ISave>();
    List<string> filesSaved = new List<string>();

    string json;
    string[] arrayIndex;
    string indexList; 
    int currentIndex;

    public void AddListener(ISave obj){
        objsTOSave.Add(obj);
    }

    public void Save(){
        foreach (ISave obj in objsTOSave)
        {
            // filesSaved only grows here.
            filesSaved.Add(JsonUtility.ToJson(obj.Save()));
        }
        GetTogetherObjects(); 
    }

    public void RemoveListener(ISave obj){
        objsTOSave.Remove(obj);
        // Matches by a fresh serialization, so the entry is removed only if the object's Save
        // output has not changed since it was added.
        filesSaved.Remove(JsonUtility.ToJson(obj.Save()));
    }


    public void SetOutherIndex(int index){
        currentIndex = index;
    }

    /// <summary>
    /// Builds the JSON by concatenation: for IDs a and b it gives {"a":"...","b":"..."}, where each
    /// value is the object's JsonUtility output escaped as a string.
    /// </summary>
    void GetTogetherObjects(){
        json = "{";
        for (int i = 0; i < objsTOSave.Count; i++)
        {
            json += '"';
            json += $"{objsTOSave[i].GetID()}\":";
            // Save is called again here rather than reusing the strings stored in filesSaved.
            json += "\"" + EscapeString(JsonUtility.ToJson(objsTOSave[i].Save())) + "\"";
            // A comma follows every entry but the last.
            if (i <= objsTOSave.Count - 2)
            {
                json += ',';
            }
        }
        json += "}";
        Debug.Log("SAVE DATA: " + json);
        // Writes to the slot chosen by currentIndex, so SetOutherIndex, NewSave or OverwriteSave
        // must set it before saving.
        PlayerPrefs.SetString($"SaveCurrentFile_{currentIndex}", json);
        OnSavedFilesEvent.Invoke();
    }

    void Awake()
    {
        // A second SaveSystem logs a warning and leaves instance pointing at the first one.
        if(instance != null){
            Debug.LogWarning("fix this" + gameObject.name);
        }else{
            instance = this;
        }

        if(OnLoadedFilesEvent == null)
            OnLoadedFilesEvent = new UnityEvent();
        
        if(OnSavedFilesEvent == null)
            OnSavedFilesEvent = new UnityEvent();
        
        if(DeletedFileCompletEvent == null)
            DeletedFileCompletEvent = new UnityEvent();

        
        // IndexList defaults to "0" when nothing is stored, so the first slot NewSave creates is
        // then 1.
        indexList = PlayerPrefs.GetString("IndexList", "0");
    }

    private void Start()
    {
        PlayerPrefs.GetString($"SaveCurrentFile_{currentIndex}", json);
    }

    void OverwriteSave(int index){
        currentIndex = index;
        Save();
    }

    /// <summary>
    /// With IndexList "0_2_5" and index 2, the slot 2 key is deleted, the matching entry is nulled
    /// and then removed, and IndexList becomes "0_5".
    /// </summary>
    public void DeleteSave(int indexToDelete)
    {
        PlayerPrefs.DeleteKey($"SaveCurrentFile_{indexToDelete}");
        arrayIndex = indexList.Split('_');

        int i = 0;
        List<string> remainingIndexes = new List<string>();
        foreach (string s in arrayIndex)
        {
            // Compared as text, so the list entry must spell the number exactly as int.ToString
            // does.
            if (s == indexToDelete.ToString())
                arrayIndex[i] = null;

            remainingIndexes.Add(arrayIndex[i]);

            i++;
        }

        i = 0;
        foreach (string s in remainingIndexes)
        {
            if (s == null)
            {
                remainingIndexes.RemoveAt(i);
                // Only the first null is removed; breaking out also avoids changing the list while
                // foreach is enumerating it.
                break;
            }

            i++;
        }

        arrayIndex = new string[remainingIndexes.Count];
        for (int z = 0; z < arrayIndex.Length; z++)
        {
            arrayIndex[z] = remainingIndexes[z];
        }

        indexList = string.Join("_", arrayIndex);
        PlayerPrefs.SetString("IndexList", indexList);

        DeletedFileCompletEvent.Invoke();
    }

    public int NewSave(){
        arrayIndex = indexList.Split('_');
        // The new slot is one above the last entry, not the highest; "0_1_3" gives 4 and an empty
        // list 0.
        int newIndex = indexList == "" ? 0 : int.Parse(arrayIndex[arrayIndex.Length-1]) + 1;
        currentIndex = newIndex;
        // Appends the new number, with an underscore unless the list is empty: "0_1" becomes
        // "0_1_2".
        indexList += (indexList == "" ? "" : "_") + newIndex.ToString();
        PlayerPrefs.SetString("IndexList", indexList);
        Save();
        // Save has already written this key and fired OnSavedFilesEvent through
        // GetTogetherObjects, so both happen twice in NewSave.
        PlayerPrefs.SetString($"SaveCurrentFile_{currentIndex}", json);
        OnSavedFilesEvent.Invoke();
        return newIndex;
    }

    public void Load(){
        json = PlayerPrefs.GetString($"SaveCurrentFile_{currentIndex}");
        // A missing or empty slot is parsed as {}, so every object then receives Load(null).
        var fileJSON = MiniJSON.Json.Deserialize(string.IsNullOrEmpty(json) ? "{}" : json) as Dictionary<string, object>;
        foreach (ISave obj in objsTOSave)
        {
            var id = obj.GetID();
            object objectJson;
            if(fileJSON.TryGetValue(id, out objectJson))
            {

                // The value under the ID is the inner JSON text, which the parser has already
                // unescaped, so ToString returns JsonUtility input for the object's type.
                var fileToLoad = JsonUtility.FromJson(objectJson.ToString(), obj.GetGenericType());
                obj.Load(fileToLoad);
            }
            else 
            {
                // Load receives null when the slot has no entry for this ID.
                obj.Load(null);
            }
        }
        OnLoadedFilesEvent.Invoke();
    }

    /// <summary>
    /// Flags the characters EscapeString must replace: controls below space, a quote, a backslash,
    /// a high surrogate not followed by a low one, a low surrogate not preceded by a high one,
    /// U+2028, U+2029, and a slash right after '&lt;'.
    /// </summary>
    private static bool NeedEscape( string src, int i )
    {
        char c = src[i];
        return c < ' ' || c == '"' || c == '\\'
            || (c >= '\uD800' && c <= '\uDBFF' && (i == src.Length - 1 || (src[i + 1] < '\uDC00' || src[i + 1] > '\uDFFF')))
            || (c >= '\uDC00' && c <= '\uDFFF' && (i == 0 || (src[i - 1] < '\uD800' || src[i - 1] > '\uDBFF')))
            || c == '\u2028' || c == '\u2029'
            || (c == '/' && i > 0 && src[i - 1] == '<');
    }

    public static string EscapeString(string src)
    {
        var sb = new StringBuilder();
        int start = 0;
        for (int i = 0; i < src.Length; i++)
            if (NeedEscape(src, i))
            {
                // Copies the run of unchanged characters since the last escape before writing the
                // escape sequence.
                sb.Append(src, start, i - start);
                switch (src[i])
                {
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '/': sb.Append("\\/"); break; // prevents </script> issue in web-view
                    default:
                        sb.Append("\\u");
                        sb.Append(((int)src[i]).ToString("x04"));
                        break;
                }
                start = i + 1;
            }
        // Appends the tail after the last escape; when nothing needs escaping, this is the whole
        // string.
        sb.Append(src, start, src.Length - start);
        return sb.ToString();
    }
}
