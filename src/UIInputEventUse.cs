/*
 * On pointer down with nothing selected, marks the event used and selects this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIInputEventUse : MonoBehaviour, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!eventData.selectedObject)
        {
            eventData.Use();
            eventData.selectedObject = this.gameObject;
        }
    }
}
