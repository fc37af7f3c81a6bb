using UnityEngine;

public static class StringExtension
{
    /// <summary>
    /// JsonUtility cannot parse a bare top-level JSON array, so JsonToArray wraps the text in an
    /// object whose only field is this array.
    /// </summary>
    [System.Serializable]
    private class Wrapper<T>
    {
        public T[] array;
    }

    /// <summary>
    /// Deserializa um Json e converte para um objeto do tipo T
    /// </summary>
    /// <typeparam name="T">Tipo do objeto</typeparam>
    /// <param name="value">Valor do objeto</param>
    /// <returns>Objeto do tipo T</returns>
    public static T JsonToObject<T>(this string value)
    {
        return JsonUtility.FromJson<T>(value);
    }

    /// <summary>
    /// Deserializa um Json e converte para um Array
    /// </summary>
    /// <typeparam name="T">Tipo do Array</typeparam>
    /// <param name="value">Valor do Array Json</param>
    /// <returns>Array de objetos do tipo T</returns>
    public static T[] JsonToArray<T>(this string value)
    {
        // The value must be a JSON array literal; for example, "[1,2]" becomes { "array": [1,2]}
        // before it is parsed.
        return JsonUtility.FromJson<Wrapper<T>>("{ \"array\": " + value + "}").array;
    }
}
