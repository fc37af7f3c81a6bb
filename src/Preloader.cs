using UnityEngine;

/// <summary>
/// Loading indicator shown over the fade while a scene loads.
/// </summary>
public class Preloader : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
