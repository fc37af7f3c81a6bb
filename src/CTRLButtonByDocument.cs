/*
 * Makes a Selectable interactable only while its Document is unpicked or, with compareVersion on,
 * while the picked version is older than the current one, rechecking on each pick event and on
 * enable.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Selectable))]
public class CTRLButtonByDocument : MonoBehaviour
{
    [SerializeField]
    Document document;

    [SerializeField]
    bool compareVersion;

    void Awake()
    {
        document.onPicked.AddListener(OnPickedHandler);
    }

    void OnEnable()
    {
        OnPickedHandler(document);
    }

    void OnDestroy()
    {
        document.onPicked.RemoveListener(OnPickedHandler);
    }

    void OnPickedHandler(PickableData pickable)
    {
        Document document = pickable as Document;

        this.GetComponent<Selectable>().interactable = !document.picked
            || (compareVersion && document.pickedVersion < document.version);
    }
}
