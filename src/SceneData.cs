using UnityEngine;
using System;

[Serializable]
public class SceneData {
    [Scene]
    public string sceneName;
    public string title;
    [TextArea]
    public string description;
}
