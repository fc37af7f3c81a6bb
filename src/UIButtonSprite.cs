/*
 * Component whose Start and Update are empty, so it has no effect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIButtonSprite : MonoBehaviour
{
    void Start()
    {
      
    }

    void Update()
    {
        
    }
}
