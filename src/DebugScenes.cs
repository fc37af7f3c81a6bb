/*
 * Collects the name of every scene in the build settings at startup and draws an on-screen toggle;
 * while it is on, each scene not listed in ignore gets a button that loads it and closes the list.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DebugScenes : MonoBehaviour
{
    [SerializeField] private bool showScenes;
    [SerializeField] private string[] ignore;
    private string[] scenes;
    private static DebugScenes instance;

    void Start()
    {
        // Keeps this menu alive across scene loads, so it stays available in every level; a copy
        // in a reloaded scene destroys itself.
        if (instance) { Destroy(gameObject); return; }
        instance = this;
        DontDestroyOnLoad(gameObject);

        // Names are stored by build index, with folder and extension stripped, so
        // Assets/Scenes/Level1.unity becomes Level1.
        int count = SceneManager.sceneCountInBuildSettings;
        scenes = new string[count];

        for (int i = 0; i < count; i++)
        {
            string path = SceneUtility.GetScenePathByBuildIndex(i);
            string name = Path.GetFileNameWithoutExtension(path);
            scenes[i] = name;
        }
    }

    void OnGUI()
    {
        showScenes = GUILayout.Toggle(showScenes, "Mapa");

        if (showScenes)
        {
            for (int i = 0; i < scenes.Length; i++)
            {
                // Matching against ignore is exact and case-sensitive.
                if (Array.IndexOf(ignore, scenes[i]) == -1)
                {
                    if (GUILayout.Button(scenes[i]))
                    {
                        SceneManager.LoadScene(scenes[i]);
                        showScenes = false;
                    }
                }
            }
        }
    }
}
