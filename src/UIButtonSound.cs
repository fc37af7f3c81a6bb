/*
 * Plays a one-shot clip when the pointer enters or presses this UI element. It stays silent while
 * a Selectable on the same object is non-interactable, and an object with no Selectable always
 * plays. Both references are fetched in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(AudioSource))]
public class UIButtonSound : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler
{
    [SerializeField] AudioClip pressClip;
    [SerializeField] AudioClip hoverClip;

    private Selectable selectable;
    private AudioSource source;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (selectable && !selectable.interactable) return;

        source.PlayOneShot(pressClip);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (selectable && !selectable.interactable) return;

        source.PlayOneShot(hoverClip);
    }

    void Start()
    {
        selectable = GetComponent<Selectable>();
        source = GetComponent<AudioSource>();
    }
}
